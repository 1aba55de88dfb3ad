/*
 * Starts the service in normal mode and checks what follows from starting it. Each test applies
 * the test config in the constructor, and Dispose stops the service whichever start the test made.
 * One test cleans the activity log at start. The other test saves a one-time schedule and waits
 * for the switch port to report run time left.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.Message;
using DRASANEX.Service;
using Xunit;

namespace DRASANEX.Service.Tests
{
    /// <summary>
    /// What the service does from its start: each test starts it, in normal mode, on the LonWorks network server stand-in.
    /// </summary>
    public class ServiceStartTests : IDisposable
    {
        private readonly EAService _service = new EAService();

        public ServiceStartTests()
        {
            DRASANEX.Tests.TestConfig.Apply();
        }

        public void Dispose()
        {
            _service.Stop();
        }

        [Fact]
        public void StartPurgesTheActivityLogOfLinesOlderThanTheSettingsKeep()
        {
            var log = Path.Combine("EasyAutomation", "Logs", "Logging_ScheduleInfo.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // Each log line is a timestamp with milliseconds, a "~", then the activity.
            Func<DateTime, string> line = on => on.ToString("yyyy-MM-dd HH:mm:ss,fff") + "~Switch_0503B69474C0_0 turned on";
            var today = line(DateTime.Now);
            // One line a month old and one from now, so only the month-old line is old enough to
            // be purged.
            File.WriteAllLines(log, new[] { line(DateTime.Now.AddMonths(-1)), today });

            _service.Start(new IPEndPoint(IPAddress.Loopback, DRASANEX.Tests.TestConfig.FreePort()));

            // After start only the current line is left.
            Assert.Equal(new[] { today }, File.ReadAllLines(log));
        }

        [Fact]
        public void AScheduleSavedForAPortTurnsItOnAtItsTimeThroughEAConsole()
        {
            const string switchId = "0503B69474E0";
            // The task's EAConsole reaches the service at the address of its own config.
            _service.Start(new IPEndPoint(IPAddress.Loopback, 58090));
            var client = new MessageClientService(new MessageClientRequest { IpAddress = "127.0.0.1", Port = 58090 });
            client.ConnectToServer();
            // The switch is added only if absent, since the network persists between tests.
            if (!client.SystemDeviceList().DeviceList.Any(d => d.NeuronId == switchId))
            {
                client.CommandLine(new CommandLineArgRequest { ArgumentsPassed = new[] { "/Action=Device", "/Function=Add", "/ID=" + switchId } });
            }
            client.CommandLine(new CommandLineArgRequest { ArgumentsPassed = new[] { "/Action=Device", "/Function=Update", "/ID=" + switchId, "/Port=A", "/Use=Lighting" } });
            // The port is turned off first, so run time found later can only come from the
            // schedule.
            client.CommandLine(new CommandLineArgRequest { ArgumentsPassed = new[] { "/Action=Device", "/Function=Control", "/ID=" + switchId, "/Port=A", "/Turn=off" } });

            var saved = client.ScheduleSave(new ScheduleNewRequest
            {
                dtoScheduleNew = new DTOScheduleNew
                {
                    NeuronIdPortId = switchId + "_0",
                    StartOn = DateTime.Now.AddSeconds(5),
                    OneTime = true,
                    OverrideSwitchSettings = true,
                    EndCalculation = (int)DurationType.Duration,
                    Duration = "0 00:10:00",
                    Brightness = "100"
                }
            });
            Assert.True(saved.Saved, string.Join("; ", saved.Errors));

            var request = new AjaxRefreshSwitchDataRequest { SwitchId = "Switch_" + switchId + "_0" };
            // Polls for up to a minute until the port reports run time left, which shows the
            // scheduled task turned it on.
            Assert.True(SpinWait.SpinUntil(() => new DataPointElapsedTime(client.RefreshDataPoints(request).SwitchData.RemainingDisplay).TheTimeSpan.TotalSeconds > 0, 60000));
            client.DisconnectFromServer();
        }
    }
}
