/*
 * Maintenance pages mostly render plain views. LocalStorage and Setup fetch data through
 * WebAppService and pass one property of the response as the model.
 */
using System.Web.Mvc;
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.Website.Controllers
{
    public class MaintenanceController : BaseViewController
    {
        /// <summary>
        /// There is no verb attribute, so this accepts any request. errorMessage arrives as a route
        /// or query value, as HomeController's redirects send it, and reaches the view through
        /// ViewBag.
        /// </summary>
        public ActionResult Errors(string errorMessage)
        {
            ViewBag.ErrorMessage = errorMessage;
            return View();
        }

        [HttpGet]
        public ActionResult LocalStorage()
        {
            var request = new LocalStorageRequest();
            request.ReturnAllFiles = true;
            // Only the LocalStorageFiles list of the response reaches the view.
            var result = WebAppService.GetLocalStorageFileData(request);
            return View(result.LocalStorageFiles);
        }

        [HttpGet]
        public ActionResult Tools()
        {
            return View();
        }

        [HttpGet]
        public ActionResult Setup()
        {
            var result = WebAppService.SettingsGet();
            return View(result.SystemSettings);
        }

        [HttpGet]
        public ActionResult SystemUpdates()
        {
            return View();
        }

        
    }
}
