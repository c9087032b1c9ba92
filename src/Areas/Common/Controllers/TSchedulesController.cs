/*
 * Handles scheduling appointments through a remote Web API: it lists schedules, shows a schedule
 * card, counts QR card uses, saves new or edited schedules, and answers validation queries. Every
 * action calls GlobalVariable.webApiClient and blocks on .Result. Most calls to it are preceded by
 * GlobalVariable.addHeader(). Views that offer date and time choices depend on fullCombo filling
 * ViewBag first. Saving checks two rules in order, one booking per client per day and then the
 * capacity of the time slot, and only then posts or puts the record. Outcomes reach the next page
 * through the TempData keys "saveOk" and "error".
 */
using Data;
using Data.ViewModel;
using DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web;
using System.Web.Mvc;


namespace MasterWebApp.Areas.Common.Controllers
{
    public class TSchedulesController : Controller
    {

        private int? userID = 1;


        /// <summary>
        /// Fills ViewBag.TScheduleDatesV and ViewBag.TScheduleTimesV. Each starts as an empty
        /// SelectList so a view can still bind when fullCombo returns null. When data arrives, the
        /// display text switches between the Arabic and English fields by the "lang" setting, while
        /// the values stay scheduleDate and scheduleTimeID.
        /// </summary>
        private void fullCombo()
        {
            string currentLang = FunServices.getLang("lang");

            ViewBag.TScheduleDatesV = new SelectList(new List<TScheduleDatesViewModel>());
            var itemsDDL = GlobalVariable.fullCombo("ATScheduleDates");
            if (itemsDDL != null)
            {
                if (currentLang == "ar")
                    ViewBag.TScheduleDatesV = new SelectList(itemsDDL, "scheduleDate", "scheduleDayAr");
                else
                    ViewBag.TScheduleDatesV = new SelectList(itemsDDL, "scheduleDate", "scheduleDayEn");
            }
            

            ViewBag.TScheduleTimesV = new SelectList(new List<TScheduleTimesViewModel>());
            itemsDDL = GlobalVariable.fullCombo("ATScheduleTimes");
            if (itemsDDL != null)
            {
                if (currentLang == "ar")
                    ViewBag.TScheduleTimesV = new SelectList(itemsDDL, "scheduleTimeID", "scheduleTimeAr");
                else
                    ViewBag.TScheduleTimesV = new SelectList(itemsDDL, "scheduleTimeID", "scheduleTimeEn");
            }
        }


        public ActionResult Index()
        {
            return View();
        }


        /// <summary>
        /// Loads the card rows for one schedule. Unauthorized redirects to the MainCommon area page
        /// with an error flag, OK deserializes the list, and any other status renders the view with
        /// an empty sequence.
        /// </summary>
        public ActionResult Card(string scheduleID)
        {
            fullCombo();

            GlobalVariable.addHeader();
            IEnumerable<TSchedulesViewModel> cardItem;
            // scheduleID comes straight from the request as a string, so it is URL-encoded before
            // going into the query.
            var url = string.Format("ATSchedules?scheduleID={0}", HttpUtility.UrlEncode(scheduleID));
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {

                TempData["error"] = "error";
                return RedirectToAction("Index", "MainCommon", new { area = "Common" });
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                cardItem = response.Content.ReadAsAsync<IEnumerable<TSchedulesViewModel>>().Result;

            }
            else
            {
                cardItem = Enumerable.Empty<TSchedulesViewModel>();
            }

            return View(cardItem);
        }

        /// <summary>
        /// Shows a QR card and bumps its use counter. It first reads the schedule by id, and any
        /// non-OK status sends the user back to Index. The new count is the stored count plus one.
        /// For example, a stored used of 2 makes usedCount 3, which is written back and exposed as
        /// ViewBag.usedCount.
        /// </summary>
        public ActionResult CardQR(string scheduleID)
        {
            fullCombo();

            string result = "";
            int usedCount = 0;
            string used = "";

            GlobalVariable.addHeader();
            var url1 = string.Format("ATSchedules?id={0}", HttpUtility.UrlEncode(scheduleID));
            var response1 = GlobalVariable.webApiClient.GetAsync(url1).Result;
            if (response1.StatusCode != HttpStatusCode.OK)
            {
                TempData["error"] = "error";
                return RedirectToAction("Index", "TSchedules", new { area = "Common" });
            }
            TSchedules schedulesVM = response1.Content.ReadAsAsync<TSchedules>().Result;
            // used is nullable here, and .Value throws if the stored record has no value.
            usedCount = schedulesVM.used.Value + 1;

            used = "1";
            IEnumerable<TSchedulesViewModel> cardItem;
            GlobalVariable.addHeader();
            // This listing query carries a used=1 flag alongside the scheduleID, unlike the plain
            // query in Card.
            var url = string.Format("ATSchedules?scheduleID={0}&used={1}", HttpUtility.UrlEncode(scheduleID), used);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            // The counter is written before the listing response's status is examined, so the
            // write happens whichever branch follows.
            result =IncreaseQRUsed(FunServices.convertToInt(scheduleID).Value, usedCount);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {

                TempData["error"] = "error";
                return RedirectToAction("Index", "TSchedules", new { area = "Common" });
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                cardItem = response.Content.ReadAsAsync<IEnumerable<TSchedulesViewModel>>().Result;

            }
            else
            {
                cardItem = Enumerable.Empty<TSchedulesViewModel>();
            }
            ViewBag.usedCount = usedCount;
            return View(cardItem);
        }

