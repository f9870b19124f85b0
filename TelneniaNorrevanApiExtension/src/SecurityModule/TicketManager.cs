using System;
using System.Web.Security;
using System.Web;

namespace Telnenia.Norrevan.Api.Extension.SecurityModule
{
    /// <summary>
    /// Issues and reads the forms-authentication ticket that carries per-user data in its UserData
    /// field.
    /// </summary>
    public class TicketManager
    {
        public static void CreateTicket(string login, string data)
        {
            FormsAuthentication.SetAuthCookie(login, false);
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(
                1,
                login,
                DateTime.Now,
                DateTime.Now.Add(FormsAuthentication.Timeout),
                false,
                data);

            // Reuses the cookie just added by SetAuthCookie, replacing its value with a ticket
            // that also carries the data.
            var userCookie = HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName];
            userCookie.Value = FormsAuthentication.Encrypt(ticket);
        }

        public static void DestroyTicket()
        {
            FormsAuthentication.SignOut();
        }

        /// <summary>
        /// Returns null when the cookie is absent or cannot be decrypted, so callers must handle
        /// null.
        /// </summary>
        public static FormsAuthenticationTicket ObterTicket()
        {
            var cookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (cookie == null)
            {
                return null;
            }
            try
            {
                return FormsAuthentication.Decrypt(cookie.Value);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
