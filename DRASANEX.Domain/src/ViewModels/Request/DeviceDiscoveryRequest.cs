/*
 * Discovery request with no fields beyond the inherited HubAction item.
 */
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.Domain.ViewModels.Request
{
    public class DeviceDiscoveryRequest : BaseRequest
    {
        public DeviceDiscoveryRequest()
        {
        
        }
    }
}
