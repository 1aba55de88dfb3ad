/*
 * Drives one port of a powerline switch together with its linked diverter and pump ports, and
 * keeps the stored switch records, the OpenLNS server and connected clients in step. SwitchAction
 * is built for one SwitchIdentification, and Initalise loads that port's record and wires three
 * wait handlers whose TriggerSwitch events all arrive in shared_TriggerSwitch. ProcessSwitch and
 * AdjustmentSwitch run under one static lock and call activeSwitch for the main, diverter and pump
 * ports. activeSwitch writes the port state to the server, saves the record and broadcasts a
 * TurnSwitchResponse. When a pump or diverter handler fires, AdjustRunTime lengthens or shortens
 * the running time of the port it names before that port is switched.
 */
using System;
using System.Linq;

using DRASANEX.Domain.Managers;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Wrappers;

using DRASANEX.Data;

using DRASANEX.Domain.Factories;

using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain;
using DRASANEX.CrossCutter.Resources;

using DRASANEX.Domain.Responsibility;
using DRASANEX.Domain.Events;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.CrossCutter.Noaa;
using DRASANEX.CrossCutter;

namespace DRASANEX.App.Manager
{
    /// <summary>
    /// One instance per switch port. _turnSwitchResponse is reused and overwritten by every
    /// activeSwitch call, so it always holds the result of the latest one.
    /// </summary>
    public class SwitchAction
    {
        SharedApplicationRepository _repository;
        /// <summary>
        /// Converts stored switch records into EasySwitchPort objects and updates their run-time
        /// fields.
        /// </summary>
        DBTableEasySwitchFactory _factory;
        /// <summary>
        /// Recreated on every activeSwitch call for the port being switched, so it carries nothing
        /// from one call to the next.
        /// </summary>
        RulesManager rules;

        /// <summary>
        /// The main port as loaded at construction. Its pump and diverter links and
        /// Applied.Duration are read from this snapshot and are never reloaded.
        /// </summary>
        EasySwitchPort easyPort;

        /// <summary>
        /// Carries the neuron and port of _switchId. It feeds the EasySwitch wait handler and
        /// supplies the neuron named in the unused-port exception.
        /// </summary>
        HandleWaitAction easySwitchAction;

        /// <summary>
        /// All three handlers raise TriggerSwitch into shared_TriggerSwitch. The pump and diverter
        /// handlers are built from easyPort's PumpID and DiverterID.
        /// </summary>
        WaitHandlerBase pump;
        WaitHandlerBase diverter;
        WaitHandlerBase easySwitch;

        protected LogService _log;
        SwitchIdentification _switchId;
        
        TurnSwitchResponse _turnSwitchResponse;  // this is once the switch is turned on and passed back to the requesting source
        /// <summary>
        /// Static, so every SwitchAction in the process shares it, and only one switch sequence or
        /// adjustment runs at a time across all ports.
        /// </summary>
        private static readonly Object activeLock = new Object();

        /// <summary>
        /// Sets the log, repository, id and a default factory, then calls Initalise, which needs
        /// all four to be set already.
        /// </summary>
        public SwitchAction(SharedApplicationRepository sharedRepository, SwitchIdentification switchId)
        {
            _log = new LogService(this.GetType());

            _repository = sharedRepository;

            _switchId = switchId;

            _factory = new DBTableEasySwitchFactory();

            Initalise();
        }


        /// <summary>
        /// Affects only later calls. easyPort and the pump and diverter handlers were built in the
        /// constructor with the default factory and are not rebuilt here.
        /// </summary>
        public void ChangeFactory(DBTableEasySwitchFactory value)
        {
            _factory = value;
        }

        /// <summary>
        /// Order matters here. The wait action must have its neuron and port before the record
        /// lookup and GetPort use them, and easyPort must exist before GetPumpAction and
        /// GetDiverterAction read its PumpID and DiverterID.
        /// </summary>
        protected void Initalise()
        {
            easySwitchAction = new HandleWaitAction();
            easySwitchAction.ChangeNeuronId(_switchId.NeuronId);
            easySwitchAction.ChangePortId(_switchId.PortId);

            DBTableEasySwitch dbEasySwitch = _repository.FileDataSwitch.Get(easySwitchAction.NeuronId);

            easyPort = _factory.GetPort(dbEasySwitch, easySwitchAction.PortType);

            pump = new WaitHandlerPump(GetPumpAction());
            diverter = new WaitHandlerDiverter(GetDiverterAction());
            easySwitch = new WaitHandlerEasySwitch(easySwitchAction);

            // All three events share one handler, so pump, diverter and main-switch triggers go
            // through the same AdjustRunTime and activeSwitch path.
            pump.TriggerSwitch += shared_TriggerSwitch;
            diverter.TriggerSwitch += shared_TriggerSwitch;
            easySwitch.TriggerSwitch += shared_TriggerSwitch;

            _turnSwitchResponse = new TurnSwitchResponse();

            _log.Debug("PortId: {0}, NeuronId: {1}", _switchId.PortId, _switchId.NeuronId);
        }

