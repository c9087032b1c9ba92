/*
 * Handles client sign-in, sign-up, sign-out and self-service edits of a client record through the
 * web API. The constructor fills ClientID, the names and isValid from
 * GetInformation.getAuthorInfo, and most actions check isValid first. API calls go through
 * GlobalVariable.webApiClient and block on .Result. Edits fetch the stored record, change selected
 * fields and PUT it back to At_client. Outcomes reach the next page through the TempData keys
 * saveOk and error. SignIn gets a token from ALogin, keeps it in a cookie, then looks the client
 * up in the database to fill the session values other controllers read.
 */
using DataLayer;
using Data.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using Data;

namespace MasterWebApp.Areas.Common.Controllers
{
    public class t_clientController : Controller
    {
         Nullable<int> userID = 1;
        /// <summary>
        /// Stays 0 unless getAuthorInfo sets it. Several actions treat 0 as not signed in.
        /// </summary>
        int ClientID = 0;
        string nameAr = "";
        string nameEn = "";
        bool isValid = false;
        public t_clientController()
        {
            // MVC builds a new controller for each request, so the signed-in client's details are
            // read again for every request before any action runs.
            isValid = GetInformation.getAuthorInfo(out ClientID, out nameAr, out nameEn);
        }
        void fullCombo()
        {
            string lang = DataLayer.FunServices.getLang("lang");
        }
        // GET: Client
        public ActionResult Index(int? id = 0)
        {
            fullCombo();
            IEnumerable<t_clientViewModel> t_client;
            // Format with no arguments returns the text unchanged, so this requests the whole
            // At_client collection.
            string name = string.Format("At_client");
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            // A 401 sends the user to sign in. Any other non-OK status shows an empty list instead
            // of failing.
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            { 
                TempData["error"] = "error";
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            else
            {
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    t_client = responseMessage.Content.ReadAsAsync<IEnumerable<t_clientViewModel>>().Result;
                }
                else
                {
                    t_client = Enumerable.Empty<t_clientViewModel>();
                }

                return View(t_client);
            }
        }

