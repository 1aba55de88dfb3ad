// Stands in for the SimplSockets library (not served by NuGet); written from its callers.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace SimplSockets
{
    /// <summary>
    /// One connected socket. Each message goes as a frame: payload length (4 bytes), message id
    /// (4 bytes), payload. A thread reads the frames and hands them on; the first failure closes the
    /// socket and is reported once, unless Close was called first.
    /// </summary>
    internal class Connection
    {
        private const int HeaderSize = 8;

        private readonly Socket _socket;
        private readonly int _maxMessageSize;
        private readonly Action<ReceivedMessage> _received;
        private readonly Action<Connection, Exception> _failed;
        private readonly object _writeLock = new object();
        private int _closed;

        public Connection(Socket socket, int messageBufferSize, int communicationTimeout, int maxMessageSize, bool useNagleAlgorithm,
            Action<ReceivedMessage> received, Action<Connection, Exception> failed)
        {
            _socket = socket;
            _socket.ReceiveBufferSize = messageBufferSize;
            _socket.SendBufferSize = messageBufferSize;
            _socket.SendTimeout = communicationTimeout;
            _socket.NoDelay = !useNagleAlgorithm;
            _maxMessageSize = maxMessageSize;
            _received = received;
            _failed = failed;
        }

        public void Start()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "SimplSockets reader" }.Start();
        }

        /// <summary>
        /// Sends one frame; returns false (after reporting the failure) when the socket fails.
        /// </summary>
        public bool Write(int messageId, byte[] message)
        {
            if (message.Length > _maxMessageSize)
            {
                throw new ArgumentException($"Message of {message.Length} bytes exceeds the maximum of {_maxMessageSize} bytes.", nameof(message));
            }

            var frame = new byte[HeaderSize + message.Length];
            BitConverter.GetBytes(message.Length).CopyTo(frame, 0);
            BitConverter.GetBytes(messageId).CopyTo(frame, 4);
            message.CopyTo(frame, HeaderSize);
            try
            {
                lock (_writeLock)
                {
                    for (int sent = 0; sent < frame.Length;)
                    {
                        sent += _socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Fail(ex);
                return false;
            }
        }

        /// <summary>
        /// Closes the socket without reporting a failure.
        /// </summary>
        public void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) == 0)
            {
                CloseSocket();
            }
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[HeaderSize];
                while (true)
                {
                    ReadExactly(header);
                    int length = BitConverter.ToInt32(header, 0);
                    if (length < 0 || length > _maxMessageSize)
                    {
                        throw new InvalidDataException($"Received a message length of {length} bytes; the maximum is {_maxMessageSize} bytes.");
                    }
                    var message = new byte[length];
                    ReadExactly(message);
                    _received(new ReceivedMessage(this, BitConverter.ToInt32(header, 4), message));
                }
            }
            catch (ThreadAbortException)
            {
                // The process is ending: nothing failed.
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
        }

        private void ReadExactly(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int count = _socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                if (count == 0)
                {
                    throw new IOException("The connection was closed by the remote end.");
                }
                read += count;
            }
        }

        private void Fail(Exception exception)
        {
            if (Interlocked.Exchange(ref _closed, 1) == 0)
            {
                CloseSocket();
                _failed(this, exception);
            }
        }

        private void CloseSocket()
        {
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException) { }
            _socket.Close();
        }
    }
}
