using System;
using System.IO;
using System.Web;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.DataModule;

namespace Telnenia.Norrevan.Tests
{
    /// <summary>
    /// A web request for the test's duration: HttpContext.Current with a request and a response,
    /// ended like a request end with SessionProvider.CloseSessions.
    /// </summary>
    public sealed class RequestContext : IDisposable
    {
        static RequestContext()
        {
            // Mono's System.Web reads settings through the application's Web.config, as under the
            // API's host: the test folder is made the application and its App.config the Web.config.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            // The object maps, registered once as at the API's start.
            SystemRepository.RegisterMappings();
            ClientRepository.RegisterMappings();
        }

        public RequestContext()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
        }

        public void Dispose()
        {
            try
            {
                SessionProvider.CloseSessions();
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
