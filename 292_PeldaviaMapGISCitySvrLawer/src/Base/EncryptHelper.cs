/*
 * Provides string hashing and DES string encryption. EncryptHelper is the public entry point. Its
 * DES methods turn a text key into a configured DESCryptoServiceProvider through
 * DESEncrypt.CreateKey and then call DESEncrypt.Encrypt or Decrypt, which exchange data as Base64
 * text. SHA_EncryptHash forwards to HashEncrypt.EncryptSha1. Encrypt appends a line break before
 * encrypting and Decrypt strips it, so a round trip with the same key string returns the original
 * text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 内部类：用于实现Sha1加密功能
    /// </summary>
    internal abstract class HashEncrypt
    {
        /// <summary>
        /// Protected constructor; every member of the class is static.
        /// </summary>
        protected HashEncrypt()
        {

        }

        #region 采用C#自带类库实现的Sha1算法
        /// <summary>
        /// 内部方法：采用C#自带类库实现的Sha1算法
        /// </summary>
        /// <param name="cleanStr">加密前字符串</param>
        /// <returns>加密后字符串</returns>
        private static string Encrypt(string cleanStr)
        {
            // Bytes come from Encoding.Default, the system's active code page; BitConverter's
            // dash-separated hex is then split and rejoined, giving 40 uppercase hex digits with
            // no dashes.
            byte[] buffer = Encoding.Default.GetBytes(cleanStr);
            using (SHA1 sha1 = new SHA1CryptoServiceProvider())
            {

                string[] sArray = BitConverter.ToString(
                                                 sha1.ComputeHash(buffer)
                                                ).Split('-');
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < sArray.Length; i++)
                {
                    sb.Append(sArray[i]);
                }
                return sb.ToString().Trim();
            }
        }
        #endregion

        #region 采用对UNICODE 编码加密算法

        /// <summary>
        /// 根据字符串获得HASH密钥（采用UNICODE编码方式）
        /// </summary>
        /// <param name="cleanStr">要加密的字符串</param>
        /// <returns>加密后的HASH密钥</returns>
        public static string EncryptHash(string cleanStr)
        {
            // Hashes the UTF-16 bytes of the string and, unlike the other methods, returns hex
            // pairs joined by dashes, e.g. 20 digest bytes give 59 characters.
            byte[] sourceByte = new UnicodeEncoding().GetBytes(cleanStr);
            return BitConverter.ToString(((HashAlgorithm)CryptoConfig.CreateFromName("SHA1")).ComputeHash(sourceByte));
        }

        #endregion

        #region 采用FormsAuthentication实现的Sha1算法
        /// <summary>
        /// 采用FormsAuthentication实现的Sha1算法
        /// </summary>
        /// <param name="oriPassWrd">加密前字符串</param>
        /// <returns>加密后字符串</returns>
        public static string EncryptSha1(string oriPassWrd)
        {
            // Returns the SHA1 digest as 40 uppercase hex characters, which CreateKey relies on to
            // have enough bytes for both key and IV.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(oriPassWrd, "sha1");
        }

        #endregion
    }

    internal class DESEncrypt
    {
        /// <summary>
        /// 创建Key
        /// </summary>
        /// <param name="strkey">密钥</param>
        /// <returns></returns>
        public static DESCryptoServiceProvider CreateKey(string strkey)
        {


            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Any key shorter than 40 UTF-8 bytes is replaced by its 40-character SHA1 hex,
            // because the loop below reads byte indexes up to 39; a key of 40 bytes or more is
            // used as given.
            if (System.Text.Encoding.UTF8.GetByteCount(strkey) < 40)
            {
                strkey = HashEncrypt.EncryptSha1(strkey);
            }

            byte[] byKey = System.Text.Encoding.UTF8.GetBytes(strkey);

            // DES keys are 8 bytes, so key and IV both get 8 bytes; sizing the IV from the key
            // length works because the DES block size is also 8 bytes.
            byte[] key = new byte[des.Key.Length];
            byte[] iv = new byte[des.Key.Length];

            for (int i = 0; i < des.Key.Length; i++)
            {
                key[i] = byKey[i];
                // The key takes bytes 0 to 7, and the IV takes every fifth byte at indexes 4, 9,
                // 14 and so on up to 39; e.g. i = 7 gives (7+1)·5−1 = 39.
                iv[i] = byKey[(i + 1) * 5 - 1];
            }

            des.Key = key;
            des.IV = iv;

            return des;
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="strCypherText">要解密的文本</param>
        /// <param name="key">解密密钥</param>
        /// <returns></returns>
        public static string Decrypt(string strCypherText, DESCryptoServiceProvider key)
        {
            // Input must be Base64 produced by Encrypt with the same key string; text that is not
            // valid Base64 throws a FormatException here.
            MemoryStream mStream = new MemoryStream(Convert.FromBase64String(strCypherText));
            CryptoStream cStream = new CryptoStream(mStream, key.CreateDecryptor(), CryptoStreamMode.Read);

            StreamReader sReader = new StreamReader(cStream);

            string val = sReader.ReadToEnd();
            // Removes the line break that Encrypt's WriteLine appended; both \r\n and \n endings
            // are accepted.
            if (val.EndsWith("\r\n"))
                val = val.Substring(0, val.Length - 2);
            else if (val.EndsWith("\n"))
                val = val.Substring(0, val.Length - 1);

            sReader.Close();

            cStream.Close();

            mStream.Close();
            return val;

        }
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
            StreamWriter sWriter = new StreamWriter(cStream);
            // WriteLine appends Environment.NewLine after the text, which Decrypt removes again.
            sWriter.WriteLine(PlainText);
            // Closing the writer and then the crypto stream flushes the final padded block, so
            // ToArray has to come after them; MemoryStream.ToArray still works once the stream is
            // closed.
            sWriter.Close();
            cStream.Close();
            byte[] tmp = mStream.ToArray();
            mStream.Close();

            return Convert.ToBase64String(tmp);
        }

    }

    /// <summary>
    /// 加密解密工具类(加密工具)
    /// </summary>
    public class EncryptHelper
    {
        /// <summary>
        /// DES解密算法
        /// </summary>
        /// <param name="strCypherText">解密前文件内容符</param>
        /// <param name="key">密钥</param>
        /// <returns>解密后文件内容符</returns>
        public static string DES_Decrypt(string strCypherText, string key)
        {
            //建立密钥对象
            System.Security.Cryptography.DESCryptoServiceProvider dessProvider =
                DESEncrypt.CreateKey(key);
            return DESEncrypt.Decrypt(strCypherText, dessProvider);
        }

        /// <summary>
        /// DES加密算法
        /// </summary>
        /// <param name="Text">加密前文件流</param>
        /// <param name="Key">密钥</param>
        /// <returns>加密后文件内容符</returns>
        public static string DES_Encrypt(string Text, string Key)
        {
            System.Security.Cryptography.DESCryptoServiceProvider dessProvider =
                DESEncrypt.CreateKey(Key);
            return DESEncrypt.Encrypt(Text, dessProvider);


        }

        /// <summary>
        /// 计算指定字符串的SHA1哈希值
        /// </summary>
        /// <param name="Text">加密就字符串</param>
        /// <returns>加密后字符串</returns>
        public static string SHA_EncryptHash(string Text)
        {
            // Same output as HashEncrypt.EncryptSha1: 40 uppercase hex characters without
            // separators.
            return HashEncrypt.EncryptSha1(Text);
        }
    }
}
