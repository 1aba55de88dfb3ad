/*
 * Defines parameter classes that share the empty BaseParameter root. Device is a flat set of
 * settings for processing a device, and DeviceBase is an abstract base recording how and by whom a
 * process ran. Most settable values in Device pair with a bool ...Changed flag, and nothing here
 * sets those flags, so whichever code fills the object must set them to mark a value as supplied.
 * DefaultValue attributes are metadata only and do not assign anything, so a new Device holds the
 * type defaults (0, null, or the zero value of each enum) until set.
 */
using System;
using System.ComponentModel;

using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Parameters
{
    /// <summary>
    /// Empty root, so every parameter class can be held and passed as a BaseParameter.
    /// </summary>
    public abstract class BaseParameter
    {
    }

    public class Device : BaseParameter
    {
        /// <summary>
        /// DeviceToProcess, Function and Port have no matching Changed flag, so this class gives no
        /// way to tell a supplied value from an unset one.
        /// </summary>
        [DefaultValue(DeviceSelectionList.EasySwitch)]
        public DeviceSelectionList DeviceToProcess { get; set; }

        [DefaultValue(FunctionSelectionList.Control)]
        public FunctionSelectionList Function { get; set; }

        [Description("This is usually the name of the EA device, which is the NeuronID (unique identifier) used to control the device.  This can also be a name relevant to you.")]
        public string SwitchId { get; set; }
        public bool SwitchIdChanged { get; set; }

        [DefaultValue(PortSelectionList.A)]
        public PortSelectionList Port { get; set; }

        [Description("Specify which location(s) matching should have theirs properties updated.")]
        public int ThisZone { get; set; }
        public bool ThisZoneChanged { get; set; }

        [Description("Specify which location(s) matching should have theirs properties updated.  You can specify a like char ‘*’, e.g. Garden* (match starting with ‘Garden’ so ‘Garden Lane’, ‘Garden Front’, ‘Garden’.")]
        public string ThisLocation { get; set; }
        public bool ThisLocationChanged { get; set; }

        [DefaultValue(12)]
        public int Volts { get; set; }
        public bool VoltsChanged { get; set; }

        [DefaultValue("on")]
        public string Turn { get; set; }
        public bool TurnChanged { get; set; }

        /// <summary>
        /// The 12v-only rule in the description is not checked here; Volts and Dim are independent
        /// integers and either may hold any int.
        /// </summary>
        [DefaultValue(100)]
        [Description("This can be used only when on a 12v circuit.  If 24v is specified, the only allowable vlaue is ‘100’ (full).")]
        public int Dim { get; set; }
        public bool DimChanged { get; set; }

        [DefaultValue(10)]
        [Description("How long should the Easy Automation device when turned ON stay active for (time in seconds).")]
        public int Duration { get; set; }
        public bool DurationChanged { get; set; }

        /// <summary>
        /// Per the description, a value above 0 takes precedence over Duration, so the default 0
        /// leaves Duration in charge. That comparison is not made in this class.
        /// </summary>
        [DefaultValue(0)]
        [Description("How long the Easy Automation device should be allowed to run for.  The setting will override ‘Duration’ when the value is greater than zero (>0) (time in seconds).")]
        public int MaxDuration { get; set; }
        public bool MaxDurationChanged { get; set; }

        [DefaultValue(0)]
        [Description("User defined configuration of where it’s located within a geographical location.  E.g. Zone = 0, Zone = 10.")]
        public int Zone { get; set; }
        public bool ZoneChanged { get; set; }

        [Description("User defined configuration of the name within a zone the EA switch is located.  E.g.  Back Garden, Front Garden.")]
        public string Location { get; set; }
        public bool LocationChanged { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset When reads as DateTime.MinValue; WhenChanged is
        /// what tells it apart from a real date.
        /// </summary>
        [Description("When this day is reached the easy switch should active on this day.")]
        public DateTime When { get; set; }
        public bool WhenChanged { get; set; }

        /// <summary>
        /// Kept as a string so that both a clock time and the sun-relative forms in the description
        /// fit; no parsing is done in this class.
        /// </summary>
        [Description("When time is entered, when reached the easy switch should activate at this time.  If entered as (#SunRise, #SunSet), the start is adjusted by the factor entered.  # is based on setting for default time entry setting. Examples: -30SunRise (30 mins before sun rise), 60SunRise (60 mins after sun rise), -15SunSet (15 mins before sun set)")]
        public string Start { get; set; }
        public bool StartChanged { get; set; }

        [DefaultValue("once")]
        [Description("Pattern to recur on.")]
        public string HowOften { get; set; }
        public bool HowOftenChanged { get; set; }

        /// <summary>
        /// As with When, an unset Finish is DateTime.MinValue. The description makes it mandatory
        /// whenever HowOften is not once, but nothing here enforces that.
        /// </summary>
        [Description("When not set to once, this option is mandatory.  When this day is reached, the easy switch should deactivate.")]
        public DateTime Finish { get; set; }
        public bool FinishChanged { get; set; }

        [Description("When this time is reached, the easy switch should deactivate.  If entered as (#SunRise, #SunSet), the start is adjusted by the factor entered.  # is based on setting for default time entry setting. Examples: -30SunRise (30 mins before sun rise), 60SunRise (60 mins after sun rise), -15SunSet (15 mins before sun set)")]
        public string End { get; set; }
        public bool EndChanged { get; set; }
    }

    /// <summary>
    /// Abstract base for the EasySwitch parameter classes. Unlike ProcessExecuted,
    /// ProcessExecutedBy has no Changed flag.
    /// </summary>
    public abstract class DeviceBase : BaseParameter
    {
        [DefaultValue("Manually")]
        public string ProcessExecuted { get; set; }
        public bool ProcessExecutedChanged { get; set; }

        public string ProcessExecutedBy { get; set; }
    }
}
