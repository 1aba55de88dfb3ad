using System;
using System.Runtime.Serialization;

namespace Drasanex {
    /// <summary>
    /// The base of the exceptions that the Drasanex libraries throw.
    /// </summary>
    [Serializable]
    public class EaException : Exception {
        public EaException() {
        }

        public EaException(string message)
            : base(message) {
        }

        public EaException(string message, Exception innerException)
            : base(message, innerException) {
        }

        protected EaException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