        /// <summary>
        /// Shows the signed-in client's own record. Unsigned users go to SignIn, and a non-OK
        /// answer other than 401 gives a blank client form.
        /// </summary>
        public ActionResult MainData()
        {
            // Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }
            fullCombo();

            // Get client
            GlobalVariable.addHeader();
            Data.t_client t_client = new Data.t_client();

            // With ClientID 42 this becomes At_client/42.
            string name = string.Format("At_client/" + ClientID.ToString());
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
                    t_client = responseMessage.Content.ReadAsAsync<Data.t_client>().Result;
                }
                else
                {
                    t_client = new Data.t_client();
                }
                return View(t_client);
            }

        }
        /// <summary>
        /// Saves the posted client. client_s 0 creates a new record with POST, and any other value
        /// updates with PUT. On success it redirects to ClientProfile, and on failure it redisplays
        /// the form with the error in TempData.
        /// </summary>
        [HttpPost]
        public ActionResult MainData(Data.t_client obj)
        {
            try
            {
                // Authorize
                if (!isValid)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                    return RedirectToAction("Index", "MainCommon", new { area = "Common" });
                }
                // A posted client_s must be 0 or the signed-in ClientID. With ClientID 7, a post
                // for client 9 is refused before any API call.
                if (obj.client_s != 0 && obj.client_s != ClientID)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                    return View(obj);
                }
                Nullable<int> cliId;
                cliId = null;
                fullCombo();
                // Call Api
                GlobalVariable.addHeader();
                HttpResponseMessage response;
                if (obj.client_s == 0)
                {
                    // statusID is forced to 1 on both create and update, whatever the form sent.
                    obj.statusID = 1;
                    response = GlobalVariable.webApiClient.PostAsJsonAsync("At_client", obj).Result;
                }
                else
                {
                    obj.statusID = 1;
                    response = GlobalVariable.webApiClient.PutAsJsonAsync("At_client", obj).Result;
                    cliId = obj.client_s;
                }

                

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.saveOk;
                    TempData["error"] = null;
                    // cliId is null after a create, so ClientProfile is reached without a clientID
                    // value. After an update it carries client_s.
                    return RedirectToAction("ClientProfile", new { clientID = cliId });
                }
                else
                {
                    TempData["saveOk"] = null;
                    // Builds the message from the status code, reason phrase, request and content
                    // objects joined as text.
                    TempData["error"] = response.StatusCode + response.ReasonPhrase + response.RequestMessage + response.Content;
                    return View(obj);
                }
            }
            catch (System.Exception ex)
            {
                TempData["saveOk"] = null;
                TempData["error"] = ex.Message;
                return View(obj);
            }
        }

        #region ChangePrimaryEmail
        /// <summary>
        /// Loads the signed-in client so the email and username can be edited. It needs both
        /// isValid and a non-zero ClientID.
        /// </summary>
        public ActionResult ChangePrimaryEmail()
        {
            // Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }
            fullCombo();
            Data.t_client t_client = new Data.t_client();
            if (ClientID == 0)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            GlobalVariable.addHeader();
            string name = string.Format("At_client/" + ClientID.ToString());
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                TempData["error"] = "error";
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            // Any status other than OK or 401 leaves the blank client created above.
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
            {
                t_client = responseMessage.Content.ReadAsAsync<Data.t_client>().Result;
            }

            return View(t_client);
        }
        /// <summary>
        /// Reads the stored record first and copies only client_email and username onto it. The PUT
        /// then sends the full object, so every other field keeps its stored value instead of
        /// taking whatever the form posted.
        /// </summary>
        [HttpPost]
        public ActionResult ChangePrimaryEmail(Data.t_client obj)
        {
            try
            {
                // Authorize
                if (!isValid)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                    return RedirectToAction("Index", "MainCommon", new { area = "Common" });
                }
                Nullable<int> cliId;
                cliId = null;

                // Call Api
                GlobalVariable.addHeader();
                Data.t_client objGet;
                string name = string.Format("At_client/" + ClientID.ToString());
                HttpResponseMessage respoGet = GlobalVariable.webApiClient.GetAsync(name).Result;
                // Any non-OK answer yields null, which is reported as a save error with the form
                // shown again.
                objGet = respoGet.StatusCode == System.Net.HttpStatusCode.OK ? respoGet.Content.ReadAsAsync<Data.t_client>().Result : null;
                if (objGet == null)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                    return View(obj);
                }
                objGet.client_email = obj.client_email;
                objGet.username = obj.username;

                HttpResponseMessage response = new HttpResponseMessage();

                GlobalVariable.addHeader();
                response = GlobalVariable.webApiClient.PutAsJsonAsync("At_client", objGet).Result;


                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.saveOk;
                    TempData["error"] = null;
                    // cliId is still null, so the redirect carries no clientID.
                    return RedirectToAction("ClientProfile", new { clientID = cliId });
                }
                else
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                    return View(obj);
                }
            }
            catch (System.Exception ex)
            {
                TempData["saveOk"] = null;
                TempData["error"] = ex.Message;
                return View(obj);
            }
        }
        #endregion

        #region ChangePassword
        /// <summary>
        /// Loads the signed-in client for the password form, with the same isValid and ClientID
        /// checks as ChangePrimaryEmail.
        /// </summary>
        public ActionResult ChangePassword()
        {
            // Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }
            fullCombo();
            Data.t_client t_client = new Data.t_client();
            if (ClientID == 0)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            GlobalVariable.addHeader();
            string name = string.Format("At_client/" + ClientID.ToString());
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                TempData["error"] = "error";
                return RedirectToAction("SignIn", "t_client", new { area = "Common" });
            }
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
            {
                t_client = responseMessage.Content.ReadAsAsync<Data.t_client>().Result;
            }

            return View(t_client);
        }
        /// <summary>
        /// Same read-modify-PUT pattern as ChangePrimaryEmail, except that only the password field
        /// is taken from the posted object.
        /// </summary>
        [HttpPost]
        public ActionResult ChangePassword(Data.t_client obj)
        {
            try
            {
                // Authorize
                if (!isValid)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                    return RedirectToAction("Index", "MainCommon", new { area = "Common" });
                }
                Nullable<int> cliId;
                cliId = null;

               
                GlobalVariable.addHeader();
                Data.t_client objGet;
                string name = string.Format("At_client/" + ClientID.ToString());
                HttpResponseMessage respoGet = GlobalVariable.webApiClient.GetAsync(name).Result;
                objGet = respoGet.StatusCode == System.Net.HttpStatusCode.OK ? respoGet.Content.ReadAsAsync<Data.t_client>().Result : null;
                if (objGet == null)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                    return View(obj);
                }
                objGet.password = obj.password;

                HttpResponseMessage response = new HttpResponseMessage();
                GlobalVariable.addHeader();
                response = GlobalVariable.webApiClient.PutAsJsonAsync("At_client", objGet).Result;


                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.saveOk;
                    TempData["error"] = null;
                    return RedirectToAction("ClientProfile", new { clientID = cliId });
                }
                else
                {
                    TempData["saveOk"] = null;
                    // On failure the error holds the HTTP status code itself rather than a
                    // resource message.
                    TempData["error"] = response.StatusCode;
                    return View(obj);
                }
            }
            catch (System.Exception ex)
            {
                TempData["saveOk"] = null;
                TempData["error"] = ex.Message;
                return View(obj);
            }
        }
        #endregion

        #region ChangeStatus
        /// <summary>
        /// Sets the status of the signed-in client through a GET to At_client. Every outcome
        /// redirects to Index, with the result in TempData.
        /// </summary>
        public ActionResult ChangeStatus(int id, int statusID)
        {
            //Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }
            // Only the signed-in client's own id is accepted. Any other id is refused before the
            // API is called.
            if (id != ClientID)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                return RedirectToAction("Index");
            }

            GlobalVariable.addHeader();
            // With id 7 and statusID 2 this requests At_client?id=7&statusID=2.
            string name = string.Format("At_client?id={0}&statusID={1}", id, statusID);
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
            {
                TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.saveOk;
                TempData["error"] = null;
                return RedirectToAction("Index");
            }
            else
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                return RedirectToAction("Index");
            }

        }
        #endregion

        #region Login
        public ActionResult SignIn(int id = 0)
        {
            return View();
        }
        /// <summary>
        /// Signs in by posting a LoginRequest to ALogin. On success it stores the returned token in
        /// a cookie and then matches the username and password against t_client in the database to
        /// fill the session. Every failure path redirects back to SignIn with the wrong-user
        /// message.
        /// </summary>
        [HttpPost]
        public ActionResult SignIn(string username, string password)
        {
            string fullName = "";
            string nameAr = "";
            string nameEn = "";
            int clientID = 0;
            try
            {
                string lang = DataLayer.FunServices.getLang("lang");
                MasterWebApp.Models.LoginRequest m = new Models.LoginRequest();
                m.UserName = username;
                m.Password = password;
                m.loginType = "1";

                GlobalVariable.addHeader();
                HttpResponseMessage response = GlobalVariable.webApiClient.PostAsJsonAsync("ALogin", m).Result;
              
                if (response.IsSuccessStatusCode)
                {
                   
                    var token = response.Content.ReadAsAsync<string>().Result;
                    var myCookie = new HttpCookie("token");
                    myCookie.Value = token;
                    // The token cookie expires one day after sign-in.
                    myCookie.Expires = DateTime.Now.AddDays(1);
                    Response.Cookies.Add(myCookie);

                    TempData["error"] = null;
                    if (m.loginType == "1")
                    {
                        using (Data.Entities db = new Data.Entities())
                        {
                            // SingleOrDefault throws if more than one row matches. That exception
                            // is caught below and reported as a wrong username or password.
                            var userLogin = db.t_client.SingleOrDefault(x => x.username == m.UserName && x.password == m.Password);
                            if (userLogin != null)
                            {

                                // These session keys are read by other controllers.
                                // VClientMembershipController needs clientID to be set.
                                Session["clientID"] = userLogin.client_s;
                                Session["clientC"] = userLogin.client_c;
                                Session["nameAr"] = userLogin.client_name;
                                Session["nameEn"] = userLogin.client_name;
                               
                                clientID = userLogin.client_s;
                                nameAr = userLogin.client_name;
                                nameEn = userLogin.client_name;
                                
                            }
                        }
                        if (lang == "ar")
                        {
                            fullName = nameAr;
                        }
                        else
                        {
                            fullName = nameEn;
                        }
                        // A clientID of 0 means no database row matched. In that case it falls
                        // through to the wrong-user message even though ALogin succeeded.
                        if (clientID != 0)
                        {
                            TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.islogin;
                            TempData["error"] = null;
                            return RedirectToAction("Index", "VClientMembership", new { area = "Common" });
                        }
                        
                    }

                    TempData["error"] = MasterWebApp.Resource.Login.msgWrongUserOrPass;
                    TempData["saveOk"] = null;
                    fullName = "";
                }
                else
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = MasterWebApp.Resource.Login.msgWrongUserOrPass;
                    fullName = "";
                }
                // Redirecting to the GET action puts the TempData message on the freshly loaded
                // sign-in page.
                return RedirectToAction("SignIn");

            }
            catch (Exception)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.Login.msgWrongUserOrPass;
                fullName = "";
                return RedirectToAction("SignIn");
            }


        }

        /// <summary>
        /// Signs out by expiring the token cookie, clearing the session and removing the forms
        /// authentication cookie.
        /// </summary>
        public ActionResult LogOut()
        {
            // Clear empties only the cookies queued on this response. The expired token cookie
            // added next is what makes the browser delete its copy.
            Response.Cookies.Clear();
            Response.Cookies.Add(new HttpCookie("token") { Expires = DateTime.Now.AddDays(-1) });
            Session.Clear();
            System.Web.Security.FormsAuthentication.SignOut();

            return RedirectToAction("Index", "MainCommon", new { area = "Common" });
        }
        #endregion

        #region SignUp
        public ActionResult SignUp()
        {
            fullCombo();

            return View();
         
        }
        /// <summary>
        /// Creates a client from the sign-up fields with statusID 1. It answers with JSON true or
        /// false and also sets TempData for the next page.
        /// </summary>
        [HttpPost]
        public ActionResult SignUp(string f_name_ar, string fam_name_ar, string phone, string username, string password)
        {
            bool ok = true;

            fullCombo();
            

            Data.t_client obj = new Data.t_client();
            // Trim removes the joining space when one part is empty, so "Sara" and "" give "Sara".
            obj.client_name = (f_name_ar + " " + fam_name_ar).Trim();
            obj.client_phone1 = phone;
            obj.username = username;
            obj.password = password;
            obj.statusID = 1;
            // Call Api
            GlobalVariable.addHeader();
            HttpResponseMessage response = GlobalVariable.webApiClient.PostAsJsonAsync("At_client", obj).Result;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                TempData["saveOk"] = MasterWebApp.Resource.CommonMessage.saveOk;
                TempData["error"] = null;
            }
            else
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.erroWhenSave;
                ok = false;
            }


            return Json(ok, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Asks the API about a username and returns its answer as JSON. A 404 counts as true, and
        /// any other status is read from the body as a bool.
        /// </summary>
        public JsonResult DuplicateClient(string username)
        {
            bool ok = true;
            GlobalVariable.addHeader();
            // UrlEncode keeps characters such as & or spaces in the username from breaking the
            // query string.
            string name = string.Format("At_client?username={0}", HttpUtility.UrlEncode(username));
            HttpResponseMessage responseMessage = GlobalVariable.webApiClient.GetAsync(name).Result;
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                ok = true;
            }
            else
            {
                ok = responseMessage.Content.ReadAsAsync<bool>().Result;
            }
            return Json(ok, JsonRequestBehavior.AllowGet);

        }
        #endregion

        #region ClientMain
        /// <summary>
        /// Only checks isValid before showing the view. The clientID argument is not read.
        /// </summary>
        public ActionResult ClientMain(string clientID)
        {
            // Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }
            fullCombo();
            return View();


        }
        #endregion

        #region ClientProfile
        /// <summary>
        /// Same as ClientMain: only checks isValid and shows the view. This is where the successful
        /// edit actions redirect.
        /// </summary>
        public ActionResult ClientProfile(string clientID)
        {
            // Authorize
            if (!isValid)
            {
                TempData["saveOk"] = null;
                TempData["error"] = MasterWebApp.Resource.CommonMessage.errorLogin;
                return RedirectToAction("SignIn", "t_client");
            }


            fullCombo();
            return View();

        }
        #endregion
    }
}
