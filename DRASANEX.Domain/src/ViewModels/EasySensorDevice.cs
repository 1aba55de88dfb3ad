namespace DRASANEX.Domain.ViewModels
{
    public class EasySensorDevice
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EasySensorDevice()
        {
            Status = new EasySwitchStatus();
            Config = new EasySensorConfig();
            Reading = new EasySensorReading();
        }

        /// <summary>
        /// Holder of value we want to write to DRASANEX Device
        /// </summary>
        public EasySensorConfig Config { get; set; }

        /// <summary>
        /// Holder of values we want to read from DRASANEX Device
        /// </summary>
        public EasySensorReading Reading { get; set; }

        /// <summary>
        /// Errors on device
        /// </summary>
        public EasySwitchStatus Status { get; set; }

    }
}
