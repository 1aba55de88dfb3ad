/*
 * Lists band times: the BandtimeRequest and an empty BandtimeResponse go to BandtimeList, and the
 * response it fills is returned on the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class BandtimeListCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public BandtimeListCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            // Throws InvalidCastException when the message carries any request type other than
            // BandtimeRequest.
            var request = (BandtimeRequest)messageRequest.Request;
            var response = new BandtimeResponse();

            _eaWebsiteApp.BandtimeList(request, response);

            messageResponse.Response = response;
        }
    }
}