        /// <summary>
        /// An id of 0, which is also the default, gives a blank record with statusID 1. Any other
        /// id loads the record from ATSchedules/{id} for editing.
        /// </summary>
        public ActionResult TSchedulesAddEdit(int? id = 0)
        {
            fullCombo();

            TSchedules TSchedulesVM = new TSchedules();
            if (id == 0)
            {
                TSchedulesVM.statusID = 1;
                return View(TSchedulesVM);
            }
            else
            {
                GlobalVariable.addHeader();
                var response1 = GlobalVariable.webApiClient.GetAsync("ATSchedules/" + id.ToString()).Result;
                TSchedulesVM = response1.Content.ReadAsAsync<TSchedules>().Result;
                return View(TSchedulesVM);
            }

        }

        /// <summary>
        /// Saves a schedule. Both rule checks run before any write, so a rejected request changes
        /// nothing on the API. Every failure path redirects to Index with a message in
        /// TempData["error"].
        /// </summary>
        [HttpPost]
        public ActionResult TSchedulesAddEdit(TSchedules obj, string clientID,string branchName)
        {
            try
            {
                fullCombo();

                int? scheduleID = null;
                // If convertToInt yields null, .Value throws, and the catch block below reports
                // that exception's message.
                int convClientID = FunServices.convertToInt(clientID).Value;

                if (DubCivilID(obj.scheduleDate.Value, convClientID, obj.scheduleID) == true)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = "لا يمكن التسجيل أكثر من مرة في نفس اليوم";
                    return RedirectToAction("Index", "TSchedules");
                }

                if (CheckCount(obj.scheduleDate.Value, obj.scheduleTimeID.ToString(), obj.scheduleID) == true)
                {
                    TempData["saveOk"] = null;
                    TempData["error"] = "لا يمكن التسجيل ، تم تعدي الحد الأقصي من المعاملات لهذا اليوم";
                    return RedirectToAction("Index", "TSchedules");
                }

                GlobalVariable.addHeader();
                HttpResponseMessage response;
                // A scheduleID of 0 marks a new record. It gets statusID 1, schStateID 1, a used
                // count of 0 and the current time, and its new ID is read from the body the API
                // returns. An edit keeps its own ID and only resets statusID.
                if (obj.scheduleID == 0)
                {
                    obj.statusID = 1;
                    obj.schStateID = 1;
                    obj.used = 0;
                    obj.dateEnter = DateTime.Now;
                    response = GlobalVariable.webApiClient.PostAsJsonAsync("ATSchedules", obj).Result;
                    TSchedules result = response.Content.ReadAsAsync<TSchedules>().Result;
                    scheduleID = result.scheduleID;                   
                }
                else
                {
                    obj.statusID = 1;
                    response = GlobalVariable.webApiClient.PutAsJsonAsync("ATSchedules", obj).Result;
                    scheduleID = obj.scheduleID;
                }
                // Only an OK status counts as success. It then redirects to Card with the saved ID
                // and the branchName passed in from the form.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    TempData["saveOk"] = Resource.CommonMessage.saveOk;
                    TempData["error"] = null;
                    return RedirectToAction("Card", new { scheduleID = scheduleID,branchName = branchName });
                }

                TempData["saveOk"] = null;
                TempData["error"] = Resource.CommonMessage.erroWhenSave;
                return RedirectToAction("Index", "TSchedules");
            }

