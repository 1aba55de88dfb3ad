/*
 * Holds one switch device with two ports, A and B, as a flat serializable record whose settings
 * are mostly raw strings. A numeric status code is derived from the status text. Run-time strings
 * are formatted for display through DateTimeHelper on every read. The group items attached to the
 * device sit in a list. The constructor sets NeuronID_OnSmartServer to true, IsDeleted to false
 * and Groups to an empty list.
 */
using System;
using System.Collections.Generic;
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableEasySwitchOld
    {

        public DBTableEasySwitchOld()
        {
            NeuronID_OnSmartServer = true;
            IsDeleted = false;
            // Starting with an empty list lets HasGroups read Count directly; if null is later
            // assigned to Groups, HasGroups throws a NullReferenceException.
            Groups = new List<DBTableGroupItem>();
        }

        public bool NeuronID_OnSmartServer { get; set; }

        public bool IsDeleted { get; set; }

        public string ES_Firmware { get; set; }

        public string NeuronID { get; set; }

        public string ES_Description { get; set; }


        public string ES_StatusValue { get; set; }
        /// <summary>
        /// Maps ES_StatusValue to a code: null, empty or whitespace gives 0, text containing
        /// "Active" in any letter case gives 2, and anything else gives 1. The test is a substring
        /// search, so "ACTIVE" gives 2, "Offline" gives 1, and "Inactive" also gives 2 because it
        /// contains the word.
        /// </summary>
        public int ES_Status
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ES_StatusValue)) return 0;
                if (ES_StatusValue.IndexOf("Active", StringComparison.OrdinalIgnoreCase) > -1) return 2;
                return 1;
            }
        }
        /// <summary>
        /// The same code as text, e.g. "0" when no status value is set.
        /// </summary>
        public string ES_Status_StringValue { get { return ES_Status.ToString(); } }




        ///   Port A

        public string PortA_Description { get; set; }
        /// <summary>
        /// Like every Port A field, the zone is kept as an unparsed string; the Port B block below
        /// mirrors this set name for name.
        /// </summary>
        public string PortA_Zone { get; set; }

        

        public string PortA_Use { get; set; }
        public string PortA_UseValue { get; set; }


        public string PortA_Voltage { get; set; }
        public string PortA_Dimming { get; set; }
        public string PortA_Status { get; set; }

        public string PortA_Duration { get; set; }
        public string PortA_Cycle_ON { get; set; }
        public string PortA_Cycle_OFF { get; set; }
        public string PortA_Cycle { get; set; }

        public string PortA_Current { get; set; }
        public string PortA_Remaining { get; set; }
        public string PortA_Alarm_Status { get; set; }
        public string PortA_Alarm_Code { get; set; }

        public string PortA_Pump { get; set; }
        public string PortA_Diverter { get; set; }
        public string PortA_Purge { get; set; }

        public string PortA_PumpID { get; set; }
        public string PortA_DiverterID { get; set; }
        public string PortA_PurgeID { get; set; }

        public string PortA_RunTimeTurnOn { get; set; }
        public string PortA_RunTimeTurnOff { get; set; }

        /// <summary>
        /// Computed on each read from the raw run-time string, so it follows any later change to
        /// PortA_RunTimeTurnOn; the Port B pair below works the same way.
        /// </summary>
        public string PortA_RunTimeTurnOn_Display
        {
            get { return DateTimeHelper.GetRuntimeDisplay(PortA_RunTimeTurnOn); }
        }
        public string PortA_RunTimeTurnOff_Display
        {
            get { return DateTimeHelper.GetRuntimeDisplay(PortA_RunTimeTurnOff); }
        }

        ///   Port B

        public string PortB_Description { get; set; }
        public string PortB_Zone { get; set; }

        public string PortB_Use { get; set; }
        public string PortB_UseValue { get; set; }

        public string PortB_Voltage { get; set; }
        public string PortB_Dimming { get; set; }
        public string PortB_Status { get; set; }

        public string PortB_Duration { get; set; }
        public string PortB_Cycle_ON { get; set; }
        public string PortB_Cycle_OFF { get; set; }
        public string PortB_Cycle { get; set; }

        public string PortB_Current { get; set; }
        public string PortB_Remaining { get; set; }
        public string PortB_Alarm_Status { get; set; }
        public string PortB_Alarm_Code { get; set; }

        public string PortB_Pump { get; set; }
        public string PortB_Diverter { get; set; }
        public string PortB_Purge { get; set; }

        public string PortB_PumpID { get; set; }
        public string PortB_DiverterID { get; set; }
        public string PortB_PurgeID { get; set; }

        public string PortB_RunTimeTurnOn { get; set; }
        public string PortB_RunTimeTurnOff { get; set; }

        public string PortB_RunTimeTurnOn_Display
        {
            get { return DateTimeHelper.GetRuntimeDisplay(PortB_RunTimeTurnOn); }
        }
        public string PortB_RunTimeTurnOff_Display
        {
            get { return DateTimeHelper.GetRuntimeDisplay(PortB_RunTimeTurnOff); }
        }






        /// <summary>
        /// Each port has a maximum duration and a separate override value, both strings; nothing in
        /// this class chooses between them.
        /// </summary>
        public string PortA_MaxDuration_Override { get; set; }
        public string PortA_MaxDuration { get; set; }
        public string PortB_MaxDuration_Override { get; set; }
        public string PortB_MaxDuration { get; set; }



        public string PortA_Dimming_Type { get; set; }
        public string PortA_Duration_Type { get; set; }
        public string PortA_Duration_TurnOffAt { get; set; }

        public string PortA_SunEvent_Duration { get; set; }
        public string PortA_SunEvent_DurationType { get; set; }
        public string PortA_SunEvent_Type { get; set; }


        public string PortB_Dimming_Type { get; set; }
        public string PortB_Duration_Type { get; set; }
        public string PortB_Duration_TurnOffAt { get; set; }

        public string PortB_SunEvent_Duration { get; set; }
        public string PortB_SunEvent_DurationType { get; set; }
        public string PortB_SunEvent_Type { get; set; }







        /// <summary>
        /// Group settings are stored here as plain strings with no parsing or validation.
        /// </summary>
        public string Group_Functionality { get; set; }

        public string Group_Restriction { get; set; }

        public List<DBTableGroupItem> Groups { get; set; }

        /// <summary>
        /// True only when Groups holds at least one item; needs Groups to be non-null.
        /// </summary>
        public bool HasGroups
        {
            get { return Groups.Count > 0; }            
        }
        
    }
}
