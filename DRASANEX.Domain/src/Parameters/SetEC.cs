/*
 * Holds settings parameters, each value paired with a bool property of the same name plus Changed.
 * DefaultValue attributes declare the default for most of them, and time spans are written as DD
 * HH:MM:SS text.
 */
using System.ComponentModel;

namespace DRASANEX.Domain.Parameters
{
    public class SetEC : BaseParameter
    {
        [DefaultValue("DD HH:MM:SS")]
        public string TimeDisplay { get; set; }
        public bool TimeDisplayChanged { get; set; }

        [DefaultValue(3)]
        public int RefreshRate { get; set; }
        public bool RefreshRateChanged { get; set; }

        [DefaultValue("-33.859592, 151.211658")]
        public string GPS { get; set; }
        public bool GPSChanged { get; set; }

        [DefaultValue(true)]
        public bool ShowSettings { get; set; }
        public bool ShowSettingsChanged { get; set; }

        /// <summary>
        /// The only setting without a DefaultValue attribute.
        /// </summary>
        public bool ResetToDefaults { get; set; }
        public bool ResetToDefaultsChanged { get; set; }

        [DefaultValue(false)]
        public bool ResetSystemTime { get; set; }
        public bool ResetSystemTimeChanged { get; set; }

        /// <summary>
        /// The port limits use the same DD HH:MM:SS text, so "00 01:00:00" is one hour.
        /// </summary>
        [DefaultValue("00 01:00:00")]
        public string Port_Max_Irrigation { get; set; }
        public bool Port_Max_IrrigationChanged { get; set; }

        [DefaultValue("00 03:00:00")]
        public string Port_Max_Lights { get; set; }
        public bool Port_Max_LightsChanged { get; set; }
    }
}
