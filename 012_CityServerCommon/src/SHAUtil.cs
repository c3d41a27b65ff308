/*
 * Hashes a UTF-8 string with SHA-256 into Base64, and ToHex turns such Base64 into lowercase hex,
 * so ToHex(SHA256Encyptstring(s)) gives a 64-character digest.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CityServer.Common
{
    public class SHAUtil
    {
        public static string SHA256Encyptstring(string data)
        {
            byte[] bsha256 = Encoding.UTF8.GetBytes(data);;
            byte[] hasdata = SHA256.Create().ComputeHash(bsha256);
            return Convert.ToBase64String(hasdata);
        }

        public static string ToHex(string data)
        {
            // Input that is not valid Base64 makes this throw a FormatException.
            byte[] hasdata = Convert.FromBase64String(data);
            string str = "";
            for (int i = 0; i < hasdata.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, so 10 gives "0a".
                str += hasdata[i].ToString("x2");
            }
            return str.ToLower();
        }
    }
}
