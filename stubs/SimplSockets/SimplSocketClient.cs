// Stands in for the SimplSockets library (not served by NuGet); written from its callers.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace SimplSockets
{
    /// <summary>
    /// TCP client of a SimplSocketServer. Each message carries an id of its own, so SendReceive gets
    /// the reply to its own message while other messages (server broadcasts) go to MessageReceived.
    /// Several threads may send at once.
    /// </summary>
    public class SimplSocketClient : ISimplSocketClient
    {
        private readonly Func<Socket> _socketFunc;
        private readonly int _messageBufferSize;
        private readonly int _communicationTimeout;
        private readonly int _maxMessageSize;
        private readonly bool _useNagleAlgorithm;
        private readonly ConcurrentDictionary<int, TaskCompletionSource<byte[]>> _pendingReplies = new ConcurrentDictionary<int, TaskCompletionSource<byte[]>>();
        private Connection _connection;
        private int _lastMessageId;

        /// <summary>
        /// Creates a client that is not yet connected.
        /// </summary>
        /// <param name="socketFunc">makes a new socket for each connection</param>
        /// <param name="messageBufferSize">socket send and receive buffer size in bytes</param>
        /// <param name="communicationTimeout">milliseconds that a send, or SendReceive's wait for its reply, may take</param>
        /// <param name="maxMessageSize">largest message in bytes, either way</param>
        /// <param name="useNagleAlgorithm">false sends each message at once (TCP no-delay)</param>
        public SimplSocketClient(Func<Socket> socketFunc, int messageBufferSize, int communicationTimeout, int maxMessageSize, bool useNagleAlgorithm)
        {
            _socketFunc = socketFunc;
            _messageBufferSize = messageBufferSize;
            _communicationTimeout = communicationTimeout;
            _maxMessageSize = maxMessageSize;
            _useNagleAlgorithm = useNagleAlgorithm;
        }

        public event EventHandler<MessageReceivedArgs> MessageReceived;
        public event EventHandler<SocketErrorArgs> Error;

        public bool Connect(EndPoint endPoint)
        {
            var socket = _socketFunc();
            try
            {
                socket.Connect(endPoint);
            }
            catch (SocketException)
            {
                socket.Close();
                return false;
            }
            var connection = new Connection(socket, _messageBufferSize, _communicationTimeout, _maxMessageSize, _useNagleAlgorithm, OnReceived, OnFailed);
            Interlocked.Exchange(ref _connection, connection)?.Close();
            connection.Start();
            return true;
        }

        public void Send(byte[] message)
        {
            GetConnection().Write(Interlocked.Increment(ref _lastMessageId), message);
        }

        public byte[] SendReceive(byte[] message)
        {
            var connection = GetConnection();
            int messageId = Interlocked.Increment(ref _lastMessageId);
            var reply = new TaskCompletionSource<byte[]>();
            _pendingReplies[messageId] = reply;
            try
            {
                if (connection.Write(messageId, message) && reply.Task.Wait(_communicationTimeout))
                {
                    return reply.Task.Result;
                }
                return null;
            }
            finally
            {
                _pendingReplies.TryRemove(messageId, out reply);
            }
        }

        public void Close()
        {
            Interlocked.Exchange(ref _connection, null)?.Close();
            ReleasePendingReplies();
        }

        private Connection GetConnection()
        {
            var connection = _connection;
            if (connection == null)
            {
                throw new InvalidOperationException("The client is not connected.");
            }
            return connection;
        }

        private void OnReceived(ReceivedMessage receivedMessage)
        {
            TaskCompletionSource<byte[]> reply;
            if (_pendingReplies.TryRemove(receivedMessage.MessageId, out reply))
            {
                reply.TrySetResult(receivedMessage.Message);
                return;
            }
            if (receivedMessage.MessageId != SimplSocketServer.BroadcastMessageId)
            {
                // A reply that nobody waits for (to a Send, or after a timeout) is dropped: only broadcasts go on.
                return;
            }
            // Handlers run on a thread of their own, so one that sends and waits cannot block the
            // reading thread, and waiting callers cannot starve it of a pool thread.
            new Thread(() => MessageReceived?.Invoke(this, new MessageReceivedArgs(receivedMessage))) { IsBackground = true }.Start();
        }

        private void OnFailed(Connection connection, Exception exception)
        {
            if (Interlocked.CompareExchange(ref _connection, null, connection) != connection)
            {
                return;
            }
            ReleasePendingReplies();
            Error?.Invoke(this, new SocketErrorArgs(exception));
        }

        /// <summary>
        /// Ends every SendReceive that waits on the lost connection, with no reply.
        /// </summary>
        private void ReleasePendingReplies()
        {
            foreach (var reply in _pendingReplies.Values)
            {
                reply.TrySetResult(null);
            }
        }
    }
}
