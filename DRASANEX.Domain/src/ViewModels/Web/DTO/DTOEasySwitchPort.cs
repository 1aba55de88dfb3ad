/*
 * Port model for one switch port, with every setting held as text, including enum names and
 * durations. Its constructor gives each string field a non-null value, so nothing that reads this
 * port meets a null string. Pump, diverter and purge ids start at "-1" rather than empty.
 * RequestAction defaults to DoNothing. UseValue and OverCurrentPortStrikes are not set in the
 * constructor and keep the default 0.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTOEasySwitchPort
    {
        /// <summary>
        /// Every string gets a value here, empty or a fixed default, so code that reads these
        /// fields does not need null checks.
        /// </summary>
        public DTOEasySwitchPort()
        {
            // Special signalling list must have all populated
            PortId = 0;
            NeuronID = string.Empty;
            ESDescription = string.Empty;
            Description = string.Empty;
            Zone = "0";
            Use = string.Empty;
            Voltage = string.Empty;
            Dimming = string.Empty;
            Status = string.Empty;
            Duration = string.Empty;

            CycleOn = string.Empty;
            CycleOff = string.Empty;
            Cycle = DRASANEX.Domain.ViewModels.Enums.SwitchState.EA_Activity_Nil.ToString();

            Current = 0;

            Remaining = string.Empty;

            Alarm = string.Empty;
            AlarmState = string.Empty;

            MaxDuration = string.Empty;

            GroupName = string.Empty;

            Pump = string.Empty;
            // Each linked-device id starts at "-1", while its name field starts empty.
            PumpID = "-1";
            Diverter = string.Empty;
            DiverterID = "-1";
            Purge = string.Empty;
            PurgeID = "-1";

            // Enum-backed fields hold the member name from ToString, not the number.
            RequestAction = DRASANEX.Domain.ViewModels.Enums.SwitchRequestActionType.DoNothing.ToString();

            DimmingPosition = DRASANEX.Domain.ViewModels.Enums.DimmingType.EA_Dim_Nil.ToString();
            DurationSetting = DRASANEX.Domain.ViewModels.Enums.DurationType.NotSet.ToString();
            DurationSetEndTime = string.Empty;
            // Duration-style text starts as this fixed pattern, not as an empty string.
            SunEventDuration = "00 00:00:00";
            SunEventDurationAction = DRASANEX.Domain.ViewModels.Enums.SunEventDurationType.NotSet.ToString();
            SunEventSetting = DRASANEX.Domain.ViewModels.Enums.SunEventType.NotSet.ToString();

            LastOnStatus = string.Empty;
        
        }

        public int PortId { get; set; }

        public string NeuronID { get; set; }

        public string ESDescription { get; set; }

        public string Description { get; set; }

        public string Zone { get; set; }

        public string Use { get; set; }

        public int UseValue { get; set; }

        public string Voltage { get; set; }

        public string Dimming { get; set; }

        public string Status { get; set; }

        public string Duration { get; set; }

        public string CycleOn { get; set; }

        public string CycleOff { get; set; }

        public string Cycle { get; set; }

        public double Current { get; set; }

        public string Remaining { get; set; }

        public string Alarm { get; set; }

        public string AlarmState { get; set; }

        public string MaxDuration { get; set; }

        public string GroupName { get; set; }

        public string Pump { get; set; }

        public string PumpID { get; set; }

        public string Diverter { get; set; }

        public string DiverterID { get; set; }

        public string Purge { get; set; }

        public string PurgeID { get; set; }

        public string RequestAction { get; set; }

        public string DimmingPosition { get; set; }

        public string DurationSetting { get; set; }

        public string DurationSetEndTime { get; set; }

        public string SunEventDuration { get; set; }

        public string SunEventDurationAction { get; set; }

        public string SunEventSetting { get; set; }

        
        /// <summary>
        /// Not set in the constructor, so it starts at the int default of 0.
        /// </summary>
        public int OverCurrentPortStrikes { get; set; }

        /// <summary>
        /// This holds the time in ticks of the last turn on and off, mainly for port reporting
        /// </summary>
        public string LastOnStatus { get; set; }
    }
}