        /// <summary>
        /// Switches the main port and its linked ports in a fixed order. It returns false only when
        /// turning on a port whose stored Duration is zero; turning off skips that check. With both
        /// links present, turnOn true sends main, then diverter, then pump, and turnOn false sends
        /// pump, then diverter, then main. For each linked port, ProcessingTimeManager supplies the
        /// state to send through its out value; when its call returns false, that port is left
        /// alone.
        /// </summary>
        public bool ProcessSwitch(bool turnOn)
        {
            _log.Debug("CheckRuntimeZero - Function SwitchAction.ProcessSwitch({0})", turnOn);
            if (turnOn && CheckRuntimeZero())
            {
                _log.Debug("CheckRuntimeZero - True");
                return false;
            }

            // These start at the requested state, and each is overwritten by the out parameter of
            // its Update call before it is used.
            bool sendPump = turnOn;
            bool sendDiverter = turnOn;

            if (turnOn)
            {
                // diverter to go on first 
                lock (activeLock)
                {
                    _log.Debug("Process switch activation sequence - Function TurnOn({0})", turnOn);

                    // Inside the lock the main port is switched first, so the diverter and pump
                    // follow it.
                    activeSwitch(turnOn, _switchId.PortType, _switchId.NeuronId);

                    if (easyPort.HasADiverter)
                    {
                        // A fresh ProcessingTimeManager is created for each linked port, so
                        // nothing is carried from the diverter update to the pump update.
                        var pjt = new ProcessingTimeManager(_repository);
                        if (pjt.UpdateDiverterRunningTime(turnOn, easyPort.DiverterIdentification(), _switchId, out sendDiverter))
                        {
                            activeSwitch(sendDiverter, easyPort.DiverterIdentification().PortType, easyPort.DiverterIdentification().NeuronId);
                        }
                    }

                    if (easyPort.HasAPump)
                    {
                        var pjt = new ProcessingTimeManager(_repository);
                        if (pjt.UpdatePumpRunningTime(turnOn, easyPort.PumpIdentification(), _switchId, out sendPump))
                        {
                            activeSwitch(sendPump, easyPort.PumpIdentification().PortType, easyPort.PumpIdentification().NeuronId);
                        }
                    }
                }
                
            }
            else
            {
                lock (activeLock)
                {
                    _log.Debug("Process switch activation sequence - Function TurnOn({0})", turnOn);

                    // pump to turn off first and then diverter
                    if (easyPort.HasAPump)
                    {
                        var pjt = new ProcessingTimeManager(_repository);
                        if (pjt.UpdatePumpRunningTime(turnOn, easyPort.PumpIdentification(), _switchId, out sendPump))
                        {
                            activeSwitch(sendPump, easyPort.PumpIdentification().PortType, easyPort.PumpIdentification().NeuronId);
                        }
                    }

                    if (easyPort.HasADiverter)
                    {
                        var pjt = new ProcessingTimeManager(_repository);
                        if (pjt.UpdateDiverterRunningTime(turnOn, easyPort.DiverterIdentification(), _switchId, out sendDiverter))
                        {
                            activeSwitch(sendDiverter, easyPort.DiverterIdentification().PortType, easyPort.DiverterIdentification().NeuronId);
                        }
                    }

                    // When turning off, the main port goes last, after the pump and diverter have
                    // been handled.
                    activeSwitch(turnOn, _switchId.PortType, _switchId.NeuronId);

                }
            }

            // Returns true even if a linked port was skipped. An exception from activeSwitch, such
            // as an unused port, leaves the lock and propagates to the caller.
            return true;
        }

        /// <summary>
        /// Changes the remaining run time of a running port instead of switching it. It sends a
        /// TimeDelayAdjustment to the server, reads the port's data points back and stores the new
        /// remaining time. turnOn is fixed at true, so the zero-duration check always runs, and the
        /// linked diverter and pump are updated as if they were being turned on, with the extra
        /// true argument. response is filled by _factory.AdjustRunTime and the current readings;
        /// the main port itself never goes through activeSwitch here.
        /// </summary>
        public bool AdjustmentSwitch(TimeAdjustmentType adjustmentType, TimeSpan adjustmentRunTime, ref SwitchDataUpdateResponse response)
        {
            bool turnOn = true;
            _log.Debug("AdjustmentSwitch start - NeuronID {0} port {1} , Adjustment time {2} seconds",
                _switchId.NeuronId, _switchId.PortId, adjustmentRunTime.TotalSeconds);

            _log.Debug("CheckRuntimeZero - Function SwitchAction.ProcessSwitch({0})", turnOn);
            if (turnOn && CheckRuntimeZero())
            {
                _log.Debug("CheckRuntimeZero - True");
                return false;
            }

            bool sendPump = turnOn;
            bool sendDiverter = turnOn;

            lock (activeLock)
            {
                EasySwitchPortApplied easySwitchOrgCommand = new EasySwitchPortApplied();
                easySwitchOrgCommand.RequestAction = SwitchRequestActionType.TimeDelayAdjustment;
                easySwitchOrgCommand.NeuronID = _switchId.NeuronId;
                // PortId 0 maps to port A and any other value maps to B.
                easySwitchOrgCommand.Port = _switchId.PortId == 0 ? PortSelectionList.A : PortSelectionList.B;
                easySwitchOrgCommand.TimeAdjustment = adjustmentType;
                // Sent in seconds; for example, a 5 minute TimeSpan goes out as 300.
                easySwitchOrgCommand.RunTime = adjustmentRunTime.TotalSeconds;

                _repository.OpenLnsServer.Write(easySwitchOrgCommand);

                // Read after the write, so Remaining and the current readings come from after the
                // adjustment just sent.
                var easySwitchOrg = _repository.OpenLnsServer.ReadOutDataPoints(_switchId.NeuronId, _switchId.PortId);

                // Fetched, edited by AdjustRunTime and saved while the lock is held, so no other
                // SwitchAction in this process can write this record in between.
                var easySwitch = _repository.FileDataSwitch.Get(_switchId.NeuronId);
                _factory.AdjustRunTime(easySwitchOrg.Remaining, easySwitch, easySwitchOrgCommand.Port, response);
                _repository.FileDataSwitch.Save(easySwitch);

                // The currents come from the server readback, not from the saved record.
                response.PortCurrent = easySwitchOrg.Current;
                response.BaseCurrent = easySwitchOrg.CurrentBase;

                if (easyPort.HasADiverter)
                {
                    var pjt = new ProcessingTimeManager(_repository);
                    if (pjt.UpdateDiverterRunningTime(turnOn, easyPort.DiverterIdentification(), _switchId, out sendDiverter, true))
                    {
                        activeSwitch(sendDiverter, easyPort.DiverterIdentification().PortType, easyPort.DiverterIdentification().NeuronId);
                    }
                }

                if (easyPort.HasAPump)
                {
                    var pjt = new ProcessingTimeManager(_repository);
                    if (pjt.UpdatePumpRunningTime(turnOn, easyPort.PumpIdentification(), _switchId, out sendPump, true))
                    {
                        activeSwitch(sendPump, easyPort.PumpIdentification().PortType, easyPort.PumpIdentification().NeuronId);
                    }
                }
                
                _log.Debug("AdjustmentSwitch finish - NeuronID {0} port {1} , Adjustment time {2} seconds",
                    _switchId.NeuronId, _switchId.PortId, adjustmentRunTime.TotalSeconds);
            }

            return true;
        }

