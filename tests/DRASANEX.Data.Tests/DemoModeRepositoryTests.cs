/*
 * Drives the mock repositories that demo mode uses, all of which keep their data in the
 * EasyAutomation/MockData folder. Each test deletes that folder first. The switch repository mock
 * stores switches. The server mock installs devices and answers port writes and reads. The
 * SmartServer mock lists devices from the same stored switch data. The first test follows the
 * application's own order: install, store the defaulted switch, write a port, then keep its run
 * time in the switch's data.
 */
using System.Linq;
using DRASANEX.Data.Mock;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;
using Xunit;

namespace DRASANEX.Data.Tests
{
    /// <summary>
    /// Demo mode: the switches' state is the mocks' own data in the EasyAutomation/MockData folder under the test output folder.
    /// </summary>
    public class DemoModeRepositoryTests
    {
        private const string NeuronId = "0503B6947400";

        [Fact]
        public void InstallsADeviceTurnsPortAOnAndReadsItsStateBack()
        {
            // Clean also applies App.config. Deleting the folder keeps switches saved by earlier
            // tests out of the lists checked below.
            TestFolders.Clean("EasyAutomation/MockData");
            var switches = new FileDataSwitchRepositoryMock();
            var factory = new DBTableEasySwitchFactory();
            // The server mock is disposable, so it is used only inside this block.
            using (var server = new OpenLnsServerRepositoryMock())
            {
                // As EAWebsiteApplication.DeviceInstallProcess installs a device and keeps its data.
                server.Add(new DTODeviceInstall { NeuronID = NeuronId });
                // The factory defaults are set before the neuron ID and the save, so the stored
                // switch has both ports.
                var easySwitch = new DBTableEasySwitch();
                factory.FactoryDefault(easySwitch);
                easySwitch.NeuronID = NeuronId;
                switches.Save(easySwitch);

                // As SwitchAction turns a port on: the port is written, then its run time kept in the switch's data.
                easySwitch = switches.Get(NeuronId);
                var applied = factory.GetPort(easySwitch, PortSelectionList.A).Applied;
                // 600 is the run time later seen as Remaining. Between the write and the read a
                // few seconds may pass, hence the 590 to 600 range checked below.
                applied.RunTime = 600;
                server.Write(applied);
                easySwitch.PortA.Applied.Status = "1";
                factory.UpdateRunTime(easySwitch, applied, PortSelectionList.A, true);
                switches.Save(easySwitch);

                // The server reports ports in A, B order. Only A, which was written, is on. B
                // stays Nil with nothing remaining.
                Assert.Equal(new[] { NeuronId }, switches.GetEasySwitches().Select(s => s.NeuronID));
                var ports = server.GetAll();
                Assert.Equal(new[] { SwitchState.EA_Activity_On, SwitchState.EA_Activity_Nil }, ports.Select(p => p.Activate).ToArray());
                Assert.Equal(new[] { true, false }, ports.Select(p => p.IsSwitchOn));
                // Index 0 is port A and index 1 is port B.
                Assert.InRange(server.ReadOutDataPoints(NeuronId, 0).Remaining, 590, 600);
                Assert.Equal(0, server.ReadOutDataPoints(NeuronId, 1).Remaining);
            }
        }

        [Fact]
        public void ReadsTheDescriptionsOfGroupMembersThatListEachOther()
        {
            TestFolders.Clean("EasyAutomation/MockData");
            var switches = new FileDataSwitchRepositoryMock();
            // Two switches each list the other as a group member. The first one saved names a
            // switch not yet stored.
            foreach (var ids in new[] { new[] { NeuronId, "0503B6947401" }, new[] { "0503B6947401", NeuronId } })
            {
                var easySwitch = new DBTableEasySwitch { NeuronID = ids[0], Description = "Switch " + ids[0] };
                easySwitch.Group.Groups.Add(new DBTableGroupItem { NeuronID = ids[1], PortId = "0" });
                switches.Save(easySwitch);
            }

            // Loading a switch fills each member's description from that member's own stored data.
            // The call must return despite the mutual references.
            Assert.Equal("Switch 0503B6947401", switches.Get(NeuronId).Group.Groups.Single().ESDescription);
        }

        [Fact]
        public void ListsEachStoredDeviceOnce()
        {
            // DeviceList on the SmartServer mock must find the switch saved through the switch
            // repository mock, and list it only once.
            TestFolders.Clean("EasyAutomation/MockData");
            var easySwitch = new DBTableEasySwitch { NeuronID = NeuronId };
            new DBTableEasySwitchFactory().FactoryDefault(easySwitch);
            new FileDataSwitchRepositoryMock().Save(easySwitch);

            Assert.Equal(new[] { NeuronId }, new SmartServerRepositoryMock().DeviceList());
        }
    }
}
