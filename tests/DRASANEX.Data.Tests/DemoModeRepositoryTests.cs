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
            TestFolders.Clean("EasyAutomation/MockData");
            var switches = new FileDataSwitchRepositoryMock();
            var factory = new DBTableEasySwitchFactory();
            using (var server = new OpenLnsServerRepositoryMock())
            {
                // As EAWebsiteApplication.DeviceInstallProcess installs a device and keeps its data.
                server.Add(new DTODeviceInstall { NeuronID = NeuronId });
                var easySwitch = new DBTableEasySwitch();
                factory.FactoryDefault(easySwitch);
                easySwitch.NeuronID = NeuronId;
                switches.Save(easySwitch);

                // As SwitchAction turns a port on: the port is written, then its run time kept in the switch's data.
                easySwitch = switches.Get(NeuronId);
                var applied = factory.GetPort(easySwitch, PortSelectionList.A).Applied;
                applied.RunTime = 600;
                server.Write(applied);
                easySwitch.PortA.Applied.Status = "1";
                factory.UpdateRunTime(easySwitch, applied, PortSelectionList.A, true);
                switches.Save(easySwitch);

                Assert.Equal(new[] { NeuronId }, switches.GetEasySwitches().Select(s => s.NeuronID));
                var ports = server.GetAll();
                Assert.Equal(new[] { SwitchState.EA_Activity_On, SwitchState.EA_Activity_Nil }, ports.Select(p => p.Activate).ToArray());
                Assert.Equal(new[] { true, false }, ports.Select(p => p.IsSwitchOn));
                Assert.InRange(server.ReadOutDataPoints(NeuronId, 0).Remaining, 590, 600);
                Assert.Equal(0, server.ReadOutDataPoints(NeuronId, 1).Remaining);
            }
        }
    }
}
