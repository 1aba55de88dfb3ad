using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	/// <summary>
	/// Updates switch data by casting the message to SwitchDataRequest and passing it with a new
	/// SwitchDataResponse to the application, which fills that response before it is attached to
	/// the message.
	/// </summary>
	public class UpdateSwitchDataCode : RunThisBase {
		public UpdateSwitchDataCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (SwitchDataRequest)messageRequest.Request;
			var response = new SwitchDataResponse();
			_eaWebsiteApp.UpdateSwitchData(request, response);
			messageResponse.Response = response;
		}
	}
}
