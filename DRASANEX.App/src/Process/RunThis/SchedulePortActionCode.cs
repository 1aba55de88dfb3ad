/*
 * Handles a port-action scheduling request by giving the application the typed request and a new
 * PortSelectionActionResponse to fill, then attaching that response to the outgoing message.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class SchedulePortActionCode : RunThisBase {
		public SchedulePortActionCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			// A message carrying any other request type makes this cast throw
			// InvalidCastException.
			var request = (PortSelectionActionRequest)messageRequest.Request;
			var response = new PortSelectionActionResponse();
			_eaWebsiteApp.SchedulePortAction(request, response);
			messageResponse.Response = response;
		}
	}
}
