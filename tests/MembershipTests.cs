/*
 * Checks that /Common/VClientMembership lists exactly the signed-in client's memberships and shows
 * an empty-list message to a client without any. It also checks that a visitor with no session is
 * sent to sign-in. Memberships are inserted straight into t_membership for the new client.
 */
using Xunit;

namespace MasterWebApp.Tests
{
    [Collection("app")]
    public class MembershipTests
    {
        private readonly AppFixture app;

        public MembershipTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void ASignedInClientSeesExactlyItsOwnMemberships()
        {
            var browser = app.Browser();
            string username = browser.SignUpAndIn();
            // INSERT from SELECT takes client_id from the new client's row by user name; the UNION
            // ALL adds two memberships, one finished and one not.
            app.Sql("INSERT INTO t_membership (client_id, membership_date_start, membership_date_end, membership_finshed, membership_note) " +
                $"SELECT client_s, '2026-01-01 00:00:00', '2026-06-30 00:00:00', 1, 'Gym half year' FROM t_client WHERE username = '{username}' UNION ALL " +
                $"SELECT client_s, '2026-07-01 00:00:00', '2027-06-30 00:00:00', 0, 'Pool year' FROM t_client WHERE username = '{username}'");
            string list = browser.Page("/Common/VClientMembership");
            // Splitting on the row marker gives one more piece than there are rows, so exactly 2
            // rows must be shown.
            Assert.Equal(2, list.Split("class=\"membership\"").Length - 1);
            // Dates are shown without the time part.
            Assert.Contains("<td>2026-07-01</td>", list);
            Assert.Contains("Gym half year", list);
            Assert.Contains("Pool year", list);
            Assert.Contains("Valid Untill", list);

            var other = app.Browser();
            other.SignUpAndIn();
            list = other.Page("/Common/VClientMembership");
            Assert.Contains("There are no memberships.", list);
            Assert.DoesNotContain("Pool year", list);

            // Nobody signed in: to sign-in, not a server error.
            var nobody = app.Browser();
            Assert.Equal("/Common/t_client/SignIn", nobody.Get("/Common/VClientMembership").Location());
            Assert.Contains("Please sign in first.", nobody.Page("/Common/t_client/SignIn"));
        }
    }
}
