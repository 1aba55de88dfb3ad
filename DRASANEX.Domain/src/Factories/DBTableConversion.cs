/*
 * Upgrades an EasySwitch record from the old flat layout, where every port value is a prefixed
 * column such as PortA_Zone, to the nested layout with a group object and two port objects. Each
 * port holds its configured settings plus an Applied block with the live state. The conversion
 * builds a new record and leaves the old one unchanged. It writes a debug log line at the start
 * and at the end.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain.Factories
{
	public class DBTableConversion
	{
		LogService _log;
		public DBTableConversion()
		{
            // The logger is tagged with the runtime type, so log lines name the conversion class.
            _log = new LogService(GetType());
			_log.Debug($"Conversion Factory started");
		}

		/// <summary>
		/// The old record must be non-null. Group, PortA, PortB and their Applied objects are
		/// written to directly, so this relies on the new record creating them itself. Field names
		/// and values pass through one to one, with no unit or format change.
		/// </summary>
		public DBTableEasySwitch V1toV2(DBTableEasySwitchOld old)
		{
			_log.Debug("V1toV2 - Starting.");
			var es = new DBTableEasySwitch
			{
				IsDeleted = old.IsDeleted,
				Firmware = old.ES_Firmware,
                NeuronID = old.NeuronID,
				Description = old.ES_Description,
                StatusValue = old.ES_StatusValue
            };
			// The group settings move from prefixed columns into the nested Group object.
			es.Group.Functionality = old.Group_Functionality;
			es.Group.Restriction = old.Group_Restriction;
			es.Group.Groups = old.Groups;

			// Port A's configured settings, including the pump, diverter and purge links, the
			// duration limits, the dimming and duration modes and the sun-event timing, are copied
			// field by field.
			es.PortA.Description = old.PortA_Description;
			es.PortA.Zone = old.PortA_Zone;
			es.PortA.Use = old.PortA_Use;
			es.PortA.UseValue = old.PortA_UseValue;
			es.PortA.Voltage = old.PortA_Voltage;
			es.PortA.Dimming = old.PortA_Dimming;
			es.PortA.Duration = old.PortA_Duration;
			es.PortA.Cycle_ON = old.PortA_Cycle_ON;
			es.PortA.Cycle_OFF = old.PortA_Cycle_OFF;
			es.PortA.Cycle = old.PortA_Cycle;
			es.PortA.Pump = old.PortA_Pump;
			es.PortA.Diverter = old.PortA_Diverter;
			es.PortA.Purge = old.PortA_Purge;
			es.PortA.PumpID = old.PortA_PumpID;
			es.PortA.DiverterID = old.PortA_DiverterID;
			es.PortA.PurgeID = old.PortA_PurgeID;
			es.PortA.MaxDuration_Override = old.PortA_MaxDuration_Override;
			es.PortA.MaxDuration = old.PortA_MaxDuration;
			es.PortA.Dimming_Type = old.PortA_Dimming_Type;
			es.PortA.Duration_Type = old.PortA_Duration_Type;
			es.PortA.Duration_TurnOffAt = old.PortA_Duration_TurnOffAt;
			es.PortA.SunEvent_Duration = old.PortA_SunEvent_Duration;
			es.PortA.SunEvent_DurationType = old.PortA_SunEvent_DurationType;
			es.PortA.SunEvent_Type = old.PortA_SunEvent_Type;
			// The Applied block identifies its port by the record's NeuronID plus a numeric index,
			// 0 for port A and 1 for port B. It is seeded with the configured description,
			// dimming, duration and cycle, so it starts equal to the settings. The live values
			// come from the old record: status, run times, current, remaining time and alarm
			// state.
			es.PortA.Applied.NeuronId = old.NeuronID;
			es.PortA.Applied.PortId = 0;
			es.PortA.Applied.Description = old.PortA_Description;
			es.PortA.Applied.Dimming = old.PortA_Dimming;
			es.PortA.Applied.Status = old.PortA_Status;
			es.PortA.Applied.Duration = old.PortA_Duration;
			es.PortA.Applied.Cycle_ON = old.PortA_Cycle_ON;
			es.PortA.Applied.Cycle_OFF = old.PortA_Cycle_OFF;
			es.PortA.Applied.Cycle = old.PortA_Cycle;
			es.PortA.Applied.RunTimeTurnOn = old.PortA_RunTimeTurnOn;
			es.PortA.Applied.RunTimeTurnOff = old.PortA_RunTimeTurnOff;
			es.PortA.Applied.Current = old.PortA_Current;
			es.PortA.Applied.Remaining = old.PortA_Remaining;
			es.PortA.Applied.Alarm_Status = old.PortA_Alarm_Status;
			es.PortA.Applied.Alarm_Code = old.PortA_Alarm_Code;
			es.PortA.Applied.Status = old.PortA_Status;

			// Port B follows the same field list as port A, read from the PortB_ columns.
			es.PortB.Description = old.PortB_Description;
			es.PortB.Zone = old.PortB_Zone;
			es.PortB.Use = old.PortB_Use;
			es.PortB.UseValue = old.PortB_UseValue;
			es.PortB.Voltage = old.PortB_Voltage;
			es.PortB.Dimming = old.PortB_Dimming;
			es.PortB.Duration = old.PortB_Duration;
			es.PortB.Cycle_ON = old.PortB_Cycle_ON;
			es.PortB.Cycle_OFF = old.PortB_Cycle_OFF;
			es.PortB.Cycle = old.PortB_Cycle;
			es.PortB.Pump = old.PortB_Pump;
			es.PortB.Diverter = old.PortB_Diverter;
			es.PortB.Purge = old.PortB_Purge;
			es.PortB.PumpID = old.PortB_PumpID;
			es.PortB.DiverterID = old.PortB_DiverterID;
			es.PortB.PurgeID = old.PortB_PurgeID;
			es.PortB.MaxDuration_Override = old.PortB_MaxDuration_Override;
			es.PortB.MaxDuration = old.PortB_MaxDuration;
			es.PortB.Dimming_Type = old.PortB_Dimming_Type;
			es.PortB.Duration_Type = old.PortB_Duration_Type;
			es.PortB.Duration_TurnOffAt = old.PortB_Duration_TurnOffAt;
			es.PortB.SunEvent_Duration = old.PortB_SunEvent_Duration;
			es.PortB.SunEvent_DurationType = old.PortB_SunEvent_DurationType;
			es.PortB.SunEvent_Type = old.PortB_SunEvent_Type;
			es.PortB.Applied.NeuronId = old.NeuronID;
			// Index 1 marks port B, matching the 0 used for port A.
			es.PortB.Applied.PortId = 1;
			es.PortB.Applied.Description = old.PortB_Description;
			es.PortB.Applied.Dimming = old.PortB_Dimming;
			es.PortB.Applied.Status = old.PortB_Status;
			es.PortB.Applied.Duration = old.PortB_Duration;
			es.PortB.Applied.Cycle_ON = old.PortB_Cycle_ON;
			es.PortB.Applied.Cycle_OFF = old.PortB_Cycle_OFF;
			es.PortB.Applied.Cycle = old.PortB_Cycle;
			es.PortB.Applied.RunTimeTurnOn = old.PortB_RunTimeTurnOn;
			es.PortB.Applied.RunTimeTurnOff = old.PortB_RunTimeTurnOff;
			es.PortB.Applied.Current = old.PortB_Current;
			es.PortB.Applied.Remaining = old.PortB_Remaining;
			es.PortB.Applied.Alarm_Status = old.PortB_Alarm_Status;
			es.PortB.Applied.Alarm_Code = old.PortB_Alarm_Code;
            es.PortB.Applied.Status = old.PortB_Status;
            _log.Debug("V1toV2 - Finished.");

            return es;
		}
	}
}
