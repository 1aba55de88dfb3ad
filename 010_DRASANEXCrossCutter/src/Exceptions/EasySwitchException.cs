namespace DRASANEX.CrossCutter.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when an easy switch cannot be read, written or set up.
    /// </summary>
    [Serializable]
    public class EasySwitchException : Exception
    {
        /// <summary>
        /// Creates the exception; args fill the message's {0}, {1}... places.
        /// </summary>
        public EasySwitchException(string message, params object[] args)
            : base(TextFormat.Format(message, args))
        {
        }

        /// <summary>
        /// Recreates the exception after it crossed the socket.
        /// </summary>
        protected EasySwitchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
