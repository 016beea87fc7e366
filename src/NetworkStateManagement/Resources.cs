namespace NetworkStateManagement
{
    /// <summary>
    /// Strings shown by the screens.
    /// </summary>
    internal static class Resources
    {
        internal static string Loading { get { return "Loading"; } }
    }
}
