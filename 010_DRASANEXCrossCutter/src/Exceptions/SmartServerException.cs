namespace DRASANEX.CrossCutter.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when the device server cannot be reached or is not set up.
    /// </summary>
    [Serializable]
    public class SmartServerException : Exception
    {
        /// <summary>
        /// Creates the exception; args fill the message's {0}, {1}... places.
        /// </summary>
        public SmartServerException(string message, params object[] args)
            : base(TextFormat.Format(message, args))
        {
        }

        /// <summary>
        /// Recreates the exception after it crossed the socket.
        /// </summary>
        protected SmartServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
