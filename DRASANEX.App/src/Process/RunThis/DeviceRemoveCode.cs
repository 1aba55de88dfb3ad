/*
 * Removes a device. The DeviceRemoveRequest is cast from the message and passed with a new
 * DeviceRemoveResponse to DeviceRemoveProcess, and the filled response is then attached to the
 * message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class DeviceRemoveCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceRemoveCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (DeviceRemoveRequest)messageRequest.Request;
            var response = new DeviceRemoveResponse();

            // The outcome comes back in the response object, which the message gets only if this
            // call does not throw.
            _eaWebsiteApp.DeviceRemoveProcess(request, response);

            messageResponse.Response = response;
        }
    }
}
