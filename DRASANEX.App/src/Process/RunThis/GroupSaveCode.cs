/*
 * Saves a group. The GroupNewRequest and a fresh GroupNewResponse are passed to GroupSave, and the
 * response it fills is then set on the message. The delete and update handlers share these types.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class GroupSaveCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupSaveCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (GroupNewRequest)messageRequest.Request;
            var response = new GroupNewResponse(); 

            _eaWebsiteApp.GroupSave(request, response);

            messageResponse.Response = response;
        }
    }
}
