/*
 * Checks the client account pages under /Common/t_client: sign-up, sign-in, log-out, the profile,
 * email and password changes, and the client list with its status switch. Each test opens fresh
 * browsers from the shared fixture and signs up a new client with SignUpAndIn. These tests then
 * sign in with the password pw1. Results are checked both through redirects and pages and through
 * rows read with app.Sql. Several tests then try to change a second client's record and check that
 * its row stays as it was.
 */
using Xunit;

namespace MasterWebApp.Tests
{
    [Collection("app")]
    public class ClientAccountTests
    {
        private const string Client = "/Common/t_client/";
        private readonly AppFixture app;

        public ClientAccountTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Returns only the redirect target. Success goes to /Common/VClientMembership, and a
        /// failure comes back to SignIn.
        /// </summary>
        private static string SignIn(HttpClient browser, string username, string password)
        {
            return browser.Post(Client + "SignIn", ("username", username), ("password", password)).Location();
        }

        [Fact]
        public void SignUpShowsItsFormAndMakesAClientThatSignsIn()
        {
            var browser = app.Browser();
            string form = browser.Page(Client + "SignUp");
            foreach (string field in new[] { "f_name_ar", "fam_name_ar", "phone", "username", "password" })
            {
                Assert.Contains("name=\"" + field + "\"", form);
            }
            string username = browser.SignUpAndIn("Sara Khalid");
            // A new client is stored with statusID 1; the query finds nothing otherwise.
            Assert.Equal("Sara Khalid", app.Sql($"SELECT client_name FROM t_client WHERE username = '{username}' AND statusID = 1"));

            // A sign-up that the database refuses answers false, with the message.
            app.Sql($"CREATE TRIGGER refuse_{username} BEFORE INSERT ON t_client WHEN NEW.username = '{username}x' BEGIN SELECT RAISE(ABORT, 'refused'); END");
            // The trigger, named after this run's user name, aborts only the insert of that name
            // with "x" appended, so other sign-ups still pass.
            var refused = browser.Post(Client + "SignUp", ("f_name_ar", "Sara"), ("fam_name_ar", "Khalid"), ("phone", ""), ("username", username + "x"), ("password", "pw1"));
            // The refused sign-up answers the body "false" instead of a redirect.
            Assert.Equal("false", refused.Content.ReadAsStringAsync().Result);
            // The save error is shown on the next SignUp page the same browser loads.
            Assert.Contains("An error occurred while saving.", browser.Page(Client + "SignUp"));
        }

        [Fact]
        public void DuplicateClientAnswersFalseForATakenUserName()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            // The answer is "false" when the name is already taken and "true" when it is free.
            Assert.Equal("false", browser.Page(Client + "DuplicateClient?username=" + username));
            Assert.Equal("true", browser.Page(Client + "DuplicateClient?username=" + username + "x"));

            // A user name with a '+' reaches the API as it is, not as a space.
            browser.Post(Client + "SignUp", ("f_name_ar", "A"), ("fam_name_ar", "B"), ("phone", ""), ("username", username + "+1"), ("password", "pw1"));
            // EscapeDataString sends '+' as %2B. The answer "false" shows that the name stored
            // with its '+' was found.
            Assert.Equal("false", browser.Page(Client + "DuplicateClient?username=" + Uri.EscapeDataString(username + "+1")));
        }

