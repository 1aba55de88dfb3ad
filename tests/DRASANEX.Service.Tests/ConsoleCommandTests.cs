/*
 * Drives the in-process service through the console commands that CommandLine carries and through
 * the client's website calls. Each test gets a new EAService on a free loopback port, started in
 * the constructor and stopped in Dispose after the client disconnects. The switch and settings
 * files and the network persist between tests. So helpers delete and re-add the switch before use,
 * and most tests undo what they add, such as groups, port uses and schedules. Results are read
 * back from device lists, settings, the List command's console output and the network itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DRASANEX.Data.OpenLNS;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.Message;
using DRASANEX.Service;
using Xunit;

// The service tests share the settings and data folders of the test output folder, and one test switches demo mode on.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRASANEX.Service.Tests
{
    /// <summary>
    /// EAConsole's commands as the service runs them through RunConsoleCode, and the website's requests on the switches
    /// they add: the service on a free loopback port, on the LonWorks network server stand-in.
    /// </summary>
    public class ConsoleCommandTests : IDisposable
    {
        /// <summary>
        /// The switches that the tests add; OtherSwitchId is used only by the reset test.
        /// </summary>
        private const string SwitchId = "0503B69474C0";
        private const string OtherSwitchId = "0503B69474D0";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own service.
        /// </summary>
        private readonly EAService _service = new EAService();
        private readonly MessageClientService _client;

        public ConsoleCommandTests()
        {
            DRASANEX.Tests.TestConfig.Apply();
            var port = DRASANEX.Tests.TestConfig.FreePort();
            _service.Start(new IPEndPoint(IPAddress.Loopback, port));
            _client = new MessageClientService(new MessageClientRequest { IpAddress = "127.0.0.1", Port = port });
            _client.ConnectToServer();
        }

        public void Dispose()
        {
            // The client disconnects first, while the service is still there to see it go.
            _client.DisconnectFromServer();
            _service.Stop();
        }

        /// <summary>
        /// Sends the arguments as EAConsole does; the answer must have no errors.
        /// </summary>
        private void run(params string[] args)
        {
            var response = send(args);
            // The service's errors become the assertion message, so a failure shows why the
            // command was refused.
            Assert.False(response.HasErrors, string.Join("; ", response.Errors));
        }

        private BaseResponse send(params string[] args)
        {
            // Returns the answer unchecked, for tests that expect errors.
            return _client.CommandLine(new CommandLineArgRequest { ArgumentsPassed = args });
        }

        /// <summary>
        /// What /Action=List /ID= writes to the service's console.
        /// </summary>
        private string list()
        {
            // The service runs in this process, so its List output reaches this Console.Out; the
            // finally block restores it even when the command fails, so later tests write to the
            // real console.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                run("/Action=List", "/ID=" + SwitchId);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Adds the switch afresh (a failed test may have left it on the network) with port A used for lighting.
        /// </summary>
        private void addSwitchForLighting()
        {
            if (onTheNetwork())
            {
                run("/Action=Device", "/Function=Delete", "/ID=" + SwitchId);
            }
            run("/Action=Device", "/Function=Add", "/ID=" + SwitchId);
            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=A", "/Use=Lighting");
        }

        private bool onTheNetwork(string neuronId = SwitchId)
        {
            // Asks the service's device list, not the local switch files, so it reflects what the
            // network holds.
            return _client.SystemDeviceList().DeviceList.Any(d => d.NeuronId == neuronId);
        }

        private void turnPortAOn(int seconds)
        {
            addSwitchForLighting();
            // Duration is in seconds; default settings are switched off so that this duration is
            // used.
            run("/Action=Device", "/Function=Control", "/ID=" + SwitchId, "/Port=A", "/Turn=on", "/UseDefaultSettings=false", "/EndCalculation=Duration", "/Duration=" + seconds);
        }

        /// <summary>
        /// The website's change of run time (ActionJson/GetSwitchTimeRemaining) of port A: the run time the answer gives.
        /// </summary>
        private double adjustPortA(string adder, string time)
        {
            // PortId 0 is port A, the port that the "_0" ids elsewhere name.
            var response = _client.UpdateEasySwitch(new SwitchDataUpdateRequest { NeuronId = SwitchId, PortId = 0, DurationAdjChanged = true, DurationAdjAdder = adder, DurationAdjTime = time });
            Assert.False(response.HasErrors, string.Join("; ", response.Errors));
            return response.RunForInSeconds;
        }

        [Fact]
        public void AnswersABadActionWithTheBrokenRulesAndHelpWithoutErrors()
        {
            var response = send("/Action=Bad");

            Assert.True(response.HasErrors);
            // The bad action must come back with errors and a warning that gives the reason.
            Assert.Contains(response.Warnings, w => w.StartsWith("Reason: Commandline must contain parameter entry: /Action"));
            // No arguments and /Help both answer without errors.
            run();
            run("/Help");
        }

        [Fact]
        public void ControlTurnsAPortOnAndOffAsListThenShowsAndDeleteTakesTheSwitchOffTheNetwork()
        {
            addSwitchForLighting();
            Assert.True(onTheNetwork());

            run("/Action=Device", "/Function=Control", "/ID=" + SwitchId, "/Port=A", "/Turn=on", "/UseDefaultSettings=false", "/EndCalculation=Duration", "/Duration=300");
            var shown = list();
            // List shows port A's value, then port B's, separated by tabs: A was set to Lighting
            // and B was never set, so it shows Unused.
            Assert.Contains("Use:\t\tLighting\t\tUnused", shown);
            Assert.Contains("ON/OFF:\t\tOn\t\tOff", shown);
            // Port A shows the 300 seconds it was given and B shows 0.
            Assert.Contains("Duration:\t300\t0", shown);

            // Turning off needs no duration arguments.
            run("/Action=Device", "/Function=Control", "/ID=" + SwitchId, "/Port=A", "/Turn=off");
            Assert.Contains("ON/OFF:\t\tOff\t\tOff", list());

            run("/Action=Device", "/Function=Delete", "/ID=" + SwitchId);
            Assert.False(onTheNetwork());
        }

        [Fact]
        public void RefreshSwitchDataShowsTheTimeLeftThatTheSwitchReports()
        {
            turnPortAOn(600);

            var row = _client.RefreshDataPoints(new AjaxRefreshSwitchDataRequest { SwitchId = "Switch_" + SwitchId + "_0" }).SwitchData;
            // The 600 seconds may have run down by up to ten seconds between turning on and
            // reading.
            Assert.InRange(new DataPointElapsedTime(row.RemainingDisplay).TheTimeSpan.TotalSeconds, 590, 600);
        }

        [Fact]
        public void AdjustingARunningPortAddsOrSubtractsRunTimeAndTurnsItOffAtNothingLeft()
        {
            // The port runs for 1200 seconds.
            turnPortAOn(1200);

            // Adding 10 minutes to about 1200 seconds gives about 1800, with ten seconds allowed
            // for elapsed time.
            Assert.InRange(adjustPortA("add", "00 00:10:00"), 1790, 1800);
            Assert.InRange(adjustPortA("subtract", "00 00:05:00"), 1490, 1500);
            // Subtracting an hour from about 1500 seconds leaves nothing, so the answer must be
            // exactly 0, not negative.
            Assert.Equal(0, adjustPortA("subtract", "00 01:00:00"));
        }

        [Fact]
        public void FirmwareAvailableListsTheSwitchFirmwareWithItsProgramIdAndBuild()
        {
            // Single fails unless exactly one firmware entry is offered.
            var firmware = _client.FirmwareAvailable().FirmwareList.Single();

            Assert.Equal(new[] { "EasySwitch", "9FFFFA2200061100", "EasySwitch.XIF" }, new[] { firmware.Name, firmware.ProgrammID, firmware.CompiledName });
            Assert.Equal(new DateTime(2019, 3, 15, 9, 30, 0), firmware.BuiltOn);
        }

        [Fact]
        public void TestResetSwitchesResetsAndDeletesEverySwitchOnTheNetwork()
        {
            addSwitchForLighting();
            // The second switch is added only if absent, so two switches are on the network before
            // the reset.
            if (!onTheNetwork(OtherSwitchId))
            {
                run("/Action=Device", "/Function=Add", "/ID=" + OtherSwitchId);
            }

            run("/Action=Test", "/ResetSwitches");
            // The list must be empty afterwards, not just without these two switches.
            Assert.Empty(_client.SystemDeviceList().DeviceList);
        }

        [Fact]
        public void SetECSavesTheGpsAndPortMaximaAndResetsThemToTheDefaults()
        {
            run("/Action=SetEC", "/GPS=-33.86,151.21", "/Port_Max_Irrigation=00 00:30:00", "/Port_Max_Lights=00 02:00:00", "/ShowSettings=false");
            var settings = _client.SettingsGet().SystemSettings;
            // Each value is stored as the exact string given.
            Assert.Equal(new[] { "-33.86,151.21", "00 00:30:00", "00 02:00:00" }, new[] { settings.LatituedLongitude, settings.Port_Max_Irrigation, settings.Port_Max_Lights });

            run("/Action=SetEC", "/ResetToDefaults");
            settings = _client.SettingsGet().SystemSettings;
            // Every default differs from the value set above, including the space in the position,
            // so each match shows that field was reset.
            Assert.Equal(new[] { "-33.859592, 151.211658", "00 01:00:00", "00 03:00:00" }, new[] { settings.LatituedLongitude, settings.Port_Max_Irrigation, settings.Port_Max_Lights });
        }

        [Fact]
        public void TestCyclesEveryPortAndSysMainKeepsTheSwitchesOnTheNetwork()
        {
            addSwitchForLighting();

            run("/Action=Test", "/CycleSwitches");
            Assert.Contains("Duration:\t5\t5", list());

            run("/Action=SysMain");
            Assert.True(onTheNetwork());
        }

        [Fact]
        public void DownloadUpdateSavesTheZipFromTheUpdateAddress()
        {
            var port = DRASANEX.Tests.TestConfig.FreePort();
            var listener = new HttpListener();
            // The listener answers one request with that request's own path as the body, so the
            // saved file shows which address was fetched.
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            listener.BeginGetContext(result =>
            {
                var context = listener.EndGetContext(result);
                var body = Encoding.ASCII.GetBytes(context.Request.Url.AbsolutePath);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }, null);
            var saveLocation = Path.Combine("EasyAutomation", "Updates");
            // A file left by an earlier run can't make the test pass.
            File.Delete(Path.Combine(saveLocation, "update.zip"));

            run("/downloadupdate", string.Format("/url=http://127.0.0.1:{0}/updates", port), "/zipFileName=update.zip", "/saveLoacation=" + saveLocation);

            listener.Stop();
            // The path shows the download address as the url joined with the zip file name.
            Assert.Equal("/updates/update.zip", File.ReadAllText(Path.Combine(saveLocation, "update.zip")));
        }

        [Fact]
        public void RunSwitchTestRegistersTheSwitchesGivenAndTurnsTheirPortsOnAt24Volts()
        {
            // Both switch ids go in one comma-separated argument.
            run("/runSwitchTest", "/register", "0503F9A1B000,0503F9600E00");

            // The network is opened directly, not through the service, to read what the switches'
            // ports hold.
            var server = new OpenLnsServer();
            server.Create();
            server.Open();
            var settings = new OpenLnsSettings();
            settings.ResetUnitTestDefaults();
            var network = server.NetworkCreate(settings);
            network.Init();
            try
            {
                // Each read must begin with the activity-on and 24-volt tokens.
                Assert.StartsWith("EA_Activity_On EA_Voltage_24 ", network.AppDeviceReadData("0503F9A1B000", "PortB"));
                Assert.StartsWith("EA_Activity_On EA_Voltage_24 ", network.AppDeviceReadData("0503F9600E00", "PortA"));
            }
            finally
            {
                network.Close();
                server.Close();
            }
        }

        [Fact]
        public void ANewGroupKeepsThePortsChosenForIt()
        {
            addSwitchForLighting();
            var request = new GroupNewRequest();
            request.Item.Action = CrudType.Create;
            request.Item.GroupName = "Front lights";
            request.Item.Functionality = GroupFunctionalityType.SingleGroupUseDefaultValues;
            request.Item.Restriction = GroupRestrictionType.NoRestriction;
            // PortId is the string "0", and the member comes back as the switch id joined to it by
            // "_".
            request.Item.PortList.Add(new DBTableGroupItem { NeuronID = SwitchId, PortId = "0" });
            var groupId = _client.GroupAction(request).GroupId;

            var members = _client.GroupList(new GroupListRequest { GroupId = groupId }).GroupList.Single().PortList;

            // The group is deleted before the assertion, so a failing check still leaves no group
            // behind.
            request.Item.Action = CrudType.Delete;
            request.Item.GroupId = groupId;
            _client.GroupAction(request);
            Assert.Equal(new[] { SwitchId + "_0" }, members.Select(m => m.NeuronPortId));
        }

        [Fact]
        public void APortUsedAsPurgeValveIsOfferedInThePurgeList()
        {
            addSwitchForLighting();
            // Port B is the "_1" port in the purge list.
            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=B", "/Use=Purge");

            var purges = _client.PumpDiverter().Purges.Select(p => p.Value);

            // Port B is put back to Unused before the assertion, so a failing check doesn't leave
            // it as a purge valve.
            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=B", "/Use=Unused");
            Assert.Contains(SwitchId + "_1", purges);
        }

        /// <summary>
        /// A schedule of port A, daily every seven days from tomorrow, ending two days later: one occurrence.
        /// </summary>
        private DTOScheduleNew weeklyOnce()
        {
            // 06:00 tomorrow keeps the start in the future whenever the test runs.
            var start = DateTime.Today.AddDays(1).AddHours(6);
            return new DTOScheduleNew
            {
                NeuronIdPortId = SwitchId + "_0",
                StartOn = start,
                Daily = true,
                RecurEveryNumberDays = 7,
                EndDateSelected = (int)ScheduleEndType.EndOnThisDate,
                EndOnThisDate = start.AddDays(2),
                OverrideSwitchSettings = true,
                EndCalculation = (int)DurationType.Duration,
                Duration = "0 00:10:00",
                Brightness = "100"
            };
        }

        private bool scheduled(string taskName)
        {
            // Matches on the task's name as it stands on the schedule.
            return _client.ScheduledTaskList(new ScheduledTaskRequest()).TaskScheduleList.Any(t => t.TaskNameOnSchedule == taskName);
        }

        [Fact]
        public void AnUpdateThatFailsValidationKeepsTheScheduleItWouldReplace()
        {
            addSwitchForLighting();
            var saved = _client.ScheduleSave(new ScheduleNewRequest { dtoScheduleNew = weeklyOnce() });
            Assert.True(saved.Saved, string.Join("; ", saved.Errors));
            var update = weeklyOnce();
            update.SaveAction = "update";
            update.TaskScheduleId = saved.TaskScheduleName;
            // Zero days between occurrences is the value the update must be refused for.
            update.RecurEveryNumberDays = 0;

            var updated = _client.UpdateSchedule(new ScheduleNewRequest { ScheduleTaskId = saved.TaskScheduleName, dtoScheduleNew = update });

            Assert.False(updated.Saved);
            // The refused update must not have removed the task it was meant to replace.
            Assert.True(scheduled(saved.TaskScheduleName));
            // Deletes every schedule of port A, since the port id goes in ScheduleTaskId for
            // DeletePortAll.
            _client.SchedulePortAction(new PortSelectionActionRequest { Action = PortSelectionActionType.DeletePortAll, ScheduleTaskId = SwitchId + "_0" });
        }

        [Fact]
        public void DeletingTheOnlyOccurrenceOfARecurringScheduleDeletesIt()
        {
            addSwitchForLighting();
            var schedule = weeklyOnce();
            var saved = _client.ScheduleSave(new ScheduleNewRequest { dtoScheduleNew = schedule });
            Assert.True(saved.Saved, string.Join("; ", saved.Errors));

            // The selected date is the schedule's start, its only occurrence before the end date.
            var deleted = _client.SchedulePortAction(new PortSelectionActionRequest { Action = PortSelectionActionType.DeleteSingle, ScheduleTaskId = saved.TaskScheduleName, SelectedDate = schedule.StartOn });

            Assert.False(deleted.HasErrors, string.Join("; ", deleted.Errors));
            Assert.False(scheduled(saved.TaskScheduleName));
        }

        [Fact]
        public void SyncMarksASwitchThatIsNoLongerOnTheServerAsDeleted()
        {
            addSwitchForLighting();
            // A switch that has a data file but was never added to the network.
            const string goneId = "0503B6947400";
            var folder = Path.Combine("EasyAutomation", "Data", "SwitchData");
            Directory.CreateDirectory(folder);
            // Overwrite is set so a file left by a failed earlier run doesn't make the copy throw.
            File.Copy(Path.Combine("EasyAutomation", "MockData", "SwitchData", goneId + ".jsn"), Path.Combine(folder, goneId + ".jsn"), true);
            try
            {
                var sync = _client.SyncServerSwitchesToLocalCache();

                Assert.False(sync.HasErrors, string.Join("; ", sync.Errors));
                var rows = _client.GetAllEasySwitches().SwitchList;
                Assert.True(rows.First(r => r.NeuronID == goneId).IsDeleted);
                Assert.False(rows.First(r => r.NeuronID == SwitchId).IsDeleted);
            }
            finally
            {
                // The copied file is removed even when the sync or a check fails.
                File.Delete(Path.Combine(folder, goneId + ".jsn"));
            }
        }
    }
}
