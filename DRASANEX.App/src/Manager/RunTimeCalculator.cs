/*
 * Works out when each switch in a group starts and stops, and how long the whole group runs, from
 * the group's functionality type. Calculate picks one of three strategies: a series chains members
 * end to end with Before/After offsets, a default-values group starts every member at once, and an
 * act-together group is timed as its own single switch. Each strategy appends SwitchRuntime
 * entries from SwitchRuntimeCalculator to a shared list and records the first start and last end,
 * which the properties then expose. GetGroupDuration works out a group's length in seconds the
 * same way and can save it onto the group switch.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRASANEX.App.Manager
{
    public class RunTimeCalculator
    {
        /// <summary>
        /// Calculate appends to this list and does not clear it, so call Reset before reusing an
        /// instance for another group.
        /// </summary>
        private List<SwitchRuntime> _runTimeList;
        private DBTableGroup _group;
        private SwitchIdentification _switchID;
        private SharedApplicationRepository _sharedRepository;
        private SwitchRuntimeCalculator _srtCalculator;
        /// <summary>
        /// Set only by the cal* strategies; Reset leaves these two dates and _groupTypeCalculated
        /// unchanged.
        /// </summary>
        private DateTime _theStartDateTime;
        private DateTime _theLastDateTime;
        private GroupFunctionalityType _groupTypeCalculated;

        public RunTimeCalculator(SharedApplicationRepository sharedRepository)
        {
            _sharedRepository = sharedRepository;
            _srtCalculator = new SwitchRuntimeCalculator(_sharedRepository);
            Reset();
        }

        public DBTableGroup Group
        {
            get
            {
                return _group;
            }
        }
        /// <summary>
        /// Clears only the runtime list and the group.
        /// </summary>
        public void Reset()
        {
            _runTimeList = new List<SwitchRuntime>();
            _group = null;
        }
        public void CalculateNow(SwitchIdentification switchID, DBTableGroup group)
        {
            this.Calculate(switchID, group, DateTime.Now);
        }
        /// <summary>
        /// Throws when the group is null, when HasGroups is false, or when Functionality parses to
        /// a type other than the three handled here.
        /// </summary>
        public void Calculate(SwitchIdentification switchID, DBTableGroup group, DateTime startingAt)
        {
            _switchID = switchID;
            _group = group;
            if (_group != null && _group.HasGroups)
            {
                _groupTypeCalculated = _group.Functionality.ParseEnum<GroupFunctionalityType>();

                if (_groupTypeCalculated == GroupFunctionalityType.SeriesOfSequentialSteps)
                {
                    calGroupSeries(startingAt);
                }
                else if (_groupTypeCalculated == GroupFunctionalityType.SingleGroupUseDefaultValues)
                {
                    calGroup(startingAt);
                }
                else if (_groupTypeCalculated == GroupFunctionalityType.ActTogetherAsSingleGroup)
                {
                    calGroupDefined(startingAt);
                }
                else
                {
                    throw new Exception("Group functionality has not been set correctly.  Please recreate the group and try again.");
                }
            }
            else
            {
                throw new Exception("Calculation group is required.");
            }
        }

        /// <summary>
        /// Looks up the switch by NeuronId and uses its own Group, so switchID must be a group
        /// switch.
        /// </summary>
        public void CalculateNow(SwitchIdentification switchID)
        {
            var swt = _sharedRepository.FileDataSwitch.Get(switchID.NeuronId);
            CalculateNow(switchID, swt.Group);
        }
        public void Calculate(SwitchIdentification switchID, DateTime startingAt)
        {
            var swt = _sharedRepository.FileDataSwitch.Get(switchID.NeuronId);
            Calculate(switchID, swt.Group, startingAt);
        }



        public GroupFunctionalityType GroupTypeCalculated
        {
            get { return _groupTypeCalculated; }
        }
        /// <summary>
        /// Wall-clock span from the earliest start to the latest end, so Before/After offsets in a
        /// series are reflected here.
        /// </summary>
        public TimeSpan TotalRunTime
        {
            get
            {
                return DateTimeLast - DateTimeFirst;
            }
        }
        public DateTime DateTimeFirst
        {
            get { return _theStartDateTime; }
        }
        public DateTime DateTimeLast
        {
            get { return _theLastDateTime; }
        }
        public List<SwitchRuntime> RuntimeList
        {
            get { return _runTimeList; }
        }
        public bool HasRuntimeList
        {
            get { return _runTimeList.Count > 0; }
        }
        public bool RuntimeListTwoOrMore
        {
            get { return _runTimeList.Count > 1; }
        }
        /// <summary>
        /// Default-values groups share the act-together rule because their members run in parallel;
        /// any other type yields 0.
        /// </summary>
        public double TotalDuration()
        {
            if (_groupTypeCalculated == GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                return calTotalDurationActTogether();
            }
            else if (_groupTypeCalculated == GroupFunctionalityType.SeriesOfSequentialSteps)
            {
                return calTotalDurationSeries();
            }
            else if (_groupTypeCalculated == GroupFunctionalityType.SingleGroupUseDefaultValues)
            {
                return calTotalDurationActTogether();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 and changes nothing for act-together groups. Otherwise it sums (series) or
        /// takes the largest (parallel) member duration in seconds, writes it to the group switch's
        /// PortA and saves it when updateGroupDuration is set.
        /// </summary>
        public long GetGroupDuration(SwitchIdentification groupId, DBTableEasySwitch groupSwitch, DateTime? startRunningTime, bool updateGroupDuration)
        {
            if (groupSwitch == null)
            {
                groupSwitch = this._sharedRepository.FileDataSwitch.Get(groupId.NeuronId);
            }
            var grp = groupSwitch.Group;
            GroupFunctionalityType groupFunctionality = grp.Functionality.ParseEnum<GroupFunctionalityType>();

            long maxSecond = 0;
            if (groupFunctionality != GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                // Members are walked in Sequence order so series offsets and the advancing start
                // time apply in the right order.
                var groupItems = grp.Groups.OrderBy(o => o.Sequence).ToList();
                List<DBTableEasySwitch> switchesInGroup = new List<DBTableEasySwitch>();
                foreach (var gItem in groupItems)
                {
                    var sw = this._sharedRepository.FileDataSwitch.Get(gItem.NeuronID);
                    if (sw != null)
                        switchesInGroup.Add(sw);
                }

                bool isSunDate = false;
                foreach (var gItem in groupItems)
                {
                    if (gItem.UseDefaultDuration)
                    {
                        foreach (var sw in switchesInGroup)
                        {
                            if (gItem.NeuronID == sw.NeuronID)
                            {
                                DBTableEasyPort prt;
                                if (gItem.PortId == ((int)PortSelectionList.A).ToString())
                                {
                                    prt = sw.PortA;
                                }
                                else
                                {
                                    prt = sw.PortB;
                                }

                                if (prt.Duration_Type == DurationType.SunEvent.ToString() ||
                                    prt.Duration_Type == DurationType.TurnOffAt.ToString())
                                {
                                    isSunDate = true;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (gItem.Duration_Type == DurationType.SunEvent.ToString() ||
                            gItem.Duration_Type == DurationType.TurnOffAt.ToString())
                        {
                            isSunDate = true;
                        }
                    }
                    if (isSunDate)
                        break;
                }

                // Start time used for TurnOffAt and sun-event calculations; in a series it moves
                // forward after each member.
                DateTime scheduleNow = DateTime.Now;
                if (startRunningTime.HasValue)
                {
                    scheduleNow = startRunningTime.Value;
                }
                var factory = new DBTableEasySwitchFactory();
                bool isSeries;
                if (groupFunctionality == GroupFunctionalityType.SeriesOfSequentialSteps)
                    isSeries = true;
                else
                    isSeries = false;


                int orderNbr = 0;
                string currentDurationCalc = "";
                foreach (var itm in groupItems)
                {
                    var prtSwitch = this._sharedRepository.FileDataSwitch.Get(itm.NeuronID);
                    // Members whose switch is missing or deleted, or whose port is null, add
                    // nothing to the total.
                    if (prtSwitch != null && !prtSwitch.IsDeleted)
                    {
                        // PortId must be a numeric string, since int.Parse throws on anything
                        // else.
                        var port = factory.GetPort(prtSwitch, (PortSelectionList)int.Parse(itm.PortId));
                        if (port != null)
                        {
                            EasySwitchPortApplied duration = new EasySwitchPortApplied();
                            currentDurationCalc = "";
                            // Default duration copies every duration setting from the switch's own
                            // port; otherwise only the fields for the item's Duration_Type are
                            // filled.
                            if (itm.UseDefaultDuration)
                            {
                                duration.DurationSetting = port.DurationSetting;
                                duration.SunEventSetting = port.SunEventSetting;
                                duration.SunEventDurationAction = port.SunEventDurationAction;
                                duration.SunEventDuration = port.SunEventDuration;
                                duration.DurationSetEndTime = port.DurationSetEndTime;
                                duration.Duration = port.Duration;
                                currentDurationCalc = itm.DefaultDuration;
                            }
                            else
                            {
                                if (itm.Duration_Type == DurationType.Duration.ToString())
                                {
                                    duration.DurationSetting = DurationType.Duration;
                                    try
                                    {
                                        duration.Duration = DateTimeHelper.ConvertToTimeSpan(itm.Duration).TotalSeconds;
                                        currentDurationCalc = "Set Duration: " + itm.Duration;
                                    }
                                    catch (Exception)
                                    {
                                        // A Duration that cannot be parsed counts as zero seconds,
                                        // and CurrentDurationCal stays empty.
                                        duration.Duration = 0;
                                    }
                                }
                                else if (itm.Duration_Type == DurationType.TurnOffAt.ToString())
                                {
                                    duration.DurationSetting = DurationType.TurnOffAt;
                                    try
                                    {
                                        duration.DurationSetEndTime = DateTimeHelper.ConvertEndAtThisTime(DateTimeHelper.ConvertToTimeSpanHourMinuets(itm.Duration_TurnOffAt).Ticks.ToString(), scheduleNow);
                                        currentDurationCalc = "Turn off at: " + itm.Duration_TurnOffAt;
                                    }
                                    catch (Exception)
                                    {
                                        // If the HH:MM value cannot be parsed, the end time falls
                                        // back to the current clock time.
                                        duration.DurationSetEndTime = DateTime.Now;
                                    }
                                }
                                else if (itm.Duration_Type == DurationType.SunEvent.ToString())
                                {
                                    try
                                    {
                                        duration.DurationSetting = DurationType.SunEvent;
                                        // Enum parsing ignores case; any parse failure below is
                                        // swallowed, leaving the remaining sun fields unset and
                                        // the description empty.
                                        duration.SunEventSetting = (SunEventType)Enum.Parse(typeof(SunEventType), itm.SunEvent_Type, true);
                                        duration.SunEventDurationAction = (SunEventDurationType)Enum.Parse(typeof(SunEventDurationType), itm.SunEvent_DurationType, true);
                                        duration.SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(itm.SunEvent_Duration).TotalSeconds;
                                        currentDurationCalc = "Sun cal: " + itm.SunEvent_Duration + " " + itm.SunEvent_DurationType + " " + itm.SunEvent_Type;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            // Stores a readable description of how the duration was derived; it is
                            // saved with the group when Groups is reassigned below.
                            itm.CurrentDurationCal = currentDurationCalc;
                            // Each member gets its own sun request, with activation time and date
                            // set to this member's start, so sun events follow the advancing
                            // schedule.
                            var sunCalculate = this._sharedRepository.SunRiseSetRequest.Clone();
                            sunCalculate.ActivationDayTime = scheduleNow;
                            sunCalculate.SetDate(scheduleNow);
                            factory.UpdateDuration(duration, sunCalculate);
                            var durationInSeconds = Convert.ToInt64(duration.RunTime);
                            if (isSeries)
                            {
                                // The first member gets no offset. Example: durations 600 and 300,
                                // second set Before 60, gives 600 + (300 − 60) = 840 seconds.
                                if (orderNbr > 0)
                                {
                                    var groupSeriesStart = (GroupSeriesStartType)itm.SeriesStartType;
                                    if (groupSeriesStart == GroupSeriesStartType.Before)
                                    {
                                        durationInSeconds -= itm.SeriesStartSeconds;
                                    }
                                    else if (groupSeriesStart == GroupSeriesStartType.After)
                                    {
                                        durationInSeconds += itm.SeriesStartSeconds;
                                    }

                                }
                                maxSecond = maxSecond + durationInSeconds;
                                orderNbr++;
                                // Advances by the offset-adjusted duration, so the next member's
                                // TurnOffAt or sun event is based on that later start.
                                scheduleNow = scheduleNow.AddSeconds(durationInSeconds);
                            }
                            else
                            {
                                // Parallel members overlap, so only the longest counts. Example:
                                // 600 and 300 give 600.
                                if (durationInSeconds > maxSecond)
                                {
                                    maxSecond = durationInSeconds;
                                }
                            }
                        }
                    }
                }
                // Converts the total seconds into the duration format stored on PortA and its
                // Applied copy, with the type forced to Duration.
                var durationTimeSpan = DateTimeHelper.ConvertToSmartServerTime(TimeSpan.FromSeconds(maxSecond));
                groupSwitch.PortA.Duration = durationTimeSpan;
                groupSwitch.PortA.Duration_Type = DurationType.Duration.ToString();
                // Replaces the member list with the sorted copy that now carries
                // CurrentDurationCal.
                groupSwitch.Group.Groups = groupItems;
                groupSwitch.PortA.Applied.Duration = durationTimeSpan;
                groupSwitch.PortA.Applied.Duration_Type = DurationType.Duration.ToString();
                // When not saving, the changes stay only on the groupSwitch object passed in or
                // fetched above.
                if (updateGroupDuration)
                {
                    this._sharedRepository.FileDataSwitch.Save(groupSwitch);
                }
            }
            return maxSecond;
        }


        /// <summary>
        /// Sequence 0 starts at startingAt; every later member starts at the previous member's end,
        /// moved by its Before/After offset. Example: first runs 08:00–08:10, second set After 30
        /// starts 08:10:30.
        /// </summary>
        private void calGroupSeries(DateTime startingAt)
        {
            // Replaced by the first member's end time, so the item with Sequence 0 must come first
            // in the validated list.
            DateTime scheduleNow = DateTime.Today;
            var groupsValid = _sharedRepository.ValidateGroupListSequence(_group.Groups);
            foreach (var default_gi in groupsValid)
            {
                SwitchRuntime gi;
                if (default_gi.Sequence == 0)
                {
                    // A nested group has its duration recomputed and saved from its own start time
                    // before its runtime entry is created.
                    if (default_gi.IsGroupItem)
                    {
                        this.GetGroupDuration(default_gi.GetId(), null, startingAt, true);
                    }

                    gi = _srtCalculator.Create(default_gi.GetId());
                    gi.Sequence = default_gi.Sequence;
                    var runTimeResult = gi.SwitchRuntimeResult;
                    gi.SetStartDateTime(startingAt);
                    scheduleNow = runTimeResult.EndTime.ToLocalTime();
                }
                else
                {
                    // Before pulls the start earlier so it overlaps the previous member; After
                    // adds a gap.
                    var groupSeriesStart = (GroupSeriesStartType)default_gi.SeriesStartType;
                    if (groupSeriesStart == GroupSeriesStartType.Before)
                    {
                        scheduleNow = scheduleNow.AddSeconds(-default_gi.SeriesStartSeconds);
                    }
                    else if (groupSeriesStart == GroupSeriesStartType.After)
                    {
                        scheduleNow = scheduleNow.AddSeconds(default_gi.SeriesStartSeconds);
                    }
                    
                    if (default_gi.IsGroupItem)
                    {
                        
                        this.GetGroupDuration(default_gi.GetId(), null, scheduleNow, true);
                    }
                    gi = _srtCalculator.Create(default_gi.GetId());
                    gi.Sequence = default_gi.Sequence;
                    var runTimeResult = gi.SwitchRuntimeResult;
                    gi.SetStartDateTime(scheduleNow);
                    scheduleNow = runTimeResult.EndTime.ToLocalTime();
                }
                _runTimeList.Add(gi);
            }
            // At least one member is required; indexing an empty list throws
            // ArgumentOutOfRangeException.
            var lastOne = _runTimeList.Count - 1;
            _theStartDateTime = _runTimeList[0].SwitchRuntimeResult.StartTime.ToLocalTime();
            _theLastDateTime = _runTimeList[lastOne].SwitchRuntimeResult.EndTime.ToLocalTime();
        }
        /// <summary>
        /// Every member starts at startingAt, and the group ends at the latest member end. An empty
        /// member list makes maximumRuntime.Value throw InvalidOperationException.
        /// </summary>
        private void calGroup(DateTime startingAt)
        {
            DateTime? maximumRuntime = new DateTime?();
            foreach (var gi in _group.Groups)
            {
                var clc = _srtCalculator.Create(gi.GetId());
                clc.SetStartDateTime(startingAt);
                DateTime runTime = clc.SwitchRuntimeResult.EndTime.ToLocalTime();
                if (maximumRuntime.HasValue)
                {
                    if (runTime > maximumRuntime.Value)
                    {
                        maximumRuntime = runTime;
                    }
                }
                else
                {
                    maximumRuntime = runTime;
                }
                _runTimeList.Add(clc);
            }
            _theStartDateTime = startingAt;
            _theLastDateTime = maximumRuntime.Value;
        }
        /// <summary>
        /// The group switch is timed as one unit, so the list holds a single entry for _switchID.
        /// </summary>
        private void calGroupDefined(DateTime startingAt)
        {
            var clc = _srtCalculator.Create(_switchID);
            clc.SetStartDateTime(startingAt);
            _runTimeList.Add(clc);
            _theStartDateTime = startingAt;
            _theLastDateTime = clc.SwitchRuntimeResult.EndTime.ToLocalTime();
        }

        /// <summary>
        /// Returns the largest Duration in the list, or 0 when it is empty. Example: 120, 300, 90
        /// give 300.
        /// </summary>
        double calTotalDurationActTogether()
        {
            double? largestDuration = new double?();
            foreach (var clc in _runTimeList)
            {
                var runTime = clc.SwitchRuntimeResult;
                if (largestDuration.HasValue)
                {
                    if (runTime.Duration > largestDuration.GetValueOrDefault() && largestDuration.HasValue)
                    {
                        largestDuration = runTime.Duration;
                    }
                }
                else
                {
                    largestDuration = runTime.Duration;
                }
            }
            if (!largestDuration.HasValue)
            {
                largestDuration = 0.0;
            }
            return largestDuration.Value;
        }

        /// <summary>
        /// Sums every entry's Duration, returning 0 for an empty list; unlike TotalRunTime, the
        /// Before/After offsets are not included. Example: 120 and 300 give 420.
        /// </summary>
        double calTotalDurationSeries()
        {
            double? totalDuration = new double?(0.0);
            foreach (var clc in _runTimeList)
            {
                double duration = clc.SwitchRuntimeResult.Duration;
                if (!totalDuration.HasValue)
                {
                    totalDuration = new double?();
                }
                else
                {
                    totalDuration = new double?(totalDuration.GetValueOrDefault() + duration);
                }
            }
            if (!totalDuration.HasValue)
            {
                totalDuration = 0.0;
            }
            return totalDuration.Value;
        }

    }
}