        [Fact]
        public void AWrongPasswordComesBackToSignInWithTheMessage()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            var other = app.Browser();
            // A second browser is used so the first one's session plays no part in the failed
            // sign-in.
            Assert.Equal(Client + "SignIn", SignIn(other, username, "wrong"));
            Assert.Contains("Wrong user name or password.", other.Page(Client + "SignIn"));
        }

        [Fact]
        public void LogOutEndsTheSession()
        {
            var browser = app.Browser();
            browser.SignUpAndIn();
            Assert.Contains("Edit Profile", browser.Page(Client + "ClientMain"));
            var logOut = browser.Get(Client + "LogOut");
            Assert.Equal("/Common/MainCommon", logOut.Location());
            // Log-out answers with a token cookie whose expires date has already passed, which
            // makes the browser drop it. The cookie text is the assertion's message if the date
            // check fails.
            string token = logOut.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith("token="));
            Assert.True(DateTime.Parse(token.Split("expires=")[1]) < DateTime.Now, token);
            // Without the token, ClientMain redirects to SignIn, which then shows the
            // sign-in-first message.
            Assert.Equal(Client + "SignIn", browser.Get(Client + "ClientMain").Location());
            Assert.Contains("Please sign in first.", browser.Page(Client + "SignIn"));
        }

        [Fact]
        public void ClientPagesLinkTheClientsOwnPages()
        {
            var browser = app.Browser();
            browser.SignUpAndIn();
            foreach (string page in new[] { "ClientMain", "ClientProfile" })
            {
                string html = browser.Page(Client + page);
                Assert.Contains("href=\"/Common/t_client/MainData\">Edit Profile<", html);
                Assert.Contains("href=\"/Common/t_client/ChangePrimaryEmail\">Email<", html);
                Assert.Contains("href=\"/Common/t_client/ChangePassword\">Change Password<", html);
                Assert.Contains("href=\"/Common/VClientMembership\"", html);
                Assert.Contains("href=\"/Common/t_client/LogOut\"", html);
            }
        }

        [Fact]
        public void MainDataSavesTheProfileAndKeepsTheSignIn()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn("Old Name");
            string form = browser.Page(Client + "MainData");
            Assert.Contains("value=\"Old Name\"", form);
            string id = app.Sql($"SELECT client_s FROM t_client WHERE username = '{username}'");
            // The password is posted unchanged as pw1, so signing in with it must still work after
            // the save.
            var saved = browser.Post(Client + "MainData", ("client_s", id), ("client_c", ""), ("client_email", ""), ("username", username), ("password", "pw1"), ("client_name", "New Name"), ("client_phone1", "5559876"));
            // StartsWith allows the profile redirect to carry more after the path.
            Assert.StartsWith(Client + "ClientProfile", saved.Location());
            form = browser.Page(Client + "MainData");
            Assert.Contains("value=\"New Name\"", form);
            Assert.Contains("value=\"5559876\"", form);
            Assert.Equal("/Common/VClientMembership", SignIn(app.Browser(), username, "pw1"));

            // Another client's record is not saved over.
            string other = app.Browser().SignUpAndIn("Other Client");
            string otherID = app.Sql($"SELECT client_s FROM t_client WHERE username = '{other}'");
            // The refused save renders the page with the error instead of redirecting, so the body
            // is read.
            form = browser.Post(Client + "MainData", ("client_s", otherID), ("username", other), ("password", "x"), ("client_name", "Taken Over")).Content.ReadAsStringAsync().Result;
            Assert.Contains("An error occurred while saving.", form);
            // The other client's name and password are both unchanged.
            Assert.Equal("Other Client|pw1", app.Sql($"SELECT client_name, password FROM t_client WHERE client_s = {otherID}"));
        }

        [Fact]
        public void ChangePrimaryEmailChangesTheEmailAndUserName()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            Assert.Contains("value=\"" + username + "\"", browser.Page(Client + "ChangePrimaryEmail"));
            // The user name changes to the old one with "n" appended; the old name must then fail
            // to sign in.
            var saved = browser.Post(Client + "ChangePrimaryEmail", ("client_email", "new@example.com"), ("username", username + "n"));
            Assert.Equal(Client + "ClientProfile", saved.Location());
            Assert.Equal("new@example.com", app.Sql($"SELECT client_email FROM t_client WHERE username = '{username}n'"));
            Assert.Equal("/Common/VClientMembership", SignIn(app.Browser(), username + "n", "pw1"));
            Assert.Equal(Client + "SignIn", SignIn(app.Browser(), username, "pw1"));
        }

        [Fact]
        public void ChangePasswordSignsInWithTheNewPasswordOnly()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            // The form is loaded before posting, as a browser would.
            browser.Page(Client + "ChangePassword");
            Assert.Equal(Client + "ClientProfile", browser.Post(Client + "ChangePassword", ("password", "pw2")).Location());
            Assert.Equal("/Common/VClientMembership", SignIn(app.Browser(), username, "pw2"));
            Assert.Equal(Client + "SignIn", SignIn(app.Browser(), username, "pw1"));
        }

        [Fact]
        public void IndexListsTheClientsAndChangeStatusSwitchesOne()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            string id = app.Sql($"SELECT client_s FROM t_client WHERE username = '{username}'");
            string link = $"href=\"/Common/t_client/ChangeStatus/{id}?statusID=";
            // An active client's row links to status 0; after the switch it links to status 1.
            Assert.Contains(link + "0\"", browser.Page(Client + "Index"));
            Assert.Equal("/Common/t_client", browser.Get(Client + "ChangeStatus/" + id + "?statusID=0").Location());
            string list = browser.Page(Client + "Index");
            Assert.Contains("Saved successfully.", list);
            Assert.Contains(link + "1\"", list);
            Assert.Equal("0", app.Sql($"SELECT statusID FROM t_client WHERE client_s = {id}"));

            // Another client's status is not changed.
            string other = app.Browser().SignUpAndIn();
            string otherID = app.Sql($"SELECT client_s FROM t_client WHERE username = '{other}'");
            // The refused switch still redirects to the list, where the save error appears.
            Assert.Equal("/Common/t_client", browser.Get(Client + "ChangeStatus/" + otherID + "?statusID=0").Location());
            Assert.Contains("An error occurred while saving.", browser.Page(Client + "Index"));
            Assert.Equal("1", app.Sql($"SELECT statusID FROM t_client WHERE client_s = {otherID}"));
        }
    }
}
