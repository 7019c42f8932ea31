using System;
using System.Security.Cryptography;
using System.Text;

namespace LorveRia.Controller
{
    /// <summary>
    /// Encrypts a query string before it is put on a URL: the server holding the same key reads it
    /// back. AES-256-CBC with the SHA-256 of the key, a random IV in front of the cipher text, the
    /// whole sent URL-safe Base64 as the single parameter <c>q</c>.
    /// </summary>
    public static class EncryptDecryptQueryStringController
    {
        public const string ParameterName = "q";

        public static string Encrypt(string queryString, string key)
        {
            using Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(queryString ?? string.Empty), aes.IV);
            byte[] payload = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(payload, 0);
            cipher.CopyTo(payload, aes.IV.Length);
            return ParameterName + "=" + Convert.ToBase64String(payload).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
