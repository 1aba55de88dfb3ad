/*
 * Converts easy switch records between the stored table form and the domain, web-row and DTO
 * models, in both directions, and works out how long a port should run. The stored form is a
 * switch holding PortA and PortB, each with configured fields and an Applied block, nearly all
 * kept as strings. Read paths call CheckInitalisation first so blank schedule fields get defaults,
 * then copy switch-level values onto each port and parse per-port strings into typed values. Write
 * paths choose PortA or PortB from the incoming port selector and write values back as text.
 * UpdateDuration, UpdateRunTime and AdjustRunTime derive run seconds from duration, turn-off-at or
 * sun-event settings and store start and end ticks in the Applied block, while the optional
 * reference time given to the constructor is used by every turn-off-at conversion during mapping.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Noaa;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels.Wrappers;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Holds only a logger and an optional reference time. Every mapping method writes into the
    /// objects it is given instead of returning new stored records, and several read paths also
    /// change the record they read, for example by filling schedule defaults or hiding a blank
    /// status.
    /// </summary>
    public class DBTableEasySwitchFactory
    {
        /// <summary>
        /// Built with the runtime type, so a derived factory logs under its own type.
        /// SetLongestScheduleDuration and AdjustRunTime write debug lines through it.
        /// </summary>
        protected LogService _log;
        /// <summary>
        /// Null unless the second constructor is used. Each DateTimeHelper.ConvertEndAtThisTime
        /// call made while mapping a port passes this value, so turn-off-at ticks are resolved
        /// against the same moment for every port mapped by one instance.
        /// </summary>
        private DateTime? _specifiedDateTime = null;

        public DBTableEasySwitchFactory()
        {
            _log = new LogService(GetType());
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the logger exists before the reference time
        /// is stored.
        /// </summary>
        public DBTableEasySwitchFactory(DateTime? specifiedDateTime)
            : this()
        {
            _specifiedDateTime = specifiedDateTime;
        }

        /// <summary>
        /// Builds the whole device, including the CheckInitalisation defaults written into the
        /// record, and then asks it for one port, so the record can change even though only one
        /// port is returned.
        /// </summary>
        public EasySwitchPort GetPort(DBTableEasySwitch easySwitchOnDisk, PortSelectionList portToReturn)
        {
            EasySwitchDevice dmd = GetDevice(easySwitchOnDisk);
            return dmd.GetPort(portToReturn);
        }

        #region Map To Domain Model - view model
        /// <summary>
        /// Needs the record's Group to be non-null, because its functionality and restriction are
        /// read without a check. Port objects are built from per-port data first, and the
        /// switch-level values such as status, neuron id and description are then copied onto both
        /// of them. Only port A receives the group functionality and restriction, matching MapPort,
        /// which writes them back only from an A port.
        /// </summary>
        public EasySwitchDevice GetDevice(DBTableEasySwitch easySwitchOnDisk)
        {
            // Runs before any parsing, so the enum and date conversions below see defaults such as
            // the Duration type and today's ticks instead of blank strings.
            CheckInitalisation(easySwitchOnDisk);
            EasySwitchDevice dmd = new EasySwitchDevice();
            // The per-port overload never sets Port, so the selector is assigned immediately after
            // each port is built.
            EasySwitchPort portA = GetPort(easySwitchOnDisk.PortA);
            portA.Port = PortSelectionList.A;
            EasySwitchPort portB = GetPort(easySwitchOnDisk.PortB);
            portB.Port = PortSelectionList.B;

            dmd.Ports.Add(portA);
            dmd.Ports.Add(portB);

            // These values belong to the switch as a whole, so both ports carry identical copies
            // of them.
            portA.IsDeleted = easySwitchOnDisk.IsDeleted;
            portA.Status = easySwitchOnDisk.StatusValue;
            portA.NeuronID = easySwitchOnDisk.NeuronID;
            portA.ES_Description = easySwitchOnDisk.Description;
            portA.GroupFunctionality = easySwitchOnDisk.Group.Functionality;
            portA.GroupRestriction = easySwitchOnDisk.Group.Restriction;

            portB.IsDeleted = easySwitchOnDisk.IsDeleted;
            portB.Status = easySwitchOnDisk.StatusValue;
            portB.NeuronID = easySwitchOnDisk.NeuronID;
            portB.ES_Description = easySwitchOnDisk.Description;
            return dmd;
        }

        /// <summary>
        /// Parses one stored port into a domain port. Numbers and enums go through
        /// ConversionHelpers, elapsed-time text becomes seconds through TotalSeconds, turn-off-at
        /// ticks become a DateTime against the reference time, and the Applied block is mapped
        /// through GetApplied. Sun-event duration uses ConvertToTimeSpanHourMinuets while duration
        /// and cycle times use ConvertToTimeSpan, so each field must be written back in the text
        /// form its reader expects.
        /// </summary>
        public EasySwitchPort GetPort(DBTableEasyPort easySwitchPortOnDisk)
        {
            return new EasySwitchPort()
                {
                    Description = easySwitchPortOnDisk.Description,
                    Zone = ConversionHelpers.ConvertToInt(easySwitchPortOnDisk.Zone),
                    Use = ConversionHelpers.ParseEnum<PortUseType>(easySwitchPortOnDisk.Use),
                    Voltage = ConversionHelpers.ParseEnum<VoltageType>(easySwitchPortOnDisk.Voltage),
                    Dimming = ConversionHelpers.ConvertToInt(easySwitchPortOnDisk.Dimming),
                    Duration = DateTimeHelper.ConvertToTimeSpan(easySwitchPortOnDisk.Duration).TotalSeconds,
                    Cycling = ConversionHelpers.ParseEnum<SwitchState>(easySwitchPortOnDisk.Cycle),
                    CycleOnFor = DateTimeHelper.ConvertToTimeSpan(easySwitchPortOnDisk.Cycle_ON).TotalSeconds,
                    CycleOffFor = DateTimeHelper.ConvertToTimeSpan(easySwitchPortOnDisk.Cycle_OFF).TotalSeconds,
                    Pump = easySwitchPortOnDisk.Pump,
                    PumpID = easySwitchPortOnDisk.PumpID,
                    Diverter = easySwitchPortOnDisk.Diverter,
                    DiverterID = easySwitchPortOnDisk.DiverterID,
                    Purge = easySwitchPortOnDisk.Purge,
                    PurgeID = easySwitchPortOnDisk.PurgeID,
                    DimmingPosition = ConversionHelpers.ParseEnum<DimmingType>(easySwitchPortOnDisk.Dimming_Type),
                    DurationSetting = ConversionHelpers.ParseEnum<DurationType>(easySwitchPortOnDisk.Duration_Type),
                    DurationSetEndTime = DateTimeHelper.ConvertEndAtThisTime(easySwitchPortOnDisk.Duration_TurnOffAt, _specifiedDateTime),
                    SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(easySwitchPortOnDisk.SunEvent_Duration).TotalSeconds,
                    SunEventDurationAction = ConversionHelpers.ParseEnum<SunEventDurationType>(easySwitchPortOnDisk.SunEvent_DurationType),
                    SunEventSetting = ConversionHelpers.ParseEnum<SunEventType>(easySwitchPortOnDisk.SunEvent_Type),
                    Applied = GetApplied(easySwitchPortOnDisk.Applied)
                };
        }

        /// <summary>
        /// Reads the Applied block, which holds the settings and live readings last recorded for
        /// the port. The typed settings mirror GetPort. After them, current, the alarm and the
        /// run-time stamps are read, and the stored Remaining value is then replaced by a figure
        /// computed live from the turn-off stamp.
        /// </summary>
        public EasySwitchPortApplied GetApplied(DBTableEasyPortApplied easySwitchPortAppliedOnDisk)
        {
            EasySwitchPortApplied appliedSettings = new EasySwitchPortApplied();

            appliedSettings.NeuronID = easySwitchPortAppliedOnDisk.NeuronId;
            // PortId is turned into text before the enum helper parses it, so the helper sees the
            // same string whatever the id's own type is.
            appliedSettings.Port = ConversionHelpers.ParseEnum<PortSelectionList>(easySwitchPortAppliedOnDisk.PortId.ToString());
            appliedSettings.Description = easySwitchPortAppliedOnDisk.Description;
            appliedSettings.Dimming = ConversionHelpers.ConvertToInt(easySwitchPortAppliedOnDisk.Dimming);
            appliedSettings.Activate = ConversionHelpers.ParseEnum<SwitchState>(easySwitchPortAppliedOnDisk.Status);
            appliedSettings.Voltage = ConversionHelpers.ParseEnum<VoltageType>(easySwitchPortAppliedOnDisk.Voltage);
            appliedSettings.Duration = DateTimeHelper.ConvertToTimeSpan(easySwitchPortAppliedOnDisk.Duration).TotalSeconds;
            appliedSettings.Cycling = ConversionHelpers.ParseEnum<SwitchState>(easySwitchPortAppliedOnDisk.Cycle);
            appliedSettings.CycleOnFor = DateTimeHelper.ConvertToTimeSpan(easySwitchPortAppliedOnDisk.Cycle_ON).TotalSeconds;
            appliedSettings.CycleOffFor = DateTimeHelper.ConvertToTimeSpan(easySwitchPortAppliedOnDisk.Cycle_OFF).TotalSeconds;
            appliedSettings.Activate = ConversionHelpers.ParseEnum<SwitchState>(easySwitchPortAppliedOnDisk.Status);
            appliedSettings.DimmingPosition = ConversionHelpers.ParseEnum<DimmingType>(easySwitchPortAppliedOnDisk.Dimming_Type);
            appliedSettings.DurationSetting = ConversionHelpers.ParseEnum<DurationType>(easySwitchPortAppliedOnDisk.Duration_Type);
            appliedSettings.DurationSetEndTime = DateTimeHelper.ConvertEndAtThisTime(easySwitchPortAppliedOnDisk.Duration_TurnOffAt, _specifiedDateTime);

            appliedSettings.SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(easySwitchPortAppliedOnDisk.SunEvent_Duration).TotalSeconds;

            appliedSettings.SunEventDurationAction = ConversionHelpers.ParseEnum<SunEventDurationType>(easySwitchPortAppliedOnDisk.SunEvent_DurationType);
            appliedSettings.SunEventSetting = ConversionHelpers.ParseEnum<SunEventType>(easySwitchPortAppliedOnDisk.SunEvent_Type);
            appliedSettings.Current = ConversionHelpers.ConvertToDecimal(easySwitchPortAppliedOnDisk.Current);
            appliedSettings.Remaining = ConversionHelpers.ConvertToInt(easySwitchPortAppliedOnDisk.Remaining);
            // The stored alarm code and status are passed together in a single call on the alarm
            // object of the new settings.
            appliedSettings.Alarm.ChangeStateValue(easySwitchPortAppliedOnDisk.Alarm_Code, easySwitchPortAppliedOnDisk.Alarm_Status);

            // Run-time stamps are stored as tick counts in text. Convert.ToInt64 reads them back,
            // and new DateTime(ticks) rebuilds the moment with an unspecified Kind.
            appliedSettings.RunTimeTurnOn = new DateTime(Convert.ToInt64(easySwitchPortAppliedOnDisk.RunTimeTurnOn));
            appliedSettings.RunTimeTurnOff = new DateTime(Convert.ToInt64(easySwitchPortAppliedOnDisk.RunTimeTurnOff));
            appliedSettings.RunTimeDuration = easySwitchPortAppliedOnDisk.RunTimeDuration;
            // Remaining time is measured from DateTime.UtcNow, so the turn-off stamp is compared
            // as a UTC time. For example, a turn-off stamp 90 seconds after now gives
            // RunTimeToGoInSeconds 90 and Remaining 90, replacing whatever Remaining was parsed
            // from the record above.
            appliedSettings.RunTimeToGo = ConversionHelpers.RunTimeRemaining(DateTime.UtcNow, appliedSettings.RunTimeTurnOff);
            appliedSettings.RunTimeToGoInSeconds = appliedSettings.RunTimeToGo.TotalSeconds;
            appliedSettings.Remaining = (int)appliedSettings.RunTimeToGo.TotalSeconds;
            // Only RunTime is cleared when nothing remains. The turn-on and turn-off stamps stay
            // as read.
            if (appliedSettings.Remaining <= 0)
                appliedSettings.RunTime = 0;

            return appliedSettings;
        }

        /// <summary>
        /// Maps records in input order, one device for each record. Each record also receives the
        /// CheckInitalisation defaults, and a null list makes the foreach throw.
        /// </summary>
        public List<EasySwitchDevice> GetDevices(List<DBTableEasySwitch> listEasySwitchesOnDisk)
        {
            List<EasySwitchDevice> easySwitches = new List<EasySwitchDevice>();

            foreach (DBTableEasySwitch easySwitchOnDisk in listEasySwitchesOnDisk)
            {
                var easySwitch = GetDevice(easySwitchOnDisk);
                easySwitches.Add(easySwitch);
            }

            return easySwitches;
        }
        #endregion

        #region Map To Data Store - web
        /// <summary>
        /// Writes the switch-level values and one port's configuration back into the record. The
        /// branch is chosen by port.Port. Both branches overwrite description, status, neuron id
        /// and the deleted flag, so when both ports are saved in turn the second one decides them.
        /// Group values are written only from an A port, and a selector that is neither A nor B
        /// writes nothing apart from the CheckInitalisation defaults.
        /// </summary>
        public void MapPort(DBTableEasySwitch easySwitchOnDisk, EasySwitchPort port)
        {
            CheckInitalisation(easySwitchOnDisk);

            if (port.Port == PortSelectionList.A)
            {
                easySwitchOnDisk.IsDeleted = port.IsDeleted;
                easySwitchOnDisk.StatusValue = port.Status;
                easySwitchOnDisk.NeuronID = port.NeuronID;
                easySwitchOnDisk.Description = port.ES_Description;

                easySwitchOnDisk.Group.Functionality = port.GroupFunctionality;
                easySwitchOnDisk.Group.Restriction = port.GroupRestriction;

                MapPort(easySwitchOnDisk.PortA, port);
            }
            if (port.Port == PortSelectionList.B)
            {
                easySwitchOnDisk.IsDeleted = port.IsDeleted;
                easySwitchOnDisk.StatusValue = port.Status;
                easySwitchOnDisk.NeuronID = port.NeuronID;
                easySwitchOnDisk.Description = port.ES_Description;

                MapPort(easySwitchOnDisk.PortB, port);
            }
        }

        /// <summary>
        /// Reverse of GetPort for the configured fields. Seconds become elapsed-time text through
        /// DataPointElapsedTime, enums are stored by name, and Use is stored both as its name and
        /// as its numeric value string. The turn-off time is stored as the ticks of the full
        /// DateTime, and the Applied block is not touched here.
        /// </summary>
        public void MapPort(DBTableEasyPort easyPortOnDisk, EasySwitchPort port)
        {
            easyPortOnDisk.Description = port.Description;
            easyPortOnDisk.Zone = port.Zone.ToString();
            easyPortOnDisk.Use = port.Use.ToString();
            easyPortOnDisk.UseValue = Convert.ToString((int)port.Use);
            easyPortOnDisk.Voltage = port.Voltage.ToString();
            easyPortOnDisk.Dimming = port.Dimming.ToString();
            // For example, a Duration of 90 becomes TimeSpan 00:01:30 before DataPointElapsedTime
            // formats it. GetPort reads this text back with DateTimeHelper.ConvertToTimeSpan.
            easyPortOnDisk.Duration = new DataPointElapsedTime(TimeSpan.FromSeconds(port.Duration)).ToString();
            easyPortOnDisk.Cycle = port.Cycling.ToString();
            easyPortOnDisk.Cycle_ON = new DataPointElapsedTime(TimeSpan.FromSeconds(port.CycleOnFor)).ToString();
            easyPortOnDisk.Cycle_OFF = new DataPointElapsedTime(TimeSpan.FromSeconds(port.CycleOffFor)).ToString();
            easyPortOnDisk.Pump = port.Pump;
            easyPortOnDisk.PumpID = port.PumpID;
            easyPortOnDisk.Diverter = port.Diverter;
            easyPortOnDisk.DiverterID = port.DiverterID;
            easyPortOnDisk.Purge = port.Purge;
            easyPortOnDisk.PurgeID = port.PurgeID;
            easyPortOnDisk.Dimming_Type = port.DimmingPosition.ToString();
            easyPortOnDisk.Duration_Type = port.DurationSetting.ToString();
            easyPortOnDisk.Duration_TurnOffAt = port.DurationSetEndTime.Ticks.ToString();
            easyPortOnDisk.SunEvent_Duration = new DataPointElapsedTime(TimeSpan.FromSeconds(port.SunEventDuration)).ToString();
            easyPortOnDisk.SunEvent_DurationType = port.SunEventDurationAction.ToString();
            easyPortOnDisk.SunEvent_Type = port.SunEventSetting.ToString();
        }

        /// <summary>
        /// Partial update: only fields whose changed flag is set are written. The switch
        /// description can be changed through either port, and the port-level fields go to the port
        /// named by easySwitchUpdate.Port.
        /// </summary>
        public void MapPort(DBTableEasySwitch dataTableEasySwitch, EasySwitchUpdate easySwitchUpdate)
        {
            if (easySwitchUpdate.Port == PortSelectionList.A)
            {
                if (easySwitchUpdate.ESDescriptionChanged)
                {
                    dataTableEasySwitch.Description = easySwitchUpdate.ESDescription;
                }
                MapPort(dataTableEasySwitch.PortA, easySwitchUpdate);
            }
            if (easySwitchUpdate.Port == PortSelectionList.B)
            {
                if (easySwitchUpdate.ESDescriptionChanged)
                {
                    dataTableEasySwitch.Description = easySwitchUpdate.ESDescription;
                }
                MapPort(dataTableEasySwitch.PortB, easySwitchUpdate);
            }
        }

        /// <summary>
        /// The flags are checked in order, so a description or zone change has already been written
        /// to the record by the time a group change makes this method throw
        /// NotImplementedException.
        /// </summary>
        public void MapPort(DBTableEasyPort dataTableEasyPort, EasySwitchUpdate easySwitchUpdate)
        {
            if (easySwitchUpdate.PortDescriptionChanged)
            {
                dataTableEasyPort.Description = easySwitchUpdate.PortDescription;
            }
            if (easySwitchUpdate.ZoneChanged)
            {
                dataTableEasyPort.Zone = easySwitchUpdate.Zone.ToString();
            }
            if (easySwitchUpdate.GroupChanged)
            {
                throw new NotImplementedException("Groups has not yet been implemented.");
            }
            // Changing the use also sets the voltage. Unused gives Nil, Lighting and
            // TwelveVoltDcRelay give 12, and Irrigation, Diverter, Pump, EasyPower and Purge give
            // 24. Any other use, Group included, throws EasySwitchException after Use and UseValue
            // have already been written. SetVoltage maps Group to 12 instead.
            if (easySwitchUpdate.UseChanged)
            {
                dataTableEasyPort.Use = easySwitchUpdate.Use.ToString();
                dataTableEasyPort.UseValue = Convert.ToString((int)easySwitchUpdate.Use);
                switch (easySwitchUpdate.Use)
                {
                    case PortUseType.Unused:
                        dataTableEasyPort.Voltage = VoltageType.EA_Voltage_Nil.ToString();
                        break;
                    case PortUseType.Lighting:
                    case PortUseType.TwelveVoltDcRelay:
                        dataTableEasyPort.Voltage = VoltageType.EA_Voltage_12.ToString();
                        break;
                    case PortUseType.Irrigation:
                    case PortUseType.Diverter:
                    case PortUseType.Pump:
                    case PortUseType.EasyPower:                        
                    case PortUseType.Purge:
                        dataTableEasyPort.Voltage = VoltageType.EA_Voltage_24.ToString();
                        break;
                    default:
                        throw new EasySwitchException("Unknown volts supplied, but be one of these values: 12, 24.");
                }
            }
        }

        /// <summary>
        /// Routes the control request to PortA or PortB. A selector that is neither A nor B changes
        /// nothing.
        /// </summary>
        public void MapPort(DBTableEasySwitch dataTableEasySwitch, EasySwitchControl easySwitchControl)
        {
            if (easySwitchControl.Port == PortSelectionList.A)
            {
                MapPort(dataTableEasySwitch.PortA, easySwitchControl);
            }
            if (easySwitchControl.Port == PortSelectionList.B)
            {
                MapPort(dataTableEasySwitch.PortB, easySwitchControl);
            }
        }

        /// <summary>
        /// Applies a control request to one stored port. Cycle and Turn are read without null
        /// checks, so both must be set. Most fields are written only when their changed flag is
        /// set, but the cycle state is always rewritten from Cycle, and the factory request runs
        /// last, so its literal values win over anything set earlier in this call.
        /// </summary>
        public void MapPort(DBTableEasyPort dataTableEasyPort, EasySwitchControl easySwitchControl)
        {
            if (easySwitchControl.BrightnessChanged)
            {
                dataTableEasyPort.Dimming = easySwitchControl.Brightness.ToString();
            }
            if (easySwitchControl.DurationChanged)
            {
                dataTableEasyPort.Duration = new DataPointElapsedTime(TimeSpan.FromSeconds(easySwitchControl.Duration)).ToString();
            }
            // Compares case-insensitively under the current culture. Any text other than "on"
            // turns cycling off and resets both cycle times to zero, whatever the CycleOn and
            // CycleOff flags say.
            if (easySwitchControl.Cycle.Equals("on", StringComparison.CurrentCultureIgnoreCase))
            {
                dataTableEasyPort.Cycle = SwitchState.EA_Activity_On.ToString();
                if (easySwitchControl.CycleOnChanged)
                {
                    // Cycle times arrive as text and are converted to whole seconds before being
                    // formatted as elapsed time.
                    int cycleOn = ConversionHelpers.ConvertToInt(easySwitchControl.CycleOn);
                    dataTableEasyPort.Cycle_ON = new DataPointElapsedTime(TimeSpan.FromSeconds(cycleOn)).ToString();
                }
                if (easySwitchControl.CycleOffChanged)
                {
                    int cycleOff = ConversionHelpers.ConvertToInt(easySwitchControl.CycleOff);
                    dataTableEasyPort.Cycle_OFF = new DataPointElapsedTime(TimeSpan.FromSeconds(cycleOff)).ToString();
                }
            }
            else
            {
                dataTableEasyPort.Cycle = SwitchState.EA_Activity_Off.ToString();
                dataTableEasyPort.Cycle_ON = "0 00:00:00";
                dataTableEasyPort.Cycle_OFF = "0 00:00:00";
            }

            // BrightnessType 0, 1 and 2 map to EA_Dim_A, EA_Dim_B and EA_Dim_C. Any other number
            // stores EA_Dim_Nil.
            if (easySwitchControl.BrightnessTypeChanged)
            {
                DimmingType dimmingType = DimmingType.EA_Dim_Nil;
                if (easySwitchControl.BrightnessType == 0)
                {
                    dimmingType = DimmingType.EA_Dim_A;
                }
                else if (easySwitchControl.BrightnessType == 1)
                {
                    dimmingType = DimmingType.EA_Dim_B;
                }
                else if (easySwitchControl.BrightnessType == 2)
                {
                    dimmingType = DimmingType.EA_Dim_C;
                }
                dataTableEasyPort.Dimming_Type = dimmingType.ToString();
            }

            if (easySwitchControl.EndCalculationChanged)
            {
                dataTableEasyPort.Duration_Type = easySwitchControl.EndCalculation.ToString();
            }

            if (easySwitchControl.TurnOffAtChanged)
            {
                // Stores the ticks of the hour-and-minute time span, which count from midnight.
                // The other writers store the ticks of a full DateTime instead.
                dataTableEasyPort.Duration_TurnOffAt = DateTimeHelper.ConvertToTimeSpanHourMinuets(easySwitchControl.TurnOffAt).Ticks.ToString();
            }

            if (easySwitchControl.SunEventDurationChanged)
            {
                // Stored as the text received, without reformatting.
                dataTableEasyPort.SunEvent_Duration = easySwitchControl.SunEventDuration;
            }

            if (easySwitchControl.SunEventActionChanged)
            {
                dataTableEasyPort.SunEvent_DurationType = easySwitchControl.SunEventAction.ToString();
            }

            if (easySwitchControl.SunEventChanged)
            {
                dataTableEasyPort.SunEvent_Type = easySwitchControl.SunEvent.ToString();
            }

            // A case-insensitive "factory" request writes the literal strings "0", "0" and "60"
            // into voltage, dimming and duration instead of enum names or elapsed-time text.
            if (easySwitchControl.Turn.Equals("factory", StringComparison.CurrentCultureIgnoreCase))
            {
                dataTableEasyPort.Voltage = "0";
                dataTableEasyPort.Dimming = "0";
                dataTableEasyPort.Duration = "60";
            }
        }
        #endregion


        /// <summary>
        /// Prepares a newly found switch. The record is marked "Installing" and takes the neuron id
        /// from the given settings. The caller's settings object is changed in place: 12 volts,
        /// dimming 100, activation and cycling Nil, written to PortA.Applied. Only the voltage is
        /// then changed to 24 and the object is written to PortB.Applied, so the B write reuses
        /// every other value set for A and the caller is left holding the 24-volt settings.
        /// </summary>
        public void NewEasySwitchMap(DBTableEasySwitch easySwitchOnDisk, EasySwitchPortApplied port)
        {
            easySwitchOnDisk.NeuronID = port.NeuronID;
            easySwitchOnDisk.StatusValue = "Installing";
           
            port.Voltage = VoltageType.EA_Voltage_12;
            port.Dimming = 100;
            port.Activate = SwitchState.EA_Activity_Nil;
            port.Cycling = SwitchState.EA_Activity_Nil;
            NewEasySwitchPortMap(easySwitchOnDisk.PortA.Applied, port);

            port.Voltage = VoltageType.EA_Voltage_24;
            NewEasySwitchPortMap(easySwitchOnDisk.PortB.Applied, port);
        }

        /// <summary>
        /// Writes into an Applied block. Its time fields use
        /// DateTimeHelper.ConvertToSmartServerTime, unlike the writers for configured ports, which
        /// use DataPointElapsedTime text.
        /// </summary>
        public void NewEasySwitchPortMap(DBTableEasyPortApplied easyPortOnDisk, EasySwitchPortApplied port)
        {
            easyPortOnDisk.Voltage = port.Voltage.ToString();
            easyPortOnDisk.Dimming = port.Dimming.ToString();
            easyPortOnDisk.Status = port.Activate.ToString();
            easyPortOnDisk.Duration = DateTimeHelper.ConvertToSmartServerTime(TimeSpan.FromSeconds(port.Duration));
            easyPortOnDisk.Cycle_ON = DateTimeHelper.ConvertToSmartServerTime(TimeSpan.FromSeconds(port.CycleOnFor));
            easyPortOnDisk.Cycle_OFF = DateTimeHelper.ConvertToSmartServerTime(TimeSpan.FromSeconds(port.CycleOffFor));
            easyPortOnDisk.Cycle = port.Cycling.ToString();
            easyPortOnDisk.Dimming_Type = port.DimmingPosition.ToString();
        }

        /// <summary>
        /// Flattens many records into table rows. Each record adds two rows, or one when port A is
        /// a group, through Map_To_DTODataTableRow_EasySwitch. sunRiseSetRequest must be non-null
        /// because it is cloned. For a record with groups, Enum.Parse throws ArgumentException when
        /// Functionality is not a GroupFunctionalityType name, which stops the whole list.
        /// </summary>
        public List<DTODataTableRow_EasySwitch> Map_To_DtoDataTableRowEasySwitches(SunRiseSetRequest sunRiseSetRequest, List<DBTableEasySwitch> listDBTableEasySwitch)
        {
            List<DTODataTableRow_EasySwitch> domainModels = new List<DTODataTableRow_EasySwitch>();

            var request = sunRiseSetRequest.Clone();

            foreach (DBTableEasySwitch item in listDBTableEasySwitch)
            {
                if (item.Group != null && item.Group.HasGroups)
                {
                    GroupFunctionalityType functionality = (GroupFunctionalityType)Enum.Parse(typeof(GroupFunctionalityType), item.Group.Functionality);
                }
                domainModels.AddRange(Map_To_DTODataTableRow_EasySwitch(item));
            }

            return domainModels;
        }

        /// <summary>
        /// Finds, among the ports referenced by group items, the one that would run longest from
        /// startTime, and copies its schedule fields into portData. Each item's switch is found by
        /// NeuronID, and PortId 0 or 1 selects PortA or PortB. A non-numeric PortId makes int.Parse
        /// throw. When no port gives a positive duration, portData is left unchanged. The shared
        /// sunRiseSetRequest is changed for each sun-event port.
        /// </summary>
        private void SetLongestScheduleDuration(DBTableEasyPort portData, List<DBTableGroupItem> groupItems, List<DBTableEasySwitch> savedEasySwitches, DateTime startTime, SunRiseSetRequest sunRiseSetRequest)
        {
            DBTableEasyPort easyPort = null;
            DBTableEasySwitch easySwitch;
            DBTableEasyPort finalEasyPort = null;
            TimeSpan duration;
            TimeSpan longestDuration = TimeSpan.FromSeconds(0);

            for (int i = 0; i < groupItems.Count; i++)
            {
                easySwitch = savedEasySwitches.Where(w => w.NeuronID.Equals(groupItems[i].NeuronID)).FirstOrDefault();
                if (easySwitch != null)
                {
                    easyPort = null;
                    if (int.Parse(groupItems[i].PortId) == 0)
                    {
                        easyPort = easySwitch.PortA;
                    }
                    else if (int.Parse(groupItems[i].PortId) == 1)
                    {
                        easyPort = easySwitch.PortB;
                    }

                    if (easyPort != null)
                    {
                        DurationType durationType;
                        // If the stored type does not parse, TryParse leaves the enum's default
                        // value, and that value then decides which branch below runs.
                        Enum.TryParse(easyPort.Duration_Type, out durationType);

                        SunEventType sunEventType;
                        SunEventDurationType sunEventDurationType;

                        // A turn-off time that cannot be converted is logged and treated as
                        // startTime, which gives zero seconds. An end earlier than the start moves
                        // to the next day. For example, start 22:00 with end 06:00 on the same
                        // date gives minus 16 hours, and adding a day gives 8 hours.
                        if (durationType == DurationType.TurnOffAt)
                        {
                            DateTime endAt;
                            try
                            {
                                endAt = DateTimeHelper.ConvertEndAtThisTime(easyPort.Duration_TurnOffAt, startTime);
                            }
                            catch
                            {
                                endAt = startTime;
                                _log.Debug("SetLongestScheduleDuration error - easyPort.Duration_TurnOffAt: {0}", easyPort.Duration_TurnOffAt);
                            }

                            duration = endAt.Subtract(startTime);
                            if (duration.TotalSeconds < 0)
                            {
                                duration = endAt.AddDays(1).Subtract(startTime);
                            }
                        }
                        else if (durationType == DurationType.SunEvent)
                        {
                            // The caller's request is changed so that the solar calculation uses
                            // startTime's date and moment.
                            sunRiseSetRequest.ActivationDayTime = startTime;
                            sunRiseSetRequest.SetDate(startTime.Date);

                            double runFor = 0;
                            // Both sun-event fields must parse. Otherwise the run time stays 0,
                            // and such a port can never be chosen.
                            if ((Enum.TryParse(easyPort.SunEvent_Type, out sunEventType)) &&
                                (Enum.TryParse(easyPort.SunEvent_DurationType, out sunEventDurationType)))
                            {
                                runFor = CalculateSolarRunTime(sunRiseSetRequest,
                                                                    sunEventType,
                                                                    sunEventDurationType,
                                                                    DateTimeHelper.ConvertToTimeSpanHourMinuets(easyPort.SunEvent_Duration));
                            }
                            duration = TimeSpan.FromSeconds(runFor);
                        }
                        else
                        {
                            duration = DateTimeHelper.ConvertToTimeSpan(easyPort.Duration);
                        }

                        // The comparison is strict and the longest starts at zero, so ties keep
                        // the earlier group item and zero-length runs are never chosen.
                        if (duration > longestDuration)
                        {
                            longestDuration = duration;
                            finalEasyPort = easyPort;
                        }
                    }
                }
            }

            if (finalEasyPort != null)
            {
                portData.Duration = finalEasyPort.Duration;
                portData.Duration_Type = finalEasyPort.Duration_Type;
                portData.Duration_TurnOffAt = finalEasyPort.Duration_TurnOffAt;
                portData.SunEvent_Type = finalEasyPort.SunEvent_Type;
                portData.SunEvent_DurationType = finalEasyPort.SunEvent_DurationType;
                portData.SunEvent_Duration = finalEasyPort.SunEvent_Duration;
            }
        }

        
        #region Map To Domain Model Web - web

        /// <summary>
        /// Builds the two table rows for a switch, A first and then B. The switch-level values and
        /// deleted date go on both rows, while group data and the labels that depend on
        /// functionality go only on row A. When port A's use value is Group, row B is dropped, and
        /// group items reached through row A that lack a UniqueID are given a new GUID string. This
        /// writes into the items held by the record's group, since PortSelectionList is assigned
        /// from it.
        /// </summary>
        public List<DTODataTableRow_EasySwitch> Map_To_DTODataTableRow_EasySwitch(DBTableEasySwitch easySwitchOnDisk)
        {
            CheckInitalisation(easySwitchOnDisk);

            List<DTODataTableRow_EasySwitch> rows = new List<DTODataTableRow_EasySwitch>();

            DTODataTableRow_EasySwitch rowPortA = new DTODataTableRow_EasySwitch((int)PortSelectionList.A, "PortA");
            DTODataTableRow_EasySwitch rowPortB = new DTODataTableRow_EasySwitch((int)PortSelectionList.B, "PortB");

            rows.Add(rowPortA);
            rows.Add(rowPortB);

            rowPortA.IsDeleted = easySwitchOnDisk.IsDeleted;
            // Sets the row's deleted date, or null when the record has no deletion date.
            TestDeletedOn(easySwitchOnDisk, rowPortA);
            
            rowPortA.Status = easySwitchOnDisk.StatusValue;
            rowPortA.NeuronID = easySwitchOnDisk.NeuronID;
            rowPortA.ESDescription = easySwitchOnDisk.Description;

            Map_To_DTODataTableRow_EasyPort(rowPortA, easySwitchOnDisk.PortA);

            DBTableGroup easySwitchGroup = easySwitchOnDisk.Group;
            rowPortA.PortSelectionList = easySwitchGroup.Groups;
            rowPortA.GroupFunctionality = easySwitchGroup.Functionality;
            rowPortA.GroupRestriction = easySwitchGroup.Restriction;
            // Series and default-value groups are marked not editable. Series also overwrites the
            // group name, port name and use with "Series", and the single group gets its own
            // labels but stays editable. Any other functionality keeps the row editable and leaves
            // the names from the port mapping.
            GroupFunctionalityType functionality = ConversionHelpers.ParseEnum<GroupFunctionalityType>(easySwitchGroup.Functionality);

            rowPortA.GroupIsEditable = true;
            if (functionality == GroupFunctionalityType.SeriesOfSequentialSteps)
            {
                rowPortA.GroupIsEditable = false;
                rowPortA.MimicGroupName = "Series";
                rowPortA.PortName = "Series";
                // This must follow Map_To_DTODataTableRow_EasyPort, which had set PortUse from the
                // stored use.
                rowPortA.PortUse = "Series";
            }
            else if (functionality == GroupFunctionalityType.SingleGroupUseDefaultValues)
            {
                rowPortA.GroupIsEditable = false;
                rowPortA.MimicGroupName = "Group Default";
                rowPortA.PortName = "Group Default";
            }
            else if (functionality == GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                rowPortA.MimicGroupName = "Group Single";
                rowPortA.PortName = "Group Single";
            }

            rowPortB.IsDeleted = easySwitchOnDisk.IsDeleted;
            TestDeletedOn(easySwitchOnDisk, rowPortB);

            rowPortB.Status = easySwitchOnDisk.StatusValue;
            rowPortB.NeuronID = easySwitchOnDisk.NeuronID;
            rowPortB.ESDescription = easySwitchOnDisk.Description;

            Map_To_DTODataTableRow_EasyPort(rowPortB, easySwitchOnDisk.PortB);

            rowPortB.GroupIsEditable = true;

            // Called only after every field, including the group labels, has been set, so it works
            // from the final row values.
            rowPortA.AssembleSearchFields();
            rowPortB.AssembleSearchFields();

            if (rowPortA.PortUseValue == (int)PortUseType.Group)
            {
                rows.Remove(rowPortB);

                foreach (DBTableGroupItem groupItem in rowPortA.PortSelectionList)
                {
                    if (string.IsNullOrWhiteSpace(groupItem.UniqueID))
                    {
                        groupItem.UniqueID = GuidHelper.GuidString();
                    }
                }
            }

            return rows;
        }

        /// <summary>
        /// Builds one row for the requested port, or returns null if the selector is neither A nor
        /// B. Unlike the two-row version, it sets no deleted date and no group names, and for port
        /// A it changes editability only when the group HasGroups. Group must be non-null for an A
        /// request.
        /// </summary>
        public DTODataTableRow_EasySwitch Map_To_DTODataTableRow_EasySwitch(DBTableEasySwitch easySwitchOnDisk, PortSelectionList portToCreate)
        {
            CheckInitalisation(easySwitchOnDisk);

            DTODataTableRow_EasySwitch row = null;

            if (portToCreate == PortSelectionList.A)
            {
                row = new DTODataTableRow_EasySwitch((int)PortSelectionList.A, "PortA");
                row.IsDeleted = easySwitchOnDisk.IsDeleted;

                row.Status = easySwitchOnDisk.StatusValue;
                row.NeuronID = easySwitchOnDisk.NeuronID;
                row.ESDescription = easySwitchOnDisk.Description;

                Map_To_DTODataTableRow_EasyPort(row, easySwitchOnDisk.PortA);

                if (easySwitchOnDisk.Group.HasGroups)
                {

                    GroupFunctionalityType functionality = ConversionHelpers.ParseEnum<GroupFunctionalityType>(easySwitchOnDisk.Group.Functionality);

                    row.GroupIsEditable = true;
                    if (functionality == GroupFunctionalityType.SeriesOfSequentialSteps)
                    {
                        row.GroupIsEditable = false;
                        row.PortUse = "Series";
                    }
                    else if (functionality == GroupFunctionalityType.SingleGroupUseDefaultValues)
                    {
                        row.GroupIsEditable = false;
                    }
                } 
            }

            if (portToCreate == PortSelectionList.B)
            {
                row = new DTODataTableRow_EasySwitch((int)PortSelectionList.B, "PortB");
                row.IsDeleted = easySwitchOnDisk.IsDeleted;

                row.Status = easySwitchOnDisk.StatusValue;
                row.NeuronID = easySwitchOnDisk.NeuronID;
                row.ESDescription = easySwitchOnDisk.Description;

                Map_To_DTODataTableRow_EasyPort(row, easySwitchOnDisk.PortB);

                row.GroupIsEditable = true;
            }

            return row;
        }

        /// <summary>
        /// Copies one stored port and its Applied block into a table row. A blank or "0" status is
        /// rewritten to "hidden" in the stored record itself before being read. Remaining and its
        /// display are first taken from the stored text, and Remaining is then replaced by the live
        /// time until the turn-off stamp, while RemainingDisplay keeps the stored text. Applied
        /// must be non-null.
        /// </summary>
        public void Map_To_DTODataTableRow_EasyPort(DTODataTableRow_EasySwitch port, DBTableEasyPort easyPortOnDisk)
        {
            port.PortDescription = easyPortOnDisk.Description;
            port.PortZone = easyPortOnDisk.Zone;
            port.PortUse = easyPortOnDisk.Use;
            port.PortUseValue = ConversionHelpers.ConvertToInt(easyPortOnDisk.UseValue);
            port.Voltage = easyPortOnDisk.Voltage;
            port.Dimming = easyPortOnDisk.Dimming;
            port.DimmingStatus = false;

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.Status) || easyPortOnDisk.Status.Equals("0",StringComparison.OrdinalIgnoreCase))
                easyPortOnDisk.Status = "hidden";

            // IsHidden is true only for "hidden", compared ordinally and ignoring case, which
            // includes the blank and "0" values rewritten just above.
            port.IsHidden = easyPortOnDisk.Status.Equals("hidden", StringComparison.OrdinalIgnoreCase);
            port.Status = easyPortOnDisk.Status;
            this.Convert_Duration(port, easyPortOnDisk.Duration);
            this.Convert_CycleTimeOn(port, easyPortOnDisk.Cycle_ON);
            this.Convert_CycleTimeOff(port, easyPortOnDisk.Cycle_OFF);
            port.Cycle = easyPortOnDisk.Cycle;
            port.Pump = easyPortOnDisk.Pump;
            port.PumpID = easyPortOnDisk.PumpID;
            port.Diverter = easyPortOnDisk.Diverter;
            port.DiverterID = easyPortOnDisk.DiverterID;
            port.Purge = easyPortOnDisk.Purge;
            port.PurgeID = easyPortOnDisk.PurgeID;

            DBTableEasyPortApplied easyPortApplied = easyPortOnDisk.Applied;
            port.Current = ConversionHelpers.ConvertToDouble(easyPortApplied.Current);
            this.Convert_TimeRemaining(port, easyPortApplied.Remaining);

            port.Alarm = FormatingHelper.SmartSeverSnvtSwitch(easyPortApplied.Alarm_Code, easyPortApplied.Alarm_Status);

            port.RunTimeTurnOn = new DateTime(Convert.ToInt64(easyPortApplied.RunTimeTurnOn));
            port.RunTimeTurnOff = new DateTime(Convert.ToInt64(easyPortApplied.RunTimeTurnOff));
            port.RunTimeTurnOnDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(port.RunTimeTurnOn);
            port.RunTimeTurnOffDisplay = DateTimeHelper.GetDateDisplayUtcToLocal(port.RunTimeTurnOff);
            // Uses the span between the stored turn-on and turn-off stamps, whether or not the run
            // has ended.
            port.ActualDuration = DateTimeHelper.GetPlainEnglishTimePhrase(port.RunTimeTurnOff.Subtract(port.RunTimeTurnOn));
            // Measured from UtcNow, as in GetApplied, so the turn-off ticks are treated as UTC.
            port.RunTimeToGo = ConversionHelpers.RunTimeRemaining(DateTime.UtcNow, port.RunTimeTurnOff);
            port.RunTimeToGoInSeconds = port.RunTimeToGo.TotalSeconds;
            port.Remaining = new DataPointElapsedTime(port.RunTimeToGo).TheTimeSpan;

            port.DimmingPosition = easyPortOnDisk.Dimming_Type;
            port.DurationSetting = easyPortOnDisk.Duration_Type;
            // Resolved against the factory's reference time, so several rows mapped by one
            // instance share the same base moment.
            port.DurationSetEndTime = DateTimeHelper.ConvertEndAtThisTime(easyPortOnDisk.Duration_TurnOffAt, _specifiedDateTime);
            port.DurationSetEndTimeDisplay = DateTimeHelper.GetDateTimeDisplay(port.DurationSetEndTime);

            port.SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(easyPortOnDisk.SunEvent_Duration);
            port.SunEventDurationDisplay = easyPortOnDisk.SunEvent_Duration;
            port.SunEventDurationAction = easyPortOnDisk.SunEvent_DurationType;
            port.SunEventSetting = easyPortOnDisk.SunEvent_Type;

            // Two phrases: one for the settings recorded in the Applied block and one for the
            // configured port settings, so both can be compared in the table.
            port.ActualDurationCal = DurationOnPlainEnglishPhrase(easyPortApplied);
            port.CurrentDurationCal = DurationOnPlainEnglishPhrase(easyPortOnDisk);
            port.ActualDurationRunTime = easyPortApplied.RunTimeDuration;
            // A port counts as active only while its turn-off stamp is still in the future.
            port.IsActive = port.RunTimeToGoInSeconds > 0;

            port.LastOnStatus = easyPortOnDisk.LastOnStatus;
            port.LastRunOnTime = easyPortOnDisk.LastRunOnTime;
        }

        /// <summary>
        /// Parses elapsed-time text once and fills the row's span, its display text and its length
        /// in seconds from that same value.
        /// </summary>
        public void Convert_Duration(DTODataTableRow_EasySwitch port, string elapseTimeStringValue)
        {
            DataPointElapsedTime theTime = new DataPointElapsedTime(elapseTimeStringValue);
            port.Duration = theTime.TheTimeSpan;
            port.DurationDisplay = theTime.ToString();
            port.RunForInSeconds = theTime.TheTimeSpan.TotalSeconds;
        }

        /// <summary>
        /// Fills only the maximum duration span and its display text. RunForInSeconds and the other
        /// duration fields stay as they were.
        /// </summary>
        public void Convert_MaxDuration(DTODataTableRow_EasySwitch port, string elapseTimeStringValue)
        {
            DataPointElapsedTime theTime = new DataPointElapsedTime(elapseTimeStringValue);
            port.MaxDuration = theTime.TheTimeSpan;
            port.MaxDurationDisplay = theTime.ToString();
        }

        /// <summary>
        /// Sets Remaining and RemainingDisplay from stored text. The caller can then replace
        /// Remaining with a live value.
        /// </summary>
        public void Convert_TimeRemaining(DTODataTableRow_EasySwitch port, string elapseTimeStringValue)
        {
            DataPointElapsedTime theTime = new DataPointElapsedTime(elapseTimeStringValue);
            port.Remaining = theTime.TheTimeSpan;
            port.RemainingDisplay = theTime.ToString();
        }

        /// <summary>
        /// Same parse as Convert_Duration, but only for the cycle on-time span and its display
        /// text.
        /// </summary>
        public void Convert_CycleTimeOn(DTODataTableRow_EasySwitch port, string elapseTimeStringValue)
        {
            DataPointElapsedTime theTime = new DataPointElapsedTime(elapseTimeStringValue);
            port.CycleTimeOn = theTime.TheTimeSpan;
            port.CycleTimeOnDisplay = theTime.ToString();
        }

        /// <summary>
        /// Same parse as Convert_Duration, but only for the cycle off-time span and its display
        /// text.
        /// </summary>
        public void Convert_CycleTimeOff(DTODataTableRow_EasySwitch port, string elapseTimeStringValue)
        {
            DataPointElapsedTime theTime = new DataPointElapsedTime(elapseTimeStringValue);
            port.CycleTimeOff = theTime.TheTimeSpan;
            port.CycleTimeOffDisplay = theTime.ToString();
        }
        #endregion

        #region Map To Data Store DTO - web
        /// <summary>
        /// Saves a web DTO into the record. SetVoltage runs first and replaces any voltage the DTO
        /// carried with one derived from UseValue. Port A of a grouped switch also gets a
        /// group-based switch description when none was given, and the same port description is
        /// applied to both ports. ValidateDimming then clamps both ports, including the one not
        /// written here. Group must be non-null.
        /// </summary>
        public void Map_To_DBTableEasySwitch(DBTableEasySwitch easySwitchOnDisk, DTOEasySwitchPort port)
        {
            CheckInitalisation(easySwitchOnDisk);

            SetVoltage(port);

            if (port.PortId.Equals((int)PortSelectionList.A))
            {
                // Set again in the group branch below, either to the same text or to a description
                // built from the group's display values.
                easySwitchOnDisk.Description = port.ESDescription;
                Map_To_DBTableEasyPort(easySwitchOnDisk.PortA, port);

                if (easySwitchOnDisk.Group.HasGroups)
                {
                    if (string.IsNullOrWhiteSpace(port.ESDescription))
                    {
                        easySwitchOnDisk.Description = string.Format("{0} - {1}", easySwitchOnDisk.Group.FunctionalityBriefDisplay,
                                                                                    easySwitchOnDisk.Group.RestrictionDisplay);
                    }
                    else
                    {
                        easySwitchOnDisk.Description = port.ESDescription;
                    }


                    // Both ports receive port A's description, so a grouped switch shows one name.
                    easySwitchOnDisk.PortA.Description = port.Description;
                    easySwitchOnDisk.PortB.Description = port.Description;

                    if (string.IsNullOrWhiteSpace(port.Description))
                    {
                        // With no description, a name is built from the group's brief display plus
                        // Random.Next(1000, 10000), which gives 1000 to 9999. PadLeft(5, '0')
                        // therefore always adds one zero: 4321 becomes "04321".
                        Random rand = new Random();
                        int value = rand.Next(1000, 10000);
                        string desc = string.Format("{0}{1}", easySwitchOnDisk.Group.FunctionalityBriefDisplay, value.ToString().PadLeft(5, '0'));
                        easySwitchOnDisk.PortA.Description = desc;
                        easySwitchOnDisk.PortB.Description = desc;
                    }
                }
            }

            if (port.PortId.Equals((int)PortSelectionList.B))
            {
                easySwitchOnDisk.Description = port.ESDescription;
                Map_To_DBTableEasyPort(easySwitchOnDisk.PortB, port);
            }

            ValidateDimming(easySwitchOnDisk);
        }

        /// <summary>
        /// Copies the DTO's text fields into a stored port. Enum.GetName returns null when UseValue
        /// is not a defined PortUseType, so Use can be stored as null while UseValue still holds
        /// the number. A blank end time defaults to "12:00:00 am", and the DTO is changed too.
        /// </summary>
        public void Map_To_DBTableEasyPort(DBTableEasyPort easyPortOnDisk, DTOEasySwitchPort port)
        {
            easyPortOnDisk.Description = port.Description;
            easyPortOnDisk.Zone = port.Zone;
            easyPortOnDisk.Use = Enum.GetName(typeof(PortUseType), port.UseValue);
            easyPortOnDisk.UseValue = port.UseValue.ToString();
            easyPortOnDisk.Voltage = port.Voltage;
            easyPortOnDisk.Dimming = port.Dimming;
            easyPortOnDisk.Status = port.Status;
            easyPortOnDisk.Duration = port.Duration;
            easyPortOnDisk.Cycle_ON = port.CycleOn;
            easyPortOnDisk.Cycle_OFF = port.CycleOff;
            easyPortOnDisk.Cycle = port.Cycle;
            easyPortOnDisk.Pump = port.Pump;
            easyPortOnDisk.PumpID = port.PumpID;
            easyPortOnDisk.Diverter = port.Diverter;
            easyPortOnDisk.DiverterID = port.DiverterID;
            easyPortOnDisk.Purge = port.Purge;
            easyPortOnDisk.PurgeID = port.PurgeID;

            easyPortOnDisk.Dimming_Type = port.DimmingPosition;
            easyPortOnDisk.Duration_Type = port.DurationSetting;
            if (string.IsNullOrWhiteSpace(port.DurationSetEndTime))
            {
                port.DurationSetEndTime = "12:00:00 am";
            }
            // Convert.ToDateTime parses with the current culture. Text holding only a time gets
            // today's date, so the blank default stores the ticks of today's midnight, and
            // unparsable text throws FormatException.
            easyPortOnDisk.Duration_TurnOffAt = Convert.ToDateTime(port.DurationSetEndTime).Ticks.ToString();
            easyPortOnDisk.SunEvent_Duration = port.SunEventDuration;
            easyPortOnDisk.SunEvent_DurationType = port.SunEventDurationAction;
            easyPortOnDisk.SunEvent_Type = port.SunEventSetting;
        }

        /// <summary>
        /// Derives the DTO's voltage from its use value. The value is parsed as text, ignoring
        /// case. Unused gives Nil, Lighting, TwelveVoltDcRelay and Group give 12, and Irrigation,
        /// Diverter, Pump, EasyPower and Purge give 24. Any other result, including a number that
        /// parses but names no listed use, throws EasySwitchException.
        /// </summary>
        public void SetVoltage(DTOEasySwitchPort port)
        {
            PortUseType usageType = PortUseType.Unused;
            Enum.TryParse<PortUseType>(port.UseValue.ToString(), true, out usageType);
            switch (usageType)
            {
                case PortUseType.Unused:
                    port.Voltage = VoltageType.EA_Voltage_Nil.ToString();
                    break;
                case PortUseType.Lighting:
                case PortUseType.TwelveVoltDcRelay:
                    port.Voltage = VoltageType.EA_Voltage_12.ToString();
                    break;
                case PortUseType.Irrigation:
                case PortUseType.Diverter:
                case PortUseType.Pump:
                case PortUseType.EasyPower:                    
                case PortUseType.Purge:
                    port.Voltage = VoltageType.EA_Voltage_24.ToString();
                    break;
                case PortUseType.Group:
                    port.Voltage = VoltageType.EA_Voltage_12.ToString();
                    break;
                default:
                    throw new EasySwitchException("Unknown volts supplied, but be one of these values: 12, 24.");
            }
        }
        #endregion Map To Data Store DTO - web

        #region update snvt's data points

        /// <summary>
        /// Routes the live readings to the Applied block of PortA or PortB. A selector that is
        /// neither A nor B changes nothing.
        /// </summary>
        public void UpdateOutputDataPoint(DBTableEasySwitch localData, EasySwitchPortApplied easySwitchPortData)
        {
            if (easySwitchPortData.Port == PortSelectionList.A)
            {
                UpdateOutputDataPoint(localData.PortA.Applied, easySwitchPortData);
            }
            if (easySwitchPortData.Port == PortSelectionList.B)
            {
                UpdateOutputDataPoint(localData.PortB.Applied, easySwitchPortData);
            }
        }

        /// <summary>
        /// Stores current, remaining and the alarm value and state as text, the fields that
        /// GetApplied and Map_To_DTODataTableRow_EasyPort read back.
        /// </summary>
        public void UpdateOutputDataPoint(DBTableEasyPortApplied easyPortonDisk, EasySwitchPortApplied easySwitchPortData)
        {
            easyPortonDisk.Current = easySwitchPortData.Current.ToString();
            easyPortonDisk.Remaining = easySwitchPortData.Remaining.ToString();
            easyPortonDisk.Alarm_Code = easySwitchPortData.Alarm.Value.ToString();
            easyPortonDisk.Alarm_Status = easySwitchPortData.Alarm.State.ToString();
        }
        #endregion

        #region Device - Factory Reset
        /// <summary>
        /// Resets a switch to its factory state. The description is cleared, the status becomes
        /// "Not Available", group functionality and restriction become "-1", and both ports and
        /// their Applied blocks are reset. NeuronID and the deleted fields are not touched, and
        /// Group must be non-null.
        /// </summary>
        public void FactoryDefault(DBTableEasySwitch tblEasySwitch)
        {
            tblEasySwitch.Description = string.Empty;
            tblEasySwitch.StatusValue = "Not Available";
            tblEasySwitch.Group.Functionality = "-1";
            tblEasySwitch.Group.Restriction = "-1";

            FactoryPortDefault(tblEasySwitch.PortA);
            FactoryPortDefault(tblEasySwitch.PortB);
        }

        /// <summary>
        /// Resets one configured port and then its Applied block. Duration_TurnOffAt is left empty,
        /// so the next CheckInitalisationPort will replace it with today's ticks, while the NotSet
        /// types written here are not blank and stay as they are.
        /// </summary>
        public void FactoryPortDefault(DBTableEasyPort port)
        {
            port.Description = string.Empty;
            port.Zone = "0";
            port.Use = "Unused";
            port.Voltage = VoltageType.EA_Voltage_Nil.ToString();
            port.Dimming = "100";
            port.Duration = DataPointElapsedTime.Zero; 
            port.Cycle_ON = DataPointElapsedTime.Zero; 
            port.Cycle_OFF = DataPointElapsedTime.Zero; 
            port.Cycle = SwitchState.EA_Activity_Nil.ToString();
            port.Pump = string.Empty;
            port.Diverter = string.Empty;
            port.Purge = string.Empty;
            port.PumpID = string.Empty;
            port.DiverterID = string.Empty;
            port.PurgeID = string.Empty;
            port.MaxDuration_Override = "False";
            port.MaxDuration = "0";

            port.Dimming_Type = DimmingType.EA_Dim_Nil.ToString();
            port.Duration_Type = DurationType.NotSet.ToString();
            port.Duration_TurnOffAt = string.Empty;
            // Uses the same zero text that CheckInitalisationPort writes for a blank sun-event
            // duration.
            port.SunEvent_Duration = "00 00:00:00";
            port.SunEvent_DurationType = SunEventDurationType.NotSet.ToString();
            port.SunEvent_Type = SunEventType.NotSet.ToString();

            FactoryPortAppliedDefault(port.Applied);
        }

        /// <summary>
        /// Resets the settings and readings in an Applied block. The RunTimeTurnOn, RunTimeTurnOff
        /// and RunTimeDuration stamps are not written, so their previous values remain.
        /// </summary>
        public void FactoryPortAppliedDefault(DBTableEasyPortApplied applied)
        {
            applied.Description = string.Empty;
            applied.Voltage = VoltageType.EA_Voltage_Nil.ToString();
            applied.Dimming = "100";
            applied.Status = SwitchState.EA_Activity_Nil.ToString();
            applied.Duration = DataPointElapsedTime.Zero;
            applied.Cycle_ON = DataPointElapsedTime.Zero;
            applied.Cycle_OFF = DataPointElapsedTime.Zero;
            applied.Cycle = SwitchState.EA_Activity_Nil.ToString();
            applied.Current = "0";
            applied.Remaining = "0";
            applied.Alarm_Status = "0";
            applied.Alarm_Code = "0";
            applied.MaxDuration_Override = "False";
            applied.MaxDuration = "0";

            applied.Dimming_Type = DimmingType.EA_Dim_Nil.ToString();
            applied.Duration_Type = DurationType.NotSet.ToString();
            applied.Duration_TurnOffAt = string.Empty;
            applied.SunEvent_Duration = "00 00:00:00";
            applied.SunEvent_DurationType = SunEventDurationType.NotSet.ToString();
            applied.SunEvent_Type = SunEventType.NotSet.ToString();
        }
        #endregion 

        /// <summary>
        /// Records a run in the selected port's Applied block. The port must be A or B, otherwise
        /// dbApplied stays null and the writes below throw. When turning off, the duration is
        /// forced to zero and Remaining is set to zero text before the end is calculated. On, or a
        /// turn-on request, stores start, end and duration. Otherwise only the end tick is stored,
        /// and only when the previous status is "1", which is the default.
        /// </summary>
        public void UpdateRunTime(DBTableEasySwitch dbEasySwitch, EasySwitchPortApplied swApplied, PortSelectionList port, bool turnOn, string portPreviousStatus = "1")
        {
            DBTableEasyPortApplied dbApplied = null;
            switch (port)
            {
                case PortSelectionList.A:
                    dbApplied = dbEasySwitch.PortA.Applied;
                    break;
                case PortSelectionList.B:
                    dbApplied = dbEasySwitch.PortB.Applied;
                    break;
            }

            // The cast truncates fractional seconds: a RunTime of 90.7 becomes 90.
            var runTime = new RunTime((int)swApplied.RunTime);
            if (!turnOn)
            {
                runTime.ChangeDuration(0);
                dbApplied.Remaining = new DataPointElapsedTime(DataPointElapsedTime.Zero).ToString();
            }
            // Must follow the zero-duration change above, so that a turn-off is calculated as a
            // zero-length run.
            runTime.Calculate();

            if ((swApplied.Activate == SwitchState.EA_Activity_On) || (turnOn))
            {
                dbApplied.RunTimeTurnOn = runTime.StartTimeInTicks.ToString();
                dbApplied.RunTimeTurnOff = runTime.EndTimeInTicks.ToString();
                dbApplied.RunTimeDuration = new DataPointElapsedTime(TimeSpan.FromSeconds(runTime.Duration)).ToString();
            }
            else
            {
                if (portPreviousStatus == "1")
                {
                    dbApplied.RunTimeTurnOff = runTime.EndTimeInTicks.ToString();
                }
            }
        }

        /// <summary>
        /// Clamps each port's dimming text to the range 0 to 255, for example "300" becomes "255"
        /// and "-5" becomes "0". Text that does not parse makes TryParse give 0, which is inside
        /// the range, so such text is left unchanged.
        /// </summary>
        public void ValidateDimming(DBTableEasySwitch easySwitchOnDisk)
        {
            int value = 0;
            int valueB = 0;

            int.TryParse(easySwitchOnDisk.PortA.Dimming, out value);

            if (value < 0)
            {
                easySwitchOnDisk.PortA.Dimming = "0";
            }
            else if (value > 255)
            {
                easySwitchOnDisk.PortA.Dimming = "255";
            }

            int.TryParse(easySwitchOnDisk.PortB.Dimming, out valueB);

            if (valueB < 0)
            {
                easySwitchOnDisk.PortB.Dimming = "0";
            }
            else if (valueB > 255)
            {
                easySwitchOnDisk.PortB.Dimming = "255";
            }
        }

        #region run
        /// <summary>
        /// Sets RunTime in seconds, plus the actual start and end where they can be worked out,
        /// according to the duration setting. Sun events use the solar calculation, which also
        /// writes its end and event times into the request, so those fields are read only after the
        /// call. A request with an error gives 0. TurnOffAt runs from the activation time to the
        /// next occurrence of the set time of day. Duration uses the configured seconds, and any
        /// other setting gives 0.
        /// </summary>
        public void UpdateDuration(EasySwitchPortApplied easySwitch, SunRiseSetRequest request)
        {
            if (easySwitch.DurationSetting == DurationType.SunEvent)
            {
                if (request.HasError)
                {
                    easySwitch.RunTime = 0;
                    return;
                }

                var sunEventRunFor = CalculateSolarRunTime(request,
                                                            easySwitch.SunEventSetting,
                                                            easySwitch.SunEventDurationAction,
                                                            TimeSpan.FromSeconds(easySwitch.SunEventDuration));

                // Convert.ToInt64 rounds the double to the nearest whole number, with halves going
                // to the even number.
                easySwitch.RunTime = Convert.ToInt64(sunEventRunFor);
                easySwitch.DurationActualEndDateTime = request.ActualEndDateTime;
                easySwitch.SunEventActualDateTimeUsed = request.ActualSunCalDateTime;

                if (easySwitch.DurationActualEndDateTime != null)
                {
                    DateTime endTime = (DateTime)easySwitch.DurationActualEndDateTime;
                    // The start is worked back from the end: an end at 20:30 with a RunTime of
                    // 5400 gives a start at 19:00.
                    DateTime startTime = endTime.AddSeconds(-easySwitch.RunTime);
                    easySwitch.DurationActualStartDateTime = startTime;
                }
            }
            else if (easySwitch.DurationSetting == DurationType.TurnOffAt)
            {
                DateTime endTime = easySwitch.DurationSetEndTime;
                DateTime startTime = request.ActivationDayTime;
                // An end earlier than the start is first moved onto the start's date and then, if
                // still earlier, to the next day. For example, start at 20:00 on the 2nd with the
                // set end at 06:00 on the 1st moves to 06:00 on the 2nd, then 06:00 on the 3rd,
                // which gives 36000 seconds.
                if (endTime < startTime)
                {
                    endTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, endTime.Hour, endTime.Minute, endTime.Second);
                }
                if (endTime < startTime)
                {
                    endTime = endTime.AddDays(1);
                }

                double calcDuration = endTime.Subtract(startTime).TotalSeconds;
                easySwitch.DurationActualEndDateTime = endTime;
                easySwitch.RunTime = Convert.ToInt64(calcDuration);
                easySwitch.DurationActualStartDateTime = startTime;
            }
            else if (easySwitch.DurationSetting == DurationType.Duration)
            {
                // No actual end time is set for a plain duration, only the start.
                easySwitch.RunTime = easySwitch.Duration;
                easySwitch.DurationActualStartDateTime = request.ActivationDayTime;
            }
            else
            {
                easySwitch.RunTime = 0;
                easySwitch.DurationActualStartDateTime = request.ActivationDayTime;
            }
        }
        #endregion

        #region check db initialised
        /// <summary>
        /// Fills blank schedule fields on both ports with defaults. The mappers that read or write
        /// stored ports call it first. PortA and PortB must both be non-null.
        /// </summary>
        public void CheckInitalisation(DBTableEasySwitch easySwitchOnDisk)
        {
            CheckInitalisationPort(easySwitchOnDisk.PortA);
            CheckInitalisationPort(easySwitchOnDisk.PortB);
        }

        /// <summary>
        /// Only blank or whitespace values are replaced. A blank duration type becomes Duration,
        /// which differs from the NotSet written by a factory reset. A blank turn-off time becomes
        /// the ticks of DateTime.Today, the local midnight at the moment of the call.
        /// </summary>
        public void CheckInitalisationPort(DBTableEasyPort easyPortOnDisk)
        {
            if (string.IsNullOrWhiteSpace(easyPortOnDisk.Dimming_Type))
            {
                easyPortOnDisk.Dimming_Type = DimmingType.EA_Dim_Nil.ToString();
            }

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.Duration_Type))
            {
                easyPortOnDisk.Duration_Type = DurationType.Duration.ToString();
            }

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.Duration_TurnOffAt))
            {
                easyPortOnDisk.Duration_TurnOffAt = DateTime.Today.Ticks.ToString();
            }

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.SunEvent_Duration))
            {
                easyPortOnDisk.SunEvent_Duration = "00 00:00:00";
            }

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.SunEvent_DurationType))
            {
                easyPortOnDisk.SunEvent_DurationType = SunEventDurationType.NotSet.ToString();
            }

            if (string.IsNullOrWhiteSpace(easyPortOnDisk.SunEvent_Type))
            {
                easyPortOnDisk.SunEvent_Type = SunEventType.NotSet.ToString();
            }
        }
        #endregion

        #region Sun calculation

        /// <summary>
        /// Returns the seconds from the request's activation time to the chosen sun event shifted
        /// by the duration, using today's event or, when that end has already passed, tomorrow's.
        /// Tomorrow is computed on a clone, so the request's own date stays unchanged.
        /// CalculateSolarEventTimeDuration writes the chosen end and event times into the original
        /// request. A null request, or a type other than sunrise, solar noon or sunset, gives 0.
        /// </summary>
        public double CalculateSolarRunTime(SunRiseSetRequest sunEventRequest, SunEventType suntype, SunEventDurationType durationType, TimeSpan duration)
        {
            if (sunEventRequest == null)
            {
                return 0;
            }

            SunRiseSetResponse fromSunRiseSetEngineToday = new SunRiseSetResponse();
            var sunRiseSetEngine = new SunRiseSetEngine();
            sunRiseSetEngine.Calculate(sunEventRequest, fromSunRiseSetEngineToday);

            SunRiseSetResponse fromSunRiseSetEngineTomorrow = new SunRiseSetResponse();
            var sunEventRequestTomorrow = sunEventRequest.Clone();
            sunEventRequestTomorrow.SetDateToTomorrow();
            var sunRiseSetEngineTomorrow = new SunRiseSetEngine();
            sunRiseSetEngineTomorrow.Calculate(sunEventRequestTomorrow, fromSunRiseSetEngineTomorrow);

            if (suntype == SunEventType.Sunrise)
            {
                return CalculateSolarEventTimeDuration(sunEventRequest,
                                                            sunEventRequest.ActivationDayTime,
                                                            fromSunRiseSetEngineToday.SunriseApparent,
                                                            fromSunRiseSetEngineTomorrow.SunriseApparent,
                                                            durationType,
                                                            duration);
            }
            else if (suntype == SunEventType.SolarNoon)
            {
                return CalculateSolarEventTimeDuration(sunEventRequest,
                                                            sunEventRequest.ActivationDayTime,
                                                            fromSunRiseSetEngineToday.SolarNoon,
                                                            fromSunRiseSetEngineTomorrow.SolarNoon,
                                                            durationType,
                                                            duration);
            }
            else if (suntype == SunEventType.Sunset)
            {
                return CalculateSolarEventTimeDuration(sunEventRequest,
                                                            sunEventRequest.ActivationDayTime,
                                                            fromSunRiseSetEngineToday.SunsetApparent,
                                                            fromSunRiseSetEngineTomorrow.SunsetApparent,
                                                            durationType,
                                                            duration);
            }
            return 0;
        }

        /// <summary>
        /// After adds the duration to the event time and Before subtracts it, so a sunset at 18:30
        /// with Before and one hour gives 17:30. Any other duration type returns DateTime.Now,
        /// whatever the event time.
        /// </summary>
        public DateTime CalculateSolarEventEndDayTime(DateTime sunEventDateTime, SunEventDurationType durationType, TimeSpan duration)
        {
            DateTime finalDateTime = DateTime.Now;

            if (durationType == SunEventDurationType.After)
            {
                finalDateTime = sunEventDateTime.Add(duration);
            }
            else if (durationType == SunEventDurationType.Before)
            {
                finalDateTime = sunEventDateTime.Subtract(duration);
            }

            return finalDateTime;
        }

        /// <summary>
        /// Gives the seconds from rightNow to the event end, or 0 when there is no event today. For
        /// example, with a sunset at 18:30 plus two hours, 19:00 gives 5400. At 21:00 the offset
        /// would be -1800, so tomorrow's event is used instead: with a sunset at 18:31 that gives
        /// 84660. The next-day event must then have a value, because .Value throws otherwise.
        /// </summary>
        public double CalculateSolarEventTimeDuration(SunRiseSetRequest request, DateTime rightNow, DateTime? sunEventToday, DateTime? sunEventTomorrow, SunEventDurationType durationType, TimeSpan duration)
        {
            if (sunEventToday == null)
            {
                return 0;
            }

            var sunEndDateTime = CalculateSolarEventEndDayTime(sunEventToday.Value, durationType, duration);
            request.ActualEndDateTime = sunEndDateTime;
            request.ActualSunCalDateTime = sunEventToday.Value;
            TimeSpan offset = sunEndDateTime.Subtract(rightNow);

            if (offset.TotalSeconds < 0)
            {
                var sunEndDateTimeTomorrow = CalculateSolarEventEndDayTime(sunEventTomorrow.Value, durationType, duration);
                offset = sunEndDateTimeTomorrow.Subtract(rightNow);
                request.ActualEndDateTime = sunEndDateTimeTomorrow;
                request.ActualSunCalDateTime = sunEventTomorrow.Value;
            }

            return offset.TotalSeconds;
        }
        #endregion

        /// <summary>
        /// Describes the recorded settings of an Applied block according to its duration type.
        /// NotSet or any other type gives "No Data". The turn-off time is resolved with a null
        /// reference time, not the factory's.
        /// </summary>
        public string DurationOnPlainEnglishPhrase(DBTableEasyPortApplied dbApplied)
        {
            string onPhrase = "No Data";

            switch (ConversionHelpers.ParseEnum<DurationType>(dbApplied.Duration_Type))
            {
                case DurationType.Duration:
                    onPhrase = string.Format("Set Duration: {0}", dbApplied.Duration);
                    break;
                case DurationType.TurnOffAt:
                    DateTime dateTurnOffAt = DateTimeHelper.ConvertEndAtThisTime(dbApplied.Duration_TurnOffAt, null);
                    onPhrase = string.Format("Turn off at: {0}", DateTimeHelper.GetDateTimeDisplay(dateTurnOffAt));
                    break;
                case DurationType.SunEvent:
                    onPhrase = string.Format("Sun cal: {0} {1} {2}", dbApplied.SunEvent_Duration,
                                                                    dbApplied.SunEvent_DurationType,
                                                                    dbApplied.SunEvent_Type);
                    break;
            }

            return onPhrase;
        }

        /// <summary>
        /// Same wording as the Applied overload, but built from the configured port fields.
        /// </summary>
        public string DurationOnPlainEnglishPhrase(DBTableEasyPort easyPortOnDisk)
        {
            string onPhrase = "No Data";

            switch (ConversionHelpers.ParseEnum<DurationType>(easyPortOnDisk.Duration_Type))
            {
                case DurationType.Duration:
                    onPhrase = string.Format("Set Duration: {0}", easyPortOnDisk.Duration);
                    break;
                case DurationType.TurnOffAt:
                    DateTime dateTurnOffAt = DateTimeHelper.ConvertEndAtThisTime(easyPortOnDisk.Duration_TurnOffAt, null);
                    onPhrase = string.Format("Turn off at: {0}", DateTimeHelper.GetDateTimeDisplay(dateTurnOffAt));
                    break;
                case DurationType.SunEvent:
                    onPhrase = string.Format("Sun cal: {0} {1} {2}", easyPortOnDisk.SunEvent_Duration,
                                                                     easyPortOnDisk.SunEvent_DurationType,
                                                                     easyPortOnDisk.SunEvent_Type);
                    break;
            }

            return onPhrase;
        }

        /// <summary>
        /// Configures a port as a 12-volt lighting port with a fixed five-second duration, then
        /// copies it into its Applied block. The configured values are set first, so SetRuntimeData
        /// receives them.
        /// </summary>
        public void TestingSwitchSetPortDefault(DBTableEasyPort port)
        {
            PortUseType usageType = PortUseType.Lighting;
            port.Use = usageType.ToString();
            port.UseValue = Convert.ToString((int)usageType);
            port.Voltage = VoltageType.EA_Voltage_12.ToString();
            port.Dimming = "100";
            port.Dimming_Type = DimmingType.EA_Dim_Nil.ToString();

            port.Duration_Type = DurationType.Duration.ToString();
            port.Duration = "00 00:00:05";

            port.Applied.SetRuntimeData(port);
        }

        #region "Map ToDates" - NULL values and Dates

        /// <summary>
        /// A DeletedOn equal to DateTime.MinValue, the default for an unset date, is shown as null
        /// instead of as a date.
        /// </summary>
        public void TestDeletedOn(DBTableEasySwitch easySwitchOnDisk, DTODataTableRow_EasySwitch portRow)
        {
            portRow.DeletedOn = null;
            if (easySwitchOnDisk.DeletedOn > DateTime.MinValue)
            {
                portRow.DeletedOn = easySwitchOnDisk.DeletedOn;
            }
        }
        #endregion

        /// <summary>
        /// Sets a new run length for the selected port's current run and reports it in the
        /// response. A value below one second first turns the port off through UpdateRunTime and
        /// zeroes the response, but execution then continues: the end and duration are recalculated
        /// from a zero-length run, and the response fields are set again from them. The port must
        /// be A or B.
        /// </summary>
        public void AdjustRunTime(double runTimeAdjusted, DBTableEasySwitch dbEasySwitch, PortSelectionList port, SwitchDataUpdateResponse response)
        {
            _log.Debug("DBTableEasySwitchFactory.AdjustRunTime switch: {0}", dbEasySwitch.NeuronID);
            response.UpdateRunForInSeconds = true;
            var addDuration = new EasySwitchPortApplied();
            addDuration.RunTime = runTimeAdjusted;
            if (runTimeAdjusted < 1)
            {
                addDuration.RunTime = 0;
                addDuration.Activate = SwitchState.EA_Activity_Off;
                UpdateRunTime(dbEasySwitch, addDuration, port, false);
                response.NewDuration = "0 00:00:00";
                response.RunForInSeconds = 0;
            }

            DBTableEasyPortApplied dbApplied = null;
            switch (port)
            {
                case PortSelectionList.A:
                    dbApplied = dbEasySwitch.PortA.Applied;
                    break;
                case PortSelectionList.B:
                    dbApplied = dbEasySwitch.PortB.Applied;
                    break;
            }

            // The cast truncates fractional seconds, and only the turn-off stamp and duration are
            // rewritten. RunTimeTurnOn keeps its previous value.
            var runTime = new RunTime((int)addDuration.RunTime);
            runTime.Calculate();

            dbApplied.RunTimeTurnOff = runTime.EndTimeInTicks.ToString();
            dbApplied.RunTimeDuration = new DataPointElapsedTime(TimeSpan.FromSeconds(runTime.Duration)).ToString();

            // Measured from UtcNow to the new end, matching how GetApplied computes the time left.
            TimeSpan runForInSeconds = ConversionHelpers.RunTimeRemaining(DateTime.UtcNow, runTime.EndTime);
            response.NewDuration = dbApplied.RunTimeDuration;
            response.RunForInSeconds = runForInSeconds.TotalSeconds;
            return;
        }
    }
}
