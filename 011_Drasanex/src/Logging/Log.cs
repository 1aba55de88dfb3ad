using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading;

namespace Drasanex {
    /// <summary>
    /// The entry to logging: hands out the loggers of the factory that the program's config names.
    /// </summary>
    public static class Log {
        /// <summary>
        /// The appSettings key whose value is the assembly-qualified name of the <see cref="ILoggerFactory"/> type.
        /// </summary>
        public const string FACTORY_SETTING = "Drasanex.LoggerFactory";

        private static readonly Lazy<ILoggerFactory> factory =
            new Lazy<ILoggerFactory>(CreateFactory, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Returns the logger of the type; a logger that writes nothing when no factory is configured.
        /// </summary>
        public static ILogger GetLogger(Type type) {
            ArgumentValidation.CheckNull("type", type);
            if (factory.Value == null) {
                return NullLogger.Instance;
            }
            return factory.Value.Create(type);
        }

        /// <summary>
        /// Writes out the messages that the logging back end still holds.
        /// </summary>
        public static void FlushBuffers() {
            if (factory.Value != null) {
                factory.Value.FlushBuffers();
            }
        }

        /// <summary>
        /// Reports that an appender failed to write; it cannot log that through itself.
        /// </summary>
        public static void SetAppenderError(Exception exception) {
            Console.Error.WriteLine("Log appender error: " + exception);
        }

        private static ILoggerFactory CreateFactory() {
            string typeName = ConfigurationManager.AppSettings[FACTORY_SETTING];
            if (string.IsNullOrEmpty(typeName)) {
                return null;
            }
            return (ILoggerFactory)Activator.CreateInstance(Type.GetType(typeName, true));
        }

        /// <summary>
        /// The logger used while logging is not configured.
        /// </summary>
        private sealed class NullLogger : ILogger {
            internal static readonly NullLogger Instance = new NullLogger();

            public bool IsDebugEnabled { get { return false; } }

            public void Debug(string format, params object[] args) { }

            public void Debug(string message, Exception exception) { }

            public void Debug(string message) { }

            public bool IsInfoEnabled { get { return false; } }

            public void Info(string format, params object[] args) { }

            public void Info(string message, Exception exception) { }

            public void Info(string message) { }

            public bool IsWarnEnabled { get { return false; } }

            public void Warn(string format, params object[] args) { }

            public void Warn(string message, Exception exception) { }

            public void Warn(string message) { }

            public bool IsErrorEnabled { get { return false; } }

            public void Error(string format, params object[] args) { }

            public void Error(string message, Exception exception) { }

            public void Error(string message, Exception exception, StackTrace stackTrace) { }

            public void Error(string message) { }

            public bool IsFatalEnabled { get { return false; } }

            public void Fatal(string format, params object[] args) { }

            public void Fatal(string message, Exception exception) { }

            public void Fatal(string message, Exception exception, StackTrace stackTrace) { }

            public void Fatal(string message) { }

            public LogContext Context {
                get {
                    return LogContext.Current;
                }
            }
        }
    }
}
