using System;
using System.Threading;
using System.Web;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Extension.SecurityModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.UserModule.Business;

namespace Telnenia.Norrevan.Api
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// One creator is shared by all requests, so it must hold no per-request state.
        /// </summary>
        private static readonly IPrincipalCreator PrincipalCreator = new NorrevanPrincipalCreator();

        protected void Application_Start(object sender, EventArgs e)
        {
            GlobalConfiguration.Configure(config =>
            {
                // Routes name the action, e.g. api/Geometry/Post; id may be left out.
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
                config.Filters.Add(new ValidationActionFilter());
                config.Filters.Add(new InvalidRequestFilter());
            });
            // Mappings are registered once at start, before any request opens a repository.
            SystemRepository.RegisterMappings();
            ClientRepository.RegisterMappings();
        }

        /// <summary>
        /// The request's "session" value becomes its principal; without a live session the request
        /// goes on unsigned.
        /// </summary>
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            var principal = PrincipalCreator.ObterPrincipalFromSession(Request.QueryString["session"]);
            if (principal != null)
            {
                Context.User = principal;
                // Both are set: Context.User for ASP.NET code, Thread.CurrentPrincipal for code
                // that reads the thread.
                Thread.CurrentPrincipal = principal;
            }
        }

        protected void Application_EndRequest(object sender, EventArgs e)
        {
            // Runs after every request, so sessions opened while handling it are closed.
            SessionProvider.CloseSessions();
        }
    }
}
