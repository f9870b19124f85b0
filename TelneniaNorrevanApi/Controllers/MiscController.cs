using System.Net.Http;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension;

namespace Telnenia.Norrevan.Api.Controllers
{
    public class MiscController : ApiController
    {
        /// <summary>
        /// The bare text, which the clients read as it is.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage AppVersion(string id)
        {
            return new HttpResponseMessage { Content = new StringContent(EnvironmentSettings.GetAppVersion(id)) };
        }
    }
}
