/*
 * Handles a pump diverter request. No request data is read: PumpDiverter fills a new
 * PumpDiverterResponse, which is then placed on the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class PumpDiverterCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public PumpDiverterCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new PumpDiverterResponse();

            // The message has no response from here if this call throws.
            _eaWebsiteApp.PumpDiverter(response);

            messageResponse.Response = response;
        }
    }
}
