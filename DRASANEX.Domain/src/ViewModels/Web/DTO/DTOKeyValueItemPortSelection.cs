/*
 * Port selection entry that adds the port's current settings as text to a key/value pair, e.g.
 * duration, dimming, cycling and the Port Details tab fields. It has no logic of its own.
 */
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    /// <summary>
    /// This is used in the group dialog, downloaded and cached
    /// </summary>
    [System.Serializable]
    public class DTOKeyValueItemPortSelection : DTOKeyValueItem
    {
        /// <summary>
        /// Passes key and value to the base constructor; every added property starts as null, or
        /// false for CyclingIsOn.
        /// </summary>
        public DTOKeyValueItemPortSelection(string key, string value)
            : base(key, value)
        { }

        public string PortDuration { get; set; }

        public string PortDimming { get; set; }

        /// <summary>
        /// Flag for whether cycling is on; CyclingOn and CyclingOff hold the on and off times as
        /// text.
        /// </summary>
        public bool CyclingIsOn { get; set; }

        public string CyclingOn { get; set; }

        public string CyclingOff { get; set; }

        public string LastOnRunFor { get; set; }

        #region Port Details Tab

        public string DurationType { get; set; }

        public string TurnOffAt { get; set; }

        public string SunEventDuration { get; set; }

        public string SunEventDurationType { get; set; }

        public string SunEventType { get; set; }

        public string PortDimmingType { get; set; }

        #endregion Port Details Tab
    }
}
