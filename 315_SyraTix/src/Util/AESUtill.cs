/*
 * Encrypts and decrypts UTF-8 strings with AES-128 in CBC mode with PKCS7 padding, exchanging
 * ciphertext as Base64. Both directions use one cached RijndaelManaged built from the class key,
 * so text encrypted here decrypts here.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace SyraTix.Util
{
    public class AESUtill
    {
        /// <summary>
        /// AES加密算法
        /// </summary>
        /// <param name="plainText">明文字符串</param>
        /// <returns>字符串</returns>
        public static string doEncryptAES(string plainText)
        {
            //将明文字符串转为字节数组
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(plainText);
            RijndaelManaged rijndaelManaged = getRijndaelManaged(key);
            //将加密后的字节数组转换成字符串
            return Convert.ToBase64String(Encrypt(toEncryptArray, rijndaelManaged));
        }

        /// <summary>
        /// AES解密算法
        /// </summary>
        /// <param name="encryptedText">密文（base64格式）</param>
        /// <returns>字符串</returns>
        public static string doDecryptAES(string encryptedText)
        {
            //将Base64有效字符串转换为它的等效8位无符号整数数组。
            Byte[] toEncryptedArray = Convert.FromBase64String(encryptedText);
            RijndaelManaged rijndaelManaged = getRijndaelManaged(key);
            //将解密后的字节数组转换成字符串
            return Encoding.UTF8.GetString(Decrypt(toEncryptedArray, rijndaelManaged));

        }

        private static RijndaelManaged RijndaelManagedInstance = null;

        /// <summary>
        /// Builds the cipher once and returns that same instance afterwards, ignoring secretKey on
        /// later calls. The key's UTF-8 bytes are copied into a 16-byte array, truncated when
        /// longer and zero-filled when shorter: a 20-byte key keeps its first 16 bytes, and a
        /// 10-byte key gets six zero bytes. The same 16 bytes serve as both key and IV.
        /// </summary>
        private static RijndaelManaged getRijndaelManaged(String secretKey)
        {
            if (RijndaelManagedInstance != null)
                return RijndaelManagedInstance;

            byte[] keyArray = new byte[16];
            byte[] secretKeyByteArray = Encoding.UTF8.GetBytes(secretKey);
            Array.Copy(secretKeyByteArray, keyArray, Math.Min(keyArray.Length, secretKeyByteArray.Length));
            RijndaelManagedInstance = new RijndaelManaged
            {
                Mode = CipherMode.CBC,//ECB,CBC,CFB,CTS,CBC,OFB
                Padding = PaddingMode.PKCS7,//PKCS7
                KeySize = 128,
                BlockSize = 128,
                Key = keyArray,
                IV = keyArray
            };
            return RijndaelManagedInstance;
        }
        private static String key = "<AES_KEY>";

        /// <summary>
        /// A fresh encryptor is made per call. TransformFinalBlock pads and encrypts in one step,
        /// so even empty input yields one 16-byte block.
        /// </summary>
        private static byte[] Encrypt(byte[] plainBytes, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateEncryptor()
                .TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        }

        /// <summary>
        /// The input must be whole 16-byte blocks with valid padding, otherwise TransformFinalBlock
        /// throws; bad Base64 already throws in doDecryptAES, and neither exception is caught.
        /// </summary>
        private static byte[] Decrypt(byte[] encryptedData, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateDecryptor()
                .TransformFinalBlock(encryptedData, 0, encryptedData.Length);
        }
    }
}
