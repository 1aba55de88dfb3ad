/*
 * Gets update information without reading the request. A new AppUpdateResponse is filled by
 * AppUpdateInformation and attached, so any request type, or none, is accepted.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// AppUpdateInformationCode
    /// </summary>
    public class AppUpdateInformationCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public AppUpdateInformationCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new AppUpdateResponse();

            // The message gets this response only if AppUpdateInformation returns without
            // throwing.
            _eaWebsiteApp.AppUpdateInformation(response);

            messageResponse.Response = response;
        }
    }
}
