/*
 * Registers all areas before the default route, so area routes enter the route table first and are
 * matched before {controller}/{action}/{id}.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace DRASANEX.Website
{
    /// <summary>
    /// The site's application: registers the areas and the routes at start.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd resources are left to their handlers instead of MVC.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
