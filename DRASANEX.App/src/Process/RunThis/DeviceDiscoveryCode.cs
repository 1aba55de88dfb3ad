/*
 * Runs device discovery. The DeviceDiscoveryRequest is cast from the message,
 * DeviceDiscoveryProcess fills a new DeviceDiscoveryResponse, and that response is then attached
 * to the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class DeviceDiscoveryCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceDiscoveryCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (DeviceDiscoveryRequest) messageRequest.Request;
            var response = new DeviceDiscoveryResponse();

            // If this call throws, the message gets no response from this handler.
            _eaWebsiteApp.DeviceDiscoveryProcess(request, response);

            messageResponse.Response = response;
        }
    }
}
