/*
 * Runs MessageClient and MessageClientService over loopback against a server that each test
 * instance starts itself. Before each call a test sets _answer, and the server's handler stores
 * the decoded request in _received and replies with that answer. Each client registers its
 * disconnect in _disconnects, and Dispose runs those before it closes the server. The reconnect
 * tests close the server and start a new one on the same port, which is why _server can be
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using SimplSockets;
using Xunit;

namespace DRASANEX.Message.Tests
{
    /// <summary>
    /// The message client against a SimplSocketServer that plays the service: it records each
    /// MessageRequest and replies with the MessageResponse that the test's answer gives.
    /// </summary>
    public class MessageClientServiceTests : IDisposable
    {
        /// <summary>
        /// Bounds every event wait, so an event that never comes fails the test instead of hanging
        /// it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Picked once per test instance, so a restarted server listens where the client already
        /// points.
        /// </summary>
        private readonly int _port = FreePort();
        /// <summary>
        /// Dispose runs these before closing the server, so no client is left trying to reconnect.
        /// </summary>
        private readonly List<Action> _disconnects = new List<Action>();
        /// <summary>
        /// An empty reply until a test sets its own answer.
        /// </summary>
        private Func<MessageRequest, BaseResponse> _answer = request => new BaseResponse();
        /// <summary>
        /// Written on the server's receive thread; the tests read it only after a synchronous call
        /// has returned its reply.
        /// </summary>
        private MessageRequest _received;
        private SimplSocketServer _server;

        public MessageClientServiceTests()
        {
            _server = StartServer();
        }

        public void Dispose()
        {
            _disconnects.ForEach(disconnect => disconnect());
            _server.Close();
        }

        [Theory]
        [InlineData(CrudType.Create, EAAppMethodType.GroupSave)]
        [InlineData(CrudType.Update, EAAppMethodType.GroupUpdate)]
        [InlineData(CrudType.Delete, EAAppMethodType.GroupDelete)]
        public void GroupActionAsksTheWebsiteApplicationForTheActionsMethodAndReadsTheTypedReply(CrudType action, EAAppMethodType method)
        {
            // The answer echoes the request's GroupId, so a GroupId of "7" in the reply shows both
            // that the typed request reached the server and that the typed reply was read back.
            _answer = request => new GroupNewResponse { GroupId = ((GroupNewRequest)request.Request).Item.GroupId };
            var groupRequest = new GroupNewRequest();
            groupRequest.Item.Action = action;
            groupRequest.Item.GroupId = "7";

            var response = ConnectedService().GroupAction(groupRequest);

            Assert.Equal(EAAppType.EAWebsiteApplication, _received.ApplicationType);
            Assert.Equal(method, _received.MethodToCall);
            Assert.Equal("7", response.GroupId);
        }

        [Fact]
        public void ScheduleCheckOnsCarriesItsRequestToTheService()
        {
            _answer = request => new ScheduleCheckOnsResponse();

            ConnectedService().ScheduleCheckOns(new ScheduleCheckOnsRequest());

            Assert.Equal(EAAppMethodType.ScheduleCheckAllOns, _received.MethodToCall);
            Assert.IsType<ScheduleCheckOnsRequest>(_received.Request);
        }

        [Fact]
        public void PassesABroadcastOnAsAMessageResponse()
        {
            var service = ConnectedService();
            var received = new ManualResetEventSlim();
            MessageResponse broadcast = null;
            // The handler is attached before the sync call, so a broadcast can't arrive
            // unobserved.
            service.MessageReceived += (sender, e) => { broadcast = e.ServerResponse; received.Set(); };
            // Once the server has answered the client, it has the client among those it broadcasts to.
            service.SyncServerSwitchesToLocalCache();

            // The broadcast is serialized the same way as the replies, so the client must tell it
            // apart from an answer and raise MessageReceived for it.
            _server.Broadcast(new MessageResponse { Response = new GroupNewResponse { GroupId = "7" } }.Serialize());

            Assert.True(received.Wait(Wait));
            Assert.Equal("7", ((GroupNewResponse)broadcast.Response).GroupId);
        }

        [Fact]
        public void ADroppedConnectionRaisesDisconnectedAndIsMadeAgainWhenTheServerIsBack()
        {
            var client = new MessageClient(IPAddress.Loopback.ToString(), _port, 100);
            _disconnects.Add(client.Disconnect);
            var disconnected = new ManualResetEventSlim();
            var reconnected = new ManualResetEventSlim();
            client.Disconnected += (sender, e) => disconnected.Set();
            client.Reconnected += (sender, e) => reconnected.Set();
            // Closing the server drops the connection, so Disconnected must be raised within the
            // wait.
            Assert.True(client.Connect());

            _server.Close();
            Assert.True(disconnected.Wait(Wait));
            // ReuseAddress on the listening socket lets the new server bind the port just
            // released.
            _server = StartServer();

            // No further Connect call is made, so the client must reconnect by itself and then
            // complete a round trip.
            Assert.True(reconnected.Wait(Wait));
            Assert.NotNull(client.SendReceiveMessage(new MessageRequest().Serialize()));
        }

        [Fact]
        public void SendsFailBeforeAConnectionAndAFailedFirstConnectIsMadeWhenTheServerIsUp()
        {
            var client = new MessageClient(IPAddress.Loopback.ToString(), _port, 100);
            _disconnects.Add(client.Disconnect);
            var reconnected = new ManualResetEventSlim();
            client.Reconnected += (sender, e) => reconnected.Set();
            // A send before any Connect throws instead of queueing the message.
            Assert.Throws<UnauthorizedAccessException>(() => client.SendMessage(new MessageRequest().Serialize()));

            _server.Close();
            // With no server, the first Connect returns false, yet the client must keep trying and
            // raise Reconnected once the server is back.
            Assert.False(client.Connect());
            _server = StartServer();

            Assert.True(reconnected.Wait(Wait));
            Assert.NotNull(client.SendReceiveMessage(new MessageRequest().Serialize()));
        }

        private MessageClientService ConnectedService()
        {
            // Registering the disconnect before connecting means Dispose still runs it if
            // ConnectToServer throws.
            var service = new MessageClientService(new MessageClientRequest { IpAddress = IPAddress.Loopback.ToString(), Port = _port });
            _disconnects.Add(service.DisconnectFromServer);
            service.ConnectToServer();
            return service;
        }

        /// <summary>
        /// Builds a listening server whose handler decodes each request into _received and replies
        /// to that same received message, so the reply goes back to the sender.
        /// </summary>
        private SimplSocketServer StartServer()
        {
            var server = new SimplSocketServer(() =>
                {
                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Lets a server started after Close bind the same port straight away.
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    return socket;
                }, 65536, 10000, 10485760, false);
            server.MessageReceived += (sender, e) =>
            {
                _received = e.ReceivedMessage.Message.Deserialize<MessageRequest>();
                server.Reply(new MessageResponse { Response = _answer(_received) }.Serialize(), e.ReceivedMessage);
            };
            server.Listen(new IPEndPoint(IPAddress.Loopback, _port));
            return server;
        }

        private static int FreePort()
        {
            // Binding port 0 makes the operating system pick a free port, which is read back and
            // then released for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
