/*
 * Schedule save model whose key text, NeuronIdPortId, is split into NeuronID and PortID. Only
 * UpdateNeuronPortId and SetNeuronPortId can set those two, because their setters are private.
 * Call UpdateNeuronPortId after NeuronIdPortId arrives, because until then NeuronID and PortID
 * stay null. A four-part key also sets SaveAction to "update" and keeps the full key in
 * TaskScheduleId. The key is then rewritten to its two-part form, so a second call splits it as a
 * two-part key.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    using System;

    [Serializable]
    public class DTOScheduleNew
    {
        #region Key Properties

        /// <summary>
        /// The NeuronID for the selected Easy switch port
        /// </summary>
        public string NeuronID { get; private set; }

        /// <summary>
        /// The Port ID for the selected Easy switch port
        /// </summary>
        public string PortID { get; private set; }

        #endregion Key Properties

        /// <summary>
        /// The NeuronID_PortId which needs to be split into the individual key properties
        /// </summary>
        public string NeuronIdPortId { get; set; }

        /// <summary>
        /// Enum state which indicates whether we are adding, updating or deleting from the database
        /// </summary>
        public string SaveAction { get; set; }

        /// <summary>
        /// Only used in the SQLite database
        /// </summary>
        public string TaskScheduleId { get; set; }

        #region General Tab

        public DateTime StartOn { get; set; }
        public int StartCalculation { get; set; }
        public string StartSunEventDuration { get; set; }
        public int StartSunEventAction { get; set; }
        public int StartSunEvent { get; set; }
        public bool OneTime { get; set; }
        public bool Daily { get; set; }
        public Int16 RecurEveryNumberDays { get; set; }
        public bool Weekly { get; set; }
        public Int16 RecurEveryNumberWeeks { get; set; }
        public Int16 DaysToRecureOn { get; set; }
        public int EndDateSelected { get; set; }
        public int EndAfterNumberOccurences { get; set; }
        public DateTime EndOnThisDate { get; set; }
        public bool OverrideSwitchSettings { get; set; }
        #endregion General Tab

        #region Actions Tab

        public int EndCalculation { get; set; }
        public string TurnOffAt { get; set; }
        public string SunEventDuration { get; set; }
        public int SunEventAction { get; set; }
        public int SunEvent { get; set; }
        public string Duration { get; set; }
        public string Brightness { get; set; }
        public int BrightnessType { get; set; }
        public bool Cycling { get; set; }
        public string CycleOn { get; set; }
        public string CycleOff { get; set; }

        #endregion Actions Tab

        #region Methods

        /// <summary>
        /// Clears both ids first, so a blank key, or one that splits into any count other than 2 or
        /// 4 parts, leaves them empty, e.g. "N1" or "A_B_C".
        /// </summary>
        public void UpdateNeuronPortId()
        {
            NeuronID = string.Empty;
            PortID = string.Empty;

            if (!string.IsNullOrWhiteSpace(this.NeuronIdPortId))
            {
                var objNeuronPortId = this.NeuronIdPortId.Split('_');
                // Two parts: "N1_3" gives NeuronID "N1" and PortID "3".
                if (objNeuronPortId.Length == 2)
                {
                    NeuronID = objNeuronPortId[0];
                    PortID = objNeuronPortId[1];
                }
                else if (objNeuronPortId.Length == 4)
                {
                    // We have a key with the TaskScheduleId as the second part
                    NeuronID = objNeuronPortId[1];
                    PortID = objNeuronPortId[2];

                    // These are the TaskScheduleId and the SaveAction which is update by default
                    this.SaveAction = @"update";
                    // Must copy the full key before the next call, because SetNeuronPortId
                    // overwrites NeuronIdPortId with "N1_3".
                    this.TaskScheduleId = this.NeuronIdPortId;

                    // We need to patch up the data
                    SetNeuronPortId(NeuronID, PortID);
                }
            }
        }

        /// <summary>
        /// Sets both ids and rebuilds the key as "neuronId_portId", e.g. ("N1", "3") gives "N1_3".
        /// </summary>
        public void SetNeuronPortId(string neuronId, string portId)
        {
            NeuronID = neuronId;
            PortID = portId;
            this.NeuronIdPortId = string.Format("{0}_{1}", neuronId, portId);
        }

        #endregion Methods
    }
}
