/*
 * Supplies a selection list. The listing from NeuronSelectionList is placed in a new
 * SelectionListResponse, and that response is attached to the message; the request is not read.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// NeuronSelectionList
    /// </summary>
    public class NeuronSelectionListCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public NeuronSelectionListCode(EAWebsiteApplication eaWebsiteApp) : 
            base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new SelectionListResponse();
            // The listing is assigned as returned by the call.
            response.SelectionListing = _eaWebsiteApp.NeuronSelectionList();

            messageResponse.Response = response;
        }
    }
}
