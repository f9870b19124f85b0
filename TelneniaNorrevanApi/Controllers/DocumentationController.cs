using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.DocumentationModule.Business;
using Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    /// <summary>
    /// Describes the API itself; each call builds a new generator.
    /// </summary>
    public class DocumentationController : ApiController
    {
        [HttpGet]
        public DescricaoApi Get()
        {
            return new ApiGenerator().Get();
        }

        [HttpGet]
        public PostmanCollection Postman()
        {
            // The result can be imported into Postman.
            return new PostmanGenerator().Get();
        }
    }
}
