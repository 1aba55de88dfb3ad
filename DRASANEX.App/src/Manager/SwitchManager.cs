/*
 * Turns the ports of networked two-port switches on or off through SwitchAction objects. It can
 * act on one port alone or on every member of a group whose settings live on the triggering
 * switch. Each Activate or AdjustRuntime call resets the shared state (target id, on/off flag,
 * series start time, factory and action list), loads the triggering switch's settings if none are
 * held yet, builds the action list, gives each action the factory and drops those that report
 * false. For groups, initaliseGroup stamps every member with how and by whom it was started,
 * writes member settings, calculates run times, creates or deletes the series schedules tied to
 * one GUID, and saves the settings. A later off call reads those stamps back to decide which extra
 * series member must also be switched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.App.Manager
{
    /// <summary>
    /// The fields are overwritten by each public call, so each call works only on its own target.
    /// The settings record is the exception: once it has been loaded or passed in, it is kept for
    /// every later call on the same instance.
    /// </summary>
    public class SwitchManager
    {
        #region === Variables ===

        /// <summary>
        /// Created fresh in each call from the series start time and handed to every queued action
        /// through ChangeFactory before that action is processed.
        /// </summary>
        private DBTableEasySwitchFactory _factory;
        private SharedApplicationRepository _repository;
        /// <summary>
        /// Target of the current call. initaliseGroup writes its ProcessExecuted and
        /// ProcessExecutedBy stamps, so the object the caller passed in is changed.
        /// </summary>
        private SwitchIdentification _switchId;
        /// <summary>
        /// Actions built by the latest call. It is null until the first Activate or AdjustRuntime,
        /// and after a call it holds only the actions whose processing returned true.
        /// </summary>
        private List<SwitchAction> _actionActionList;
        /// <summary>
        /// Settings of the triggering switch, including its group list. It is loaded from
        /// FileDataSwitch only while null, so the first value loaded, or the constructor's
        /// override, stays in use for every later call on this instance.
        /// </summary>
        private DBTableEasySwitch _activeEasySwitchDB;
        protected LogService _log;

        #endregion

        #region === Properties ===

        /// <summary>
        /// Returns the FIRST switch action item
        /// </summary>
        public SwitchAction SwitchActionFirst 
        {
            get
            {
                // Returns null both before any call has built the list and when every action was
                // dropped for returning false.
                SwitchAction switchAction = null;
                if (_actionActionList != null && _actionActionList.Count > 0)
                    switchAction = _actionActionList[0];
                return switchAction;
            }
        }
        #endregion

        #region === Constructor ===

        /// <summary>
        /// Creates an empty instance of the switch manager.
        /// </summary>
        /// <returns>Empty manager for use with the console</returns>
        public SwitchManager(SharedApplicationRepository sharedRepository)
            :this(sharedRepository, null)
        {
        }

        /// <summary>
        /// Create an empty instance of the switch manager with an override for the active switch settings.  This allows overriding the switch settings.
        /// </summary>
        /// <param name="overrideActiveEasySwitchDB">Optional override settings</param>
        /// <returns>Instance of switch manager with selected properties</returns>
        public SwitchManager(SharedApplicationRepository sharedRepository, DBTableEasySwitch overrideActiveEasySwitchDB)
        {
            _log = new LogService(GetType());
            _repository = sharedRepository;

            // When an override is given, no settings are loaded from the store, and the flag set
            // below makes applySettingsToSwitchData pass the override to the repository instead of
            // null.
            _activeEasySwitchDB = overrideActiveEasySwitchDB;
            if (overrideActiveEasySwitchDB != null)
                _useCurrentOverrideSettings = true;
        }

        #endregion
        #region === Methods ===
        /// <summary>
        /// Activate the group - ideally you should not use this method directly.  Use instead Airnet.Trigger or .AirnetAction
        /// to ensure the correct settings are configured for the activation event.
        /// </summary>
        /// <param name="switchId">Switch identification item</param>
        /// <param name="turnOn">true of turning the switch on, else off</param>
        public void Activate(SwitchIdentification switchId, bool turnOn)
        {
            // Bases the series on local time from DateTime.Now.
            Activate(switchId, turnOn, DateTime.Now);
        }
        /// <summary>
        /// Activate the group - ideally you should not use this method directly.  Use instead Airnet.Trigger or .AirnetAction
        /// to ensure the correct settings are configured for the activation event.
        /// </summary>
        /// <param name="switchId">Switch identification item</param>
        /// <param name="turnOn">true of turning the switch on, else off</param>
        /// <param name="seriesStartsAt">Start time of series - use this if you want all schedules to base on this time,
        /// even if some start time earlier and have longer calculations.</param>
        public void Activate(SwitchIdentification switchId, bool turnOn, DateTime seriesStartsAt)
        {
            // Every call overwrites this shared state, so initaliseGroup and
            // applySettingsToSwitchData read only the values of the current call.
            _switchId = switchId;
            _switchActivation = turnOn;
            // We need to reset this incase we are doing multiple operations within a single call
            _actionActionList = new List<SwitchAction>();

            _seriesStartsAt = seriesStartsAt;
            // The factory carries the series start time, so every action processed in this call
            // bases its work on the same instant.
            _factory = new DBTableEasySwitchFactory(_seriesStartsAt);
            
            // Get a copy of the settings file in order to correctly process the active action
            if (_activeEasySwitchDB == null)
                _activeEasySwitchDB = _repository.FileDataSwitch.Get(switchId.NeuronId);

            // Parameter overflow - need to abort on peoples stupidity
            if (_activeEasySwitchDB == null)
                throw new Exception(String.Format("Unable to find switch setting file.  Check if switch is registered and neuronId: {0} exists.", switchId.NeuronId));

            // These stay empty on an on call, so the series check further down, which needs
            // "Series" and a non-empty starter, is never reached when turning on.
            string switchStarted = "";
            string switchStartedBy = "";

            // Read here, before the group and action processing below, so the values describe how
            // this port was last started and by which switch.
            if (!turnOn)
            {
                DBTableEasyPortApplied portApplied;
                // Any port type other than PortA reads port B's record.
                if (switchId.PortType == PortSelectionList.A)
                    portApplied = _activeEasySwitchDB.PortA.Applied;
                else
                    portApplied = _activeEasySwitchDB.PortB.Applied;

                switchStarted = portApplied.ProcessExecuted;
                switchStartedBy = portApplied.ProcessExecutedBy;
            }

            // Determine if it is a group.  Group must always be applied to PORT A on the switch
            if (_activeEasySwitchDB.Group.HasGroups)
            {
                // A grouped switch acts only through port A. A port B call on it builds no action
                // here and can only gain one from the series block below.
                if (switchId.PortType == PortSelectionList.A)
                {
                    // Members are queued and their schedules built first; the triggering port
                    // itself is then applied and appended after them.
                    initaliseGroup();
                    // Once we have a group we can discount this single item.
                    applySettingsToSwitchData(switchId);
                    // Because this is queued after any members, SwitchActionFirst returns the
                    // first member for GroupSingle and GroupDefault. For GroupSeries no member is
                    // queued, so it returns this port.
                    _actionActionList.Add(new SwitchAction(_repository, switchId));
                }
            }
            else
            {
                // Applies settings with the constructor's override or, without one, with a null
                // argument, then queues the single port.
                applySettingsToSwitchData(switchId);
                _actionActionList.Add(new SwitchAction(_repository, switchId));
            }

            // This is the most tricky software code ever to be executed.
            // Because we are WORKING OUT a group series, we need to turn off / reset the last on that was applied for that switch.
            // IT CAN ONLY RESET IT IF IT IS STILL ACTIVE.  We could run into an issue that if it has REACHED its end,
            // It will have already reset back to original.
            // This code has been added to ensure switches that have been previously added
            // NEED to be turned off BUT NOT IF THE RUNTIME IS OVER
            // One caveat is the neuron may have been estimated with the fact we have a previously schedule event on it
            // This would 'hopefully' only run into a problem when we have eta events only within the right time frame.

            if (!turnOn && switchStarted == "Series" &&  !String.IsNullOrEmpty(switchStartedBy))
            {
                // Just an efficient way to find out if we have an active group.  We may have applied this test in the SwitchManager.Activate() method
                DBTableEasySwitch previousDBTableEasySwitch = _repository.FileDataSwitch.Get(switchStartedBy);
                // Only a starter that still exists and still has groups is followed. If its record
                // is gone or its group list is empty, no extra action is added.
                if ( previousDBTableEasySwitch != null && previousDBTableEasySwitch.Group.HasGroups)
                {
                    // Add the group to a temporary list and make sure it is in the correct ORDER
                    List<DBTableGroupItem> items = previousDBTableEasySwitch.Group.Groups.OrderBy(o => o.Sequence).ToList();
                    // Now we need to what position the switchActivationEvent it - and ONLY send the responses if they are EARLIER than this one.
                    // We won't accept false positives - althought the board may reply with such.
                    // [1] - We need to know the position of this new group item that feeds the information
                    // [2] - If it is FIRST - Then we need to send the first item only
                    // [3] - If it is LAST - Then we need to back track from the second last to the first IF required
                    // [4] - If it is somewhere in the middle - we backtrack from x - 1 to the first IF required

                    // [54] - We've hit a problem with activettionOn so it would be finding the correct neuronID - so we could have undone where someone has adjusted port B only not A.
                    if(_activeEasySwitchDB.NeuronID == switchStartedBy)
                    {
                        // This is the first item
                        DBTableGroupItem firstItem = items.First();
                        // Example: starter S has the group [A, B] in Sequence order, and S itself
                        // is being turned off, so an action for A is added. If the first member
                        // were the very port being turned off, nothing is added. Port ids are
                        // compared as text through PortId.ToString().
                        if (firstItem.NeuronID != switchId.NeuronId || firstItem.PortId != switchId.PortId.ToString())
                        {
                            SwitchIdentification firstSwitchIdentification = firstItem.GetId();
                            _actionActionList.Add(new SwitchAction(_repository, firstSwitchIdentification));
                        }
                    } 
                    else
                    {
                        // Test the last one
                        DBTableGroupItem lastItem = items.Last();
                        // Example: starter S has the group [A, B]. Turning off B, the last member,
                        // queues an extra action for S, built with 0 as its port argument. Turning
                        // off A adds nothing in this branch.
                        if(lastItem.NeuronID == switchId.NeuronId && lastItem.PortId == switchId.PortId.ToString())
                        {
                            SwitchIdentification lastSwitchIdentification = new SwitchIdentification(previousDBTableEasySwitch.NeuronID, 0);
                            _actionActionList.Add(new SwitchAction(_repository, lastSwitchIdentification));
                        }
                    }
                }
            }

            // Removal runs in a second pass because changing a List<T> inside its own foreach
            // throws InvalidOperationException. Example: of three actions, if the second returns
            // false, the list ends holding the first and the third.
            List<SwitchAction> removeItems = new List<SwitchAction>();
            foreach (SwitchAction switchAction in _actionActionList)
            {
                // The factory must be set before ProcessSwitch so that each action uses this
                // call's series start time.
                switchAction.ChangeFactory(_factory);
                bool processThisItem = switchAction.ProcessSwitch(turnOn);
                if (!processThisItem)
                    removeItems.Add(switchAction);
            }

            foreach (SwitchAction item in removeItems)
            {
                _actionActionList.Remove(item);
            }

        }
        /// <summary>
        /// AdjustRuntime adjusts the OFF cycle of a switches cycle timer.  It is not support for group switches (PortB).
        /// </summary>
        /// <param name="switchId">Switch Identification</param>
        /// <param name="adjustmentType">Adjustment Type</param>
        /// <param name="adjustmentTime">Amount to adjust</param>
        /// <param name="response">Response for API error message</param>
        public void AdjustRuntime(SwitchIdentification switchId, TimeAdjustmentType adjustmentType, TimeSpan adjustmentTime, ref SwitchDataUpdateResponse response)
        {
            // An adjustment is always processed as an on action.
            bool turnOn = true;
            _switchId = switchId;
            _switchActivation = turnOn;
            _actionActionList = new List<SwitchAction>();

            // Unlike the local-time default of Activate, the series start here comes from UTC.
            _seriesStartsAt = DateTime.UtcNow;
            _factory = new DBTableEasySwitchFactory(_seriesStartsAt);

            // Get a copy of the settings file in order to correctly process the active action
            if (_activeEasySwitchDB == null)
                _activeEasySwitchDB = _repository.FileDataSwitch.Get(switchId.NeuronId);

            // Parameter overflow - need to abort on peoples stupidity
            if (_activeEasySwitchDB == null)
                throw new Exception(String.Format("Unable to find switch setting file.  Check if switch is registered and neuronId: {0} exists.", switchId.NeuronId));

            // Determine if it is a group.  A group can be anywhere - so we just need to apply the settings the the data and initialise the schedule.
            if (!_activeEasySwitchDB.Group.HasGroups)
            {
                // Only a switch without groups is adjusted. For a grouped switch the list stays
                // empty, no action runs and the response is left as it came in. This line also
                // sets ProcessExecuted on the caller's own SwitchIdentification.
                switchId.ProcessExecuted = "Single";
                _actionActionList.Add(new SwitchAction(_repository, switchId));
            }

            List<SwitchAction> removeItems = new List<SwitchAction>();
            foreach (SwitchAction switchAction in _actionActionList)
            {
                switchAction.ChangeFactory(_factory);
                // The list holds at most one action here, and that action reads, and may replace,
                // the caller's response through ref.
                bool processThisItem = switchAction.AdjustmentSwitch(adjustmentType, adjustmentTime, ref response);
                if (!processThisItem)
                    removeItems.Add(switchAction);
            }

            // Same two-pass removal as in Activate, for the same reason.
            foreach (SwitchAction item in removeItems)
            {
                _actionActionList.Remove(item);
            }
        }

        /// <summary>
        /// Activate the switch - ideally you should not use this method directly.  Use instead Airnet.Trigger or .AirnetAction
        /// to ensure the correct settings are configured for the activation event.
        /// </summary>
        /// <param name="neuronId">Neuron identification item</param>
        /// <param name="portId">port for turn the switch on or off</param>
        /// <param name="turnOn">true of turning the switch on, else off</param>
        public void Activate(int portId, string neuronId, bool turnOn)
        {
            // Builds the identification from neuron and port, then follows the local-time Activate
            // path.
            SwitchIdentification switchId = new SwitchIdentification();
            switchId.SetNeuronPortId(neuronId, portId);
            Activate(switchId, turnOn);
        }

        /// <summary>
        /// Activate the switch - ideally you should not use this method directly.  Use instead Airnet.Trigger or .AirnetAction
        /// to ensure the correct settings are configured for the activation event.
        /// </summary>
        /// <param name="neuronId">Neuron identification item</param>
        /// <param name="portId">port for turn the switch on or off</param>
        /// <param name="turnOn">true of turning the switch on, else off</param>
        /// <param name="seriesStartsAt">Start time of series - use this if you want all schedules to base on this time,
        /// even if some start time earlier and have longer calculations.</param>
        public void Activate(int portId, string neuronId, bool turnOn, DateTime seriesStartsAt)
        {
            // Same as above but keeps the caller's series start time for every schedule.
            SwitchIdentification switchId = new SwitchIdentification();
            switchId.SetNeuronPortId(neuronId, portId);
            Activate(switchId, turnOn, seriesStartsAt);
        }
        /// <summary>
        /// This is used to find a specific switch action to remove from the list.
        /// </summary>
        /// <param name="switchId">SwitchIdentification to find in list.</param>
        /// <returns>null - if not found, else returns the item in the list.</returns>
        public SwitchAction SwitchActionFind(SwitchIdentification switchId)
        {
            SwitchAction foundItem = null;

            // Must run after Activate or AdjustRuntime; before either, the list is null and the
            // foreach throws NullReferenceException. Returns the first match under
            // SwitchIdentification.Equals, or null when none matches.
            foreach (SwitchAction switchAction in _actionActionList)
            {
                if (switchAction.SwitchId.Equals(switchId))
                {
                    foundItem = switchAction;
                    break;
                }
            }
            return foundItem;
        }

        #endregion
        #region === Time Calculations ===
        // [15h] - changed signature to ignore swicthON for this function.
        // [25] - One of the issues with the calculations are IF both the ON and OFF run concurrently.
        // [25] - This means the OFF really needs to know what the ON has calculated in order to reset the total runtime.
        // [25] - This is such an issue to get around, we are going to allow the OFF action to ignore the ON group and simply process the OFF action.


        private void initaliseGroup()
        {
            // [15j] - Get the group settings
            DBTableGroup dbGroup = _activeEasySwitchDB.Group;
            // Functionality is stored as text and converted here. The three branches below cover
            // GroupSingle, GroupDefault and GroupSeries; any other value reaches only the runtime
            // calculation, the port A duration and the save at the end.
            GroupFunctionalityType functionality = ConversionHelpers.ParseEnum<GroupFunctionalityType>(dbGroup.Functionality);
            // Members are handled in Sequence order, which fixes the order in which their actions
            // are queued.
            List<DBTableGroupItem> items = dbGroup.Groups.OrderBy(o => o.Sequence).ToList();
            RunTimeCalculator runtimeCalc = new RunTimeCalculator(_repository);

            // Every member is switched using the triggering switch's whole settings record, and
            // port A's duration on the triggering switch is left as it is.
            if (functionality == GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                // [15k] - Schedule's a simple setting onto the data store
                _switchId.ProcessExecuted = "Group Single";
                _switchId.ProcessExecutedBy = _switchId.NeuronId;       // All actionable items must know what switch is used to turn off the ON
                foreach (DBTableGroupItem item in items)
                {
                    // Add all items into pipeline and when they are turned on, then we schedule them to be OFF
                    int portId = int.Parse(item.PortId);
                    SwitchIdentification switchId = item.GetId();
                    // Members copy both stamps from the triggering id, so all of them report the
                    // same process type and the same starter.
                    switchId.ProcessExecuted = _switchId.ProcessExecuted;
                    switchId.ProcessExecutedBy = _switchId.ProcessExecutedBy;

                    // We only need to worry about applying it the data at this stage
                    // and we can base it on port A only (This wont make a difference to the schedules)
                    if (_switchActivation)
                    {
                        // Only on calls write settings, and they pass the triggering switch's full
                        // record for each member.
                        _repository.ApplySettingData(switchId, _activeEasySwitchDB);
                    }

                    // Even if we are turning off, we need to turn it off second time around.
                    _actionActionList.Add(new SwitchAction(_repository, switchId));
                }

            }
            else if (functionality == GroupFunctionalityType.SingleGroupUseDefaultValues)
            {
                // [33] - There is no point tracking each active so we need to spend some time sorting this out to reduce the schedule's
                _switchId.ProcessExecuted = "Group Default";
                _switchId.ProcessExecutedBy = _switchId.NeuronId;       // All actionable items must know what switch is used to turn off the ON
                foreach (DBTableGroupItem item in items)
                {
                    int portId = int.Parse(item.PortId);
                    SwitchIdentification switchId = item.GetId();
                    switchId.ProcessExecuted = _switchId.ProcessExecuted;
                    switchId.ProcessExecutedBy = _switchId.ProcessExecutedBy;

                    if (_switchActivation)
                    {
                        // With UseDefaultDuration the repository receives null instead of a
                        // record. Otherwise a fresh record is filled with only this member's end
                        // rule.
                        if (item.UseDefaultDuration)
                        {
                            // We'll use the settings from that switch, so we only need to apply port A
                            _repository.ApplySettingData(switchId, null);
                        }
                        else
                        {
                            // Apply the setting manually to the switch
                            DBTableEasyPort dbTableEasyPort;
                            // A new record with default values is built, so only the port that
                            // matches the member's PortType carries the group's end rule.
                            DBTableEasySwitch dbTableEasySwitch = new DBTableEasySwitch();
                            if (switchId.PortType == PortSelectionList.A)
                            {
                                dbTableEasyPort = dbTableEasySwitch.PortA;
                            }
                            else
                            {
                                dbTableEasyPort = dbTableEasySwitch.PortB;
                            }

                            // Now we add on the settings from the group list.
                            if (item.Duration_Type == "Duration")
                            {
                                // [36] - Updated ProcessExecutedBy to include the Group Device who generated this switch process
                                dbTableEasyPort.Duration_Type = DurationType.Duration.ToString();
                                dbTableEasyPort.Duration = item.Duration;
                            }
                            else if (item.Duration_Type == "TurnOffAt")
                            {
                                dbTableEasyPort.Duration_Type = DurationType.TurnOffAt.ToString();
                                // The hour/minute text becomes a TimeSpan, stored as its tick
                                // count in text. For example, 1 hour 30 minutes is saved as
                                // "54000000000".
                                dbTableEasyPort.Duration_TurnOffAt = DateTimeHelper.ConvertToTimeSpanHourMinuets(item.Duration_TurnOffAt).Ticks.ToString();
                            }
                            else if (item.Duration_Type == "SunEvent")
                            {
                                dbTableEasyPort.Duration_Type = DurationType.SunEvent.ToString();
                                SunEventType sunEvent;
                                SunEventDurationType sunEventDuration; 
                                // If either sun event name fails to parse, only Duration_Type is
                                // set and the sun fields keep their defaults. A Duration_Type that
                                // matches none of the three names leaves the port's end rule
                                // unset.
                                if (Enum.TryParse<SunEventType>(item.SunEvent_Type, out sunEvent) && Enum.TryParse<SunEventDurationType>(item.SunEvent_DurationType, out sunEventDuration))
                                {
                                    // Stores the enum's numeric value as text, so a member whose
                                    // value is 2 is saved as "2".
                                    dbTableEasyPort.SunEvent_Type = ((int)sunEvent).ToString();
                                    dbTableEasyPort.SunEvent_DurationType = ((int)sunEventDuration).ToString();
                                    dbTableEasyPort.SunEvent_Duration = item.SunEvent_Duration;
                                }
                            }
                            // The member is applied from this group-built record instead of its
                            // own stored settings.
                            _repository.ApplySettingData(switchId, dbTableEasySwitch);
                        }
                    }

                    // Even if we are turning off, we need to turn it off second time around.
                    _actionActionList.Add(new SwitchAction(_repository, switchId));
                }
            }
            else if (functionality == GroupFunctionalityType.SeriesOfSequentialSteps)
            {
                // Create a temporary list of switches
                Dictionary<SwitchIdentification, DBTableEasySwitch> switches = new Dictionary<SwitchIdentification, DBTableEasySwitch>();


                // [15o] - We need to apply the setting into port A of the switch PLUS PREPARE the port A schedule.
                // Schedule's always go into port A for turn off and turn on.
                _switchId.ProcessExecuted = "Series";
                _switchId.ProcessExecutedBy = _switchId.NeuronId;       // All actionable items must know what switch is used to turn off the ON
                // Series members are never queued as actions. They are switched later by the
                // schedules created below, so only the triggering port ends up in the action list.
                foreach (DBTableGroupItem item in items)
                {
                    SwitchIdentification switchId = item.GetId();
                    switchId.ProcessExecuted = _switchId.ProcessExecuted;
                    switchId.ProcessExecutedBy = _switchId.ProcessExecutedBy;

                    if (_switchActivation)
                    {
                        // Per-member settings work as in GroupDefault, but here the group-built
                        // record is also kept for the schedule override below.
                        if (item.UseDefaultDuration)
                        {
                            // We'll use the settings from that switch, so we only need to apply port A
                            _repository.ApplySettingData(switchId, null);
                        }
                        else
                        {
                            // Apply the setting manually to the switch
                            DBTableEasyPort dbTableEasyPort;
                            DBTableEasySwitch dbTableEasySwitch = new DBTableEasySwitch();
                            if (switchId.PortType == PortSelectionList.A)
                            {
                                dbTableEasyPort = dbTableEasySwitch.PortA;
                            }
                            else
                            {
                                dbTableEasyPort = dbTableEasySwitch.PortB;
                            }

                            // Now we add on the settings from the group list.
                            if (item.Duration_Type == "Duration")
                            {
                                // [36] - Updated ProcessExecutedBy to include the Group Device who generated this switch process
                                dbTableEasyPort.Duration_Type = DurationType.Duration.ToString();
                                dbTableEasyPort.Duration = item.Duration;
                            }
                            else if (item.Duration_Type == "TurnOffAt")
                            {
                                dbTableEasyPort.Duration_Type = DurationType.TurnOffAt.ToString();
                                dbTableEasyPort.Duration_TurnOffAt = DateTimeHelper.ConvertToTimeSpanHourMinuets(item.Duration_TurnOffAt).Ticks.ToString();
                            }
                            else if (item.Duration_Type == "SunEvent")
                            {
                                dbTableEasyPort.Duration_Type = DurationType.SunEvent.ToString();
                                SunEventType sunEvent;
                                SunEventDurationType sunEventDuration;
                                if (Enum.TryParse<SunEventType>(item.SunEvent_Type, out sunEvent) && Enum.TryParse<SunEventDurationType>(item.SunEvent_DurationType, out sunEventDuration))
                                {
                                    dbTableEasyPort.SunEvent_Type = ((int)sunEvent).ToString();
                                    dbTableEasyPort.SunEvent_DurationType = ((int)sunEventDuration).ToString();
                                    dbTableEasyPort.SunEvent_Duration = item.SunEvent_Duration;
                                }
                            }
                            _repository.ApplySettingData(switchId, dbTableEasySwitch);
                            // Only members with their own durations are recorded, keyed by
                            // identification. Adding the same identification twice would throw
                            // ArgumentException.
                            switches.Add(switchId, dbTableEasySwitch);
                        }
                    }
                }

                // Run times are calculated for both on and off calls, starting at the series start
                // time; HasRuntimeList then decides whether anything is created or deleted.
                runtimeCalc.Calculate(_switchId, dbGroup, _seriesStartsAt);

                // [36] - Need to only process this if we are turning on - otherwise delete the schedule and back we go
                if (runtimeCalc.HasRuntimeList)
                {
                    // [79] - It is a dog's breakfast juggling which information is required and which isn't.  Best to spend time aligning all of this later

                    if (_switchActivation)
                    {
                        // Now we need to create a schedule for it to start
                        // Extract the n-Sequence item and place it into the schedule for SwitchManager.TurnOn()
                        // We must ensure that the scheduler does NOT activate the switches, and we just manage the TurnOn(), TurnOff()
                        // This function will be used also for SwitchManager.ManageEvent() to ensure the correct on/off for each switchid.
                        // [54] - Must place all settings in the Descendent Ordering.  By default the AzureManager, which applies each setting
                        // for the group must be read in Descendent Ordering, however now that we are in a group series we must ensure the correct
                        // alignment of the device settings.  By ordering it in DESC - the smallest course action is done last - ie, more schedule.
                        // we've changed OrderByDescending to OrderBy

                        foreach (SwitchRuntime runtimeItem in runtimeCalc.RuntimeList)
                        {
                            DBTableGroupItem dbTableGroupItem = null;
                            foreach (DBTableGroupItem groupItem in items)
                            {
                                // Each runtime result is matched to a member by neuron id and port
                                // type, taking the first match in Sequence order.
                                if (groupItem.GetId().NeuronId == runtimeItem.SwitchRuntimeResult.Identification.NeuronId
                                    && groupItem.GetId().PortType == runtimeItem.SwitchRuntimeResult.Identification.PortType)
                                {
                                    dbTableGroupItem = groupItem;
                                    break;
                                }
                            }

                            // Only members with their own durations that produced a ScheduleNew
                            // are changed. Default-duration members keep the schedule the
                            // calculator made.
                            if (dbTableGroupItem != null && !dbTableGroupItem.UseDefaultDuration
                                    && runtimeItem.SwitchRuntimeResult != null 
                                    && runtimeItem.SwitchRuntimeResult.ScheduleNew != null)
                            {
                                DTOScheduleNew scheduleNew = runtimeItem.SwitchRuntimeResult.ScheduleNew;
                                // The key comes from the runtime result and must equal one added
                                // above; a missing key throws KeyNotFoundException.
                                DBTableEasySwitch switchSetting = switches[runtimeItem.SwitchRuntimeResult.Identification];
                                // The schedule is marked to carry its own settings, which are
                                // copied below from the group-built record of the matching port.
                                scheduleNew.OverrideSwitchSettings = true;
                                if (switchSetting != null)
                                {
                                    DBTableEasyPort port;
                                    if (runtimeItem.SwitchRuntimeResult.Identification.PortType == PortSelectionList.A)
                                    {
                                        port = switchSetting.PortA;
                                    }
                                    else
                                    {
                                        port = switchSetting.PortB;
                                    }

                                    DimmingType dimmingType;
                                    // Dimming text that does not parse falls back to NotSet; the
                                    // cycle flag below likewise falls back to false.
                                    if (!Enum.TryParse<DimmingType>(port.Dimming_Type, out dimmingType))
                                    {
                                        dimmingType = DimmingType.EA_Dim_Nil;
                                    }

                                    scheduleNew.BrightnessType = (int)dimmingType;
                                    scheduleNew.Brightness = port.Dimming;
                                    scheduleNew.CycleOff = port.Cycle_OFF;
                                    scheduleNew.CycleOn = port.Cycle_ON;
                                    bool cyclingActive;
                                    if (!bool.TryParse(port.Cycle, out cyclingActive))
                                    {
                                        cyclingActive = false;
                                    }
                                    scheduleNew.Cycling  = cyclingActive;

                                    // The end rule follows the member's Duration_Type. Duration
                                    // copies the duration; TurnOffAt copies the raw hour/minute
                                    // text rather than the tick count stored in the port; SunEvent
                                    // stores the enum numbers.
                                    if (dbTableGroupItem.Duration_Type == DurationType.Duration.ToString())
                                    {
                                        scheduleNew.EndCalculation = (int)DurationType.Duration;
                                        scheduleNew.Duration = dbTableGroupItem.Duration;
                                    }
                                    else if (dbTableGroupItem.Duration_Type == DurationType.TurnOffAt.ToString())
                                    {
                                        scheduleNew.EndCalculation = (int)DurationType.TurnOffAt;
                                        scheduleNew.TurnOffAt = dbTableGroupItem.Duration_TurnOffAt;
                                    }
                                    else if (dbTableGroupItem.Duration_Type == DurationType.SunEvent.ToString())
                                    {
                                        scheduleNew.EndCalculation = (int)DurationType.SunEvent;
                                        // Unlike the TryParse used when the port was built,
                                        // Enum.Parse throws ArgumentException on an unknown sun
                                        // event name here.
                                        scheduleNew.SunEvent = (int)(SunEventType)Enum.Parse(typeof(SunEventType), dbTableGroupItem.SunEvent_Type);
                                        scheduleNew.SunEventAction = (int)(SunEventDurationType)Enum.Parse(typeof(SunEventDurationType), dbTableGroupItem.SunEvent_DurationType);
                                        scheduleNew.SunEventDuration = dbTableGroupItem.SunEvent_Duration;
                                    }
                                }
                            }


                        }
                        // A new uppercase GUID ties all schedules of this run together. It is
                        // stored on port A of the triggering switch and saved at the end, so the
                        // next off call can delete exactly this set.
                        string group = Guid.NewGuid().ToString().ToUpper();
                        _activeEasySwitchDB.PortA.Applied.RunTimeGroupGuid = group;
                        RunTimeScheduler scheduler = new RunTimeScheduler(_repository);
                        scheduler.ProcessExecuted = "Series";
                        scheduler.ProcessExecutedBy = _switchId.ProcessExecutedBy;       // All actionable items must know what switch is used to turn off the ON
                        // Schedules every runtime item under the group GUID, including the
                        // ScheduleNew objects changed above.
                        scheduler.ScheduleItems(group, runtimeCalc.RuntimeList);
                    }
                    else
                    {
                        // Off call: removes the schedules stored under the GUID from the last on
                        // call and clears the GUID, so the save below no longer points at them.
                        _repository.ScheduleStore.DeleteGroup(_activeEasySwitchDB.PortA.Applied.RunTimeGroupGuid);
                        _activeEasySwitchDB.PortA.Applied.RunTimeGroupGuid = String.Empty;
                    }


                }
            }

            // [31] - Update port A duration from the calculated schedule - need to adjust for other items
            // [13a] - we now switch between them at the appropriate time.
            if (functionality != GroupFunctionalityType.SeriesOfSequentialSteps)
                runtimeCalc.Calculate(_switchId, dbGroup, _seriesStartsAt);

            // Every functionality except GroupSingle makes port A of the triggering switch run for
            // the total calculated time, converted to the smart server format. GroupSingle keeps
            // its own port A duration.
            if (functionality != GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                _activeEasySwitchDB.PortA.Duration_Type = DurationType.Duration.ToString();
                _activeEasySwitchDB.PortA.Duration = DateTimeHelper.ConvertToSmartServerTime(runtimeCalc.TotalRunTime);
            }

            // Saved on every path, on and off, so the GUID and duration changes above are stored.
            _repository.FileDataSwitch.Save(_activeEasySwitchDB);
        }
        [Obsolete("Was a group that could be scheduled... This is currently not required, but could be if Jordan want's functionality back in")]
        private void initaliseGroupPortB()
        {
            // Applies each member's settings and queues an action for it, then runs the
            // calculation as a series and gives port B a duration equal to the total run time.
            DBTableGroup dbGroup = _activeEasySwitchDB.Group;

            // [12] - All switch id's are stored in the _actionActionList
            foreach (DBTableGroupItem item in dbGroup.Groups.OrderBy(o => o.Sequence).ToList())
            {
                SwitchIdentification switchId = item.GetId();

                // Now we need to implement ApplySettingData that will tailor the port A and Port B items contained in the switch identification
                // using the Group settings from the enumeration.  Port A will be exactly the same, but port B may receive different settings.
                // The item will be calculated based on the functionality setup in the header of the DBGroup - see later for more dettails.
                applySettingsToSwitchData(switchId);

                // Add the item to the internal action list
                _actionActionList.Add(new SwitchAction(_repository, switchId));
            }

            // [2] - Ensure switch settings have been applied
            string functionality = dbGroup.Functionality;
            ConversionHelpers.ParseEnum<GroupFunctionalityType>(dbGroup.Functionality);
            // Functionality is set to GroupSeries only for the calculation and restored before
            // saving, so the stored group keeps its own type.
            dbGroup.Functionality = GroupFunctionalityType.SeriesOfSequentialSteps.ToString();

            // [13] - Information needs to be passed back to calling device
            RunTimeCalculator runtimeCalc = new RunTimeCalculator(_repository);
            runtimeCalc.Calculate(_switchId, dbGroup, _seriesStartsAt);

            // [14] - Time needs to be applied to switch
            _activeEasySwitchDB.PortB.Use = Convert.ToString(((int)PortUseType.Group));
            _activeEasySwitchDB.PortB.UseValue = PortUseType.Group.ToString();
            _activeEasySwitchDB.PortB.Duration_Type = DurationType.Duration.ToString();
            // Port B's duration is written as a DataPointElapsedTime string, unlike port A's smart
            // server format in initaliseGroup.
            _activeEasySwitchDB.PortB.Duration = new DataPointElapsedTime(runtimeCalc.TotalRunTime).ToString();
            dbGroup.Functionality = functionality;
            _repository.FileDataSwitch.Save(_activeEasySwitchDB);
        }

        /// <summary>
        /// Applies the settings fully to the SwitchData
        /// </summary>
        /// useCurrentOverrideSettings - determines if we need to set the settings by objects or port
        private void applySettingsToSwitchData(SwitchIdentification switchId)
        {
            // Passes the override record only when the constructor received one; otherwise null
            // goes to the repository.
            if (_useCurrentOverrideSettings)
                _repository.ApplySettingDataToPort(switchId, _activeEasySwitchDB);
            else
                _repository.ApplySettingDataToPort(switchId, null);
        }
        #endregion

        #region === Fix Version ===
        /// <summary>
        /// Setting single use bool
        /// </summary>
        private bool _switchActivation;
        /// <summary>
        /// Series start time of the current call, used to build the factory and as the start for
        /// every runtime calculation.
        /// </summary>
        private DateTime _seriesStartsAt;
        /// <summary>
        /// Should we use the current override settings that were given 
        /// </summary>
        private bool _useCurrentOverrideSettings;
        #endregion
    }
}
