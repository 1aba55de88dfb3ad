namespace DRASANEX.CrossCutter
{
    using System.Configuration;

    /// <summary>
    /// Settings shared by the programs, read from the appSettings of the program's config file.
    /// </summary>
    public static class EAAppSettings
    {
        private static string _lonInterface;

        /// <summary>
        /// Milliseconds a socket call waits for its answer (appSettings "CommunicationTimeout", default 30000).
        /// </summary>
        public static int CommunicationTimeout
        {
            get { return ReadInt("CommunicationTimeout", 30000); }
        }

        /// <summary>
        /// Milliseconds between the message client's reconnect attempts (appSettings "CommunicationTimeoutClient", default 5000).
        /// </summary>
        public static int CommunicationTimeoutClient
        {
            get { return ReadInt("CommunicationTimeoutClient", 5000); }
        }

        /// <summary>
        /// Address of the service's socket server (appSettings "ServiceAddress", default 127.0.0.1).
        /// </summary>
        public static string ServiceAddress
        {
            get { return Read("ServiceAddress", "127.0.0.1"); }
        }

        /// <summary>
        /// Port of the service's socket server (appSettings "ServicePort", default 58090).
        /// </summary>
        public static int ServicePort
        {
            get { return ReadInt("ServicePort", 58090); }
        }

        /// <summary>
        /// Name of the LonWorks network interface (appSettings "LonInterface", default "LON1"); the
        /// system settings on disk replace it when they name one.
        /// </summary>
        public static string LonInterface
        {
            get { return _lonInterface ?? (_lonInterface = Read("LonInterface", "LON1")); }
            set { _lonInterface = value; }
        }

        /// <summary>
        /// Reads an appSettings value, or the default when it is missing or the config cannot be read.
        /// </summary>
        internal static string Read(string key, string defaultValue)
        {
            try
            {
                var value = ConfigurationManager.AppSettings[key];
                return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }

        private static int ReadInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(Read(key, null), out value) ? value : defaultValue;
        }
    }
}
