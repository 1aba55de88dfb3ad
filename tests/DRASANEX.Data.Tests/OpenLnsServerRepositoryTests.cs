/*
 * Drives the LNS server repository and the SmartServer repository against network folders under
 * EasyAutomation, each deleted first. The first test follows the device life cycle: connect, add,
 * write ports, read their data points back, and delete. The others check discovery errors, network
 * removal and adding a device from image and template files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;
using Xunit;

namespace DRASANEX.Data.Tests
{
    /// <summary>
    /// The LonWorks network of the stand-in, kept in the EasyAutomation/Networks folder under the test output folder.
    /// </summary>
    public class OpenLnsServerRepositoryTests
    {
        private const string NeuronId = "0503B6947400";

        [Fact]
        public void InstallsADeviceTurnsPortAOnAndReadsItsStateBack()
        {
            TestFolders.Clean("EasyAutomation/Networks");
            // The repository is disposable, so all work happens inside this block.
            using (var repository = new OpenLnsServerRepository())
            {
                // Connect is given null here. IsAvailable must then report the server ready before
                // devices are added.
                repository.Connect(null);
                Assert.True(repository.IsAvailable());

                // As SharedApplicationRepository.ServerInstallDevice does for a device found by a scan.
                repository.Add(new DTODeviceInstall { NeuronID = NeuronId, ProgrammID = "9FFFFA2200061100" });
                Assert.Equal(new[] { NeuronId }, repository.DeviceListAll().Select(d => d.NeuronId));

                // As SwitchAction turns a port on, then adjusts the run time of the other one.
                repository.Write(new EasySwitchPortApplied(PortSelectionList.A) { NeuronID = NeuronId, Activate = SwitchState.EA_Activity_On, RunTime = 600 });
                // Port B gets only a time adjustment, adding 60. Its Activate is never set.
                repository.Write(new EasySwitchPortApplied(PortSelectionList.B) { NeuronID = NeuronId, RequestAction = SwitchRequestActionType.TimeDelayAdjustment, TimeAdjustment = TimeAdjustmentType.EA_TimeAdj_Add, RunTime = 60 });

                var ports = repository.GetAll();
                // Unlike the mock, this repository reports the untouched port B as Off rather than
                // Nil.
                Assert.Equal(new[] { SwitchState.EA_Activity_On, SwitchState.EA_Activity_Off }, ports.Select(p => p.Activate).ToArray());
                Assert.Equal(600, repository.GetPort(NeuronId, PortSelectionList.A).RunTime);
                // The adjustment is kept in its own data point as the run time followed by the
                // adjustment name, "60 EA_TimeAdj_Add".
                Assert.Equal("60 EA_TimeAdj_Add", repository.LnsServer.Network.AppDeviceReadData(NeuronId, OpenLnsServerRepository.EASYPORT_PORTB_TimeAdj));

                // What the device reports while port A runs: alarm, current, seconds remaining, ...
                repository.LnsServer.Network.AppDeviceWriteData(NeuronId, OpenLnsServerRepository.EASYPORT_PORTA_Status, "0.0 0 1.5 590 0 0 0 0 0");
                // Index 0 is port A. Its state and current are parsed from the status string just
                // written.
                var status = repository.ReadOutDataPoints(NeuronId, 0);
                Assert.True(status.IsSwitchOn);
                Assert.Equal(1.5m, status.Current);
                // Port B had no status written and reads as off.
                Assert.False(repository.ReadOutDataPoints(NeuronId, 1).IsSwitchOn);

                // After Delete, GetAll returns no ports for the removed device.
                repository.Delete(NeuronId);
                Assert.Empty(repository.GetAll());
            }
        }

        [Fact]
        public void DiscoveryWithoutTheNetworkInterfaceEndsWithAnEventCarryingTheError()
        {
            TestFolders.Clean("EasyAutomation/Networks");
            using (var repository = new OpenLnsServerRepository())
            {
                repository.Connect(null);
                var settings = new OpenLnsSettings();
                // The unit-test defaults are applied first, then the interface channel is changed
                // to LON2.
                settings.ResetUnitTestDefaults();
                settings.ChangeNetworkInterfaceChannel("LON2");
                var events = new List<BaseResponse>();
                // Each event's response is collected, so the outcome can be checked after
                // discovery returns.
                settings.OpenLnsEvent += (sender, e) => events.Add(e.ServerResponse.Response);

                // DiscoverDevices does not throw here. The failure must arrive as the last event,
                // with HasErrors set.
                repository.DiscoverDevices(settings);

                Assert.True(events.Last().HasErrors);
            }
        }

        [Fact]
        public void RemovingTheNetworkBeforeTheServerStartsKeepsItsFolder()
        {
            TestFolders.Clean("EasyAutomation/SmartNetwork");
            // The folder exists but no server has been started. RemoveNetwork must leave it in
            // place.
            Directory.CreateDirectory("EasyAutomation/SmartNetwork");

            new SmartServerRepository(new EchelonOpenLnsServer("SmartNetwork", "EasyAutomation/SmartNetwork")).RemoveNetwork();

            Assert.True(Directory.Exists("EasyAutomation/SmartNetwork"));
        }

        [Fact]
        public void AddingADeviceWithAnImageAndATemplateConfiguresItWithThem()
        {
            TestFolders.Clean("EasyAutomation/SmartNetwork");
            Directory.CreateDirectory("EasyAutomation/Images");
            // Only the template file is put in place, copied from the firmware folder. The image
            // path is passed as it stands.
            File.Copy("Firmware/EasySensor.xif", "EasyAutomation/Images/Switch.xif", true);
            var server = new EchelonOpenLnsServer("SmartNetwork", "EasyAutomation/SmartNetwork");
            var repository = new SmartServerRepository(server);
            repository.Connect();

            repository.Add(NeuronId, "EasyAutomation/Images/Switch.apb", "EasyAutomation/Images/Switch.xif");

            // The template's program ID ends up on the server, and the device keeps the image path
            // it was added with.
            Assert.Equal("9FFFFA2201061100", server.ObnoNiaTemplate.ProgramId);
            Assert.Equal("EasyAutomation/Images/Switch.apb", server.PowerLineAppDevices.ItemByNeuronId(NeuronId).AppImagePath);
        }
    }
}
