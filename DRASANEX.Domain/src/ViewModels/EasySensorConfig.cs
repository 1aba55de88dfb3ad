using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels
{
    /// <summary>
    /// Values we want to write to a sensor device (SensorConfig)
    /// </summary>
    public class EasySensorConfig
    {
        public EasySensorConfig()
        {
            this.Activate = SwitchState.EA_Activity_Off;
            this.VoltageRequired = SensorVoltageType.EA_VDC_Nil;
        }

        /// <summary>
        /// On/Off Value
        /// </summary>
        public SwitchState Activate { get; set; }

        /// <summary>
        /// Voltage the sensor is to be supplied with
        /// </summary>
        public SensorVoltageType VoltageRequired { get; set; }

        /// <summary>
        /// Formatted value as written to the device
        /// </summary>
        public string GetFormattedValue()
        {
            return string.Format("{0} {1}", this.Activate, this.VoltageRequired);
        }
    }
}
