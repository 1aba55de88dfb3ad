/*
 * Describes one port's place in a group: the device and port ids, its position in a sequence,
 * series start settings, and duration and sun-event settings kept as strings. NeuronPortId joins
 * the two ids into one key, which GetId passes to a new SwitchIdentification.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableGroupItem
    {
        public DBTableGroupItem()
        {
            IsGroupItem = false;
        }


        /// <summary>
        /// Stays null until first read or set, which lets the getter below supply its default.
        /// </summary>
        private bool? useDefaultDuration;


        public bool ClientSideUniqueID { get; set; }
        public string UniqueID { get; set; }

        public int Sequence { get; set; }

        

        public string NeuronID { get; set; }
        public string PortId { get; set; }
        public string ESDescription { get; set; }
        public string PortDescription { get; set; }

        public string PortName { get; set; }
        public string PortUse { get; set; }
        public int PortUseValue { get; set; }

        public int SeriesStartSeconds { get; set; }
        public int SeriesStartType { get; set; }
        public string SeriesStartTypeDiscription { get; set; }

        /// <summary>
        /// Example: NeuronID "N1" and PortId "1" give "N1_1". If either is null, empty or
        /// whitespace, the fixed key "NeuronIDMissing_0" is returned, so all incomplete items share
        /// one key.
        /// </summary>
        public string NeuronPortId
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(NeuronID) && !string.IsNullOrWhiteSpace(PortId))
                    return string.Format("{0}_{1}", NeuronID, PortId);
                else
                    return string.Format("NeuronIDMissing_0");
            }
        }

        public SwitchIdentification GetId()
        {
            SwitchIdentification identification = new SwitchIdentification();
            identification.SetNeuronPortId(NeuronPortId);
            return identification;
        }

        public bool IsGroupItem { get; set; }
        

        /// <summary>
        /// Reads as true until set: the first get stores true in the backing field, and an explicit
        /// false is kept from then on.
        /// </summary>
        public bool UseDefaultDuration
        {
            get
            {
                if (!useDefaultDuration.HasValue)
                    useDefaultDuration = true;
                return Convert.ToBoolean(useDefaultDuration);
            }
            set
            {
                useDefaultDuration = value;
            }
        }

        public string DefaultDuration { get; set; }

        public string CurrentDurationCal { get; set; }



        public string Duration_Type { get; set; }
        public string Duration { get; set; }
        public string Duration_TurnOffAt { get; set; }


        public string SunEvent_Type { get; set; }
        public string SunEvent_DurationType { get; set; }
        public string SunEvent_Duration { get; set; }

        public string PortZone { get; set; }
    }
}