            catch (Exception ex)
            {
                TempData["saveOk"] = null;
                TempData["error"] = ex.Message;
                return RedirectToAction("Index", "TSchedules");
            }
        }

        /// <summary>
        /// Returns true when the API reports one or more schedules for this client on this date. A
        /// NotFound response leaves count at 0, so it returns false. Any other status has its body
        /// read as an int, and a count of 1 or more gives true.
        /// </summary>
        public bool DubCivilID(DateTime scheduleDate,int clientID, int scheduleID = 0)
        {
            bool result = false;
            int count = 0;

            GlobalVariable.addHeader();
            var url = string.Format("ATSchedules?scheduleDate={0}&clientID={1}&scheduleID={2}", scheduleDate , clientID, scheduleID);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                result = false;
            }
            else
            {
                count = response.Content.ReadAsAsync<int>().Result;
            }
            if (count==0)
            {
                result = false;

            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Decides whether a time slot is full. It compares the number already booked for the date
        /// and slot with the slot's visitCount. For example, 5 booked against a capacity of 5
        /// returns true, and 4 booked returns false.
        /// </summary>
        public bool CheckCount(DateTime scheduleDate, string scheduleTimeID, int scheduleID = 0)
        {
            bool result = false;
            int count = 0;
            // The converted ID is used only in the ATScheduleTimes lookup, while the booking query
            // uses the raw string.
            int convTimeID = FunServices.convertToInt(scheduleTimeID).Value;

            var url = string.Format("ATSchedules?scheduleDate={0}&scheduleTimeID={1}&scheduleID={2}", scheduleDate, scheduleTimeID, scheduleID);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;

            // The body is read as an int whatever the status code, unlike DubCivilID, which checks
            // for NotFound first.
            int selected_count = response.Content.ReadAsAsync<int>().Result;
            
            var url1 = string.Format("ATScheduleTimes?id={0}", convTimeID);
            var response1 = GlobalVariable.webApiClient.GetAsync(url1).Result;
            TScheduleTimes timeProperty = response1.Content.ReadAsAsync<TScheduleTimes>().Result;

            count = timeProperty.visitCount.Value;

            if (selected_count < count)
            {
                result = false;
            }
            else
            {
                result = true;
            }


            return result;
        }

        /// <summary>
        /// Applies the same duplicate rule as DubCivilID but returns JSON for calls from the page,
        /// with clientID taken as a string and URL-encoded. AllowGet is required because MVC
        /// refuses JSON results on GET requests by default.
        /// </summary>
        public JsonResult DuplicateScheduleCivilID(DateTime scheduleDate,string clientID, int scheduleID = 0)
        {
            bool result = false;
            int count = 0;

            GlobalVariable.addHeader();
            var url = string.Format("ATSchedules?scheduleDate={0}&clientID={1}&scheduleID={2}", scheduleDate, HttpUtility.UrlEncode(clientID), scheduleID);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                result = false;
            }
            else
            {
                count = response.Content.ReadAsAsync<int>().Result;
            }
            if (count == 0)
            {
                result = false;

            }
            else
            {
                result = true;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns as JSON the same full-slot decision as CheckCount: true once the booked count
        /// reaches visitCount.
        /// </summary>
        public JsonResult CheckMaxCount(DateTime scheduleDate, string scheduleTimeID, int scheduleID = 0)
        {
            bool result = false;

            var url = string.Format("ATSchedules?scheduleDate={0}&scheduleTimeID={1}&scheduleID={2}", scheduleDate, HttpUtility.UrlEncode(scheduleTimeID), scheduleID);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;

            int count = response.Content.ReadAsAsync<int>().Result;

            var url1 = string.Format("ATScheduleTimes?id={0}", HttpUtility.UrlEncode(scheduleTimeID));
            var response1 = GlobalVariable.webApiClient.GetAsync(url1).Result;
            TScheduleTimes timeProperty = response1.Content.ReadAsAsync<TScheduleTimes>().Result;

            int maxCount = timeProperty.visitCount.Value;

            if (count < maxCount)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return Json(result, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Sends the new status as query parameters on a GET request. Either outcome redirects to
        /// Index, with saveOk set on OK and the save-error message set otherwise.
        /// </summary>
        public ActionResult ChangeStatus(int id, int statusID)
        {
            GlobalVariable.addHeader();
            var url = string.Format("ATSchedules?id={0}&statusID={1}", id, statusID);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                TempData["saveOk"] = Resource.CommonMessage.saveOk;
                TempData["error"] = null;
                return RedirectToAction("Index");
            }

            TempData["saveOk"] = null;
            TempData["error"] = Resource.CommonMessage.erroWhenSave;
            return RedirectToAction("Index");

        }

        /// <summary>
        /// Writes an absolute used value, not an increment, so the caller must pass the
        /// already-incremented count. It reports the result as "ok" or "error".
        /// </summary>
        private string IncreaseQRUsed(int id, int used)
        {
            GlobalVariable.addHeader();
            var url = string.Format("ATSchedules?id={0}&used={1}", id, used);
            var response = GlobalVariable.webApiClient.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return "ok";
            }

            return "error";
        }

    }
}
