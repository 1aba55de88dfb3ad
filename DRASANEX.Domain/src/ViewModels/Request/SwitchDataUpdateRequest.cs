using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    [Serializable]
    public class SwitchDataUpdateRequest : BaseRequest
    {
        public SwitchDataUpdateRequest()
        {
        }

        public string Function { get; set; }

        public int RowId { get; set; }

        public string NeuronId { get; set; }

        public int PortId { get; set; }

        public int Dimming { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool DimmingChanged { get; set; }

        public string DurationAdjTime { get; set; }

        public string DurationAdjAdder { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool DurationAdjChanged { get; set; }

        public string DeviceDescription { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool DeviceDescriptionChanged { get; set; }

        public string PortDescription { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool PortDescriptionChanged { get; set; }

        public string PortZone { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool PortZoneChanged { get; set; }

        /// <summary>
        ///     Shall we remove the Switch from EAS
        /// </summary>
        public bool RemoveSwitch { get; set; }

        /// <summary>
        /// Use instantly if set TRUE
        /// </summary>
        public bool DeleteChanged { get; set; }

        public bool Delete { get; set; }

        /// <summary>
        /// Ideal to only be used by Unit Test when we need the test in SwitchMaintenanceUnitTests.DeviceUpdate_Mimic_UpdateCurrent_AndRefreshIv
        /// </summary>
        public bool GetCurrentUpdate { get; set; }

        public string DimmingType { get; set; }

        /// <summary>
        ///     Shall we update SmartServer
        /// </summary>
        public bool DimmingTypeChanged { get; set; }

    }
}
