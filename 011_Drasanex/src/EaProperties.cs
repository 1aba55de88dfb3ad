using System;
using System.Configuration;
using System.IO;

namespace Drasanex {
    /// <summary>
    /// The framework's settings, read from the appSettings of the program's config.
    /// </summary>
    public sealed class EaProperties {
        /// <summary>
        /// The appSettings key of the folder of the log store; a relative path is taken from the program's folder.
        /// </summary>
        public const string LOG_DIRECTORY_SETTING = "Drasanex.Log.DirectoryPath";

        private const string DEFAULT_LOG_DIRECTORY = "Logs";

        private static readonly Lazy<EaProperties> current = new Lazy<EaProperties>(() => new EaProperties());

        private readonly LogProperties log;

        private EaProperties() {
            string directoryPath = ConfigurationManager.AppSettings[LOG_DIRECTORY_SETTING];
            if (string.IsNullOrEmpty(directoryPath)) {
                directoryPath = DEFAULT_LOG_DIRECTORY;
            }
            this.log = new LogProperties(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directoryPath));
        }

        /// <summary>
        /// Returns the settings of this program.
        /// </summary>
        public static EaProperties GetCurrent() {
            return current.Value;
        }

        /// <summary>
        /// The settings of logging.
        /// </summary>
        public LogProperties Log {
            get {
                return this.log;
            }
        }

        /// <summary>
        /// The settings of logging.
        /// </summary>
        public sealed class LogProperties {
            private readonly string directoryPath;

            internal LogProperties(string directoryPath) {
                Directory.CreateDirectory(directoryPath);
                this.directoryPath = directoryPath;
            }

            /// <summary>
            /// The existing folder of the log store.
            /// </summary>
            public string DirectoryPath {
                get {
                    return this.directoryPath;
                }
            }
        }
    }
}
