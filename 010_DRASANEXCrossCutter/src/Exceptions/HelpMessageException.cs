namespace DRASANEX.CrossCutter.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown after the command line help has been shown, to end the processing of the command.
    /// </summary>
    [Serializable]
    public class HelpMessageException : Exception
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        public HelpMessageException()
            : base("Command line help displayed.")
        {
        }

        /// <summary>
        /// Recreates the exception after it crossed the socket.
        /// </summary>
        protected HelpMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
