/*
 * Defines the parameter sets for Easy Switch commands. The abstract EasySwitch adds an ID to
 * DeviceBase, and the concrete Add, Control, Delete and Update classes each extend it with the
 * settings their command needs. EasySwitchFunction stands apart, deriving straight from
 * BaseParameter to pick a device type and function. Most values carry a bool ...Changed flag that
 * the filling code must set. DefaultValue attributes describe defaults without assigning them.
 */
using System;
using System.ComponentModel;

using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Parameters
{
    public abstract class EasySwitch : DeviceBase
    {
        /// <summary>
        /// ID is inherited by every concrete switch class, so Add, Control, Delete and Update all
        /// accept it along with its IDChanged flag.
        /// </summary>
        [DefaultValue("0-0-0-0-0-0")]
        public string ID { get; set; }
        public bool IDChanged { get; set; }
    }

    public class EasySwitchAdd : EasySwitch
    {
        public string XIF { get; set; }
        public bool XIFChanged { get; set; }

        public string APB { get; set; }
        public bool APBChanged { get; set; }

        [DefaultValue("Settings")]
        public string Version { get; set; }
        public bool VersionChanged { get; set; }
    }

    /// <summary>
    /// Control covers on/off, cycling, brightness, duration and the scheduled start and end. Port
    /// has no Changed flag, so a port value cannot be marked as unsupplied.
    /// </summary>
    public class EasySwitchControl : EasySwitch
    {
        [DefaultValue(PortSelectionList.A)]
        public PortSelectionList Port { get; set; }

        [DefaultValue("on")]
        public string Turn { get; set; }
        public bool TurnChanged { get; set; }

        [DefaultValue("off")]
        public string Cycle { get; set; }
        public bool CycleChanged { get; set; }

        [DefaultValue(0)]
        [Description("0 is off - other settings are: 1, 2 or 3 possible setting levels.")]
        public int BrightnessType { get; set; }
        public bool BrightnessTypeChanged { get; set; }

        /// <summary>
        /// Brightness is a plain int; the 0 to 255 range and the voltage rule in the description
        /// are not enforced in this class.
        /// </summary>
        [DefaultValue(0)]
        [Description("This can be used only when on a 12v circuit.  If 24v is specified, the only allowable vlaue is ‘0’ (full). 0 to 255")]
        public int Brightness { get; set; }
        public bool BrightnessChanged { get; set; }

        [DefaultValue(10)]
        [Description("How long should the Easy Automation device when turned ON stay active for (time in seconds).")]
        public int Duration { get; set; }
        public bool DurationChanged { get; set; }

        public string AllClear { get; set; }
        public bool AllClearChanged { get; set; }

        [DefaultValue(ControlProcessInitType.User)]
        [Description("Default is user, when test to taskschedule - will update next on and remove last depending on type defined.")]
        public ControlProcessInitType ProcessInit { get; set; }
        public bool ProcessInitChanged { get; set; }

        [DefaultValue(ScheduleStartType.SetStartTime)]
        [Description("Default is 'set start times', when 'Sun Event'- will vary based on schedule day schdule sun event releated time frame.")]
        public ScheduleStartType StartCalculation { get; set; }
        public bool StartCalculationChanged { get; set; }

        /// <summary>
        /// CycleOn and CycleOff are stored as text in the layout of their default: a leading
        /// two-digit field, then hh:mm:ss. Neither is parsed here.
        /// </summary>
        [DefaultValue("00 00:00:00")]
        public string CycleOn { get; set; }
        public bool CycleOnChanged { get; set; }

        [DefaultValue("00 00:00:00")]
        public string CycleOff { get; set; }
        public bool CycleOffChanged { get; set; }

        [DefaultValue("12:00")]
        [Description("Specified in 24hr so, 13:00 = 1:00 pm.")]
        public string TurnOffAt { get; set; }
        public bool TurnOffAtChanged { get; set; }

        [DefaultValue(DurationType.Duration)]
        public DurationType EndCalculation { get; set; }
        public bool EndCalculationChanged { get; set; }

        /// <summary>
        /// SunEventDuration, SunEventAction and SunEvent combine, per their descriptions. For
        /// example, an action that subtracts, a duration of 00:30 and an event of sunset would mean
        /// 30 minutes before sunset.
        /// </summary>
        [Description("Setting is hh:mm (hours:minutes) relative to sun duration type (before/after) and sun cal (sunrise, solar noon, sunset).")]
        [DefaultValue("00:00")]
        public string SunEventDuration { get; set; }
        public bool SunEventDurationChanged { get; set; }

        [Description("Duration is apparent to this setting, will either add or subtract time relative to sun cal (sunrise, solar noon, sunset).")]
        [DefaultValue(SunEventDurationType.NotSet)]
        public SunEventDurationType SunEventAction { get; set; }
        public bool SunEventActionChanged { get; set; }

        [Description("Sun event determines which time is used and applied to the 'sun event action' relative to the 'sun event duration'.")]
        [DefaultValue(SunEventType.NotSet)]
        public SunEventType SunEvent { get; set; }
        public bool SunEventChanged { get; set; }

        [Description("This is only set by the task schedule action.")]
        [DefaultValue("")]
        public string ScheduleKey { get; set; }
        public bool ScheduleKeyChanged { get; set; }

        /// <summary>
        /// The attribute does not assign the value, so a new instance holds false until it is set.
        /// </summary>
        [Description("Use default switch values.")]
        [DefaultValue("True")]
        public bool UseDefaultSettings { get; set; }
        public bool UseDefaultSettingsChanged { get; set; }
    }

    /// <summary>
    /// Delete needs nothing beyond the inherited ID and process fields, so the class adds no
    /// members.
    /// </summary>
    public class EasySwitchDelete : EasySwitch
    {
        public EasySwitchDelete()
        {
        }
    }

    /// <summary>
    /// Derives from BaseParameter directly, not from EasySwitch, so it carries no ID or process
    /// fields and no Changed flags.
    /// </summary>
    public class EasySwitchFunction : BaseParameter
    {
        [DefaultValue(DeviceSelectionList.EasySwitch)]
        public DeviceSelectionList Type { get; set; }

        [DefaultValue(FunctionSelectionList.Control)]
        public FunctionSelectionList Function { get; set; }
    }

    /// <summary>
    /// Update carries descriptive and grouping settings for a switch and its port: port use and
    /// description, zone, group, and the Pump, Diverter and Purge strings. Each has its own Changed
    /// flag except Port.
    /// </summary>
    public class EasySwitchUpdate : EasySwitch
    {
        [Description("Specify which location(s) matching should have theirs properties updated.  You can specify a like char ‘*’, e.g. Garden* (match starting with ‘Garden’ so ‘Garden Lane’, ‘Garden Front’, ‘Garden’.")]
        public string ESDescription { get; set; }
        public bool ESDescriptionChanged { get; set; }

        [DefaultValue(PortSelectionList.A)]
        public PortSelectionList Port { get; set; }

        [DefaultValue(PortUseType.Unused)]
        public PortUseType Use { get; set; }
        public bool UseChanged { get; set; }

        public string PortDescription { get; set; }
        public bool PortDescriptionChanged { get; set; }

        [Description("Specify which location(s) matching should have theirs properties updated.")]
        public int Zone { get; set; }
        public bool ZoneChanged { get; set; }

        public string Group { get; set; }
        public bool GroupChanged { get; set; }

        public string Pump { get; set; }
        public bool PumpChanged { get; set; }

        public string Diverter { get; set; }
        public bool DiverterChanged { get; set; }

        public string Purge { get; set; }
        public bool PurgeChanged { get; set; }
    }
}
