/*
 * Deletes a group. It uses the same GroupNewRequest and GroupNewResponse types as the save and
 * update handlers, so only the GroupDelete call separates these operations.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class GroupDeleteCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupDeleteCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (GroupNewRequest)messageRequest.Request;
            var response = new GroupNewResponse(); 

            // The response is attached only after GroupDelete returns normally.
            _eaWebsiteApp.GroupDelete(request, response);

            messageResponse.Response = response;
        }
    }
}
