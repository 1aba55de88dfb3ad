/*
 * Updates a group. The request is cast to GroupNewRequest, the same type used for save and delete,
 * and GroupUpdate fills the GroupNewResponse that is then attached to the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class GroupUpdateCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupUpdateCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (GroupNewRequest)messageRequest.Request;
            var response = new GroupNewResponse(); 

            // Only this method call separates update from save and delete.
            _eaWebsiteApp.GroupUpdate(request, response);

            messageResponse.Response = response;
        }
    }
}
