/*
 * Holds the state last applied to or read from one switch port, and converts it to and from the
 * space-separated text fields exchanged with the device. Reset runs from both constructors. It
 * restores defaults on top of the base class reset and takes surge delay and alarm trigger from
 * application settings. GetFormattedValue_EasyPort and SetFormattedData_EasyPort use the same
 * ten-field order, with dimming sent as a 0 to 255 switch value rather than a percentage.
 * SetFormattedValue_Status fills the live readings, which IsSwitchOn then reads back.
 */
using System;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.Properties;

namespace DRASANEX.Domain.ViewModels
{

    public class EasySwitchPortApplied : EasySwitchPortData
    {
        public EasySwitchPortApplied() { this.Reset(); }

        public EasySwitchPortApplied(PortSelectionList port):base(port)
        {
            this.Reset();
        }

        /// <summary>
        /// Runs the base reset first, then replaces Alarm with a fresh object, so any alarm state
        /// held before is dropped.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            this.RunTime = 0;
            this.Alarm = new DataPointSwitch();
            this.Current = decimal.Zero;
            this.Remaining = 0;
            this.Activate = SwitchState.EA_Activity_Off;
            this.SurgeDelay = Settings.Default.DelayStartInMilseconds;
            this.AlarmTrigger = Settings.Default.TriggerAlarmOn;
        }

        /// <summary>
        /// Timestamp of when was applied
        /// </summary>
        public DateTime AppliedOn { get; set; }

        /// <summary>
        /// Object To Identify Port
        /// </summary>
        public SwitchIdentification Id { get; set; }

        /// <summary>
        /// Description (Text)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Alarm
        /// </summary>
        public DataPointSwitch Alarm { get; set; }

        /// <summary>
        /// Current
        /// </summary>
        /// <remarks>Decimal</remarks>
        public decimal Current { get; set; }

        /// <summary>
        /// Runtime for the port
        /// </summary>
        public double RunTime { get; set; }

        /// <summary>
        /// Run Time Remaining
        /// </summary>
        public int Remaining { get; set; }

        /// <summary>
        /// On/Off Value
        /// </summary>
        public SwitchState Activate { get; set; }

        /// <summary>
        /// Datetime port was turned on
        /// </summary>
        public DateTime RunTimeTurnOn { get; set; }

        /// <summary>
        /// Datetime Port Should Be/Was Turned Off
        /// </summary>
        public DateTime RunTimeTurnOff { get; set; }


        /// <summary>
        /// Timespan till turn off date
        /// </summary>
        public TimeSpan RunTimeToGo { get; set; }

        /// <summary>
        /// Runtime Duration
        /// </summary>
        public string RunTimeDuration { get; set; }

        /// <summary>
        /// Calculated total runtime in seconds
        /// </summary>
        public double RunTimeToGoInSeconds { get; set; }

