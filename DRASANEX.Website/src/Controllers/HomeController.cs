/*
 * Serves the home, About, Contact and Mimic pages. Only Index guards its work: each failure kind
 * becomes a redirect to the Maintenance controller, and the message travels as a route value.
 */
using System;
using System.Web.Mvc;
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter.Resources;

namespace DRASANEX.Website.Controllers
{
    public class HomeController : BaseViewController
    {

        [HttpGet]
        public ActionResult Index()
        {
            try
            {
                return View();
            }
            catch (EABrokenRuleException e)
            {
                // Broken rules are joined into one string by StringOfRules and sent as the
                // messages value.
                return RedirectToAction("Configuration", "Maintenance", new { messages = e.RulesBroken.StringOfRules() });
            }
            catch (SmartServerException es)
            {
                // Only an exact match on the resource message counts as a missing IP address. Any
                // other smart-server failure goes to the Errors page.
                if (es.Message.Equals(ExceptionMessage.SmartServerIpAddressMissing))
                {
                    _log.Info("Redirecting user to inital setup page");
                    return RedirectToAction("Preferences", "Maintenance");
                }

                return RedirectToAction("Errors", "Maintenance", new { errorMessage = es.Message });
            }
            catch (Exception e)
            {
                // This general catch must stay last, because C# rejects a general catch placed
                // before more specific ones.
                _log.Error(e.Message);
                return RedirectToAction("Errors", "Maintenance", new { errorMessage = e.Message });
            }
        }

        [HttpGet]
        public ActionResult About()
        {
            return View();
        }


        [HttpGet]
        public ActionResult Contact()
        {
            return View();
        }


        [HttpGet]
        public ActionResult Mimic()
        {
            return View();
        }



    }
}
