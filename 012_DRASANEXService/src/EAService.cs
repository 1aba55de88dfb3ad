using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using DRASANEX.App;
using DRASANEX.App.Services;
using DRASANEX.CrossCutter;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.Events;
using DRASANEX.Domain.Message;
using SimplSockets;

namespace DRASANEX.Service
{
    /// <summary>
    /// The back end's service: takes each serialized MessageRequest from the socket, hands it to
    /// EAWinServiceManager and replies with the serialized MessageResponse; SendToClient is broadcast to every client.
    /// </summary>
    public class EAService : ServiceBase
    {
        private const int MaxMessageSize = 10485760;

        private LogService _log;
        private SharedApplicationRepository _repository;
        private EAWinServiceManager _manager;
        private SimplSocketServer _server;
        private BlockingCollection<ReceivedMessage> _requests;

        public EAService()
        {
            this.ServiceName = "DRASANEX";
            _log = new LogService(this.GetType());
        }

        /// <summary>
        /// Where the config file says the service listens: appSettings ServiceAddress and ServicePort.
        /// </summary>
        public static IPEndPoint ConfiguredEndPoint
        {
            get { return new IPEndPoint(IPAddress.Parse(EAAppSettings.ServiceAddress), EAAppSettings.ServicePort); }
        }

        protected override void OnStart(string[] args)
        {
            this.Start(ConfiguredEndPoint);
        }

        protected override void OnStop()
        {
            this.Stop();
        }

        /// <summary>
        /// Creates the repositories (demo mode when the saved settings say so), the manager and the socket server.
        /// </summary>
        public void Start(IPEndPoint endPoint)
        {
            _log.Info("Service starting on {0}", endPoint);

            _repository = new SharedApplicationRepository(this.EventLog);
            if (_repository.CheckForDemoMode)
            {
                _log.Info("Saved settings are in demo mode: using the mock repositories.");
                _repository.ChangeToMockRepositories(true);
            }

            EAWinServiceManager.PurgingOldActivityLog();
            _manager = new EAWinServiceManager(_repository);
            _manager.SendToClient += this.SendToClient;

            _server = new SimplSocketServer(() => new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp),
                65536, EAAppSettings.CommunicationTimeout, MaxMessageSize, false);
            _requests = new BlockingCollection<ReceivedMessage>();
            new Thread(this.ServeRequests) { IsBackground = true, Name = "Requests" }.Start();
            _server.MessageReceived += (sender, e) => _requests.Add(e.ReceivedMessage);
            _server.Error += (sender, e) => _log.Debug("Socket: {0}", e.Exception.Message);
            _server.Listen(endPoint);

            new ScheduleService(_repository).CheckNextOnAllSchedules();

            _log.Info("Service started on {0}", endPoint);
        }

        public new void Stop()
        {
            _log.Info("Service stopping");
            _server?.Close();
            _requests?.CompleteAdding();
            _manager?.Dispose();
            _log.Info("Service stopped");
        }

        /// <summary>
        /// Requests are served one at a time in the order they arrive, as the data files are not shared safely.
        /// </summary>
        private void ServeRequests()
        {
            foreach (var received in _requests.GetConsumingEnumerable())
            {
                var messageResponse = new MessageResponse();
                try
                {
                    var messageRequest = received.Message.Deserialize<MessageRequest>();
                    _manager.ActionRequest(messageRequest, messageResponse);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    messageResponse.Response.AddError(ex.Message);
                }

                _server.Reply(messageResponse.Serialize(), received);
            }
        }

        private void SendToClient(object sender, MessageResponseArgs e)
        {
            _server.Broadcast(e.ServerResponse.Serialize());
        }
    }
}
