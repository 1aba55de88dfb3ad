/*
 * Each schedule action only returns its view, with no model and no verb restriction.
 */
using System.Web.Mvc;

namespace DRASANEX.Website.Controllers
{
    public class ScheduleController : BaseViewController
    {
        public ActionResult Setup()
        {
            return View();
        }

        /// <summary>
        /// RemoveAll and RemoveOld change no data here; they only return their views.
        /// </summary>
        public ActionResult RemoveAll()
        {
            return View();
        }

        public ActionResult RemoveOld()
        {
            return View();
        }

        public ActionResult CheckNextOns()
        {
            return View();
        }
    }
}
