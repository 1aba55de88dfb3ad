/*
 * Installs a device. The DeviceInstallRequest and a fresh DeviceInstallResponse are passed to
 * DeviceInstallProcess, and the filled response is set on the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class DeviceInstallCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceInstallCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (DeviceInstallRequest)messageRequest.Request;
            var response = new DeviceInstallResponse();

            // The response is filled in place; it is attached only if this call returns normally.
            _eaWebsiteApp.DeviceInstallProcess(request, response);

            messageResponse.Response = response;
        }
    }
}
