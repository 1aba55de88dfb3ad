using System;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.OpenLNS
{
    /// <summary>
    ///  Device Structure
    /// </summary>
    [Serializable]
    public class OpenLnsDevice
    {
        public OpenLnsDevice()
        {
            this.Uninstalled = false;
            this.ActionRequired = DeviceActionRequiredType.None; 

        }

        /// <summary>
        /// Index of device in node utility
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Node Handle
        /// </summary>
        public int Handle { get; set; }

        /// <summary>
        /// Node Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Node ID - Hardware Address
        /// </summary>
        public string NeuronId { get; set; }

        /// <summary>
        /// Node ProgramId
        /// </summary>
        public string ProgrammId { get; set; }

        /// <summary>
        /// Node Error Message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Node has been uninstalled and that no change has been detected by the hardware as yet
        /// </summary>
        public bool Uninstalled { get; set; }

        /// <summary>
        /// Devices operation being undertaken
        /// </summary>
        public DeviceActionRequiredType ActionRequired { get; set; }

        /// <summary>
        /// shows what programm was found if it is the wrong one it needs reprogrammig...in this senario ConsumptionSubNode should be filled in as well
        /// </summary>
        public string ProgrammIdExisting { get; set; }

        public bool Commissioned { get; set; }

        public bool Online { get; set; }
    }
}
