using System;
using System.Runtime.Serialization;

namespace Drasanex {
    /// <summary>
    /// Thrown when the program or its deployment is wrong, not its input.
    /// </summary>
    [Serializable]
    public class CodeException : EaException {
        public CodeException(string message)
            : base(message) {
        }

        protected CodeException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
