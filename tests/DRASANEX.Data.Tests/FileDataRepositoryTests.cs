/*
 * Tests the file repositories for switches, sensors and system settings, and the activity-log
 * purge. Each test starts from an empty EasyAutomation/Data folder. Switch files are kept by
 * neuron ID under SwitchData, and sensor files under SensorData. Group members come back carrying
 * descriptions looked up from the switches they name.
 */
using System;
using System.IO;
using System.Linq;
using DRASANEX.Domain.ViewModels.DBTables;
using Xunit;

namespace DRASANEX.Data.Tests
{
    public class FileDataRepositoryTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this constructor clears the data folder
        /// before every test.
        /// </summary>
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
            // This switch is flagged deleted and holds one group member: port "1" of the garden
            // switch.
            var group = new DBTableEasySwitch { NeuronID = "0503B6947401", IsDeleted = true };
            group.Group.Groups.Add(new DBTableGroupItem { NeuronID = "0503B6947400", PortId = "1" });
            repository.Save(garden);
            repository.Save(group);

            // The member's descriptions come from the garden switch. Port "1" resolves to PortB,
            // which is why "Back lawn" and "Irrigation" appear.
            var item = repository.GetEasySwitches().Single(s => s.NeuronID == "0503B6947401").Group.Groups.Single();
            Assert.Equal(new[] { "Garden", "Back lawn", "Irrigation" }, new[] { item.ESDescription, item.PortDescription, item.PortUse });
            // GetActiveEasySwitches leaves out the switch flagged IsDeleted, while GetEasySwitches
            // lists both.
            Assert.Equal(new[] { "0503B6947400" }, repository.GetActiveEasySwitches().Select(s => s.NeuronID));

            // Overwriting the garden switch's file with an unparsable "{" must not lose its data.
            // Get still returns the saved port description.
            File.WriteAllText("EasyAutomation/Data/SwitchData/0503B6947400.jsn", "{");
            Assert.Equal("Back lawn", repository.Get("0503B6947400").PortB.Description);

            // Delete removes the switch's data, not just the flag. Afterwards even GetEasySwitches
            // lists only the garden switch.
            repository.Delete("0503B6947401");
            Assert.Equal(new[] { "0503B6947400" }, repository.GetEasySwitches().Select(s => s.NeuronID));
        }

        [Fact]
        public void SwitchesGroupedWithEachOtherOrWithAMissingSwitchAreListedWithTheirMembersDescriptions()
        {
            var repository = new FileDataSwitchRepository();
            var garden = new DBTableEasySwitch { NeuronID = "0503B6947400", Description = "Garden" };
            var porch = new DBTableEasySwitch { NeuronID = "0503B6947401", Description = "Porch" };
            garden.Group.Groups.Add(new DBTableGroupItem { NeuronID = porch.NeuronID, PortId = "0" });
            porch.Group.Groups.Add(new DBTableGroupItem { NeuronID = garden.NeuronID, PortId = "0" });
            // Porch also names a switch that was never saved. Loading must still succeed and keep
            // the member that does exist first.
            porch.Group.Groups.Add(new DBTableGroupItem { NeuronID = "0503B6947499", PortId = "0" });
            repository.Save(garden);
            repository.Save(porch);

            // Each switch's first member carries the other's description: garden's member reads
            // "Porch" and porch's reads "Garden".
            Assert.Equal(new[] { "Garden", "Porch" }, repository.GetEasySwitches().Select(s => s.Group.Groups[0].ESDescription).OrderBy(d => d));
            Assert.Equal("Garden", repository.Get(porch.NeuronID).Group.Groups[0].ESDescription);
        }

        [Fact]
        public void TestSwitchesGroupedWithEachOtherAreLoadedWithTheirMembersDescriptions()
        {
            // The test repository must resolve mutual group members in the same way.
            var repository = new FileDataSwitchTestRepository();
            var garden = new DBTableEasySwitch { NeuronID = "0503B6947400", Description = "Garden" };
            var porch = new DBTableEasySwitch { NeuronID = "0503B6947401", Description = "Porch" };
            garden.Group.Groups.Add(new DBTableGroupItem { NeuronID = porch.NeuronID, PortId = "0" });
            porch.Group.Groups.Add(new DBTableGroupItem { NeuronID = garden.NeuronID, PortId = "0" });
            repository.Save(garden);
            repository.Save(porch);

            Assert.Equal("Porch", repository.Get(garden.NeuronID).Group.Groups[0].ESDescription);
        }

        [Fact]
        public void AnEmptySensorFileIsLeftOutOfTheActiveSensors()
        {
            var repository = new FileDataSensorRepository();
            repository.Save(new DBTableEasySensor { NeuronID = "0503F9A1B0AA" });
            // An empty file in the sensor folder is skipped, not treated as an error, when the
            // active sensors are listed.
            File.WriteAllText("EasyAutomation/Data/SensorData/0503F9A1B0AB.jsn", "");

            Assert.Equal(new[] { "0503F9A1B0AA" }, repository.GetActiveEasySensors().Select(s => s.NeuronID));
        }

        [Fact]
        public void PurgingTheActivityLogKeepsItsRecentLinesWhenItHoldsAShortLine()
        {
            Directory.CreateDirectory("EasyAutomation/Logs");
            // This line uses the log's own timestamp pattern with the current time, so the purge
            // keeps it.
            var today = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff") + "~Switch_0503B6947400_0 turned on";
            File.WriteAllLines("EasyAutomation/Logs/Logging_ScheduleInfo.txt", new[] { "short", today });

            // The "short" line is too short to hold a timestamp. The purge drops it without
            // failing and keeps the recent line.
            LogFileRepository.PurgingOldActivityLog();

            Assert.Equal(new[] { today }, File.ReadAllLines("EasyAutomation/Logs/Logging_ScheduleInfo.txt"));
        }

        [Fact]
        public void SavesAndLoadsTheSystemSettings()
        {
            var settings = new DBTableSystemSettings();
            // FactoryDefaults fills every setting before two are changed. The maximum irrigation
            // time left at its default reads back as "00 01:00:00".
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
