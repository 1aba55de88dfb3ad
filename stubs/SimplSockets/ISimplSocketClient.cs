// Stands in for the SimplSockets library (not served by NuGet); written from its callers.
using System;
using System.Net;

namespace SimplSockets
{
    /// <summary>
    /// A socket client that sends length-framed messages to a SimplSocketServer.
    /// </summary>
    public interface ISimplSocketClient
    {
        /// <summary>
        /// Connects to the server; returns false when the connection cannot be made.
        /// </summary>
        bool Connect(EndPoint endPoint);

        /// <summary>
        /// Sends a message without waiting for a reply.
        /// </summary>
        void Send(byte[] message);

        /// <summary>
        /// Sends a message and waits for the server's reply to it; returns null when no reply comes
        /// within the communication timeout or the connection is lost.
        /// </summary>
        byte[] SendReceive(byte[] message);

        /// <summary>
        /// Closes the connection; Connect may be called again afterwards.
        /// </summary>
        void Close();

        /// <summary>
        /// Raised for every message that is not the reply to a SendReceive (e.g. a server broadcast).
        /// </summary>
        event EventHandler<MessageReceivedArgs> MessageReceived;

        /// <summary>
        /// Raised once when the connection fails or is dropped by the server.
        /// </summary>
        event EventHandler<SocketErrorArgs> Error;
    }
}
