/*
 * Base reply for device discovery, with no fields of its own.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    [System.Serializable]
    public class DeviceDiscoveryResponse : BaseResponse
    {
        public DeviceDiscoveryResponse()
        {

        }
    }
}
