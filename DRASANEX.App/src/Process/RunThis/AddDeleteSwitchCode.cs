/*
 * Handles a switch maintenance request. The SwitchMaintenanceRequest is passed with a fresh
 * SwitchMaintenanceResponse to AddDeleteSwitch, and the filled response is attached to the
 * message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// AddDeleteSwitchCode
    /// </summary>
    public class AddDeleteSwitchCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public AddDeleteSwitchCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            // A request of any other type makes this cast throw before AddDeleteSwitch is reached.
            var request = (SwitchMaintenanceRequest)messageRequest.Request;
            var response = new SwitchMaintenanceResponse();

            _eaWebsiteApp.AddDeleteSwitch(request, response);

            messageResponse.Response = response;
        }
    }
}
