/*
 * Extends the turn-off time of a shared pump or diverter port so that it stays on until the latest
 * turn-off among the irrigation ports linked to it. The two public methods differ only in the type
 * string they pass to updateRunningTime. That method reads the target and caller ports from the
 * shared repository and parses their stored turn-off tick values. When a later time is found, it
 * writes a Duration setting back through ApplySettingDataToPort. getLongestTurnOff scans the
 * active switches for linked irrigation ports and returns the latest turn-off tick among them,
 * never earlier than the current time.
 */
using System;
using System.Collections.Generic;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.App.Manager
{
    /// <summary>
    /// This class is to check and manage the pump and diverter running time issue.
    /// When one or more pump(s) is started, the diverter's turn-off time is the longest turn-off time within those pumps.
    /// </summary>
    public class ProcessingTimeManager
    {
        /// <summary>
        /// Supplies the switch records and receives the changed port settings; edits are made on
        /// the record objects it returns, which are then applied.
        /// </summary>
        SharedApplicationRepository _repository;
        DBTableEasySwitchFactory _factory;

        public ProcessingTimeManager(SharedApplicationRepository sharedRepository)
        {
            this._repository = sharedRepository;
            this._factory = new DBTableEasySwitchFactory();
        }

        #region Public Methods
        /// <summary>
        /// Returns false when the diverter's turn-off time is left unchanged; outputAction starts
        /// as turnOn and is set to true whenever a longer off time is written.
        /// </summary>
        public bool UpdateDiverterRunningTime(bool turnOn, SwitchIdentification diverter, SwitchIdentification caller, out bool outputAction, bool isAdjustment = false)
        {
            return updateRunningTime(turnOn, "Diverter", diverter, caller, out outputAction, isAdjustment);
        }

        public bool UpdatePumpRunningTime(bool turnOn, SwitchIdentification pump, SwitchIdentification caller, out bool outputAction, bool isAdjustment = false)
        {
            return updateRunningTime(turnOn, "Pump", pump, caller, out outputAction, isAdjustment);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Adjustment and turn-off both use the latest turn-off among the linked ports, while a
        /// plain turn-on only compares the caller's own turn-off time with the target's. A result
        /// equal to the target's stored time returns false. A result no more than two seconds ahead
        /// leaves the port untouched but still returns true, except on the turn-on path, where it
        /// returns false.
        /// </summary>
        private bool updateRunningTime(bool turnOn, string switchType, SwitchIdentification easySwitchId, SwitchIdentification callerId, out bool outputAction, bool isAdjustment)
        {
            bool success = true;
            DBTableEasySwitch sw = this._repository.FileDataSwitch.Get(easySwitchId.NeuronId);
            DBTableEasyPort port;
            // Any port type other than A selects port B, here and for the caller below.
            if (easySwitchId.PortType == PortSelectionList.A)
            {
                port = sw.PortA;
            }
            else
            {
                port = sw.PortB;
            }

            // check pattern of caller
            DBTableEasySwitch callerSwitch = this._repository.FileDataSwitch.Get(callerId.NeuronId);
            DBTableEasyPort callerPort;
            if (callerId.PortType == PortSelectionList.A)
            {
                callerPort = callerSwitch.PortA;
            }
            else
            {
                callerPort = callerSwitch.PortB;
            }

            long callerRunTime;
            // RunTimeTurnOff holds a UTC DateTime tick count; a missing or non-numeric value is
            // taken as the current time, meaning the port is already due off.
            if (!long.TryParse(callerPort.Applied.RunTimeTurnOff, out callerRunTime))
            {
                callerRunTime = DateTime.UtcNow.Ticks;
            }

            long priorRunTime;
            if (!long.TryParse(port.Applied.RunTimeTurnOff, out priorRunTime))
            {
                priorRunTime = DateTime.UtcNow.Ticks;
            }

            outputAction = turnOn;

            if (isAdjustment)
            {
                long longestTurnOff = getLongestTurnOff(turnOn, switchType, sw.NeuronID,
                    easySwitchId.PortType.ToString(), callerSwitch.NeuronID, callerId.PortType.ToString());

                // The two-second margin (20,000,000 ticks) keeps a turn-off that is about to pass
                // from being written as a near-zero duration.
                long turnOffThreshold = DateTime.UtcNow.AddSeconds(2).Ticks;

                // Equal values mean the target itself already holds the latest turn-off time, so
                // there is nothing to extend.
                if (longestTurnOff == priorRunTime)
                {
                    success = false;
                }
                else if (longestTurnOff > turnOffThreshold)
                {
                    port.Duration_Type = DurationType.Duration.ToString();
                    // Duration is the remaining time. For example, a longest turn-off 90 s from
                    // now gives a TimeSpan of about 90 s, converted to the server's time format,
                    // and the port is then set to cycle off.
                    port.Duration = DateTimeHelper.ConvertToSmartServerTime(new TimeSpan(longestTurnOff - DateTime.UtcNow.Ticks));
                    port.Cycle = SwitchState.EA_Activity_Off.ToString();
                    this._repository.ApplySettingDataToPort(easySwitchId, sw);
                    outputAction = true;
                }
            }
            else
            {
                if (turnOn)
                {
                    //only update diverter turn-on time
                    long turnOffThreshold = DateTime.UtcNow.AddSeconds(2).Ticks;
                    // Example: a caller due off at now+60 s and a target due off at now+30 s give
                    // a 60 s duration. A caller that ends before the target, or within two
                    // seconds, leaves the target's setting unchanged and returns false.
                    if (callerRunTime > priorRunTime && callerRunTime > turnOffThreshold)
                    {
                        port.Duration_Type = DurationType.Duration.ToString();
                        port.Duration = DateTimeHelper.ConvertToSmartServerTime(new TimeSpan(callerRunTime - DateTime.UtcNow.Ticks));
                        port.Cycle = SwitchState.EA_Activity_Off.ToString();
                        this._repository.ApplySettingDataToPort(easySwitchId, sw);
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    // Only update diverter turn-on or turn-off time
                    long longestTurnOff = getLongestTurnOff(turnOn, switchType, sw.NeuronID,
                        easySwitchId.PortType.ToString(), callerSwitch.NeuronID, callerId.PortType.ToString());
                    long turnOffThreshold = DateTime.UtcNow.AddSeconds(2).Ticks;

                    // This path matches the adjustment path: the longest linked turn-off is
                    // compared first with the stored value and then with the two-second threshold.
                    if (longestTurnOff == priorRunTime)
                    {
                        success = false;
                    }
                    else if (longestTurnOff > turnOffThreshold)
                    {
                        port.Duration_Type = DurationType.Duration.ToString();
                        port.Duration = DateTimeHelper.ConvertToSmartServerTime(new TimeSpan(longestTurnOff - DateTime.UtcNow.Ticks));
                        port.Cycle = SwitchState.EA_Activity_Off.ToString();
                        this._repository.ApplySettingDataToPort(easySwitchId, sw);
                        outputAction = true;
                    }
                }
            }

            return success;
        }

        private static readonly object pumpLock = new object();
        private static readonly object diverterLock = new object();

        /// <summary>
        /// Returns a tick value. Because the search starts at the current time, it returns now when
        /// no linked port, or no linked port with a later parseable turn-off, is found.
        /// </summary>
        private long getLongestTurnOff(bool turnOn, string type, string neuronId, string portId, string callerNeuronId, string callerPortId)
        {

            List<DBTableEasyPort> pumpsOff = new List<DBTableEasyPort>();
            List<DBTableEasySwitch> switches = this._repository.FileDataSwitch.GetActiveEasySwitches();
            string diverterId = neuronId + "_" + portId;
            // Linked ports name a pump or diverter by neuron id plus 0 for port A or 1 for any
            // other port; for example, neuron N5 on port A becomes N5_0.
            if (portId == "A")
            {
                diverterId = neuronId + "_0";
            }
            else
            {
                diverterId = neuronId + "_1";
            }

            long turnOffRunTimeValue;
            long longestRunTime = DateTime.UtcNow.Ticks;
            foreach (DBTableEasySwitch eSwitch in switches)
            {
                // Only active irrigation ports count. When turning off, the caller's own port is
                // excluded. A port is included if its applied status is 1, or, when turning on, if
                // it is the caller's port whatever its status.
                if (eSwitch.PortA != null && eSwitch.PortA.Status == "active"
                    && eSwitch.PortA.Use == "Irrigation")
                {
                    // scenario #99. when caller is diverter on A,  don't consider its B port irrigation pump into the
                    //processing time logic when turning on another diverter.
                    if (turnOn || (eSwitch.NeuronID != callerNeuronId || callerPortId != "A"))
                    {
                        // only consider manual pump turn on.
                        if (eSwitch.PortA.Applied.Status == "1" || (turnOn && 
                            eSwitch.NeuronID == callerNeuronId && callerPortId == "A") )
                        {
                            // Pump matches ports whose PumpID is the target id and Diverter
                            // matches DiverterID; any other type collects nothing, so the result
                            // is the current time.
                            if (type == "Pump")
                            {
                                if (eSwitch.PortA.HasAPump && eSwitch.PortA.PumpID == diverterId)
                                {
                                    pumpsOff.Add(eSwitch.PortA);
                                }
                            }
                            else if (type == "Diverter")
                            {
                                if (eSwitch.PortA.HasADiverter && eSwitch.PortA.DiverterID == diverterId)
                                {
                                    pumpsOff.Add(eSwitch.PortA);
                                }
                            }
                        }
                    }
                }

                if (eSwitch.PortB != null && eSwitch.PortB.Status == "active"
                    && eSwitch.PortB.Use == "Irrigation")
                {
                    // These are the same rules as for port A, applied to port B, with the caller
                    // check made against B.
                    if (turnOn || (eSwitch.NeuronID != callerNeuronId || callerPortId != "B"))
                    {
                        if (eSwitch.PortB.Applied.Status == "1" || (turnOn && 
                            eSwitch.NeuronID == callerNeuronId && callerPortId == "B"))
                        {
                            if (type == "Pump")
                            {
                                if (eSwitch.PortB.HasAPump && eSwitch.PortB.PumpID == diverterId)
                                {
                                    pumpsOff.Add(eSwitch.PortB);
                                }
                            }
                            else if (type == "Diverter")
                            {
                                if (eSwitch.PortB.HasADiverter && eSwitch.PortB.DiverterID == diverterId)
                                {
                                    pumpsOff.Add(eSwitch.PortB);
                                }
                            }
                        }
                    }
                }
            }

            foreach (DBTableEasyPort pump in pumpsOff)
            {
                // Ports whose turn-off value does not parse are skipped rather than failing the
                // scan; the maximum comes only from the values that parse.
                if (long.TryParse(pump.Applied.RunTimeTurnOff, out turnOffRunTimeValue))
                {
                    if (turnOffRunTimeValue > longestRunTime)
                    {
                        longestRunTime = turnOffRunTimeValue;
                    }
                }
            }

            return longestRunTime;
        }
        #endregion
    }
}
