using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    public abstract class BaseController : ApiController
    {
        /// <summary>
        /// The user of the request's session; a request without a live session is refused.
        /// </summary>
        protected static User SignedUser()
        {
            var user = BaseBus.GetCurrentUser();
            if (user == null)
            {
                Validation.Add("GC_USER_NOT_AUTHORIZED");
                Validation.EndIfInvalid();
            }
            return user;
        }
    }
}
