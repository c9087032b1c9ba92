/*
 * Registers the Common area with MVC: RegisterArea maps Common/{controller}/{action}/{id}, so
 * Common/MainCommon opens Index and the id segment may be left out.
 */
using System.Web.Mvc;

namespace MasterWebApp.Areas.Common
{
    public class CommonAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Common";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Common_default",
                "Common/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
