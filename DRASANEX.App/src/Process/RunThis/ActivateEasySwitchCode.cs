/*
 * Handles a switch request. It casts the incoming request to TurnSwitchRequest, lets
 * ActivateEasySwitch fill a new TurnSwitchResponse, then attaches that response to the message for
 * the caller to return.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// ActivateEasySwitchCode
    /// </summary>
    public class ActivateEasySwitchCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivateEasySwitchCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            // The cast throws InvalidCastException if a request of any other type is routed here.
            var request = (TurnSwitchRequest)messageRequest.Request;
            var response = new TurnSwitchResponse();

            _eaWebsiteApp.ActivateEasySwitch(request, response);

            messageResponse.Response = response;
        }
    }
}
