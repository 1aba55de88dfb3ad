/*
 * Row models for the switch data table, holding one switch port's state and settings in two forms:
 * raw values (TimeSpan, DateTime, numbers) and ready-made display strings. The script-delivery
 * constructor fills every field with a placeholder, such as "-", "0" or an enum name, so a port
 * with no data still renders. Some properties are computed on every read (IsSwitchOn,
 * IsSwitchRunning, SwitchStatus, DeletedOnDisplay). SearchOnFields is filled only when
 * AssembleSearchFields is called, so call it again after changing any of the fields it reads.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTODataTableRow_EasySwitch
    {
        /// <summary>
        /// Sets only NeuronIDOnSmartServer and NextScheduleOnDisplay, so most other string fields
        /// stay null and PortSelectionList stays null here.
        /// </summary>
        public DTODataTableRow_EasySwitch()
        {
            NeuronIDOnSmartServer = true;

            NextScheduleOnDisplay = "";
        }

        #region Key Fields

        public bool NeuronIDOnSmartServer { get; set; }
        public bool IsDeleted { get; set; }

        public string Status { get; set; }

        public string NeuronID { get; set; }
        public string ESDescription { get; set; }
        public string ESFullDescription { get; set; }
        public string MimicGroupName { get; set; }
        public string PortDescription { get; set; }
        public string PortZone { get; set; }

        public string PortName { get; set; }

        public int PortId { get; set; }
        public string PortUse { get; set; }
        public int PortUseValue { get; set; }
        public string Voltage { get; set; }
        public string Dimming { get; set; }
        public bool DimmingStatus { get; set; }

        public System.TimeSpan Duration { get; set; }

        public string DurationDisplay { get; set; }

        public System.TimeSpan MaxDuration { get; set; }

        public string MaxDurationDisplay { get; set; }

        public double Current { get; set; }

        public System.TimeSpan Remaining { get; set; }
        public string RemainingDisplay { get; set; }

        /// <summary>
        /// Raw timing counters kept next to the TimeSpan fields; nothing in this class converts one
        /// into the other.
        /// </summary>
        public long TimeOnInMicroseconds { get; set; }
        public long IntervalInMicroseconds { get; set; }

        /// <summary>
        /// This is the counter which is used when switch is programmed to run for x seconds
        /// </summary>
        public double RunForInSeconds { get; set; }

        public string Cycle { get; set; }

        public System.TimeSpan CycleTimeOn { get; set; }
        public string CycleTimeOnDisplay { get; set; }

        public System.TimeSpan CycleTimeOff { get; set; }
        public string CycleTimeOffDisplay { get; set; }

        public string Alarm { get; set; }

        public System.DateTime RunTimeTurnOn { get; set; }
        public string RunTimeTurnOnDisplay { get; set; }
        public System.DateTime RunTimeTurnOff { get; set; }
        public string RunTimeTurnOffDisplay { get; set; }
        public System.TimeSpan RunTimeToGo { get; set; }
        public double RunTimeToGoInSeconds { get; set; }

        public string ActualDuration { get; set; }

        public string Pump { get; set; }
        public string Diverter { get; set; }
        public string Purge { get; set; }

        public string PumpID { get; set; }

        public string DiverterID { get; set; }

        public string PurgeID { get; set; }

        public string DimmingPosition { get; set; }

        public int DimmingPositionValue { get; set; }
        public string DurationSetting { get; set; }
        public int DurationSettingValue { get; set; }
        public System.DateTime DurationSetEndTime { get; set; }
        public string DurationSetEndTimeDisplay { get; set; }

        public System.TimeSpan SunEventDuration { get; set; }
        public string SunEventDurationDisplay { get; set; }
        public string SunEventDurationAction { get; set; }
        public int SunEventDurationActionValue { get; set; }
        public string SunEventSetting { get; set; }
        public int SunEventSettingValue { get; set; }

        public string ActualDurationCal { get; set; }

        public string CurrentDurationCal { get; set; }

        public string ActualDurationRunTime { get; set; }

        public System.DateTime? DeletedOn { get; set; }
        /// <summary>
        /// Returns empty only when DeletedOn is null; any value, including DateTime.MinValue, is
        /// formatted with a 12-hour clock and AM/PM, e.g. "Deleted on 05-Jun-2016 02:05 PM".
        /// </summary>
        public string DeletedOnDisplay {
            get {
                if (!DeletedOn.HasValue)
                    return string.Empty;
                return string.Format("Deleted on {0}", DeletedOn.Value.ToString("dd-MMM-yyyy hh:mm tt"));
            }
        }

        /// <summary>
        /// Builds a placeholder row for a port that has only an id and a name: text fields get "-",
        /// "0" or empty, TimeSpans are zero, DeletedOn is null, other dates are DateTime.MinValue and each numeric *Value
        /// field is 0.
        /// </summary>
        public DTODataTableRow_EasySwitch(int portId, string portName)
        {
            // For script delivery only
            NeuronIDOnSmartServer = true;

            IsDeleted = false;
            DeletedOn = null;

            Status = string.Empty;

            NeuronID = string.Empty;
            ESDescription = "-";
            PortDescription = string.Empty;
            PortZone = "0";

            PortName = portName;
            PortId = portId;
            PortUse = "Unused";
            PortUseValue = 0;
            Voltage = "0";
            Dimming = "0";
            DimmingStatus = false;

            Duration = new System.TimeSpan();
            DurationDisplay = "-";

            MaxDuration = new System.TimeSpan();
            MaxDurationDisplay = "-";

            Current = 0;

            Remaining = new System.TimeSpan();
            RemainingDisplay = "-";

            GroupFunctionality = "-1";
            GroupRestriction = "-1";

            TimeOnInMicroseconds = 0;
            IntervalInMicroseconds = 0;
            RunForInSeconds = 0;

            // Enum-backed settings are stored as the enum member name from ToString, with the
            // matching *Value integer set to 0 next to it.
            DimmingPosition = DRASANEX.Domain.ViewModels.Enums.DimmingType.EA_Dim_Nil.ToString();
            DimmingPositionValue = 0;
            DurationSetting = DRASANEX.Domain.ViewModels.Enums.DurationType.NotSet.ToString();
            DurationSettingValue = 0;
            DurationSetEndTime = System.DateTime.MinValue;
            DurationSetEndTimeDisplay = "-";
            SunEventDuration = System.TimeSpan.Zero;
            SunEventDurationDisplay = "-";
            SunEventDurationAction = DRASANEX.Domain.ViewModels.Enums.SunEventDurationType.NotSet.ToString();
            SunEventDurationActionValue = 0;
            SunEventSetting = DRASANEX.Domain.ViewModels.Enums.SunEventType.NotSet.ToString();
            SunEventSettingValue = 0;

            // This constructor is the only one that creates the list, and HasPortSelectionList
            // needs the list to be non-null.
            PortSelectionList = new System.Collections.Generic.List<DRASANEX.Domain.ViewModels.DBTables.DBTableGroupItem>();

            // These assignments replace the "-1" values set a few lines above, so the finished row
            // holds the NotSet enum names.
            GroupFunctionality = DRASANEX.Domain.ViewModels.Enums.GroupFunctionalityType.NotSet.ToString();
            GroupRestriction = DRASANEX.Domain.ViewModels.Enums.GroupRestrictionType.NotSet.ToString();

            ActualDurationCal = string.Empty;
            CurrentDurationCal = string.Empty;
        }

        #endregion

        #region Calculated Fields

        /// <summary>
        /// Treats the port as on when Status contains the character "1" anywhere, e.g. "1" and "01"
        /// give true and "0" gives false; null or whitespace gives false.
        /// </summary>
        public bool IsSwitchOn {
            get {
                if (string.IsNullOrWhiteSpace(this.Status))
                    return false;
                // Check for the correct status
                return this.Status.IndexOf("1", System.StringComparison.OrdinalIgnoreCase) > -1;
            }
        }

        /// <summary>
        /// Depends only on the remaining run-time counter and not on Status, so this can be false
        /// while IsSwitchOn is true.
        /// </summary>
        public bool IsSwitchRunning
        {
            get
            {
                return this.RunTimeToGoInSeconds > 0;
            }
        }

        /// <summary>
        /// Text form of IsSwitchRunning for the table cell.
        /// </summary>
        public string IsSwitchRunningDisplay
        {
            get
            {
                if (this.IsSwitchRunning)
                    return "On";
                return "Off";
            }
        }

        /// <summary>
        /// Holds the concatenated text built by AssembleSearchFields; it stays null until that
        /// method runs.
        /// </summary>
        public string SearchOnFields { get; set; }

        #region public void AssembleSearchFields()

        /// <summary>
        /// Joins eight fields with no separator, and a null field adds nothing, e.g. NeuronID "A1",
        /// PortUse "Unused", PortName "P2" and the rest empty give "A1UnusedP2".
        /// </summary>
        public void AssembleSearchFields()
        {
            // Rebuild this field so we can do better direct searching
            var objDisplaySb = new System.Text.StringBuilder();

            objDisplaySb.Append(this.NeuronID);
            objDisplaySb.Append(this.PortUse);
            objDisplaySb.Append(this.PortName);
            objDisplaySb.Append(this.PortZone);
            objDisplaySb.Append(this.Dimming);
            objDisplaySb.Append(this.Voltage);

            objDisplaySb.Append(this.ESDescription);
            objDisplaySb.Append(this.PortDescription);

            this.SearchOnFields = objDisplaySb.ToString();
        }

        #endregion public void AssembleSearchFields()

        /// <summary>
        /// Encapsulates the conversion from string to numeric value for the table row
        /// </summary>
        public int SwitchStatus
        {
            // Compares the whole Status text, ignoring case: "installing" gives 1, "active" 2,
            // "hidden" 3, and anything else, including null or a partial match, gives 0.
            get
            {
                if (string.IsNullOrWhiteSpace(this.Status))
                    return 0;
                if (this.Status.Equals("installing", System.StringComparison.OrdinalIgnoreCase))
                    return 1;
                if (this.Status.Equals("active", System.StringComparison.OrdinalIgnoreCase))
                    return 2;
                if (this.Status.Equals("hidden", System.StringComparison.OrdinalIgnoreCase))
                    return 3;
                return 0;
            }
        }

        public string GroupFunctionality { get; set; }

        public string GroupRestriction { get; set; }

        public System.Collections.Generic.List<DRASANEX.Domain.ViewModels.DBTables.DBTableGroupItem> PortSelectionList { get; set; }
        /// <summary>
        /// Throws when PortSelectionList is null, which is the case after the parameterless
        /// constructor unless the caller sets the list.
        /// </summary>
        public bool HasPortSelectionList
        {
            get
            {
                return this.PortSelectionList.Count > 0;
            }
        }

        public bool IsHidden { get; set; }

        public System.DateTime? NextScheduleOn { get; set; }

        public string NextScheduleOnDisplay { get; set; }

        public bool IsActive { get; set; }

        public bool GroupIsEditable { get; set; }

        public string LastOnStatus { get; set; }

        public string LastRunOnTime { get; set; }
        #endregion

    }
}
