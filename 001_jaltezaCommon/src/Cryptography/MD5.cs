using System;
using System.Text;

namespace jalteza.Common.Cryptography
{
    /// <summary>
    /// MD5 hashing of texts.
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// Returns the Base64 form of the MD5 hash of the text's UTF-8 bytes.
        /// </summary>
        public static string Encrypt64(string value)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            }
        }
    }
}
