/*
 * Builds the port selection list for groups. The GroupPortSelectionRequest and a new
 * GroupPortSelectionResponse go to GroupPortSelectionList, and the filled response is attached.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class GroupPortSelectionListCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupPortSelectionListCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            // Throws InvalidCastException if the message carries a request of another type.
            var request = (GroupPortSelectionRequest)messageRequest.Request;
            var response = new GroupPortSelectionResponse(); 

            _eaWebsiteApp.GroupPortSelectionList(request, response);

            messageResponse.Response = response;
        }
    }
}
