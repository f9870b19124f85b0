using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    public class SessionController : BaseController
    {
        [HttpGet]
        public GCResponse Get(string session)
        {
            // The session id is echoed from the query value; the user data come from the principal
            // set for it.
            return new GCResponse { Content = new SessionInfo(SignedUser()) { SessionId = session }, Success = true };
        }
    }
}
