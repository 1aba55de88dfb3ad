using System;

namespace Drasanex {
    /// <summary>
    /// The kind of meta model that a log message concerns.
    /// </summary>
    public enum MetaModelSource {
        None = 0
    }

    /// <summary>
    /// What the current thread is working on, written with each log message.
    /// </summary>
    public sealed class LogContext {
        [ThreadStatic]
        private static LogContext current;

        /// <summary>
        /// The context of the current thread; never null.
        /// </summary>
        public static LogContext Current {
            get {
                return current ?? (current = new LogContext());
            }
        }

        /// <summary>
        /// Whether Debug messages are left out of the log.
        /// </summary>
        public bool IsIgnoreDebug { get; set; }

        public long EraId { get; set; }

        public long RunId { get; set; }

        public Guid ResponderMoldId { get; set; }

        public Guid ResponderId { get; set; }

        public MetaModelSource MetaModelSource { get; set; }

        public object MetaModelKey { get; set; }
    }
}
