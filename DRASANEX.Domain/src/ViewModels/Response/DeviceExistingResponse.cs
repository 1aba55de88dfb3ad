/*
 * Reply that lists existing devices; the list is created in the constructor, so HasDeviceList
 * reads false until devices are added.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using OpenLNS;
    using System;

    /// <summary>
    /// This is used with the AjaxController, JSON result
    /// </summary>
    [Serializable]
    public class DeviceExistingResponse : BaseResponse {
        public DeviceExistingResponse() {
            DeviceList = new System.Collections.Generic.List<OpenLnsDevice>();
        }

        public System.Collections.Generic.List<OpenLnsDevice> DeviceList { get; set; }

        public bool HasDeviceList {
            get {
                return DeviceList.Count > 0;
            }
        }
    }
}
