/*
 * Shared test setup: AppFixture runs one app for every test in collection "app", and the extension
 * methods drive it like a browser, posting forms, reading redirects and signing up clients; Sql
 * queries the app's SQLite file directly.
 */
using System.Diagnostics;
using System.Net;
using Xunit;

namespace MasterWebApp.Tests
{
    // Starts the app with the README's start command, waits until it answers, and stops what it started.
    public class AppFixture : IDisposable
    {
        public string Root { get; }
        public Uri Url { get; private set; }
        private readonly Process process;

        public AppFixture()
        {
            Root = AppContext.BaseDirectory;
            // Walks up from the test binaries to the first folder holding start.sh; TrimEnd
            // matters because GetDirectoryName of a path ending in a slash returns the same
            // folder.
            while (!File.Exists(Path.Combine(Root, "start.sh")))
            {
                Root = Path.GetDirectoryName(Root.TrimEnd('/'));
            }
            var start = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true };
            process = Process.Start(start);
            process.BeginErrorReadLine();
            string line;
            // Reads stdout until the line starting "MasterWebApp: ", whose rest becomes Url; null
            // means the script's output closed first.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("MasterWebApp: "))
            {
            }
            Assert.True(line != null, "start.sh ended without printing its URL");
            Url = new Uri(line.Substring("MasterWebApp: ".Length));
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            // Polls once a second: connection errors are swallowed only before the deadline and
            // thrown after it, and a non-200 answer loops until the assert below fails it.
            for (var deadline = DateTime.Now.AddMinutes(5); ; Thread.Sleep(1000))
            {
                try
                {
                    if (http.GetAsync(Url).Result.StatusCode == HttpStatusCode.OK)
                    {
                        break;
                    }
                }
                catch (AggregateException) when (DateTime.Now < deadline)
                {
                }
                Assert.True(DateTime.Now < deadline, "the app did not answer");
            }
        }

        // A browser of its own: its own cookies and session; redirects are read, not followed.
        public HttpClient Browser()
        {
            // Each browser has its own CookieContainer, so sessions stay apart; with redirects
            // off, Location can read the 302 target.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = Url, Timeout = TimeSpan.FromSeconds(120) };
        }

        // Runs SQL on the app's database with Debian's sqlite3, as a person would by hand.
        public string Sql(string sql)
        {
            // The SQL goes as one argument, with no shell quoting to get wrong.
            var run = new ProcessStartInfo("sqlite3", new[] { Path.Combine(Root, "src/App_Data/MasterWebApp.db"), sql }) { RedirectStandardOutput = true };
            using var p = Process.Start(run);
            // Reading to the end before WaitForExit keeps a long result from filling the pipe and
            // stalling sqlite3.
            string output = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return output;
        }

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Tests marked [Collection("app")] share one AppFixture, so the app starts once for all of
    /// them.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    public static class BrowserExtensions
    {
        public static HttpResponseMessage Get(this HttpClient browser, string path)
        {
            return browser.GetAsync(path).Result;
        }

        public static string Page(this HttpClient browser, string path)
        {
            var response = browser.Get(path);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public static HttpResponseMessage Post(this HttpClient browser, string path, params (string, string)[] form)
        {
            return browser.PostAsync(path, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result;
        }

        public static string Location(this HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            return response.Headers.Location.OriginalString;
        }

        // Signs up a new client (first and family name) as the sign-up page's script does, and signs it in; its user name.
        public static string SignUpAndIn(this HttpClient browser, string name = "Test Client")
        {
            // A random name, u plus 12 hex digits, keeps runs against the same database from
            // clashing.
            string username = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Assert.Equal("true", browser.Page("/Common/t_client/DuplicateClient?username=" + username));
            // The name needs a space: "Test Client" gives first name Test and family name Client.
            string[] names = name.Split(' ', 2);
            var signUp = browser.Post("/Common/t_client/SignUp", ("f_name_ar", names[0]), ("fam_name_ar", names[1]), ("phone", "5551234"), ("username", username), ("password", "pw1"));
            Assert.Equal("true", signUp.Content.ReadAsStringAsync().Result);
            Assert.Equal("/Common/VClientMembership", browser.Post("/Common/t_client/SignIn", ("username", username), ("password", "pw1")).Location());
            return username;
        }
    }
}
