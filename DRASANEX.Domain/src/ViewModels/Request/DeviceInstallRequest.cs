using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class DeviceInstallRequest : BaseRequest
    {
        public DeviceInstallRequest()
        {
            this.InstallList = new List<DTODeviceInstall>();

        }

        public bool HasInstallList
        {
            get { return this.InstallList.Count > 0;  }
        }

        public List<DTODeviceInstall> InstallList { get; set; }
    }
}
