using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class DeviceRemoveRequest: BaseRequest
    {
        public DeviceRemoveRequest()
        {
            this.Crud = CrudType.NotSet;

            this.RemovalNeuronIdList = new List<DTODeviceRemoval>();
        }

        public CrudType Crud { get; set; }


        public bool HasRemovalNeuronIdList { get { return this.RemovalNeuronIdList.Count > 0; } }
        public List<DTODeviceRemoval> RemovalNeuronIdList { get; set; }

    }
}
