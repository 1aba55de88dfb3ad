/*
 * Either reports whether demo mode is on or switches it. CheckDemoMode set means report only;
 * otherwise ChangeToDemoMode is called, and the state read afterwards is returned.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// Process for - Start DemoMode
    /// </summary>
    public class CheckDemoModeCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckDemoModeCode(EAWebsiteApplication eaWebsiteApp) : 
            base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (CheckDemoModeRequest)messageRequest.Request;
            var response = new CheckDemoModeResponse();
            // Attached first, so both the early return and the switch path deliver it.
            messageResponse.Response = response;

            if (request.CheckDemoMode)
            {
                response.InDemoMode = _eaWebsiteApp.InDemoMode;
                return;
            }

            _eaWebsiteApp.ChangeToDemoMode(request.ChangeToDemoMode);
            response.InDemoMode = _eaWebsiteApp.InDemoMode;
        }
    }
}
