using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels
{
    public class EasySwitchDevice
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public EasySwitchDevice()
        {
            this.Ports = new List<EasySwitchPort>();
        }

        /// <summary>
        /// Collection of all the port reading available on EasySwitch (DRASANEX Device)
        /// </summary>
        public List<EasySwitchPort> Ports { get; set; }
      

        /// <summary>
        /// Resets the changed flags of every port
        /// </summary>
        public void ResetChangedToFalse()
        {
            foreach(var port in this.Ports)
            {
                port.Applied.Alarm.ResetChangedToFalse();
            }
        }

        /// <summary>
        /// Finds a port and returns the object if it exists
        /// </summary>
        /// <param name="portToFind">Port Value</param>
        /// <returns>EasySwitchPort</returns>
        public EasySwitchPort GetPort(PortSelectionList portToFind)
        {
            foreach(var port in this.Ports)
            {
                if(port.Port == portToFind)
                {
                     return port;
                }
            }

            return null;
        }

        /// <summary>
        /// Errors on device
        /// </summary>
        public EasySwitchStatus Status { get; set; }

    }
}
