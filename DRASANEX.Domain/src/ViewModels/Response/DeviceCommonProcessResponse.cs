/*
 * Device reply whose only constructor requires the process status to start with.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;

    [Serializable]
    public class DeviceCommonProcessResponse : DeviceResponse
    {
        public DeviceCommonProcessResponse(DRASANEX.Domain.ViewModels.Enums.DeviceStepStatusType status)
        {
            this.ProcessStatus = status;
        }
    }
}
