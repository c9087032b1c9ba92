/*
 * Body of the login POST; ALoginController reads only UserName and Password.
 */
namespace MasterWebApp.Models
{
    public class LoginRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string loginType { get; set; }
    }
}
