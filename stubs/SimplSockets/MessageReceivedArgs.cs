// Stands in for the SimplSockets library (not served by NuGet); written from its callers.
using System;

namespace SimplSockets
{
    /// <summary>
    /// A message that arrived over a connection.
    /// </summary>
    public class ReceivedMessage
    {
        internal ReceivedMessage(Connection connection, int messageId, byte[] message)
        {
            Connection = connection;
            MessageId = messageId;
            Message = message;
        }

        /// <summary>
        /// The connection it came through, so that the server can reply on it.
        /// </summary>
        internal Connection Connection { get; }

        /// <summary>
        /// The sender's id of the message, which the reply carries back.
        /// </summary>
        internal int MessageId { get; }

        /// <summary>
        /// The message bytes.
        /// </summary>
        public byte[] Message { get; }
    }

    /// <summary>
    /// Arguments of the MessageReceived events.
    /// </summary>
    public class MessageReceivedArgs : EventArgs
    {
        internal MessageReceivedArgs(ReceivedMessage receivedMessage)
        {
            ReceivedMessage = receivedMessage;
        }

        public ReceivedMessage ReceivedMessage { get; }
    }

    /// <summary>
    /// Arguments of the Error events.
    /// </summary>
    public class SocketErrorArgs : EventArgs
    {
        internal SocketErrorArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
