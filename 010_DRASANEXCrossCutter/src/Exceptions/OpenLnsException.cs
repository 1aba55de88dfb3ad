namespace DRASANEX.CrossCutter.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when the LonWorks network server fails or refuses a request.
    /// </summary>
    [Serializable]
    public class OpenLnsException : Exception
    {
        /// <summary>
        /// Creates the exception; args fill the message's {0}, {1}... places.
        /// </summary>
        public OpenLnsException(string message, params object[] args)
            : base(TextFormat.Format(message, args))
        {
        }

        /// <summary>
        /// Recreates the exception after it crossed the socket.
        /// </summary>
        protected OpenLnsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
