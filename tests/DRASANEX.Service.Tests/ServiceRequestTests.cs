/*
 * Runs the service's request path in one process, with a client on loopback. Demo mode is turned
 * on in the constructor and off again in Dispose, before the client disconnects and the service
 * stops, because settings persist between tests.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Message;
using DRASANEX.Service;
using Xunit;

namespace DRASANEX.Service.Tests
{
    /// <summary>
    /// The service's request path end to end in one process: the service on a free loopback port, in demo mode.
    /// </summary>
    public class ServiceRequestTests : IDisposable
    {
        private readonly EAService _service = new EAService();
        private readonly int _port;
        private readonly MessageClientService _client;

        public ServiceRequestTests()
        {
            DRASANEX.Tests.TestConfig.Apply();
            _port = DRASANEX.Tests.TestConfig.FreePort();

            _service.Start(new IPEndPoint(IPAddress.Loopback, _port));
            _client = Connect();
            Assert.True(_client.DemoModeCheck(new CheckDemoModeRequest { ChangeToDemoMode = true }).InDemoMode);
        }

        public void Dispose()
        {
            _client.DemoModeCheck(new CheckDemoModeRequest { ChangeToDemoMode = false });
            _client.DisconnectFromServer();
            _service.Stop();
        }

        private MessageClientService Connect()
        {
            var client = new MessageClientService(new MessageClientRequest { IpAddress = "127.0.0.1", Port = _port });
            client.ConnectToServer();
            return client;
        }

        [Fact]
        public void AnswersWithTheDemoSwitchesAndTheSavedSettings()
        {
            var switches = _client.GetAllEasySwitches();
            Assert.False(switches.HasErrors, string.Join("; ", switches.Errors));
            Assert.NotEmpty(switches.SwitchList);

            var settings = _client.SettingsGet().SystemSettings;
            settings.PurgingOldLogFiles = "21";
            _client.SettingsSave(new SystemSettingRequest { SystemSettings = settings });
            // The save is not awaited by the service, so the new value is polled for up to five
            // seconds.
            Assert.True(SpinWait.SpinUntil(() => _client.SettingsGet().SystemSettings?.PurgingOldLogFiles == "21", 5000));
        }

        [Fact]
        public void AnswersARequestOfNoApplicationTypeWithAnError()
        {
            // A bare MessageClient is used so the request can go out with no application type set,
            // which MessageClientService would fill in.
            var raw = new MessageClient("127.0.0.1", _port, 5000);
            raw.Connect();
            var response = raw.SendReceiveMessage(new MessageRequest().Serialize()).Deserialize<MessageResponse>();
            raw.Disconnect();

            Assert.Contains(response.Response.Errors, e => e.StartsWith("Request type not set."));
        }

        [Fact]
        public void BroadcastsTheEmergencyShutDownToOtherClients()
        {
            // A second client, since the broadcast must reach clients other than the one that
            // asked.
            var other = Connect();
            var received = new ManualResetEventSlim();
            MessageResponse broadcast = null;
            other.MessageReceived += (sender, e) => { broadcast = e.ServerResponse; received.Set(); };

            _client.EmergencyShutDownAllSwitches();

            Assert.True(received.Wait(10000));
            // The broadcast names the kill switch method for the other client.
            Assert.Equal(HubMethodType.KillSwitchActivated, broadcast.MethodToCall);
            other.DisconnectFromServer();
        }
    }
}
