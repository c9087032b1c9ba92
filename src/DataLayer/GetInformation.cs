using System.Web;
using System.Web.SessionState;

namespace DataLayer
{
    public static class GetInformation
    {
        // The signed-in client, from the Session values that t_client/SignIn sets; false when nobody is signed in.
        public static bool getAuthorInfo(out int clientID, out string nameAr, out string nameEn)
        {
            HttpSessionState session = HttpContext.Current.Session;
            clientID = 0;
            nameAr = "";
            nameEn = "";
            if (session == null || session["clientID"] == null)
            {
                return false;
            }
            clientID = (int)session["clientID"];
            nameAr = (string)session["nameAr"];
            nameEn = (string)session["nameEn"];
            return true;
        }
    }
}
