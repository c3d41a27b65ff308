/*
 * Encrypts and decrypts strings with DES using the provider's default CBC mode, producing and
 * accepting Base64 ciphertext. Both methods first call getKeyAndIV, which derives an 8-byte key
 * and IV from the shared key string and stores them in static fields that the following lines then
 * read. Plaintext is converted with Encoding.Default in both directions, so both sides must use
 * the same default code page.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Utility
{
    public class EncryUtils
    {
        public static byte[] byKey;
        public static byte[] byIV;
        public string TripleDesEncryptorCBC(string text, string key)
        {

            getKeyAndIV(key);

            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            Byte[] bytes = Encoding.Default.GetBytes(text);

            DES.Key = byKey;
            DES.IV = byIV;
            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock pads and writes the last block; without it, the stream would be
            // missing the final ciphertext bytes.
            cs.FlushFinalBlock();

            var key0 = Convert.ToBase64String(ms.ToArray());

            return key0;
        }

        public string DecryptString(string pToDecrypt, string sKey)
        {
            getKeyAndIV(sKey);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            //指定密文字符串转为byte[]
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);

            des.Key = byKey;
            des.IV = byIV;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);//解密


            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();

            return Encoding.Default.GetString(ms.ToArray());
        }

        //根据私钥生成IV和KEY
        public static void getKeyAndIV(string shareKey)
        {
            string sKey;

            string sIV;

            sKey = shareKey;

            // The IV is the key rotated left by three characters; for example, "abcdefgh" gives
            // "defghabc".
            sIV = shareKey.Substring(3) + shareKey.Substring(0, 3);

            byte[] key0 = Encoding.UTF8.GetBytes(sKey);
            byte[] iv0 = Encoding.UTF8.GetBytes(sIV);

            //将key和iv都转为8位
            byKey = fixEightBytes(key0, 8);
            byIV = fixEightBytes(iv0, 8);

        }

        /// <summary>
        /// Returns the array unchanged when it already has len bytes. Otherwise it cycles through
        /// the input from the start until len bytes are filled, which truncates longer input. For
        /// example, {1,2,3} becomes {1,2,3,1,2,3,1,2}.
        /// </summary>
        public static byte[] fixEightBytes(byte[] bytes, int len)
        {
            if (bytes.Length == len)
                return bytes;

            byte[] novo = new byte[len];
            int b = 0;
            for (int i = 0; i < len; i++)
            {
                if (!(b < bytes.Length))
                    b = 0;

                novo[i] = bytes[b++];
            }

            return novo;
        }
    }
}
