/*
 * Loads the saved grid settings. The value from LoadGridSettings is stored as JsonData on a new
 * GridSettingResponse, which becomes the message's response; the request is not read.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// LoadGridSettingsCode
    /// </summary>
    public class LoadGridSettingsCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public LoadGridSettingsCode(EAWebsiteApplication eaWebsiteApp) : 
            base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new GridSettingResponse();
            // Stored as returned, without parsing or checking here.
            response.JsonData = _eaWebsiteApp.LoadGridSettings();

            messageResponse.Response = response;
        }
    }
}
