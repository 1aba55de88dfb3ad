/*
 * Holds the outcome of a device discovery step: a step status, two device lists, a reported device
 * count, a retry counter and a run time kept as text. The constructor starts both lists empty and
 * every number at zero, so the derived properties can be read right away. The list setters are
 * private, so callers fill the lists in place rather than replace them.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    #region

    using System;
    using System.Collections.Generic;

    using Enums;

    using OpenLNS;

    #endregion

    /// <summary>
    ///     The device discovered response.
    /// </summary>
    [Serializable]
    public class DeviceDiscoveredResponse : DeviceResponse
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDiscoveredResponse" /> class.
        /// </summary>
        public DeviceDiscoveredResponse(DeviceStepStatusType status)
        {
            this.ProcessStatus = status;
            this.DeviceFoundList = new List<OpenLnsDevice>();
            this.DeviceList = new List<OpenLnsDevice>();
            this.DevicesFound = 0;
            this.TryCounter = 0;
            // RunTime is text, so it starts as the string "0" rather than a number.
            this.RunTime = "0";
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///    Gets a value indicating whether has device list.
        /// </summary>
        public bool HasDeviceFoundList
        {
            get
            {
                // True once at least one device has been added to DeviceFoundList.
                return this.DeviceFoundList.Count > 0;
            }
        }

        /// <summary>
        ///    Gets the device list. Devices that is found on the network
        /// </summary>
        public List<OpenLnsDevice> DeviceFoundList { get; private set; }

        /// <summary>
        ///     Gets or sets the devices found.
        /// </summary>
        public int DevicesFound { get; set; }

        /// <summary>
        ///     Gets the devices not found.
        /// </summary>
        public int DevicesNotFound
        {
            get
            {
                // Subtracts the listed devices from the reported count: DevicesFound 10 with 7
                // entries in DeviceFoundList gives 3. Nothing clamps the result at zero.
                return this.DevicesFound - this.DeviceFoundList.Count;
            }
        }

        /// <summary>
        ///     Gets or sets the try counter.
        /// </summary>
        public int TryCounter { get; set; }

        /// <summary>
        ///     Gets or sets the run time.
        /// </summary>
        public string RunTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether had device list from the database
        /// </summary>
        public bool HadDeviceList
        {
            get
            {
                // True once at least one device has been added to DeviceList.
                return this.DeviceList.Count > 0;
            }
        }

        /// <summary>
        /// Gets the device list. device list from the database
        /// </summary>
        public List<OpenLnsDevice> DeviceList { get; private set; }

        #endregion
    }
}
