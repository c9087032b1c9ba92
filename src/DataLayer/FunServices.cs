using System.Web;

namespace DataLayer
{
    public static class FunServices
    {
        // The language the user chose, kept in the cookie of that name ("ar" or "en").
        public static string getLang(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            return cookie == null ? "en" : cookie.Value;
        }

        public static int? convertToInt(string value)
        {
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }
    }
}