        /// <summary>
        /// Runs on whatever thread raises the handler event and takes no lock. AdjustRunTime runs
        /// first because its turn-off path can reset e.SwitchToActive, which the IsValid test below
        /// then reads.
        /// </summary>
        void shared_TriggerSwitch(object sender, TriggerSwitchArgs e)
        {
            // being triggered by the Diverter or Pump!!! NOT switch to active!
            _log.Debug("Callers name: {0}", e.CallerName);

            _log.Debug("================== ADJUST RUN TIME ==================");

            AdjustRunTime(e);

            _log.Debug("===================== FINISHED =====================");

            // PortId 0 switches port A and 1 switches port B; any other id switches nothing. An
            // exception from activeSwitch, such as for an unused port, goes back to whoever raised
            // the event.
            if (e.SwitchToActive.IsValid)
            {
                // turn on extenal uses

                if (e.SwitchToActive.PortId.Equals(0))
                {
                    activeSwitch(e.TurnOn, PortSelectionList.A, e.SwitchToActive.NeuronId);
                }

                if (e.SwitchToActive.PortId.Equals(1))
                {
                    activeSwitch(e.TurnOn, PortSelectionList.B, e.SwitchToActive.NeuronId);
                }

            } 
        }

        /// <summary>
        /// Sets the stored Applied state of one port and sends it to the OpenLNS server unless the
        /// switch is grouped. It then recalculates run times, saves the record and broadcasts the
        /// result. Status uses "1" for on and "0" for off. LastOnStatus becomes "0" after a good
        /// write and "1" when the write fails or the port is unused. ProcessExecuted fields always
        /// come from _switchId, even when the port being switched is the pump or diverter.
        /// </summary>
        protected void activeSwitch(bool turnOn, PortSelectionList portToActive, string neuronId)
        {
            // The enum value is cast to an int port id for the SwitchIdentification used in the
            // display strings below.
            SwitchIdentification sId = new SwitchIdentification(neuronId, (int)portToActive);

            string tempMessage = string.Format("Active switch called - TurnOn({0}) | PortActived({1}) | NeuronID({2})", turnOn, portToActive, neuronId);

            _log.Info(tempMessage);
            _log.Schedule(tempMessage);

            // Reloads the record of the neuron being switched, which can differ from _switchId
            // when the target is a pump or diverter.
            DBTableEasySwitch easySwitch = _repository.FileDataSwitch.Get(neuronId);
            DBTableEasyPort dbEasyPort;

            if (portToActive == PortSelectionList.A)
            {
                dbEasyPort = easySwitch.PortA;
            }
            else
            {
                dbEasyPort = easySwitch.PortB;
            }

            rules = new RulesManager(portToActive);

            // An unused port still has LastOnStatus "1" saved before the exception, so the stored
            // record shows the failed attempt.
            if (rules.IsPortUseSetAsUnused(easySwitch))
            {
                _log.Debug("Throwing error... usage not set");
                dbEasyPort.LastOnStatus = "1";
                _repository.FileDataSwitch.Save(easySwitch);

                throw new NotImplementedException(
                    string.Format(ExceptionMessage.PortUsageNotSet, easySwitchAction.NeuronId, portToActive.ToString())
                    );
            }

            DBTableEasyPortApplied applied = dbEasyPort.Applied;

            // Captured before Status is overwritten on the next line, because applied is the live
            // object inside easySwitch. prevStatus is passed to UpdateRunTime below.
            string prevStatus = applied.Status;

            applied.Status = (turnOn ? "1" : "0");
            applied.ProcessExecuted = _switchId.ProcessExecuted;
            applied.ProcessExecutedBy = _switchId.ProcessExecutedBy;

            _log.Debug("_factory.GetPort(easySwitch, portToActive)");

            // Built after Status and the ProcessExecuted fields were changed, so it reads the
            // edited record.
            EasySwitchPort port = _factory.GetPort(easySwitch, portToActive);

            // RunTimeTurnOn and RunTimeTurnOff hold tick counts as strings. For example, if the
            // stored pair is 10 minutes apart, LastRunOnTime shows the local start time with a
            // plain-English phrase for that span. A value that fails to convert is only logged,
            // and LastRunOnTime keeps its old text.
            try
            {
                DateTime _start = new DateTime(Convert.ToInt64(applied.RunTimeTurnOn));
                DateTime _end = new DateTime(Convert.ToInt64(applied.RunTimeTurnOff));

                string _dur = DateTimeHelper.GetPlainEnglishTimePhrase(_end.Subtract(_start));
                dbEasyPort.LastRunOnTime = FormatingHelper.LastOnRunForFormat(DateTimeHelper.GetDateDisplayUtcToLocal(_start), _dur);

            }
            catch (Exception ex)
            {
                _log.Debug("Error: SwitchAction.activeSwitch can not save LastRunOnTime " + ex.Message);
            }
            
            // Only turning on recalculates the duration from the sun rise/set request; turning off
            // keeps the stored duration.
            if (turnOn)
            {
                // run time can be between Setting, Activation and Set time
                SunRiseSetRequest updatedSunRiseSetRequest = _repository.SunRiseSetRequest;

                // Under unit tests SetActivationDayAndSetDay is skipped, so the request keeps
                // whatever days the test set up.
                if (!_repository.IsUnitTest)
                {
                    updatedSunRiseSetRequest.SetActivationDayAndSetDay();
                }

                _log.Debug("SunRiseSetRequest: {0}", updatedSunRiseSetRequest.ToString());

                _log.Debug("TurnON = TRUE : _factory.UpdateDuration(port.Applied, _repository.SunRiseSetRequest)");
                _factory.UpdateDuration(port.Applied, updatedSunRiseSetRequest);


            }

            // A grouped switch is not written to the server here, but its run times are still
            // updated, saved and broadcast below.
            if (!easySwitch.Group.HasGroups)
            {
                try
                {
                    _log.Debug("easySwitch.Group.HasGroups = False :  _repository.SmartServer.Write(port.Applied)");
                    _repository.OpenLnsServer.Write(port.Applied);
                    dbEasyPort.LastOnStatus = "0";
                }
                catch (Exception ex)
                {
                    // On a failed write the client is sent a black, off status, and Status is set
                    // to the opposite of the request. The record is then saved and the method
                    // returns without updating run times.
                    _log.Error("Switch failed to activate - error message: {0}", ex.Message);
                    _log.Schedule("Switch failed to activate.  Check that your USB dongle is connected, that power is avaiable, the coupler is connected and the switch is connected to the powerline.");

                    MessageResponse response = new MessageResponse();
                    _turnSwitchResponse.TurnSwitchOn = false;
                    _turnSwitchResponse.SwitchStatus = "black";
                    _turnSwitchResponse.SwitchPortId = sId.ToStringFrontEndDisplay();
                    _turnSwitchResponse.RowId = -1;
                    response.Response = _turnSwitchResponse;
                   
                    response.MethodToCall = HubMethodType.SwitchActivated;
                    response.ClassToCall = HubClassType.EasySwitchHub;
                    _repository.BroadcastMessageToClients(response);

                    applied.Status = (turnOn ? "0" : "1");
                    dbEasyPort.LastOnStatus = "1";
                    _repository.FileDataSwitch.Save(easySwitch);

                    return;
                }

            }

            _log.Debug("_factory.UpdateRunTime(easySwitch, port.Applied, portToActive, turnOn)");
            // The fields read back from dbApplied below are taken after this call and the save.
            _factory.UpdateRunTime(easySwitch, port.Applied, portToActive, turnOn, prevStatus);

            _log.Debug("_repository.FileDataSwitch.Save(easySwitch)");
            _repository.FileDataSwitch.Save(easySwitch);

            _log.Debug("Save... successful");
            _log.Debug("Updating runtime data.");

            // Uses the same port choice as dbEasyPort above, read again after UpdateRunTime and
            // the save.
            DBTableEasyPortApplied dbApplied = (portToActive == PortSelectionList.B ? easySwitch.PortB.Applied : easySwitch.PortA.Applied);

            _log.Debug("updateRunTimeDisplay(dbApplied.RunTimeTurnOn, dbApplied.RunTimeTurnOff)");
            updateRunTimeDisplay(dbApplied.RunTimeTurnOn, dbApplied.RunTimeTurnOff);
            _turnSwitchResponse.RunForInSeconds = port.Applied.RunTime;
            _log.Debug("_turnSwitchResponse.RunForInSeconds: {0}", _turnSwitchResponse.RunForInSeconds);

            _turnSwitchResponse.RunForDisplay = dbApplied.RunTimeDuration;
            _log.Debug("_turnSwitchResponse.RunForDisplay: {0}", _turnSwitchResponse.RunForDisplay);

            _turnSwitchResponse.CurrentDurationCal = _factory.DurationOnPlainEnglishPhrase(dbApplied);
            _log.Debug("_turnSwitchResponse.CurrentDurationCal: {0}", _turnSwitchResponse.CurrentDurationCal);

            // Unlike the guarded block above, long.Parse here is not inside a try. Non-numeric
            // ticks therefore end the call before the broadcast.
            string startDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(DateTimeHelper.ToDateTime(long.Parse(dbApplied.RunTimeTurnOn)));
            string endDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(DateTimeHelper.ToDateTime(long.Parse(dbApplied.RunTimeTurnOff)));
            tempMessage = string.Format("Runtime: {0} (secs) - display ({1}).  Calculation used ({2}). Start: {3}, (full runtime) End: {4}",
                            _turnSwitchResponse.RunForInSeconds, _turnSwitchResponse.RunForDisplay,
                            _turnSwitchResponse.CurrentDurationCal,
                            startDisplay,
                            endDisplay);


            _log.Info(tempMessage);
            _log.Schedule(tempMessage);

            // RowId is -1 for every broadcast in this file.
            _turnSwitchResponse.SwitchPortId = sId.ToStringFrontEndDisplay();
            _turnSwitchResponse.TurnSwitchOn = turnOn;
            _turnSwitchResponse.RowId = -1;

            MessageResponse mr = new MessageResponse();
            mr.Response = _turnSwitchResponse;
            mr.MethodToCall = HubMethodType.SwitchActivated;
            mr.ClassToCall = HubClassType.EasySwitchHub;
            _repository.BroadcastMessageToClients(mr);

            _log.Debug("Active Switch: Finished.");
        }

