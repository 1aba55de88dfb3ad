/*
 * Checks DBTableEasySwitchFactory's port mapping, device flag reset, group port backups, port data
 * formatting, switch identification, elapsed-time parsing and the banned-time message of a band.
 * storedSwitch builds a switch with factory defaults and a neuron ID.
 */
using System;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;
using Xunit;

namespace DRASANEX.Domain.Tests
{
    public class DomainFaultTests
    {
        private static DBTableEasySwitch storedSwitch()
        {
            var easySwitch = new DBTableEasySwitch { NeuronID = "0503B6947400" };
            new DBTableEasySwitchFactory().FactoryDefault(easySwitch);
            return easySwitch;
        }

        [Fact]
        public void MapsAPortOntoTheStoredSwitchAndReadsItBack()
        {
            var factory = new DBTableEasySwitchFactory();
            var easySwitch = storedSwitch();
            // Changes to the port from GetPort reach the switch through MapPort. ES_Description
            // becomes the switch's own Description.
            var port = factory.GetPort(easySwitch, PortSelectionList.B);
            port.ES_Description = "Garden";
            port.Description = "Front lawn";
            port.Use = PortUseType.Irrigation;
            port.Duration = 300;

            factory.MapPort(easySwitch, port);

            var stored = factory.GetPort(easySwitch, PortSelectionList.B);
            Assert.Equal("Garden", easySwitch.Description);
            Assert.Equal("Front lawn", stored.Description);
            Assert.Equal(PortUseType.Irrigation, stored.Use);
            Assert.Equal(300, stored.Duration);
        }

        [Fact]
        public void ResettingTheChangedFlagsOfADeviceKeepsItsPortSettings()
        {
            var easySwitch = storedSwitch();
            easySwitch.PortA.Description = "Front lawn";
            var device = new DBTableEasySwitchFactory().GetDevice(easySwitch);

            // ResetChangedToFalse clears only the change flags. The port description must survive
            // it.
            device.ResetChangedToFalse();

            Assert.Equal("Front lawn", device.GetPort(PortSelectionList.A).Description);
        }

        [Fact]
        public void APortBackedUpForAGroupKeepsItsRuntimeWhenTheLivePortChanges()
        {
            var easySwitch = storedSwitch();
            easySwitch.PortA.Applied.Duration = "0 00:05:00";
            // SetPortGroup backs up port A, with a 5-minute duration, for group 0503B6947401.
            easySwitch.PortBackup.SetPortGroup(easySwitch.PortA, PortSelectionList.A, "0503B6947401", "Group");

            // The live port's runtime data changes to 10 minutes. The backup still reads 5
            // minutes, so it does not share that data.
            easySwitch.PortA.Applied.SetRuntimeData(new DBTableEasyPort { Duration = "0 00:10:00" });

            Assert.Equal("0 00:05:00", easySwitch.PortBackup.PortA.Applied.Duration);
        }

        [Fact]
        public void ReadsBackTheDimmingWrittenToAPort()
        {
            var read = new EasySwitchPortApplied();

            // Dimming 30 is written to the port's formatted string and parsed back into a new
            // port.
            read.SetFormattedData_EasyPort(new EasySwitchPortApplied { Dimming = 30 }.GetFormattedValue_EasyPort());

            Assert.Equal(30, read.Dimming);
        }

        [Fact]
        public void KeepsASwitchIdentificationOnPortAOrB()
        {
            // Port number 5 maps to port B, and -3 makes the identification invalid.
            Assert.Equal(PortSelectionList.B, new SwitchIdentification("0503B6947400", 5).PortType);
            Assert.False(new SwitchIdentification("0503B6947400", -3).IsValid);
        }

        [Fact]
        public void ReadsAnElapsedTimeWithoutSecondsOrWithEmptyParts()
        {
            // "1 02:30" reads as 1 day, 2 hours and 30 minutes with zero seconds. "0 ::" has empty
            // parts that count as zero.
            Assert.Equal(new TimeSpan(1, 2, 30, 0), new DataPointElapsedTime("1 02:30").TheTimeSpan);
            Assert.Equal(TimeSpan.Zero, new DataPointElapsedTime("0 ::").TheTimeSpan);
        }

        [Fact]
        public void ShowsAnOvernightBandThatHasStartedAsActive()
        {
            // A band from the evening to the early morning that holds this moment.
            var now = DateTime.Now;
            // If now is 14:00, the band runs from 13:59 to 01:00. If now is 09:00, it runs from
            // 23:00 to 09:01. Either way it spans midnight and holds now.
            var starts = now.TimeOfDay >= TimeSpan.FromHours(12) ? now.TimeOfDay - TimeSpan.FromMinutes(1) : TimeSpan.FromHours(23);
            var ends = now.TimeOfDay >= TimeSpan.FromHours(12) ? TimeSpan.FromHours(1) : now.TimeOfDay + TimeSpan.FromMinutes(1);
            // Start and end dates lie 3 days away on each side. NextStarts and NextEnds must
            // therefore be worked out from the times of day alone.
            var band = new DTOBandTime { Starts = now.Date.AddDays(-3).Add(starts), Ends = now.Date.AddDays(3).Add(ends) };

            // The band must have started today (or last night) and end after now. Its message must
            // then report it as active.
            Assert.True(band.NextStarts <= now && now < band.NextEnds);
            Assert.StartsWith("Banned time ACTIVE", band.BandMessage);
        }
    }
}
