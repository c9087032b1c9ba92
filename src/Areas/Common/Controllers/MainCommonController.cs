using System.Web.Mvc;

namespace MasterWebApp.Areas.Common.Controllers
{
    public class MainCommonController : Controller
    {
        // The start page: sign-in, sign-up and booking.
        public ActionResult Index()
        {
            return View();
        }
    }
}
