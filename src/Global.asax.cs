/*
 * Sets up routing at startup: area routes, then Web API under api/, then a default route that
 * sends other paths to the Common area's controllers; at shutdown it calls NinjectWebCommon.Stop.
 */
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using MasterWebApp.App_Start;

namespace MasterWebApp
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Area routes come first so Common/ URLs reach the area's own route.
            AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute(
                "DefaultApi",
                "api/{controller}/{id}",
                new { id = RouteParameter.Optional }));
            // "/" is the Common area's start page.
            RouteTable.Routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "MainCommon", action = "Index", id = UrlParameter.Optional },
                new[] { "MasterWebApp.Areas.Common.Controllers" }).DataTokens["area"] = "Common";
        }

        protected void Application_End()
        {
            NinjectWebCommon.Stop();
        }
    }
}
