/*
 * Renders the BannedTimes view with no model.
 */
using System.Web.Mvc;

namespace DRASANEX.Website.Controllers
{
    public class RestrictionController : BaseViewController
    {
        public ActionResult BannedTimes()
        {
            return View();
        }
    }
}
