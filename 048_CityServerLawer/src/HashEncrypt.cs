/*
 * Static SHA-1 helpers that return hex text. EncryptSha1, which DESEncrypt uses to lengthen short
 * passphrases, delegates to FormsAuthentication. EncryptHash hashes the UTF-16 bytes and keeps
 * BitConverter's dash-separated output.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;

namespace CityServer.Lawer
{
    internal abstract class HashEncrypt
    {
        protected HashEncrypt()
        {
        }

        private static string Encrypt(string cleanStr)
        {
            byte[] clearBytes = Encoding.Default.GetBytes(cleanStr);
            using (SHA1 hasher = new SHA1CryptoServiceProvider())
            {
                string[] hashStrings = BitConverter.ToString(hasher.ComputeHash(clearBytes)).Split('-');
                var sb = new StringBuilder();
                for (var i = 0; i < hashStrings.Length; i++)
                {
                    sb.Append(hashStrings[i]);
                }
                return sb.ToString().Trim();
            }
        }


        public static string EncryptHash(string cleanStr)
        {
            // Create a byte array of the bytes in the string
            var bytes = new UnicodeEncoding().GetBytes(cleanStr);
            // Create a specialized generator from the name
            var generator = (HashAlgorithm)CryptoConfig.CreateFromName("SHA1");
            //EncryptHash the bytes
            var hashedBytes = generator.ComputeHash(bytes);
            // The output has the form 3F-2A-…: 59 characters for the 20-byte digest. It never
            // equals EncryptSha1 of the same text, because the byte encoding and layout differ.
            return BitConverter.ToString(hashedBytes);
        }

        /// <summary>
        /// Encrypt password with sha1
        /// </summary>
        /// <param name="oriPassWrd">Original password.</param>
        /// <returns></returns>
        public static string EncryptSha1(string oriPassWrd)
        {
            // Hashes the UTF-8 bytes and returns 40 uppercase hex characters; null input throws
            // ArgumentNullException.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(oriPassWrd, "sha1");
        }

    }
}
