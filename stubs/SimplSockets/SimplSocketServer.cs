// Stands in for the SimplSockets library (not served by NuGet); written from its callers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SimplSockets
{
    /// <summary>
    /// TCP server for SimplSocketClients: raises MessageReceived for each client message, replies
    /// to one message, or broadcasts a message to every connected client.
    /// </summary>
    public class SimplSocketServer
    {
        /// <summary>
        /// Message id of server-initiated messages; clients never use it for their own.
        /// </summary>
        internal const int BroadcastMessageId = 0;

        private readonly Func<Socket> _socketFunc;
        private readonly int _messageBufferSize;
        private readonly int _communicationTimeout;
        private readonly int _maxMessageSize;
        private readonly bool _useNagleAlgorithm;
        private readonly List<Connection> _connections = new List<Connection>();
        private Socket _listener;
        private volatile bool _isClosed;

        /// <summary>
        /// Creates a server that is not yet listening; the arguments are as for SimplSocketClient.
        /// </summary>
        public SimplSocketServer(Func<Socket> socketFunc, int messageBufferSize, int communicationTimeout, int maxMessageSize, bool useNagleAlgorithm)
        {
            _socketFunc = socketFunc;
            _messageBufferSize = messageBufferSize;
            _communicationTimeout = communicationTimeout;
            _maxMessageSize = maxMessageSize;
            _useNagleAlgorithm = useNagleAlgorithm;
        }

        /// <summary>
        /// Raised, on a thread of its own, for every message a client sends, so messages are handled
        /// at the same time.
        /// </summary>
        public event EventHandler<MessageReceivedArgs> MessageReceived;

        /// <summary>
        /// Raised when a client connection fails or is dropped (the client is then forgotten).
        /// </summary>
        public event EventHandler<SocketErrorArgs> Error;

        /// <summary>
        /// Starts accepting clients on the endpoint.
        /// </summary>
        public void Listen(IPEndPoint localEndPoint)
        {
            _listener = _socketFunc();
            _listener.Bind(localEndPoint);
            _listener.Listen(100);
            var listener = _listener;
            new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "SimplSockets listener" }.Start();
        }

        /// <summary>
        /// Sends the reply to one received message back to the client that sent it.
        /// </summary>
        public void Reply(byte[] message, ReceivedMessage receivedMessage)
        {
            receivedMessage.Connection.Write(receivedMessage.MessageId, message);
        }

        /// <summary>
        /// Sends the message to every connected client.
        /// </summary>
        public void Broadcast(byte[] message)
        {
            Connection[] connections;
            lock (_connections)
            {
                connections = _connections.ToArray();
            }
            foreach (var connection in connections)
            {
                connection.Write(BroadcastMessageId, message);
            }
        }

        /// <summary>
        /// Stops listening and drops every client.
        /// </summary>
        public void Close()
        {
            _isClosed = true;
            _listener?.Close();
            lock (_connections)
            {
                _connections.ForEach(connection => connection.Close());
                _connections.Clear();
            }
        }

        private void AcceptLoop(Socket listener)
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = listener.Accept();
                }
                catch (Exception ex)
                {
                    if (!_isClosed)
                    {
                        Error?.Invoke(this, new SocketErrorArgs(ex));
                    }
                    return;
                }
                var connection = new Connection(socket, _messageBufferSize, _communicationTimeout, _maxMessageSize, _useNagleAlgorithm, OnReceived, OnFailed);
                lock (_connections)
                {
                    _connections.Add(connection);
                }
                connection.Start();
            }
        }

        private void OnReceived(ReceivedMessage receivedMessage)
        {
            new Thread(() => MessageReceived?.Invoke(this, new MessageReceivedArgs(receivedMessage))) { IsBackground = true }.Start();
        }

        private void OnFailed(Connection connection, Exception exception)
        {
            lock (_connections)
            {
                _connections.Remove(connection);
            }
            Error?.Invoke(this, new SocketErrorArgs(exception));
        }
    }
}
