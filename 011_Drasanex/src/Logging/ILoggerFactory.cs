using System;

namespace Drasanex {
    /// <summary>
    /// Creates the loggers of a logging back end.
    /// </summary>
    public interface ILoggerFactory {
        /// <summary>
        /// Returns the logger of the type.
        /// </summary>
        ILogger Create(Type type);

        /// <summary>
        /// Writes out the messages that the back end still holds.
        /// </summary>
        void FlushBuffers();
    }
}