        /// <summary>
        /// The field order is Activate, Voltage, switch dimming value, DimmingPosition, RunTime,
        /// Cycling, CycleOnFor, CycleOffFor, SurgeDelay and AlarmTrigger. SetFormattedData_EasyPort
        /// reads the same positions, so the two methods must change together.
        /// </summary>
        public string GetFormattedValue_EasyPort()
        {
            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}"
                        , this.Activate
                        , this.Voltage
                        , this.DimmingSwitchValue()
                        , this.DimmingPosition
                        , ConversionHelpers.ConvertToInt(this.RunTime.ToString())
                        , this.Cycling
                        , ConversionHelpers.ConvertToInt(this.CycleOnFor.ToString())
                        , ConversionHelpers.ConvertToInt(this.CycleOffFor.ToString())
                        , this.SurgeDelay
                        , this.AlarmTrigger);
        }

        public void SetFormattedData_EasyPort(string formattedData)
        {
            var extract = EasySwitchHelper.ExtractFormattedValue(formattedData);
            // Input with any other field count is ignored, and every property keeps its previous
            // value.
            if(extract.Length == 10)
            {
                this.Activate = ConversionHelpers.ParseEnum<SwitchState>(extract[0]);
                this.Voltage = ConversionHelpers.ParseEnum<VoltageType>(extract[1]);
                // Reverses DimmingSwitchValue. A raw 153 gives 153 / 2.55 = 60, so Dimming becomes
                // 100 - 60 = 40. A raw 255 gives Dimming 0.
                this.Dimming = 100 - System.Convert.ToInt32(System.Math.Round(ConversionHelpers.ConvertToInt(extract[2]) / 2.55m));
                this.DimmingPosition = ConversionHelpers.ParseEnum<DimmingType>(extract[3]);
                this.RunTime = ConversionHelpers.ConvertToDouble(extract[4]);
                this.Cycling = ConversionHelpers.ParseEnum<SwitchState>(extract[5]);   
                this.CycleOnFor = ConversionHelpers.ConvertToDouble(extract[6]);          
                this.CycleOffFor = ConversionHelpers.ConvertToDouble(extract[7]);
                this.SurgeDelay = ConversionHelpers.ConvertToUShort(extract[8]);
                this.AlarmTrigger = ConversionHelpers.ConvertToUShort(extract[9]);
            }
        }

        public string GetFormattedValue_DimUpdate()
        {
            return string.Format("{0}", this.DimmingSwitchValue());
        }

        /// <summary>
        /// Sends RunTime and TimeAdjustment as two space-separated fields.
        /// </summary>
        public string GetFormattedValue_TimeAdj()
        {
            return string.Format("{0} {1}"
                , ConversionHelpers.ConvertToInt(this.RunTime.ToString())
                , this.TimeAdjustment.ToString());
        }

        public string GetFormattedValue_DimAdj()
        {
            return string.Format("{0}", this.DimmingPosition);
        }

        public void SetFormattedValue_Status(string formattedData)
        {
            var extract = EasySwitchHelper.ExtractFormattedValue(formattedData);
            // Needs at least nine fields. Any fields beyond the ninth are ignored, and shorter
            // input leaves every value unchanged.
            if(extract.Length > 8)
            {
                // The first two fields both go to the alarm data point.
                this.Alarm.ChangeStateValue(extract[0], extract[1]);
                this.Current = ConversionHelpers.ConvertToDecimal(extract[2]);
                this.Remaining = ConversionHelpers.ConvertToInt(extract[3]);
                this.CycleType = ConversionHelpers.ConvertToInt(extract[4]);
                this.CyclePeriod = ConversionHelpers.ConvertToInt(extract[5]);
                this.DimTypeReset = ConversionHelpers.ConvertToUShort(extract[6]);
                this.CurrentBase = ConversionHelpers.ConvertToInt(extract[7]);
                this.AlarmCount = ConversionHelpers.ConvertToInt(extract[8]);
            }
        }

        /// <summary>
        /// Checks if the switch (port) is on
        /// </summary>
        public bool IsSwitchOn
        {
            get
            {
                // Derived only from the remaining time reported by the last status update, not
                // from Activate.
                return this.Remaining > 0;
            }
        }

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns>EasySwitchPortApplied</returns>
        public EasySwitchPortApplied CloneApplied()
        {
            // Shallow copy: the clone shares the same Alarm and Id objects as this instance, so
            // changes to them show in both.
            return (EasySwitchPortApplied)this.MemberwiseClone();
        }

        /// <summary>
        /// Calculates the Switch Actual Value
        /// </summary>
        /// <returns>Int</returns>
        public int DimmingSwitchValue()
        {
            var value = 0;

            var maxValue = 255;
            var result = 255;

            // Dimming below 1 means full output, 255. Dimming above 99 means 0.
            if(this.Dimming < 1)
            {
                return maxValue;
            }

            if(this.Dimming > 99)
            {
                return value;
            }

            // Scales the undimmed share to 0 to 255. Dimming 25 gives 2.55 × 75 = 191.25, rounded
            // to 191. Decimal rounding sends a midpoint to the even number, so Dimming 50 gives
            // 127.5, which becomes 128.
            result = System.Convert.ToInt32(System.Math.Round((maxValue * 0.01m) * (100 - this.Dimming)));

            return result;
        }

        /// <summary>
        /// Delay on Switch State
        /// </summary>
        public ushort SurgeDelay { get; set; }

        public ushort AlarmTrigger { get; set; }

        public ushort DimTypeReset { get; set; }

        public int CurrentBase { get; set; }

        public int AlarmCount { get; set; }

    }
}
