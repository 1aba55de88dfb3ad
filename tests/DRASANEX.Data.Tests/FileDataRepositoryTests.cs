using System.IO;
using System.Linq;
using DRASANEX.Domain.ViewModels.DBTables;
using Xunit;

namespace DRASANEX.Data.Tests
{
    public class FileDataRepositoryTests
    {
        public FileDataRepositoryTests()
        {
            TestFolders.Clean("EasyAutomation/Data");
        }

        [Fact]
        public void SavesAndLoadsSwitchesWithTheirGroupsAndRestoresABrokenFileFromItsBackup()
        {
            var repository = new FileDataSwitchRepository();
            var garden = new DBTableEasySwitch { NeuronID = "0503B6947400", Description = "Garden" };
            garden.PortB.Description = "Back lawn";
            garden.PortB.Use = "Irrigation";
            var group = new DBTableEasySwitch { NeuronID = "0503B6947401", IsDeleted = true };
            group.Group.Groups.Add(new DBTableGroupItem { NeuronID = "0503B6947400", PortId = "1" });
            repository.Save(garden);
            repository.Save(group);

            var item = repository.GetEasySwitches().Single(s => s.NeuronID == "0503B6947401").Group.Groups.Single();
            Assert.Equal(new[] { "Garden", "Back lawn", "Irrigation" }, new[] { item.ESDescription, item.PortDescription, item.PortUse });
            Assert.Equal(new[] { "0503B6947400" }, repository.GetActiveEasySwitches().Select(s => s.NeuronID));

            File.WriteAllText("EasyAutomation/Data/SwitchData/0503B6947400.jsn", "{");
            Assert.Equal("Back lawn", repository.Get("0503B6947400").PortB.Description);

            repository.Delete("0503B6947401");
            Assert.Equal(new[] { "0503B6947400" }, repository.GetEasySwitches().Select(s => s.NeuronID));
        }

        [Fact]
        public void SavesAndLoadsTheSystemSettings()
        {
            var settings = new DBTableSystemSettings();
            settings.FactoryDefaults();
            settings.InDemoMode = true;
            settings.LatituedLongitude = "-37.81, 144.96";
            new FileDataRepository().Save(settings);

            var loaded = new FileDataRepository().Get();
            Assert.True(loaded.InDemoMode);
            Assert.Equal(new[] { "-37.81, 144.96", "00 01:00:00" }, new[] { loaded.LatituedLongitude, loaded.Port_Max_Irrigation });
        }
    }
}
