using System.Web;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model
{
    public abstract class BaseBus
    {
        /// <summary>
        /// The user of the current request's principal, null when the request carries no session.
        /// </summary>
        public static User GetCurrentUser()
        {
            var principal = HttpContext.Current.User as NorrevanPrincipal;
            return principal == null ? null : principal.User;
        }
    }
}
