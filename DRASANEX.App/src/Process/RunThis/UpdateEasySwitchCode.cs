using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	/// <summary>
	/// Updates a switch by casting the message to SwitchDataUpdateRequest and letting the
	/// application fill a new SwitchDataUpdateResponse, which is then attached to the outgoing
	/// message.
	/// </summary>
	public class UpdateEasySwitchCode : RunThisBase {
		public UpdateEasySwitchCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (SwitchDataUpdateRequest)messageRequest.Request;
			var response = new SwitchDataUpdateResponse();
			_eaWebsiteApp.UpdateEasySwitch(request, response);
			messageResponse.Response = response;
		}
	}
}