        /// <summary>
        /// Builds a wait action from a combined neuron and port id string, in the form stored in
        /// PumpID or DiverterID.
        /// </summary>
        public HandleWaitAction GetAction(string value)
        {
            HandleWaitAction action = new HandleWaitAction();
            action.SetNeuronPortId(value);
            return action;
        }

        /// <summary>
        /// PauseForSeconds is set to 0 only when the pump id is valid; otherwise the action keeps
        /// its default pause. The diverter action below gets 0 in every case.
        /// </summary>
        public HandleWaitAction GetPumpAction()
        {
            HandleWaitAction action = GetAction(easyPort.PumpID);

            if (action.IsValid)
            {
                action.PauseForSeconds = 0;

            }

            return action;
        }

        public HandleWaitAction GetDiverterAction()
        {
            HandleWaitAction action = GetAction(easyPort.DiverterID);

            action.PauseForSeconds = 0;

            return action;
        }

        /// <summary>
        /// Returns the shared response object. Read after ProcessSwitch, it describes the last port
        /// switched, which can be the pump rather than the main port.
        /// </summary>
        public TurnSwitchResponse turnSwitchResponse
        {
            get
            {
                return _turnSwitchResponse;
            }
        }

        private void updateRunTimeDisplay(string runTimeTurnOn, string runTimeTurnOff)
        {
            updateRunTimeDisplay(_turnSwitchResponse, runTimeTurnOn, runTimeTurnOff);
        }

