using System;
using System.Net;
using System.Web.Mvc;

namespace DRASANEX.Website.Controllers
{
    /// <summary>
    /// Base of the controllers that answer the site's scripts with JSON.
    /// </summary>
    public abstract class BaseJsonController : BaseViewController
    {
        /// <summary>
        /// Logs the error and answers with status 500 and the error's message as JSON.
        /// </summary>
        /// <param name="exception">the error to report</param>
        /// <returns>{ Message } of the error</returns>
        protected JsonResult ThrowJsonError(Exception exception)
        {
            _log.Error(exception.ToString());

            Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            Response.TrySkipIisCustomErrors = true;

            return Json(new { exception.Message }, JsonRequestBehavior.AllowGet);
        }
    }
}
