/*
 * Runs an update check: the AppUpdateCheckRequest and a new AppUpdateResponse go to
 * AppUpdateCheck, and the response it fills becomes the message's response.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// AppUpdateCheckCode
    /// </summary>
    public class AppUpdateCheckCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public AppUpdateCheckCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (AppUpdateCheckRequest)messageRequest.Request;
            // The same response type is filled by the update-information handler, so callers read
            // both results the same way.
            var response = new AppUpdateResponse();

            _eaWebsiteApp.AppUpdateCheck(request, response);

            messageResponse.Response = response;
        }
    }
}
