using System;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels
{
    /// <summary>
    /// Values shared by a port's setting (EasySwitchPort) and what was applied to it (EasySwitchPortApplied)
    /// </summary>
    [Serializable]
    public class EasySwitchPortData
    {
        /// <summary>
        /// Status values kept in Status
        /// </summary>
        public enum StatusDictionaryType
        {
            Active
        }

        public EasySwitchPortData()
        {
            this.Port = PortSelectionList.NotSet;
        }

        public EasySwitchPortData(PortSelectionList port)
        {
            this.Port = port;
        }

        /// <summary>
        /// Sets the shared values back to their defaults (the port and its device are kept)
        /// </summary>
        public virtual void Reset()
        {
            this.Status = string.Empty;
            this.Voltage = VoltageType.EA_Voltage_Nil;
            this.Dimming = 0;
            this.DimmingPosition = DimmingType.EA_Dim_Nil;
            this.Cycling = SwitchState.EA_Activity_Off;
            this.CycleOnFor = 0;
            this.CycleOffFor = 0;
            this.CycleType = 0;
            this.CyclePeriod = 0;
            this.TimeAdjustment = TimeAdjustmentType.EA_TimeAdj_Nil;
            this.RequestAction = SwitchRequestActionType.DoNothing;
            this.Duration = 0;
            this.DurationSetting = DurationType.NotSet;
            this.DurationSetEndTime = DateTime.MinValue;
            this.DurationActualStartDateTime = null;
            this.DurationActualEndDateTime = null;
            this.SunEventSetting = SunEventType.Sunrise;
            this.SunEventDuration = 0;
            this.SunEventDurationAction = SunEventDurationType.NotSet;
            this.SunEventActualDateTimeUsed = DateTime.MinValue;
        }

        /// <summary>
        /// Neuron ID of the device the port is on
        /// </summary>
        public string NeuronID { get; set; }

        /// <summary>
        /// Which port of the device
        /// </summary>
        public PortSelectionList Port { get; set; }

        /// <summary>
        /// Port status (Text)
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Action requested on the port
        /// </summary>
        public SwitchRequestActionType RequestAction { get; set; }

        public VoltageType Voltage { get; set; }

        /// <summary>
        /// Dimming percentage
        /// </summary>
        public int Dimming { get; set; }

        public DimmingType DimmingPosition { get; set; }

        public SwitchState Cycling { get; set; }

        public double CycleOnFor { get; set; }

        public double CycleOffFor { get; set; }

        public int CycleType { get; set; }

        public int CyclePeriod { get; set; }

        public TimeAdjustmentType TimeAdjustment { get; set; }

        /// <summary>
        /// Run duration
        /// </summary>
        public double Duration { get; set; }

        public DurationType DurationSetting { get; set; }

        public DateTime DurationSetEndTime { get; set; }

        public DateTime? DurationActualStartDateTime { get; set; }

        public DateTime? DurationActualEndDateTime { get; set; }

        public SunEventType SunEventSetting { get; set; }

        public double SunEventDuration { get; set; }

        public SunEventDurationType SunEventDurationAction { get; set; }

        public DateTime SunEventActualDateTimeUsed { get; set; }
    }
}
