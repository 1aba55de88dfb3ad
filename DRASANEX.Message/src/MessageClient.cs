/*
 * Wraps a SimplSockets client for one fixed endpoint, passing received messages on and turning
 * client errors into a disconnect. A shared volatile connected flag ties the parts together: an
 * error clears it, raises Disconnected and starts a periodic timer. Each timer tick closes the old
 * socket and calls Connect until it succeeds, then stops the timer and raises Reconnected. The
 * send methods check the flag first and throw when it is false. The first connection is opened
 * only by calling Connect; when that fails, the timer retries it as after an error.
 */
using DRASANEX.CrossCutter;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using SimplSockets;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DRASANEX.Message
{
    public class MessageClient
    {
        private LogService _log;
        private ISimplSocketClient _client;
        private readonly IPEndPoint _remoteEndPoint;
        private readonly int _hostReconnectIntervalMilliseconds;
        private volatile bool _isConnected;
        private readonly Timer _reconnectTimer;
        private readonly object _reconnectLock = new object();

        public MessageClient(string address, int port, int hostReconnectIntervalMilliseconds)
        {
            _log = new LogService(GetType());

            _log.Info("Creating 'SimplSocketServer' object.");

            // Create simple socket client
            _client = new SimplSocketClient(() => new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp),
                65536, EAAppSettings.CommunicationTimeout, 10485760, false);
            _client.MessageReceived += (sender, e) => { MessageReceived?.Invoke(sender, e); };
            // Any socket error goes through DisconnectFromServer, so it starts the reconnect
            // cycle.
            _client.Error += (sender, e) =>
            {
                _log.Error("SimpleSocketClient.Error: {0}", e.Exception);
                DisconnectFromServer();
            };


            _remoteEndPoint = new IPEndPoint(EasySwitchHelper.GetIpAddress(address), port);
            _hostReconnectIntervalMilliseconds = hostReconnectIntervalMilliseconds;
            // The timer is created stopped and is only started by DisconnectFromServer or a failed Connect.
            _reconnectTimer = new Timer(ReconnectToServer, null, Timeout.Infinite, Timeout.Infinite);
            _isConnected = false;
        }

        #region Connection
        public bool Connect()
        {
            _log.Info($"Client connecting to server: {_remoteEndPoint.ToString()}");
            _isConnected = _client.Connect(_remoteEndPoint);
            if (!_isConnected)
            {
                _reconnectTimer.Change(_hostReconnectIntervalMilliseconds, _hostReconnectIntervalMilliseconds);
            }
            return _isConnected;
        }
        /// <summary>
        /// Close Stream and Socket.
        /// </summary>
        public void Disconnect()
        {
            _reconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _isConnected = false;
            _log.Info($"Client disconnecting from server: {_remoteEndPoint.ToString()}");
            _client.Close();
        }

        public override string ToString()
        {
            return $"Client is listening on: {_remoteEndPoint.ToString()}";
        }

        public event EventHandler Disconnected;
        public event EventHandler Reconnected;
        public event EventHandler<MessageReceivedArgs> MessageReceived;

        private void DisconnectFromServer()
        {
            // The check outside the lock is a cheap early exit. The check inside the lock makes
            // sure that errors arriving together raise Disconnected and start the timer only once.
            if (!_isConnected) return;

            lock (_reconnectLock)
            {
                if (!_isConnected) return;

                Disconnected?.Invoke(this, EventArgs.Empty);
                // With an interval of 5000, the first retry runs 5 s after the error and then
                // every 5 s until one succeeds.
                _reconnectTimer.Change(_hostReconnectIntervalMilliseconds, _hostReconnectIntervalMilliseconds);
                _isConnected = false;
            }
        }
        private void ReconnectToServer(object state)
        {
            if (_isConnected) return;

            lock (_reconnectLock)
            {
                // Timer callbacks can overlap on pool threads, so a tick that was queued before a
                // successful reconnect returns here instead of reconnecting again.
                if (_isConnected) return;

                try
                {
                    // Close errors are swallowed so that a broken socket cannot stop the retry.
                    _client.Close();
                    _isConnected = false;
                }
                catch (Exception) { }

                // On failure the timer keeps running, so the next tick tries again.
                if (!Connect()) return;

                _isConnected = true;
                _reconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                Reconnected?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Send/Receive messages
        public byte[] SendReceiveMessage(byte[] message)
        {
            checkConnection();

            _log.Debug("Sending/Receive");

            var response = _client.SendReceive(message);

            _log.Info($"Message sent, response received from server.");

            return response;
        }
        public void SendMessage(byte[] message)
        {
            checkConnection();

            _log.Debug($"Send Message");

            _client.Send(message);

            _log.Info($"Message sent to server.");
        }

        private void checkConnection()
        {
            if (!_isConnected)
            {
                throw new UnauthorizedAccessException("Your current session can't connect to the server, please refresh page and try again in a few minutes.");
            }
        }
        #endregion
    }
}
