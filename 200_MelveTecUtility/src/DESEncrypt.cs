/*
 * Encrypts a string with DES into Base64 text and turns it back, using a DESCryptoServiceProvider
 * whose key and IV CreateKey derives from a passphrase. Encrypt and Decrypt must get providers
 * with the same Key and IV. Decrypt removes the line break that Encrypt adds after the text.
 */
using System;
using System.Text;

using System.Security.Cryptography;
using System.IO;

namespace MelveTec.Utility
{
    internal class DESEncrypt
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="PlainText"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Encrypt(string PlainText, DESCryptoServiceProvider key)
        {
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, key.CreateEncryptor(), CryptoStreamMode.Write);
            // WriteLine below appends a line break after the plaintext, which Decrypt strips
            // again.
            StreamWriter sWriter = new StreamWriter(cStream);

            //执行加密
            sWriter.WriteLine(PlainText);
            // Closing the writer flushes it and closes the CryptoStream, which writes the final
            // padded block; reading the MemoryStream before this would miss that block.
            sWriter.Close();
            cStream.Close();
            byte[] _Cipher = mStream.ToArray();//读取内存的数据
            mStream.Close();

            string CipherText = Convert.ToBase64String(_Cipher);//把字节数组转换成字符串
            return CipherText;
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="strCypherText"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Decrypt(string strCypherText, DESCryptoServiceProvider key)
        {
            byte[] _Cipher = Convert.FromBase64String(strCypherText);

            MemoryStream mStream = new MemoryStream(_Cipher);
            CryptoStream cStream = new CryptoStream(mStream, key.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader sReader = new StreamReader(cStream);

            string PlainText = sReader.ReadToEnd();
            // Only one trailing line break is removed, the one Encrypt's WriteLine added, so a
            // plaintext that already ended with a line break keeps its own.
            if (PlainText.EndsWith("\r\n"))
                PlainText = PlainText.Substring(0, PlainText.Length - 2);
            else if (PlainText.EndsWith("\n") || PlainText.EndsWith("\r"))
                PlainText = PlainText.Substring(0, PlainText.Length - 1);
            sReader.Close();
            cStream.Close();
            mStream.Close();

            return PlainText;
        }

        /// <summary>
        /// 静态方法，生成初始化密钥和向量
        /// </summary>
        /// <param name="strkey"></param>
        /// <returns></returns>
        public static DESCryptoServiceProvider CreateKey(string strkey)
        {
            DESCryptoServiceProvider key = new DESCryptoServiceProvider();

            int len = System.Text.Encoding.UTF8.GetByteCount(strkey);
            // A passphrase under 40 UTF-8 bytes is replaced by the result of
            // HashEncrypt.EncryptSha1, because the loop below reads byte indexes up to 39.
            if (len < 40)
                strkey = HashEncrypt.EncryptSha1(strkey);

            byte[] schars = System.Text.Encoding.UTF8.GetBytes(strkey);
            byte[] bt_key = new byte[key.Key.Length];
            byte[] bt_iv = new byte[key.Key.Length];
            for (int i = 0; i < key.Key.Length; i++)
            {
                bt_key[i] = schars[i];
                // For the 8-byte DES key, i runs 0 to 7: the key takes bytes 0 to 7 and the IV
                // takes every fifth byte, 4, 9, 14 up to 39, so schars needs at least 40 bytes.
                bt_iv[i] = schars[(i + 1) * 5 - 1];
            }

            key.Key = bt_key;
            key.IV = bt_iv;

            return key;
        }

    }
}
