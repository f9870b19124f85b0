using System;
using System.Web;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Business
{
    public class PostmanGenerator
    {
        /// <summary>
        /// Built once per application and cached in the configuration properties; server address
        /// and collection name come from the first request that calls this, and later requests get
        /// the same collection and ids.
        /// </summary>
        public PostmanCollection Get()
        {
            var gConf = GlobalConfiguration.Configuration;
            var request = HttpContext.Current.Request;

            // Under concurrent first calls the builder may run more than once, but only one result
            // is stored and returned.
            return gConf.Properties.GetOrAdd("postmanCollection", k => {

                var url = request.Url;
                var servidor = url.Scheme + "://" + url.Host + ":" + url.Port + request.ApplicationPath;

                var colecao = new PostmanCollection();
                colecao.id = Guid.NewGuid();
                colecao.name = "Norrevan API em " + url.Host;
                colecao.timestamp = DateTime.Now.Ticks;
                colecao.requests = new System.Collections.ObjectModel.Collection<PostmanRequest>();

                var apiExplorer = gConf.Services.GetApiExplorer();
                PostmanRequest solicitacao;
                foreach (var api in apiExplorer.ApiDescriptions)
                {
                    solicitacao = new PostmanRequest();
                    solicitacao.collectionId = colecao.id;
                    solicitacao.id = Guid.NewGuid();
                    solicitacao.method = api.HttpMethod.Method;
                    // Avoids a double slash between the application path and the relative path.
                    solicitacao.url = servidor.TrimEnd('/') + '/' + api.RelativePath;
                    solicitacao.description = api.Documentation;
                    solicitacao.name = api.RelativePath;
                    solicitacao.data = "";
                    solicitacao.headers = "Content-Type: application/json";
                    solicitacao.dataMode = "params";
                    solicitacao.timestamp = 0;
                    colecao.requests.Add(solicitacao);
                }

                return colecao;
            }) as PostmanCollection;
        }
    }
}
