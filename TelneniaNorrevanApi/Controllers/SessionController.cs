using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    public class SessionController : ApiController
    {
        [HttpGet]
        public GCResponse Get(string session)
        {
            var user = BaseBus.GetCurrentUser();
            if (user == null)
            {
                Validation.Add("GC_USER_NOT_AUTHORIZED");
                Validation.EndIfInvalid();
            }
            return new GCResponse { Content = new SessionInfo(user) { SessionId = session }, Success = true };
        }
    }
}
