using System.Security.Cryptography;
using System.Text;

namespace Utilities.Encrypt
{
    /// <summary>
    /// Hashes for the checksums that the dashboard sends.
    /// </summary>
    public static class EncryptHelper
    {
        /// <summary>
        /// The MD5 hash of a text's UTF-8 bytes, as 32 lower-case hex digits.
        /// </summary>
        public static string EncodeString2MD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
