using System;
using System.IO;
using System.Linq;
using System.Net;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.Message;
using DRASANEX.Service;
using Xunit;

namespace DRASANEX.Service.Tests
{
    /// <summary>
    /// The website's requests on groups, pump/diverter/purge lists, schedules and the server sync, as the application
    /// code (003) answers them: the service on a free loopback port, on the LonWorks network server stand-in.
    /// </summary>
    public class AppFaultTests : IDisposable
    {
        private const string SwitchId = "0503B69474F0";

        private readonly EAService _service = new EAService();
        private readonly MessageClientService _client;

        public AppFaultTests()
        {
            DRASANEX.Tests.TestConfig.Apply();
            var port = DRASANEX.Tests.TestConfig.FreePort();
            _service.Start(new IPEndPoint(IPAddress.Loopback, port));
            _client = new MessageClientService(new MessageClientRequest { IpAddress = "127.0.0.1", Port = port });
            _client.ConnectToServer();
            if (!_client.SystemDeviceList().DeviceList.Any(d => d.NeuronId == SwitchId))
            {
                run("/Action=Device", "/Function=Add", "/ID=" + SwitchId);
            }
        }

        public void Dispose()
        {
            _client.DisconnectFromServer();
            _service.Stop();
        }

        private void run(params string[] args)
        {
            var response = _client.CommandLine(new CommandLineArgRequest { ArgumentsPassed = args });
            Assert.False(response.HasErrors, string.Join("; ", response.Errors));
        }

        [Fact]
        public void ANewGroupKeepsThePortsChosenForIt()
        {
            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=A", "/Use=Lighting");
            var request = new GroupNewRequest();
            request.Item.Action = CrudType.Create;
            request.Item.GroupName = "Front lights";
            request.Item.Functionality = GroupFunctionalityType.SingleGroupUseDefaultValues;
            request.Item.Restriction = GroupRestrictionType.NoRestriction;
            request.Item.PortList.Add(new DBTableGroupItem { NeuronID = SwitchId, PortId = "0" });
            var groupId = _client.GroupAction(request).GroupId;

            var members = _client.GroupList(new GroupListRequest { GroupId = groupId }).GroupList.Single().PortList;

            request.Item.Action = CrudType.Delete;
            request.Item.GroupId = groupId;
            _client.GroupAction(request);
            Assert.Equal(new[] { SwitchId + "_0" }, members.Select(m => m.NeuronPortId));
        }

        [Fact]
        public void APortUsedAsPurgeValveIsOfferedInThePurgeList()
        {
            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=B", "/Use=Purge");

            var purges = _client.PumpDiverter().Purges.Select(p => p.Value);

            run("/Action=Device", "/Function=Update", "/ID=" + SwitchId, "/Port=B", "/Use=Unused");
            Assert.Contains(SwitchId + "_1", purges);
        }

        /// <summary>
        /// A schedule of port A, daily every seven days from tomorrow, ending two days later: one occurrence.
        /// </summary>
        private DTOScheduleNew weeklyOnce()
        {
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
            return _client.ScheduledTaskList(new ScheduledTaskRequest()).TaskScheduleList.Any(t => t.TaskNameOnSchedule == taskName);
        }

        [Fact]
        public void AnUpdateThatFailsValidationKeepsTheScheduleItWouldReplace()
        {
            var saved = _client.ScheduleSave(new ScheduleNewRequest { dtoScheduleNew = weeklyOnce() });
            Assert.True(saved.Saved, string.Join("; ", saved.Errors));
            var update = weeklyOnce();
            update.SaveAction = "update";
            update.TaskScheduleId = saved.TaskScheduleName;
            update.RecurEveryNumberDays = 0;

            var updated = _client.UpdateSchedule(new ScheduleNewRequest { ScheduleTaskId = saved.TaskScheduleName, dtoScheduleNew = update });

            Assert.False(updated.Saved);
            Assert.True(scheduled(saved.TaskScheduleName));
            _client.SchedulePortAction(new PortSelectionActionRequest { Action = PortSelectionActionType.DeletePortAll, ScheduleTaskId = SwitchId + "_0" });
        }

        [Fact]
        public void DeletingTheOnlyOccurrenceOfARecurringScheduleDeletesIt()
        {
            var schedule = weeklyOnce();
            var saved = _client.ScheduleSave(new ScheduleNewRequest { dtoScheduleNew = schedule });
            Assert.True(saved.Saved, string.Join("; ", saved.Errors));

            var deleted = _client.SchedulePortAction(new PortSelectionActionRequest { Action = PortSelectionActionType.DeleteSingle, ScheduleTaskId = saved.TaskScheduleName, SelectedDate = schedule.StartOn });

            Assert.False(deleted.HasErrors, string.Join("; ", deleted.Errors));
            Assert.False(scheduled(saved.TaskScheduleName));
        }

        [Fact]
        public void SyncMarksASwitchThatIsNoLongerOnTheServerAsDeleted()
        {
            const string goneId = "0503B6947400";
            var folder = Path.Combine("EasyAutomation", "Data", "SwitchData");
            Directory.CreateDirectory(folder);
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
                File.Delete(Path.Combine(folder, goneId + ".jsn"));
            }
        }
    }
}
