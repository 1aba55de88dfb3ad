/*
 * Reads data from a local storage file. The LocalStorageRequest and an empty LocalStorageResponse
 * go to GetLocalStorageFileData, and the filled response is then returned on the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.App.Process.RunThis
{
    public class GetLocalStorageFileDataCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GetLocalStorageFileDataCode(EAWebsiteApplication eaWebsiteApp)
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            // A request of any other type makes this cast throw before any file data is read.
            var request = (LocalStorageRequest)messageRequest.Request;
            var response = new LocalStorageResponse();

            _eaWebsiteApp.GetLocalStorageFileData(request, response);
            messageResponse.Response = response;
        }
    }
}
