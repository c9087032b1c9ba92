/*
 * Shows the signed-in client's memberships by taking the client id from session and fetching the
 * list from the web API. Index sends a blocking GET to AVClientMembership. It returns the user to
 * sign-in when the session has no client or the API answers 401, and shows an empty list for any
 * other non-OK status.
 */
using DataLayer;
using Data.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Net.Http;
using Data;

namespace MasterWebApp.Areas.Common.Controllers
{
    public class VClientMembershipController : Controller
    {
        private Nullable<int> userID = 1;
        private void fullCombo()
        {
            string lang = DataLayer.FunServices.getLang("lang");
        }

        public ActionResult Index()
        {
            fullCombo();
            // SignIn in t_clientController puts clientID in the session, so a missing value means
            // nobody has signed in.
            if (Session["clientID"] == null)
            {
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            string cliId = Session["clientID"].ToString();

            IEnumerable<VClientMembershipViewModel> vClientMembership;
            // With clientID 12 in session, this requests AVClientMembership?clientID=12.
            string name = string.Format("AVClientMembership?clientID={0}", cliId);
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                
                TempData["error"] = "error";
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            else
            {
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    vClientMembership = responseMessage.Content.ReadAsAsync<IEnumerable<VClientMembershipViewModel>>().Result;
                }
                else
                {
                    vClientMembership = Enumerable.Empty<VClientMembershipViewModel>();
                }
                return View(vClientMembership);
            }
        }
        /// <summary>
        /// Any id other than 0 is passed on as clientID. With the default 0 it stays null, and the
        /// redirect then carries no clientID value.
        /// </summary>
        public ActionResult VClientMembershipAddEdit(int? id = 0)
        {
            Nullable<int> cliId;
            cliId = null;
            if (id != 0)
            {
                cliId = id;
            }
            return RedirectToAction("Index", new { clientID = cliId });
        }
    }
}
