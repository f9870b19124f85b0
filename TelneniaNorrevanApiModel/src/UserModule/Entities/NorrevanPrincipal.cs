using System.Security.Principal;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// Principal of a signed-in request, with the storage settings of the user's client.
    /// </summary>
    public class NorrevanPrincipal : IPrincipal
    {
        public NorrevanPrincipal(User user)
        {
            User = user;
            // The identity name is the login, so user must not be null.
            Identity = new GenericIdentity(user.Login);
        }

        public User User { get; private set; }
        public IIdentity Identity { get; private set; }
        public string Scheme { get; set; }
        public string AWSBucket { get; set; }
        public string AWSKey { get; set; }
        public string AWSSecret { get; set; }
        public string Session { get; set; }

        public bool IsInRole(string role)
        {
            // This is an exact, case-sensitive match against the user's single role.
            return User.Role == role;
        }
    }
}
