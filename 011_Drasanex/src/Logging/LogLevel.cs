namespace Drasanex {
    /// <summary>
    /// The level of a log message; the values are stored in the log.
    /// </summary>
    public enum LogLevel {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        Fatal = 4
    }
}
