using System.Security.Principal;

namespace Telnenia.Norrevan.Api.Extension.SecurityModule
{
    /// <summary>
    /// Implementations build the principal for a request from its session id.
    /// </summary>
    public interface IPrincipalCreator
    {
        IPrincipal ObterPrincipalFromSession(string sessionId);
    }
}
