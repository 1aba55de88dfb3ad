/*
 * Base reply for device discovery, with no fields of its own.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    public class DeviceDiscoveryResponse : BaseResponse
    {
        public DeviceDiscoveryResponse()
        {

        }
    }
}
