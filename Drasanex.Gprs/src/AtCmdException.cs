/*
 * Defines the exception that SendCmd throws when a modem replies with ERROR or stays silent. It
 * carries a message, an optional inner exception and serialization support.
 */
using System;
using System.Runtime.Serialization;

namespace Drasanex.Gprs {
    [Serializable]
    public class AtCmdException : EaException {
        public AtCmdException(string message)
            : base(message) {
        }

        public AtCmdException(string message, Exception innerException)
            : base(message, innerException) {
        }

        protected AtCmdException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