        /// <summary>
        /// Both arguments are tick counts held as strings. For example, turn-on and turn-off ticks
        /// 90 seconds apart give ActualDuration as the phrase for a 90 second span. Convert.ToInt64
        /// throws on non-numeric text, and nothing here catches it.
        /// </summary>
        private void updateRunTimeDisplay(TurnSwitchResponse turnSwitchResponse, string runTimeTurnOn, string runTimeTurnOff)
        {
            turnSwitchResponse.LastTurnedOn = new DateTime(Convert.ToInt64(runTimeTurnOn));
            turnSwitchResponse.LastRunOn = new DateTime(Convert.ToInt64(runTimeTurnOff));

            turnSwitchResponse.LastTurnedOnDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(turnSwitchResponse.LastTurnedOn);
            turnSwitchResponse.LastRunOnDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(turnSwitchResponse.LastRunOn);

            turnSwitchResponse.ActualDuration = DateTimeHelper.GetPlainEnglishTimePhrase(turnSwitchResponse.LastRunOn.Subtract(turnSwitchResponse.LastTurnedOn));
            turnSwitchResponse.LastOnRunForDisplay = FormatingHelper.LastOnRunForFormat(turnSwitchResponse.LastTurnedOnDisplay, turnSwitchResponse.ActualDuration);
        }

        public SwitchIdentification SwitchId
        {
            get
            {
                return _switchId;
            }
        }

