namespace NetworkStateManagement.Screens
{
    // only referenced in FCCore/FC.Screens/FCOptions.cs FILE_LOCATION,
    // gets located in appropriate instanced create_FCOptionLocation cs file instance
    public static class FCOptionsLocation
    {
        /// <summary>
        /// Path prefix for options.dat, which must end in a separator when set. The empty default
        /// puts the file in the working directory.
        /// </summary>
        public static string FILE_LOCATION = "";
    }
}
