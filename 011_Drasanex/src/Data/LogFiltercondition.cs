namespace Drasanex.Data {
    /// <summary>
    /// The levels of the log messages to list.
    /// </summary>
    public sealed class LogFiltercondition {
        public bool DebugLevel { get; set; }

        public bool InfoLevel { get; set; }

        public bool WarnLevel { get; set; }

        public bool ErrorLevel { get; set; }

        public bool FatalLevel { get; set; }

        /// <summary>
        /// Whether every level is chosen, so that no filter is needed.
        /// </summary>
        public bool IsAllLevel() {
            return DebugLevel && InfoLevel && WarnLevel && ErrorLevel && FatalLevel;
        }
    }
}
