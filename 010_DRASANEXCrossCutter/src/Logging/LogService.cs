namespace DRASANEX.CrossCutter.Logging
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Text;
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Layout;

    /// <summary>
    /// Logging through log4net for one class. The program's config may hold a log4net section, which
    /// is applied on first use; without one nothing but the activity log is written. Schedule(...)
    /// lines also go to the activity log, "&lt;folder of EasyAutomationDataPath&gt;/Logs/&lt;ActivityLog&gt;",
    /// one "yyyy-MM-dd HH:mm:ss,fff~message" per line, where both settings are read from the
    /// DRASANEX.Data.Properties.Settings section of the program's config. Logging never throws.
    /// </summary>
    public class LogService
    {
        private const string DataSettingsSection = "applicationSettings/DRASANEX.Data.Properties.Settings";
        private const string ActivityLogRepository = "DRASANEX.CrossCutter.ActivityLog";

        private static readonly object _setupLock = new object();
        private static bool _isSetUp;
        private static ILog _activityLog;

        private readonly ILog _log;
        private bool _isStopped;

        /// <summary>
        /// Creates the log of the given class.
        /// </summary>
        public LogService(Type type)
        {
            setUp();
            try
            {
                _log = LogManager.GetLogger(type);
            }
            catch (Exception)
            {
                _log = null;
            }
        }

        #region Log

        /// <summary>
        /// Logs a debug message; args fill the message's {0}, {1}... places.
        /// </summary>
        public void Debug(string message, params object[] args)
        {
            write(l => l.Debug(TextFormat.Format(message, args)));
        }

        /// <summary>
        /// Logs an information message.
        /// </summary>
        public void Info(string message, params object[] args)
        {
            write(l => l.Info(TextFormat.Format(message, args)));
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        public void Warn(string message, params object[] args)
        {
            write(l => l.Warn(TextFormat.Format(message, args)));
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        public void Error(string message, params object[] args)
        {
            write(l => l.Error(TextFormat.Format(message, args)));
        }

        /// <summary>
        /// Logs an exception with its stack trace.
        /// </summary>
        public void Error(Exception exception)
        {
            write(l => l.Error(exception == null ? string.Empty : exception.Message, exception));
        }

        /// <summary>
        /// Logs an activity: to the activity log that the website shows, and as information.
        /// </summary>
        public void Schedule(string message, params object[] args)
        {
            var text = TextFormat.Format(message, args).Replace("\r", " ").Replace("\n", " ");
            write(l => l.Info(text));
            if (!_isStopped && _activityLog != null)
            {
                try
                {
                    _activityLog.Info(text);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Stops this log from writing anything more (e.g. while the console shows live readings).
        /// </summary>
        public void StopLogging()
        {
            _isStopped = true;
        }

        private void write(Action<ILog> action)
        {
            if (_isStopped || _log == null)
            {
                return;
            }

            try
            {
                action(_log);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Set up

        private static void setUp()
        {
            lock (_setupLock)
            {
                if (_isSetUp)
                {
                    return;
                }
                _isSetUp = true;

                try
                {
                    if (!LogManager.GetRepository().Configured && ConfigurationManager.GetSection("log4net") != null)
                    {
                        XmlConfigurator.Configure();
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    var file = activityLogFile();
                    if (file != null)
                    {
                        _activityLog = createActivityLog(file);
                    }
                }
                catch (Exception)
                {
                    _activityLog = null;
                }
            }
        }

        /// <summary>
        /// The activity log file, found as the data layer's LogFileRepository finds it; null when the
        /// config does not give the data path.
        /// </summary>
        private static string activityLogFile()
        {
            var section = ConfigurationManager.GetSection(DataSettingsSection) as ClientSettingsSection;
            if (section == null)
            {
                return null;
            }

            var dataPath = section.Settings.Get("EasyAutomationDataPath");
            if (dataPath == null || string.IsNullOrWhiteSpace(dataPath.Value.ValueXml.InnerText))
            {
                return null;
            }

            var fileName = section.Settings.Get("ActivityLog");
            var name = fileName == null || string.IsNullOrWhiteSpace(fileName.Value.ValueXml.InnerText)
                ? "Logging_ScheduleInfo.txt"
                : fileName.Value.ValueXml.InnerText.Trim();

            var folder = Path.GetDirectoryName(dataPath.Value.ValueXml.InnerText.Trim());
            return Path.Combine(folder, "Logs", name);
        }

        private static ILog createActivityLog(string file)
        {
            var repository = LogManager.CreateRepository(ActivityLogRepository);

            var layout = new PatternLayout("%date{yyyy-MM-dd HH:mm:ss,fff}~%message%newline");
            layout.ActivateOptions();

            // MinimalLock: the file is opened for each line only, so the data layer may read and
            // purge it between writes.
            var appender = new FileAppender
            {
                File = file,
                AppendToFile = true,
                LockingModel = new FileAppender.MinimalLock(),
                Encoding = new UTF8Encoding(false),
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(repository, appender);

            return LogManager.GetLogger(ActivityLogRepository, "ActivityLog");
        }

        #endregion
    }
}
