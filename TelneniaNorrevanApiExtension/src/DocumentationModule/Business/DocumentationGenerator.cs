using System.Web;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities;
using System.Web.Http.Description;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Business
{
    /// <summary>
    /// Exposes Web API's ApiExplorer from the global configuration.
    /// </summary>
    public class DocumentationGenerator
    {
        public IApiExplorer Get()
        {
            return GlobalConfiguration.Configuration.Services.GetApiExplorer();
        }
    }
}
