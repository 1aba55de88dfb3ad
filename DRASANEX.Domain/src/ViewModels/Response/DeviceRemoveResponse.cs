/*
 * Result of removing switches: a common process response that starts with status NotSet and an
 * empty switch table rather than null.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;
    using System.Collections.Generic;

    using DRASANEX.Domain.ViewModels.Web.DTO;

    using Enums;

    [Serializable]
    public class DeviceRemoveResponse : DeviceCommonProcessResponse
    {
        public DeviceRemoveResponse()
            : base(DeviceStepStatusType.NotSet)
        {
            this.AllSwitches = new List<DTODataTableRow_EasySwitch>();
        }

        public IEnumerable<DTODataTableRow_EasySwitch> AllSwitches { get; set; }
    }
}
