using DRASANEX.App.Website;
using DRASANEX.Domain.Message;

namespace DRASANEX.App.Process.RunThis
{
	/// <summary>
	/// Triggers the application's UpdateXif step. Neither the request nor the response is touched,
	/// so callers get no result object.
	/// </summary>
	public class UpdateFirmwareCode : RunThisBase
	{
		public UpdateFirmwareCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }

		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			_eaWebsiteApp.UpdateXif();
		}
	}
}
