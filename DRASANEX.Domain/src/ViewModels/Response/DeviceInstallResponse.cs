/*
 * Device reply that adds a discovery step status, which keeps the enum default until it is set.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    using DRASANEX.Domain.ViewModels.Enums;

    [Serializable]
    public class DeviceInstallResponse : DeviceResponse
    {
        public DeviceInstallResponse()
        {
        }

        public DeviceStepOperationStatusType DiscoveryStatus { get; set; }
    }
}