        /// <summary>
        /// Runs only when easyPort needs a runtime calculation. The main port's settings are
        /// applied first, and then a SwitchRuntime is created with a start time of local now. Each
        /// linked diverter or pump that is not already on gets a Duration-type setting taken from
        /// that runtime and cycle EA_Activity_Off, and then its settings are applied. A linked port
        /// that is already on is left as it is.
        /// </summary>
        public void SetupRuntimeCals()
        {
            // need to get the duration and diverter port and pump ports
            if (!easyPort.NeedsRuntimeCal)
            {
                return;
            }

            _repository.ApplySettingDataToPort(SwitchId, null);

            SwitchRuntimeCalculator src = new SwitchRuntimeCalculator(_repository);
            SwitchRuntime switchRuntime = src.Create(SwitchId);

            switchRuntime.SetStartDateTime(DateTime.Now);

            if (easyPort.HasADiverter)
            {
                SwitchIdentification port = easyPort.DiverterIdentification();

                DBTableEasySwitch easySwitch = _repository.FileDataSwitch.Get(port.NeuronId);

                // The on test picks the port with (PortSelectionList)port.PortId, while the branch
                // below picks it with port.PortType.
                if (!_factory.GetPort(easySwitch, (PortSelectionList)port.PortId).Applied.IsSwitchOn)
                {

                    if (port.PortType == PortSelectionList.A)
                    {
                        easySwitch.PortA.Duration_Type = DurationType.Duration.ToString();
                        easySwitch.PortA.Duration = DateTimeHelper.ConvertToSmartServerTime(switchRuntime.Diverter.GetTimeSpan());
                        easySwitch.PortA.Cycle = SwitchState.EA_Activity_Off.ToString();
                    }
                    else
                    {
                        easySwitch.PortB.Duration_Type = DurationType.Duration.ToString();
                        easySwitch.PortB.Duration = DateTimeHelper.ConvertToSmartServerTime(switchRuntime.Diverter.GetTimeSpan());
                        easySwitch.PortB.Cycle = SwitchState.EA_Activity_Off.ToString();
                    }

                    _repository.ApplySettingDataToPort(port, easySwitch);
                }
            }

            if (easyPort.HasAPump)
            {
                SwitchIdentification port = easyPort.PumpIdentification();

                DBTableEasySwitch easySwitch = _repository.FileDataSwitch.Get(port.NeuronId);

                if (!_factory.GetPort(easySwitch, (PortSelectionList)port.PortId).Applied.IsSwitchOn)
                {
                    if (port.PortType == PortSelectionList.A)
                    {
                        easySwitch.PortA.Duration_Type = DurationType.Duration.ToString();
                        easySwitch.PortA.Duration = DateTimeHelper.ConvertToSmartServerTime(switchRuntime.Pump.GetTimeSpan());
                        easySwitch.PortA.Cycle = SwitchState.EA_Activity_Off.ToString();
                    }
                    else
                    {
                        easySwitch.PortB.Duration_Type = DurationType.Duration.ToString();
                        easySwitch.PortB.Duration = DateTimeHelper.ConvertToSmartServerTime(switchRuntime.Pump.GetTimeSpan());
                        easySwitch.PortB.Cycle = SwitchState.EA_Activity_Off.ToString();
                    }

                    _repository.ApplySettingDataToPort(port, easySwitch);
                }
            }
        }

        /// <summary>
        /// Returns true when the main port's applied duration type is "Duration" and its duration
        /// text is zero in one of the two formats checked; in that case it also sets LastOnStatus
        /// "1" and saves. Any other duration type returns false. The record is looked up by
        /// easyPort.NeuronID, and the port is chosen by SwitchId.PortType.
        /// </summary>
        public bool CheckRuntimeZero()
        {
            bool result = false;
            DBTableEasySwitch dbSwitch = _repository.FileDataSwitch.Get(easyPort.NeuronID);
            DBTableEasyPort dbPort = null;
            DBTableEasyPortApplied dbApplied = null;

            
            if (dbSwitch != null && (SwitchId.PortType == PortSelectionList.A))
            {
                dbPort = dbSwitch.PortA;
            }
            else if (dbSwitch != null && (SwitchId.PortType == PortSelectionList.B))
            {
                dbPort = dbSwitch.PortB;
            }

            dbApplied = dbPort.Applied;

            if (dbApplied != null && dbApplied.Duration_Type == "Duration")
            {
                // Only these two exact strings count; "0 00:00:01", for example, is one second and
                // returns false.
                if (dbApplied.Duration == "0 00:00:00" || dbApplied.Duration == "00 00:00:00")
                {
                    result = true;
                    dbPort.LastOnStatus = "1";
                    _repository.FileDataSwitch.Save(dbSwitch);
                }
            }

            return result;
        }

