/*
 * Encrypts a UTF-8 string with 128-bit AES in ECB mode with PKCS7 padding and returns the
 * ciphertext as Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CityServer.Common
{
    public class AESUtil
    {
        public static string AESEncyptstring(string data, byte[] key)
        {
            RijndaelManaged rij = new RijndaelManaged();
            rij.Mode = CipherMode.ECB;
            rij.Padding = PaddingMode.PKCS7;
            rij.KeySize = 128;
            rij.BlockSize = 128;

            byte[] bdata = Encoding.UTF8.GetBytes(data);
            byte[] iv = new byte[16];
            // The key array must hold at least 16 bytes, or Array.Copy throws; its last 16 bytes
            // become the cipher key, so a 32-byte array uses bytes 16 to 31.
            Array.Copy(key, key.Length - 16, iv, 0, 16);
            rij.Key = iv;

            ICryptoTransform encryptor = rij.CreateEncryptor();
            byte[] result = encryptor.TransformFinalBlock(bdata, 0, bdata.Length);

            return Convert.ToBase64String(result);
        }
    }
}
