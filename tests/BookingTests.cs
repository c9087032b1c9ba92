/*
 * Drives the schedule-booking pages end to end through signed-in browsers from the shared app
 * fixture, and checks what the pages show against rows read straight from the database with
 * app.Sql. Each test makes its own new client through Client(). It books with Book() on the
 * instance's own day and takes the new booking's id from the redirect with Card(). The tests cover
 * the add and edit form, the card and its QR address, and the used count that each QR scan raises.
 * They also cover the one-booking-a-day rule, the per-slot limits and the status change.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace MasterWebApp.Tests
{
    [Collection("app")]
    public class BookingTests
    {
        /// <summary>
        /// Base path that every action name in these tests is appended to.
        /// </summary>
        private const string Schedules = "/Common/TSchedules/";
        /// <summary>
        /// The exact message the Index page must show after a second booking on one day is refused;
        /// it is compared as it stands.
        /// </summary>
        private const string SameDay = "لا يمكن التسجيل أكثر من مرة في نفس اليوم";
        /// <summary>
        /// The exact message the Index page must show after a booking into a full slot is refused.
        /// </summary>
        private const string SlotFull = "لا يمكن التسجيل ، تم تعدي الحد الأقصي من المعاملات لهذا اليوم";
        /// <summary>
        /// Shared fixture from the "app" collection, giving browsers, the base Url and direct SQL.
        /// </summary>
        private readonly AppFixture app;
        // A day of its own for each test, so that no earlier run's bookings count.
        private readonly string day = new DateTime(2100, 1, 1).AddDays(Random.Shared.Next(100000)).ToString("yyyy-MM-dd");

        public BookingTests(AppFixture app)
        {
            this.app = app;
        }

        // A signed-in new client and its id.
        private (HttpClient, string) Client()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            // app.Sql returns the query result as a string, so the id stays text and is spliced
            // into later form fields and queries as is.
            return (browser, app.Sql($"SELECT client_s FROM t_client WHERE username = '{username}'"));
        }

        private HttpResponseMessage Book(HttpClient browser, string clientID, string scheduleTimeID)
        {
            // Posts scheduleID 0, as for a new booking; edits elsewhere post the booking's own id
            // instead. The date is always this instance's day, so all of a test's bookings fall on
            // one day.
            return browser.Post(Schedules + "TSchedulesAddEdit", ("scheduleID", "0"), ("clientID", clientID), ("scheduleDate", day), ("scheduleTimeID", scheduleTimeID));
        }

        private static string Card(HttpResponseMessage booked)
        {
            // A successful save redirects to the card, and the digits are taken from there;
            // "/Common/TSchedules/Card?scheduleID=42" gives "42". Any other Location gives an
            // empty string, so later checks on that id fail.
            return Regex.Match(booked.Location(), @"^/Common/TSchedules/Card\?scheduleID=(\d+)$").Groups[1].Value;
        }

        [Fact]
        public void TheFormBooksAVisitAndShowsItsCard()
        {
            var (browser, id) = Client();
            Assert.Contains("href=\"/Common/TSchedules/TSchedulesAddEdit\"", browser.Page(Schedules + "Index"));
            string form = browser.Page(Schedules + "TSchedulesAddEdit");
            Assert.Contains("New Schedules", form);
            Assert.Contains($"name=\"clientID\" required=\"required\" type=\"text\" value=\"{id}\"", form);
            // At least one weekday name must appear as an option, whatever its value.
            Assert.Matches("<option value=\"[^\"]+\">[A-Z][a-z]+day</option>", form);
            Assert.Contains("<option value=\"2\">04:00 - 06:00 PM</option>", form);
            string scheduleID = Card(Book(browser, id, "1"));
            // app.Sql joins the columns with '|': the client, the date at midnight, slot 1,
            // statusID 1, schStateID 1 and a used count of 0.
            Assert.Equal($"{id}|{day} 00:00:00|1|1|1|0", app.Sql($"SELECT clientID, scheduleDate, scheduleTimeID, statusID, schStateID, used FROM TSchedules WHERE scheduleID = {scheduleID}"));
        }

        [Fact]
        public void TheCardShowsTheBookingAndItsQrAddress()
        {
            var (browser, id) = Client();
            string scheduleID = Card(Book(browser, id, "2"));
            string card = browser.Page(Schedules + "Card?scheduleID=" + scheduleID);
            Assert.Contains("Saved successfully.", card);
            Assert.Contains($"<td>{id} Test Client</td>", card);
            Assert.Contains($"<td>{day} ", card);
            Assert.Contains("<td>04:00 - 06:00 PM</td>", card);
            Assert.Contains("<td>New</td>", card);
            Assert.Contains("<td class=\"used\">0</td>", card);
            // The QR link is absolute, built on the fixture's Url, unlike the card's other links.
            string qr = app.Url + "Common/TSchedules/CardQR?scheduleID=" + scheduleID;
            Assert.Contains($"<a class=\"qr\" href=\"{qr}\">", card);
        }

        [Fact]
        public void EachQrScanAddsOneToTheUsedCount()
        {
            var (browser, id) = Client();
            string scheduleID = Card(Book(browser, id, "1"));
            var scanner = app.Browser();
            // The scanner is a fresh browser that never signed in. Each visit to CardQR raises
            // used by one and shows the new count, so two visits give 1 then 2.
            Assert.Contains("<td class=\"used\">1</td>", scanner.Page(Schedules + "CardQR?scheduleID=" + scheduleID));
            Assert.Contains("<td class=\"used\">2</td>", scanner.Page(Schedules + "CardQR?scheduleID=" + scheduleID));
            Assert.Equal("2", app.Sql($"SELECT used FROM TSchedules WHERE scheduleID = {scheduleID}"));

            // A card that no booking has: back to the booking page, not a server error.
            Assert.Equal("/Common/TSchedules", scanner.Get(Schedules + "CardQR?scheduleID=0").Location());
            // The error is not in the redirect itself; it appears on the next Index page the same
            // browser loads.
            Assert.Contains("<p class=\"error\">error</p>", scanner.Page(Schedules + "Index"));
        }

        [Fact]
        public void EditingABookingKeepsItsStateUsedCountAndEntryDate()
        {
            var (browser, id) = Client();
            string scheduleID = Card(Book(browser, id, "1"));
            Assert.Contains("<td class=\"used\">1</td>", browser.Page(Schedules + "CardQR?scheduleID=" + scheduleID));
            // The entry date is read before the edit so that it can be compared afterwards.
            string dateEnter = app.Sql($"SELECT dateEnter FROM TSchedules WHERE scheduleID = {scheduleID}");
            string form = browser.Page(Schedules + "TSchedulesAddEdit/" + scheduleID);
            Assert.Contains("Edit Schedules", form);
            // The form's fields as a browser posts them, with another day chosen.
            string nextDay = DateTime.Parse(day).AddDays(1).ToString("yyyy-MM-dd");
            // Collects the name and value of each input on the edit form as pairs; the new day and
            // slot 2 are appended after them.
            var fields = Regex.Matches(form, "<input id=\"[^\"]+\" name=\"([^\"]+)\"[^>]* value=\"([^\"]*)\"").Select(m => (m.Groups[1].Value, m.Groups[2].Value));
            var edited = browser.Post(Schedules + "TSchedulesAddEdit/" + scheduleID, fields.Append(("scheduleDate", nextDay)).Append(("scheduleTimeID", "2")).ToArray());
            Assert.Equal(scheduleID, Card(edited));
            string card = browser.Page(Schedules + "Card?scheduleID=" + scheduleID);
            Assert.Contains($"<td>{nextDay} ", card);
            Assert.Contains("<td>New</td>", card);
            Assert.Contains("<td class=\"used\">1</td>", card);
            // Only the first 19 characters of the old entry date are compared, so anything after
            // them may differ.
            Assert.StartsWith(dateEnter.Substring(0, 19), app.Sql($"SELECT dateEnter FROM TSchedules WHERE scheduleID = {scheduleID}"));
            // The count carries on from the edit's kept value of 1, so the next scan gives 2.
            Assert.Contains("<td class=\"used\">2</td>", browser.Page(Schedules + "CardQR?scheduleID=" + scheduleID));
        }

        [Fact]
        public void AClientCannotBookTwiceOnOneDay()
        {
            var (browser, id) = Client();
            // The check answers the text "false" while the client has no booking that day and
            // "true" once it has one.
            string check = Schedules + $"DuplicateScheduleCivilID?scheduleDate={day}&clientID={id}";
            Assert.Equal("false", browser.Page(check));
            Card(Book(browser, id, "1"));
            Assert.Equal("true", browser.Page(check));
            // A refused second booking redirects to Index instead of to a card.
            Assert.Equal("/Common/TSchedules", Book(browser, id, "1").Location());
            Assert.Contains(SameDay, browser.Page(Schedules + "Index"));
            // The refused booking left no row, so the client still has exactly one.
            Assert.Equal("1", app.Sql($"SELECT count(*) FROM TSchedules WHERE clientID = {id}"));
        }

        [Fact]
        public void ASlotTakesAtMostItsOwnVisitCount()
        {
            // Slot 2 takes one booking a day, slot 1 three.
            var (first, firstID) = Client();
            var (second, secondID) = Client();
            // The slot number is appended to this URL for each check.
            string check = Schedules + $"CheckMaxCount?scheduleDate={day}&scheduleTimeID=";
            Assert.Equal("false", first.Page(check + "2"));
            string booked = Card(Book(first, firstID, "2"));
            Assert.Equal("true", first.Page(check + "2"));
            // An edit on the booking's own day and slot counts it neither as the client's second booking nor against the slot.
            Assert.Equal("false", first.Page(check + "2&scheduleID=" + booked));
            Assert.Equal("false", first.Page(Schedules + $"DuplicateScheduleCivilID?scheduleDate={day}&clientID={firstID}&scheduleID={booked}"));
            // Saving the booking unchanged on its own day and slot is accepted and returns to the
            // same card.
            Assert.Equal(booked, Card(first.Post(Schedules + "TSchedulesAddEdit/" + booked, ("scheduleID", booked), ("clientID", firstID), ("scheduleDate", day), ("scheduleTimeID", "2"))));
            // Filling slot 2 leaves slot 1 open on that day.
            Assert.Equal("false", first.Page(check + "1"));
            Assert.Equal("/Common/TSchedules", Book(second, secondID, "2").Location());
            Assert.Contains(SlotFull, second.Page(Schedules + "Index"));
            // The client refused for slot 2 then books slot 1 on the same day.
            Card(Book(second, secondID, "1"));
        }

        [Fact]
        public void ChangeStatusSetsTheStatusAndComesBackToIndex()
        {
            var (browser, id) = Client();
            string scheduleID = Card(Book(browser, id, "1"));
            // A plain GET with statusID=2 sets the status and redirects to Index, where the
            // success message shows.
            Assert.Equal("/Common/TSchedules", browser.Get(Schedules + "ChangeStatus/" + scheduleID + "?statusID=2").Location());
            Assert.Contains("Saved successfully.", browser.Page(Schedules + "Index"));
            Assert.Equal("2", app.Sql($"SELECT statusID FROM TSchedules WHERE scheduleID = {scheduleID}"));
        }
    }
}
