using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Model.UserModule.Business;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    /// <summary>
    /// Derives from ApiController rather than BaseController, so neither action calls SignedUser();
    /// a login has no session yet.
    /// </summary>
    public class AuthenticationController : ApiController
    {
        [HttpPost]
        public GCResponse Login(AuthenticationParams auth)
        {
            // The session goes back as Content; later requests pass it as the "session" query
            // value.
            var session = new AuthenticationBus().DoLogin(auth.Login, auth.Password, auth.App, auth.ApiVersion);
            return new GCResponse { Content = session, Success = true };
        }

        [HttpPost]
        public GCResponse Logoff(string session)
        {
            new AuthenticationBus().DoLogoff(session);
            return new GCResponse { Success = true };
        }
    }
}
