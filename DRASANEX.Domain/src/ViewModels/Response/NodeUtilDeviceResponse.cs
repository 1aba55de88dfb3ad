/*
 * Empty response type that declares no members and no base class.
 */
using DRASANEX.Domain.ViewModels.OpenLNS;

namespace DRASANEX.Domain.ViewModels.Response
{
    public class NodeUtilDeviceResponse
    {
        public NodeUtilDeviceResponse()
        {
        }
    }
}
