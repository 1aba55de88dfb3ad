/*
 * Handles a grid-settings save by passing only the request's JSON payload to the application. It
 * never sets a response on the message.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
namespace DRASANEX.App.Process.RunThis {
	public class SaveGridSettingsCode : RunThisBase {
		public SaveGridSettingsCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (GridSettingRequest)messageRequest.Request;
			_eaWebsiteApp.SaveGridSettings(request.JsonData);
		}
	}
}
