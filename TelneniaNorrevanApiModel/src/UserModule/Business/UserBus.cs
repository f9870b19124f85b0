using System;
using System.Security.Cryptography;
using System.Text;

namespace Telnenia.Norrevan.Api.Model.UserModule.Business
{
    public class UserBus : BaseBus
    {
        /// <summary>
        /// SHA-256 of the lower-cased login followed by the password, in lower-case hex; the login
        /// is lowered so the typed and the stored login give the same hash.
        /// </summary>
        public static string CreatePasswordHash(string login, string password)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(login.ToLower() + password));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
