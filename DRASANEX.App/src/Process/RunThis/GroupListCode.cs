/*
 * Lists groups. The GroupListRequest is cast from the message and passed with a new
 * GroupListResponse to GroupList, and that response, once filled, becomes the message's response.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class GroupListCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupListCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (GroupListRequest)messageRequest.Request;
            var response = new GroupListResponse(); 

            _eaWebsiteApp.GroupList(request, response);

            messageResponse.Response = response;
        }
    }
}
