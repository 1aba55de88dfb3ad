/*
 * Adapts a log4net core logger to the project's ILogger and tags each event it writes with context
 * properties. Each level method checks that the level is enabled before it builds an event, so a
 * disabled call does no formatting and no property lookup. BuildEvent creates the LoggingEvent,
 * and SetProperties fills in the session, the stack trace, LogContext values, a new Id and a
 * running number, which SQLiteAppender later reads back by name. ToLogLevel maps log4net levels
 * back to LogLevel for storage.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Drasanex.Authorization;
using Drasanex.Concurrent;
using log4net.Core;
using log4net.Util;

namespace Drasanex.Logging
{
    /// <summary>Log4Net ロガークラスです。</summary>
    internal sealed class Log4NetLogger : ILogger
    {
        /// <summary>
        /// Passed to every LoggingEvent as the stack boundary, so log4net reports the caller's
        /// location from the frame that called into this class rather than from a frame inside it.
        /// </summary>
        private static readonly Type DeclaringType = MethodBase.GetCurrentMethod().DeclaringType;
        private readonly log4net.Core.ILogger logger;
        /// <summary>
        /// Shared by all instances, so running numbers increase across every logger in the process;
        /// the start value comes from DateTimeUtil.GetTicksFromBirthday().
        /// </summary>
        private static readonly ConcurrentInt64Counter runningNumberCounter = new ConcurrentInt64Counter(DateTimeUtil.GetTicksFromBirthday());

        public Log4NetLogger()
        { }

        /// <summary>
        /// Unwraps the ILog facade to the core logger, which accepts prebuilt LoggingEvents.
        /// </summary>
        internal Log4NetLogger(log4net.ILog log) : this(log.Logger)
        { }

        internal Log4NetLogger(log4net.Core.ILogger logger)
        {
            this.logger = logger;
        }

        private LoggingEvent BuildEvent(Level level, string message, StackTrace stackTrace)
        {
            var loggingEvent = new LoggingEvent(DeclaringType, logger.Repository, logger.Name, level, message, null);
            SetProperties(loggingEvent, stackTrace);

            return loggingEvent;
        }

        private LoggingEvent BuildEvent(Level level, StackTrace stackTrace, string format, params object[] args)
        {
            // Formatting happens here, after the caller's enabled check; string.Format throws
            // FormatException when a placeholder index is at or beyond the length of args.
            var loggingEvent = new LoggingEvent(DeclaringType, logger.Repository, logger.Name, level, string.Format(format, args), null);
            SetProperties(loggingEvent, stackTrace);

            return loggingEvent;
        }

        private LoggingEvent BuildEvent(Level level, string message, Exception exception, StackTrace stackTrace)
        {
            var loggingEvent = new LoggingEvent(DeclaringType, logger.Repository, logger.Name, level, message, exception);
            SetProperties(loggingEvent, stackTrace);

            return loggingEvent;
        }

        /// <summary>
        /// The property names here are the keys SQLiteAppender reads. IsIgnoreDebug is always set
        /// because the appender unboxes it directly to bool.
        /// </summary>
        private static void SetProperties(LoggingEvent loggingEvent, StackTrace stackTrace)
        {
            var principal = Principal.Current;
            // SessionId is added only when a principal is current; otherwise the key is absent
            // from the event.
            if (principal != null)
                loggingEvent.Properties["SessionId"] = principal.Identity.SessionId;

            if (stackTrace != null)
                loggingEvent.Properties["StackTrace"] = stackTrace.ToString();

            var context = LogContext.Current;
            loggingEvent.Properties["IsIgnoreDebug"] = context.IsIgnoreDebug;
            // Each built event gets a fresh Id and the next running number, even if an appender
            // later drops it, so stored running numbers can have gaps.
            loggingEvent.Properties["Id"] = Comb.NewGuid();
            loggingEvent.Properties["RunningNumber"] = runningNumberCounter.Increment();
            loggingEvent.Properties["EraId"] = context.EraId;
            loggingEvent.Properties["RunId"] = context.RunId;
            loggingEvent.Properties["ResponderMoldId"] = context.ResponderMoldId;
            loggingEvent.Properties["ResponderId"] = context.ResponderId;
            // The enum is stored as its int value, which matches the integer fallback of 0 that
            // SQLiteAppender uses for this column.
            loggingEvent.Properties["MetaModelSource"] = (int)context.MetaModelSource;
            loggingEvent.Properties["MetaModelKey"] = Util.NullSafeToString(context.MetaModelKey);
        }

        #region ILogger の実装

        /// <summary>
        /// Each Is*Enabled property asks log4net whether this logger's effective level admits that
        /// level under the current configuration.
        /// </summary>
        public bool IsDebugEnabled { get { return logger.IsEnabledFor(Level.Debug); } }

        public void Debug(string format, params object[] args)
        {
            if (IsDebugEnabled)
                logger.Log(BuildEvent(Level.Debug, null, format, args));
        }

        public void Debug(string message, Exception exception)
        {
            if (IsDebugEnabled)
                logger.Log(BuildEvent(Level.Debug, message, exception, null));
        }

        public void Debug(string message)
        {
            if (IsDebugEnabled)
                logger.Log(BuildEvent(Level.Debug, message, null));
        }

        public bool IsInfoEnabled { get { return logger.IsEnabledFor(Level.Info); } }

        public void Info(string format, params object[] args)
        {
            if (IsInfoEnabled)
                logger.Log(BuildEvent(Level.Info, null, format, args));
        }

        public void Info(string message, Exception exception)
        {
            if (IsInfoEnabled)
                logger.Log(BuildEvent(Level.Info, message, exception, null));
        }

        public void Info(string message)
        {
            if (IsInfoEnabled)
                logger.Log(BuildEvent(Level.Info, message, null));
        }

        public bool IsWarnEnabled { get { return logger.IsEnabledFor(Level.Warn); } }

        public void Warn(string format, params object[] args)
        {
            if (IsWarnEnabled)
                logger.Log(BuildEvent(Level.Warn, null, format, args));
        }

        public void Warn(string message, Exception exception)
        {
            if (IsWarnEnabled)
                logger.Log(BuildEvent(Level.Warn, message, exception, null));
        }

        public void Warn(string message)
        {
            if (IsWarnEnabled)
                logger.Log(BuildEvent(Level.Warn, message, null));
        }

        public bool IsErrorEnabled { get { return logger.IsEnabledFor(Level.Error); } }

        public void Error(string format, params object[] args)
        {
            if (IsErrorEnabled)
                logger.Log(BuildEvent(Level.Error, null, format, args));
        }

        public void Error(string message, Exception exception)
        {
            if (IsErrorEnabled)
                logger.Log(BuildEvent(Level.Error, message, exception, null));
        }

        /// <summary>
        /// Only Error and Fatal have an overload that records a caller-supplied stack trace in the
        /// StackTrace property.
        /// </summary>
        public void Error(string message, Exception exception, StackTrace stackTrace)
        {
            if (IsErrorEnabled)
                logger.Log(BuildEvent(Level.Error, message, exception, stackTrace));
        }

        public void Error(string message)
        {
            if (IsErrorEnabled)
                logger.Log(BuildEvent(Level.Error, message, null));
        }

        public bool IsFatalEnabled { get { return logger.IsEnabledFor(Level.Fatal); } }

        public void Fatal(string format, params object[] args)
        {
            if (IsFatalEnabled)
                logger.Log(BuildEvent(Level.Fatal, null, format, args));
        }

        public void Fatal(string message, Exception exception)
        {
            if (IsFatalEnabled)
                logger.Log(BuildEvent(Level.Fatal, message, exception, null));
        }

        public void Fatal(string message, Exception exception, StackTrace stackTrace)
        {
            if (IsFatalEnabled)
                logger.Log(BuildEvent(Level.Fatal, message, exception, stackTrace));
        }

        public void Fatal(string message)
        {
            if (IsFatalEnabled)
                logger.Log(BuildEvent(Level.Fatal, message, null));
        }

        /// <summary>
        /// Returns the ambient LogContext.Current, the same object SetProperties reads, rather than
        /// state held by this logger.
        /// </summary>
        public LogContext Context
        {
            get { return LogContext.Current; }
        }

        #endregion

        /// <summary>
        /// Matches on Level.Value, so any level that shares a standard level's value maps like that
        /// level. Any other level, such as Trace or Notice, becomes Warn; a Level.Error event, for
        /// example, gives LogLevel.Error, whose int value SQLiteAppender stores.
        /// </summary>
        internal static LogLevel ToLogLevel(Level level)
        {
            int levelValue = level.Value;
            if (levelValue == Level.Debug.Value) return LogLevel.Debug;
            if (levelValue == Level.Info.Value) return LogLevel.Info;
            if (levelValue == Level.Warn.Value) return LogLevel.Warn;
            if (levelValue == Level.Error.Value) return LogLevel.Error;
            if (levelValue == Level.Fatal.Value) return LogLevel.Fatal;
            return LogLevel.Warn;
        }
    }
}
