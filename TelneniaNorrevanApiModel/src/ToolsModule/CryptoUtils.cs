using System.Security.Cryptography;
using System.Text;

namespace Telnenia.Norrevan.Api.Model.ToolsModule
{
    public static class CryptoUtils
    {
        private const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A random code of letters and digits of the given length.
        /// </summary>
        public static string CreatePassword(int length)
        {
            // One random byte is used per output character. A length of 0 gives an empty string,
            // and a negative length throws OverflowException.
            var bytes = new byte[length];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(bytes);
            }
            var password = new StringBuilder(length);
            foreach (byte b in bytes)
            {
                // Each byte picks an index from 0 to 61 of CHARS. For example, byte 65 gives 65 %
                // 62 = 3, which is 'D'.
                password.Append(CHARS[b % CHARS.Length]);
            }
            return password.ToString();
        }
    }
}
