namespace NetworkStateManagement
{
    /// <summary>
    /// Strings shown by the screens.
    /// </summary>
    static class Resources
    {
        /// <summary>
        /// The loading message; LoadingScreen appends the animated dots.
        /// </summary>
        public const string Loading = "loading";
    }
}
