/*
 * Device removal reply that adds nothing to DeviceResponse.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;

    [Serializable]
    public class DeviceRemovalResponse : DeviceResponse
    {
        public DeviceRemovalResponse()
        {
        }
    }
}
