/*
 * Handles a band time action. The BandtimeActionRequest is cast from the message, BandtimeAction
 * fills a new BandtimeActionResponse, and that response is then attached to the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class BandtimeActionCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public BandtimeActionCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (BandtimeActionRequest)messageRequest.Request;
            var response = new BandtimeActionResponse();

            // The request and response are passed as a pair, so the result comes back through the
            // response object and not through a return value.
            _eaWebsiteApp.BandtimeAction(request, response);

            messageResponse.Response = response;
        }
    }
}
