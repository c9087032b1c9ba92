/*
 * Checks that the start page, loaded with no sign-in, renders inside the layout with its
 * navigation, resource text and links to sign-in and booking.
 */
using Xunit;

namespace MasterWebApp.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void StartPageRendersThroughTheLayoutWithResourceStrings()
        {
            string page = app.Browser().Page("/");
            Assert.Contains("<nav>", page);
            Assert.Contains("Client Sign up Sheet", page);
            Assert.Contains("href=\"/Common/t_client/SignIn\"", page);
            Assert.Contains("href=\"/Common/TSchedules\"", page);
        }
    }
}
