/*
 * Declares the logging contract: for each of five levels, Debug through Fatal, a flag telling
 * whether that level is on, plus overloads that take a format with arguments, a message with an
 * exception, or a plain message. Error and Fatal also accept a captured StackTrace, and Context
 * exposes the current thread's LogContext.
 */
using System;
using System.Diagnostics;

namespace Drasanex {
    /// <summary>
    /// Writes log messages of one source at the five levels.
    /// </summary>
    public interface ILogger {
        /// <summary>
        /// Callers can test the flag before building a costly message; Log's NullLogger returns
        /// false for every level and drops every message.
        /// </summary>
        bool IsDebugEnabled { get; }

        void Debug(string format, params object[] args);

        void Debug(string message, Exception exception);

        void Debug(string message);

        bool IsInfoEnabled { get; }

        void Info(string format, params object[] args);

        void Info(string message, Exception exception);

        void Info(string message);

        bool IsWarnEnabled { get; }

        void Warn(string format, params object[] args);

        void Warn(string message, Exception exception);

        void Warn(string message);

        bool IsErrorEnabled { get; }

        void Error(string format, params object[] args);

        void Error(string message, Exception exception);

        void Error(string message, Exception exception, StackTrace stackTrace);

        void Error(string message);

        bool IsFatalEnabled { get; }

        void Fatal(string format, params object[] args);

        void Fatal(string message, Exception exception);

        void Fatal(string message, Exception exception, StackTrace stackTrace);

        void Fatal(string message);

        /// <summary>
        /// The context of the current thread that goes with each message.
        /// </summary>
        LogContext Context { get; }
    }
}
