using System;
using System.Linq;
using System.Security.Principal;
using Telnenia.Norrevan.Api.Extension.SecurityModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.UserModule.Business
{
    public class NorrevanPrincipalCreator : IPrincipalCreator
    {
        /// <summary>
        /// Returns null for a null or empty token, an unknown token or an expired session; callers
        /// treat null as not signed in.
        /// </summary>
        public IPrincipal ObterPrincipalFromSession(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                return null;
            }
            var systemRepository = new SystemRepository();

            // Expiry is compared against local time, so Session.Expires must be stored in local
            // time too.
            var now = DateTime.Now;

            var session = systemRepository.List<Session>().FirstOrDefault(y => y.SessionId == sessionId && y.Expires > now);
            if (session == null)
            {
                return null;
            }

            // The session login is lowered before matching, so User.Login must be stored in lower
            // case or the user is not found.
            var user = systemRepository.List<User>().FirstOrDefault(y => y.Login == session.UserLogin.ToLower());

            if (user == null)
            {
                Validation.Add("GC_USER_NOT_FOUND", null);
                // Ends the request when the session names a login with no user row, so user is
                // non-null below.
                Validation.EndIfInvalid();
            }

            // Storage settings are blank when user.Id is zero, so Client is only read for
            // persisted users.
            var principal = new NorrevanPrincipal(user)
            {
                Scheme = user.Id != 0 ? user.Client.Scheme : "",
                AWSBucket = user.Id != 0 ? user.Client.AWSBucket : "",
                AWSKey = user.Id != 0 ? user.Client.AWSKey : "",
                AWSSecret = user.Id != 0 ? user.Client.AWSSecret : "",


                Session = sessionId
            };
            return principal;
        }
    }
}
