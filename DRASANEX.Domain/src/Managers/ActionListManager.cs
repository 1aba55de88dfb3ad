/*
 * Writes EasySwitch device data to the console in one of two layouts. The list overload widens the
 * buffer, prints a header row and a double rule, then gives each device a summary line plus one
 * value row per port, ending with a single rule. The single-device overload builds a tab-aligned
 * report with two columns, one per port, and writes it all at once. Both overloads read Ports[0]
 * and Ports[1] directly, so every device passed in must have at least two ports. No state is kept
 * between calls.
 */
using DRASANEX.Domain.ViewModels;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRASANEX.Domain.Managers
{
    public class ActionListManager
    {
        public ActionListManager()
        {

        }
        /// <summary>
        /// Each device takes exactly three rows. The loop index picks the row: 0 is the device
        /// summary taken from port 0, 1 is port 0's values and 2 is port 1's values. A line break
        /// follows each row.
        /// </summary>
        public void Show(List<EasySwitchDevice> outputList)
        {
            // The eleven header columns are 104 characters wide plus ten separating spaces, which
            // makes 114. A narrower buffer would wrap every row, so it is widened to 140 here.
            if (Console.BufferWidth < 140)
            {
                Console.SetBufferSize(140, Console.BufferHeight);
            }

            // A single field padded to 104, the combined width of the eleven value columns without
            // their separators. The summary line therefore fills the same span as a value row.
            string columnSpacingData = "{0,-104}";
            string columnSpacingHeader = "{0,-13} {1,-5} {2,-25} {3,-4} {4,-11} {5,-4} {6,-4} {7,-9} {8,-11} {9,-7} {10,-11}";
            // This matches the header layout except for the last column. Its backslashes escape
            // the dot and the colons so they print literally between the dd, hh, mm and ss parts,
            // and unlike the header it has no padding width.
            string columnSpacingValues = "{0,-13} {1,-5} {2,-25} {3,-4} {4,-11} {5,-4} {6,-4} {7,-9} {8,-11} {9,-7} {10:dd\\.hh\\:mm\\:ss}";
            string line = "----------------------------------------------------------------------------------------------------------------------";
            string dbline = "======================================================================================================================";

            consoleOutput_WriteHeader(columnSpacingHeader);

            Console.WriteLine();
            Console.Write(dbline);
            Console.WriteLine();

            foreach (EasySwitchDevice device in outputList)
            {
                // Row 0 shows neuron ID, description and status from port 0 only. These
                // device-level fields are not read from port 1.
                for (int i = 0; i < 3; i++)
                {
                    if (i == 0) consoleOutput_WriteHeader(columnSpacingData, device.Ports[0]);
                    if (i == 1) consoleOutput_WriteLine(columnSpacingValues, device.Ports[0]);
                    if (i == 2) consoleOutput_WriteLine(columnSpacingValues, device.Ports[1]);
                    Console.WriteLine();
                }

                Console.Write(line);
                Console.WriteLine();
            }
        }

        /// <summary>
        /// The seventh header is blank because that column holds the On/Off text written by
        /// consoleOutput_WriteLine.
        /// </summary>
        private void consoleOutput_WriteHeader(string columnSpacing)
        {
            Console.Write(columnSpacing,
                "NeuronID", "Port", "Description", "Zone", "Use", "Volt", "", "Dim", "Run Time", "Current", "Remaining");
        }
        /// <summary>
        /// Neuron ID, device description and status are joined into one string with " | "
        /// separators. The caller's format then pads that string as a single 104-wide field.
        /// </summary>
        private void consoleOutput_WriteHeader(string columnSpacing, EasySwitchPort easySwitchPort)
        {
            Console.Write(columnSpacing,     
              string.Format("{0} | {1} | status: {2}", easySwitchPort.NeuronID, easySwitchPort.ES_Description, easySwitchPort.CurrentStatus));              
        }
        /// <summary>
        /// The first column is written empty so that port rows sit indented under the NeuronID
        /// heading. The switch flag is shown as On or Off, and the other applied values are printed
        /// as given.
        /// </summary>
        private void consoleOutput_WriteLine(string columnSpacing, EasySwitchPort easySwitchPort)
        {
            EasySwitchPortApplied applied = easySwitchPort.Applied;
            Console.Write(columnSpacing,
                string.Empty, easySwitchPort.Port, easySwitchPort.Description, easySwitchPort.Zone, easySwitchPort.Use, easySwitchPort.Voltage, applied.IsSwitchOn ? "On" : "Off", applied.Dimming, applied.RunTime, applied.Current, applied.RunTimeToGo);
        }

        /// <summary>
        /// Each row gives a label followed by the port 0 value and then the port 1 value. Some rows
        /// use one tab between the two values instead of two. The whole report is built before the
        /// single Console.WriteLine.
        /// </summary>
        public void Show(EasySwitchDevice device)
        {
            var result = new StringBuilder();
            // The first three lines describe the device as a whole and are taken from port 0 only.
            result.AppendFormat("Neuron ID:\t\t{0}", device.Ports[0].NeuronID)
                .AppendLine();
            result.AppendFormat("Device Description:\t{0}", device.Ports[0].ES_Description)
                .AppendLine();
            result.AppendFormat("Status:\t\t\t{0}", device.Ports[0].CurrentStatus)
                .AppendLine();
            result.AppendLine();

            result.AppendFormat("\t\t{0}\t\t{1}", device.Ports[0].Port, device.Ports[1].Port)
                .AppendLine();
            result.AppendFormat("Description:\t{0}\t\t{1}", device.Ports[0].Description, device.Ports[1].Description)
                .AppendLine();
            result.AppendFormat("Zone:\t\t{0}\t\t{1}", device.Ports[0].Zone, device.Ports[1].Zone)
                .AppendLine();
            result.AppendFormat("Use:\t\t{0}\t\t{1}", device.Ports[0].Use, device.Ports[1].Use)
                .AppendLine();
            result.AppendFormat("Voltage:\t{0}\t\t{1}", device.Ports[0].Voltage, device.Ports[1].Voltage)
                .AppendLine();
            result.AppendFormat("ON/OFF:\t\t{0}\t\t{1}", (device.Ports[0].Applied.IsSwitchOn ? "On" : "Off"), (device.Ports[1].Applied.IsSwitchOn ? "On" : "Off"))
                .AppendLine();
            result.AppendFormat("Dimming:\t{0}\t\t{1}", device.Ports[0].Applied.Dimming, device.Ports[1].Applied.Dimming)
                .AppendLine();
            result.AppendFormat("Duration:\t{0}\t{1}", device.Ports[0].Applied.Duration, device.Ports[1].Applied.Duration)
                .AppendLine();
            result.AppendFormat("Elect Current:\t{0}\t\t{1}", device.Ports[0].Applied.Current, device.Ports[1].Applied.Current)
                .AppendLine();
            result.AppendFormat("Time Remaining:\t{0}\t{1}", device.Ports[0].Applied.Remaining.ToString(), device.Ports[1].Applied.Remaining.ToString())
                .AppendLine();
            result.AppendFormat("Alarm:\t\t{0}\t\t{1}", device.Ports[0].Applied.Alarm.ToString(), device.Ports[1].Applied.Alarm.ToString())
                .AppendLine();
            result.AppendFormat("Cycling ON:\t{0}\t{1}", device.Ports[0].CycleOnFor.ToString(), device.Ports[1].CycleOnFor.ToString())
                .AppendLine();
            result.AppendFormat("Cycling OFF:\t{0}\t{1}", device.Ports[0].CycleOffFor.ToString(), device.Ports[1].CycleOffFor.ToString())
                .AppendLine();
            result.AppendFormat("Pump:\t{0}\t\t{1}", device.Ports[0].Pump, device.Ports[1].Pump)
                .AppendLine();
            result.AppendFormat("Group1:\t{0}\t\t{1}", device.Ports[0].GroupFunctionality, device.Ports[1].GroupFunctionality)
                .AppendLine();
            result.AppendFormat("Group2:\t{0}\t\t{1}", device.Ports[0].GroupRestriction, device.Ports[1].GroupRestriction)
                .AppendLine();

            Console.WriteLine(result.ToString());

        }
    }
}
