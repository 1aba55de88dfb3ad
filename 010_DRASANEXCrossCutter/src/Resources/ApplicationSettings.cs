namespace DRASANEX.CrossCutter.Resources
{
    /// <summary>
    /// Settings of the device server search, read from the appSettings of the program's config file.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// First address searched (appSettings "IPAddressStart", default 127.0.0.1).
        /// </summary>
        public static string IPAddressStart
        {
            get { return EAAppSettings.Read("IPAddressStart", "127.0.0.1"); }
        }

        /// <summary>
        /// Last address searched (appSettings "IPAddressEnd", default 127.0.0.1).
        /// </summary>
        public static string IPAddressEnd
        {
            get { return EAAppSettings.Read("IPAddressEnd", "127.0.0.1"); }
        }

        /// <summary>
        /// URL asked at each address, {0} being the address (appSettings "SmartServerURLTest", default "http://{0}/").
        /// </summary>
        public static string SmartServerURLTest
        {
            get { return EAAppSettings.Read("SmartServerURLTest", "http://{0}/"); }
        }
    }
}