        /// <summary>
        /// Acts only on events raised by the pump or diverter handlers, matching the caller name
        /// without regard to case; any other caller returns at once. It changes nothing unless the
        /// target port is already on. Turning on tops the target's remaining time up to the main
        /// port's duration. Turning off cuts it to the longest remaining time among the other
        /// matching switches. Each change is saved, sent to the server as a time-delay add or
        /// subtract, and broadcast.
        /// </summary>
        public void AdjustRunTime(TriggerSwitchArgs e)
        {
            bool notPumpOrDiverter = true;

            if (e.CallerName.Equals("Pump", StringComparison.OrdinalIgnoreCase))
            {
                // pump sends to diverter or processing tank - those are similar. Maybe not in the future.
                notPumpOrDiverter = false;
            }

            if (e.CallerName.Equals("Diverter", StringComparison.OrdinalIgnoreCase))
            {
                notPumpOrDiverter = false;
            }

            if (notPumpOrDiverter)
            {
                _log.Debug("CallersName is not a Pump or Diverter, so exit.");
                return;
            }

            _log.Debug("Callers Name is: {0}", e.CallerName);

            // this simply needs to be equal to true/false
            bool TurnOn = e.TurnOn;

            SwitchIdentification sw = e.SwitchToActive;

            _log.Debug("SwitchID: {0} | TurnOn: {1}", sw.ToStringFrontEndDisplay(), TurnOn.ToString());

            DBTableEasySwitch easySwitch = _repository.FileDataSwitch.Get(sw.NeuronId);
            // The target port's state comes from a fresh load of its record, whereas easyPort is
            // the construction-time snapshot of the main port.
            EasySwitchPortApplied easySwitchPortApplied = _factory.GetPort(easySwitch, (PortSelectionList)sw.PortId).Applied;

            _log.Debug("Applied.IsSwitchOn: {0} | .RunTimeToGoInSeconds {1} | EasyPort.NeuronID: {2} | EasyPort.Applied.Duration: {3}",
                easySwitchPortApplied.IsSwitchOn, easySwitchPortApplied.RunTimeToGoInSeconds,
                easyPort.NeuronID, easyPort.Applied.Duration);

            // if the Switch that should be on is ON and the primary trigger is ON - it will adjust the runtime of the powerline switch when needed
            if (easySwitchPortApplied.IsSwitchOn)
            {
                _log.Debug("Applied.IsSwitchOn = True");

                // Example: a main duration of 600 s with 200 s left on the target gives 400 s to
                // add and a new total of 600 s. If the target already has at least the main
                // duration left, nothing is added.
                if (TurnOn && (easySwitchPortApplied.RunTimeToGoInSeconds < easyPort.Applied.Duration))
                {
                    _log.Debug("Switch is being turn ON, but needs runtime adjustment (increase runtime)");
                    _log.Info("Switch Runtime needs adjusting : {0}", sw.ToStringFrontEndDisplay());

                    DBTableEasyPortApplied applied = null;
                    if (sw.PortType == PortSelectionList.A)
                    {
                        applied = easySwitch.PortA.Applied;
                    }
                    else if (sw.PortType == PortSelectionList.B)
                    {
                        applied = easySwitch.PortB.Applied;
                    }

                    double newRunTimeInSeconds = easyPort.Applied.Duration - easySwitchPortApplied.RunTimeToGoInSeconds;
                    // Always equal to easyPort.Applied.Duration, rebuilt from its two parts.
                    double totalRuntimeNow = newRunTimeInSeconds + easySwitchPortApplied.RunTimeToGoInSeconds;

                    _log.Info("Adding this many seconds: {0} | new total runtime in seconds is: {1}", newRunTimeInSeconds, totalRuntimeNow);

                    // The cast drops any fraction of a second, so 600.7 becomes 600.
                    RunTime rt = new RunTime((int)(totalRuntimeNow));
                    rt.Calculate();
                    applied.RunTimeTurnOff = rt.EndTimeInTicks.ToString();
                    applied.RunTimeTurnOn = rt.StartTimeInTicks.ToString();

                    // The time left from now to the new end, used for the stored Duration text and
                    // the broadcast.
                    TimeSpan span = ConversionHelpers.RunTimeRemaining(DateTime.UtcNow, rt.EndTime);

                    applied.Duration = DateTimeHelper.ConvertToSmartServerTime(span);
                    applied.RunTimeDuration = new DataPointElapsedTime(TimeSpan.FromSeconds(span.TotalSeconds)).ToString();

                    _repository.FileDataSwitch.Save(easySwitch);

                    _log.Info("Switch will now turn off at: {0}", rt.EndTime.ToString());

                    TurnSwitchResponse response = new TurnSwitchResponse();
                    response.TurnSwitchOn = true; // switch always comes on when the door or windows are open
                    response.RowId = -1;
                    response.SwitchPortId = sw.ToStringFrontEndDisplay();

                    try
                    {
                        EasySwitchPortApplied easySwitchOrgCommand = new EasySwitchPortApplied();
                        easySwitchOrgCommand.RequestAction = SwitchRequestActionType.TimeDelayAdjustment;
                        easySwitchOrgCommand.NeuronID = sw.NeuronId;
                        easySwitchOrgCommand.Port = sw.PortType;
                        easySwitchOrgCommand.TimeAdjustment = TimeAdjustmentType.EA_TimeAdj_Add;
                        easySwitchOrgCommand.RunTime = newRunTimeInSeconds;

                        _log.Debug("Port - add on this runtime: {0}", easySwitchOrgCommand.RunTime);

                        // The server receives only the difference, newRunTimeInSeconds, while the
                        // record was already saved with the full new end time. A failed write
                        // leaves that saved record as it is.
                        _repository.OpenLnsServer.Write(easySwitchOrgCommand);

                        updateRunTimeDisplay(response, applied.RunTimeTurnOn, applied.RunTimeTurnOff);
                        response.RunForInSeconds = span.TotalSeconds;
                        response.RunForDisplay = applied.RunTimeDuration;
                        response.CurrentDurationCal = _factory.DurationOnPlainEnglishPhrase(applied);

                        MessageResponse mr = new MessageResponse();
                        mr.Response = response;
                        mr.MethodToCall = HubMethodType.SwitchActivated;
                        mr.ClassToCall = HubClassType.EasySwitchHub;
                        _repository.BroadcastMessageToClients(mr);
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Switch failed to activate - error message: {0}", ex.Message);
                        _log.Schedule("Switch failed to activate.  Check that your USB dongle is connected, that power is avaiable, the coupler is connected and the switch is connected to the powerline.");
                     
                        MessageResponse response1 = new MessageResponse();
                        response.TurnSwitchOn = false;
                        response.SwitchStatus = "black";
                        response.RowId = -1;
                        response1.Response = response;

                        response1.MethodToCall = HubMethodType.SwitchActivated;
                        response1.ClassToCall = HubClassType.EasySwitchHub;
                        _repository.BroadcastMessageToClients(response1);
                        return;
                    }
                }

                // if something turns on 1st and then a second trigger is set to ON and the first one is set to OFF, then the end datetime will have to adjust
                if (TurnOn == false)
                {
                    // Looks at every switch matching the target and keeps the largest remaining
                    // time, ignoring this SwitchAction's own main port.
                    _log.Debug("Switch is being turn OFF, but needs runtime adjustment (decrease runtime)");

                    // The highest remaining runtime from other triggers
                    double runtimeToGo = 0;

                    foreach (EasySwitchPort port in _repository.FindAllSwitchMatchingThis(sw))
                    {
                        // Skips the main port of this SwitchAction, so the trigger being turned
                        // off does not keep the target running.
                        if (port.NeuronID.Equals(_switchId.NeuronId) && port.Port.Equals(_switchId.PortType))
                        {
                            continue;
                        }

                        if (port.Applied.RunTimeToGoInSeconds > runtimeToGo)
                        {
                            runtimeToGo = port.Applied.RunTimeToGoInSeconds;
                        }
                    }

                    // Less than one second counts as no other trigger. SwitchToActive is not reset
                    // on this path, so shared_TriggerSwitch can still switch the target.
                    if (runtimeToGo < 1) // if nothing to adjust to, just turn off when the trigger is turned off
                    {
                        return;
                    }

                    _log.Info("Switch Runtime needs adjusting : {0}", sw.ToStringFrontEndDisplay());
                    _log.Info("Adjusting total runtime in seconds to: {0}", runtimeToGo);

                    DBTableEasyPortApplied applied = null;
                    if (sw.PortType == PortSelectionList.A)
                    {
                        applied = easySwitch.PortA.Applied;
                    }
                    else if (sw.PortType == PortSelectionList.B)
                    {
                        applied = easySwitch.PortB.Applied;
                    }

                    RunTime rt = new RunTime((int)(runtimeToGo));
                    rt.Calculate();
                    // Only the turn-off time is replaced; RunTimeTurnOn keeps the original start.
                    applied.RunTimeTurnOff = rt.EndTimeInTicks.ToString();

                    TimeSpan span = ConversionHelpers.RunTimeRemaining(DateTime.UtcNow, rt.EndTime);

                    applied.Duration = DateTimeHelper.ConvertToSmartServerTime(span);
                    applied.RunTimeDuration = new DataPointElapsedTime(TimeSpan.FromSeconds(span.TotalSeconds)).ToString();
                    
                    _repository.FileDataSwitch.Save(easySwitch);

                    _log.Info("Switch will now turn off at: {0}", rt.EndTime.ToString());

                    TurnSwitchResponse response = new TurnSwitchResponse();
                    response.TurnSwitchOn = true; // switch always comes on when the door or windows are open
                    response.RowId = -1;
                    response.SwitchPortId = sw.ToStringFrontEndDisplay();

                    try
                    {
                        // Example: with 500 s left on the target and 300 s as the longest other
                        // remaining time, 500 - 300 = 200 seconds are subtracted.
                        double adjustBy = easySwitchPortApplied.RunTimeToGoInSeconds - runtimeToGo;

                        EasySwitchPortApplied easySwitchOrgCommand = new EasySwitchPortApplied();
                        easySwitchOrgCommand.RequestAction = SwitchRequestActionType.TimeDelayAdjustment;
                        easySwitchOrgCommand.NeuronID = sw.NeuronId;
                        easySwitchOrgCommand.Port = sw.PortType;
                        easySwitchOrgCommand.TimeAdjustment = TimeAdjustmentType.EA_TimeAdj_Subtract;
                        easySwitchOrgCommand.RunTime = adjustBy;

                        _log.Debug("Port - subtract off this runtime: {0}", easySwitchOrgCommand.RunTime);

                        _repository.OpenLnsServer.Write(easySwitchOrgCommand);


                        updateRunTimeDisplay(response, applied.RunTimeTurnOn, applied.RunTimeTurnOff);
                        response.RunForInSeconds = span.TotalSeconds;
                        response.RunForDisplay = applied.RunTimeDuration;
                        response.CurrentDurationCal = _factory.DurationOnPlainEnglishPhrase(applied);

                        MessageResponse mr = new MessageResponse();
                        mr.Response = response;
                        mr.MethodToCall = HubMethodType.SwitchActivated;
                        mr.ClassToCall = HubClassType.EasySwitchHub;
                        _repository.BroadcastMessageToClients(mr);
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Switch failed to activate - error message: {0}", ex.Message);
                        _log.Schedule("Switch failed to activate.  Check that your USB dongle is connected, that power is avaiable, the coupler is connected and the switch is connected to the powerline.");

                        MessageResponse response1 = new MessageResponse();
                        response.TurnSwitchOn = false;
                        response.SwitchStatus = "black";
                        response.RowId = -1;
                        response1.Response = response;

                        response1.MethodToCall = HubMethodType.SwitchActivated;
                        response1.ClassToCall = HubClassType.EasySwitchHub;
                        _repository.BroadcastMessageToClients(response1);
                        return;
                    }
                    finally
                    {
                        // Runs on success and on failure. The reset SwitchToActive is what
                        // shared_TriggerSwitch's IsValid test reads next.
                        e.SwitchToActive.SetNeuronPortId(null);
                    }

                }

            }
            else
            {
                // A target port that is off gets no adjustment, and shared_TriggerSwitch may still
                // switch it.
                _log.Debug("Applied.IsSwitchOn = False, but is being turned: {0}", TurnOn);
            }
        }
	}


}
