/*
 * Encrypts and decrypts text with DES, keyed from a plain string, and also produces SHA1 hex
 * digests. EncryptHelper is the public entry point. DESEncrypt.CreateKey derives the DES key and
 * IV from the key string, hashing short strings with SHA1 first. Encrypt and Decrypt then pass the
 * text through a CryptoStream, with Base64 as the outer format. Encrypt appends a line ending that
 * Decrypt removes, so text only round-trips through this pair used with the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using System.Xml.Serialization;

namespace CityServer.OMS
{
    /// <summary>
    /// Holds only static members; the protected constructor keeps outside code from instantiating
    /// it.
    /// </summary>
    internal abstract class HashEncrypt
    {
        protected HashEncrypt()
        { }

        private static string Encrypt(string cleanStr)
        {
            byte[] myByteArray = Encoding.Default.GetBytes(cleanStr);
            using (var SHA1 = new SHA1CryptoServiceProvider())
            {
                var hashvalue = BitConverter.ToString(SHA1.ComputeHash(myByteArray));
                var buffer = hashvalue.Split('-');
                var sb = new StringBuilder();

                for (var i = 0; i < buffer.Length; i++)
                    sb.Append(buffer[i]);
                return sb.ToString().Trim();
            }
        }

        /// <summary>
        /// Hashes the UTF-16 bytes of the input and returns hyphen-separated hex pairs, unlike
        /// EncryptSha1, which hashes differently encoded bytes and returns unseparated hex.
        /// </summary>
        public static string EncryptHash(string cleanStr)
        {
            var UE = new UnicodeEncoding();
            var message = UE.GetBytes(cleanStr);
            var ashx = (HashAlgorithm)CryptoConfig.CreateFromName("SHA1");
            var HashValue = ashx.ComputeHash(message);
            return BitConverter.ToString(HashValue);
        }

        /// <summary>
        /// Returns the SHA1 digest as 40 hex characters, which gives CreateKey enough bytes to
        /// index.
        /// </summary>
        public static string EncryptSha1(string oriPassWrd)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(oriPassWrd, "sha1");
        }
    }

    internal class DESEncrypt
    {
        /// <summary>
        /// Take a DES key length of 8 bytes as an example. bytKey takes bytes 0 to 7 of the key
        /// string, and bytIV takes bytes 4, 9, 14 and so on up to 39. Index 39 is why strings under
        /// 40 UTF-8 bytes are first replaced by their 40-character SHA1 hex.
        /// </summary>
        public static DESCryptoServiceProvider CreateKey(string strkey)
        {
            //使用缺省密码创建对称算法的新实例 
            var desCrypto = new DESCryptoServiceProvider();
            if (Encoding.UTF8.GetByteCount(strkey) < 40) //如果实际指定密钥少于40个字符则用SHA1算法获取一个40个字节的散列值
            {
                strkey = HashEncrypt.EncryptSha1(strkey);
            }
            byte[] key = Encoding.UTF8.GetBytes(strkey);

            var bytKey = new byte[desCrypto.Key.Length];
            var bytIV = new byte[desCrypto.Key.Length];

            //每8个字符循环取前8个字符用作加密密钥的一部分
            //每8个字符循环取第5个字符用作向量的一部分
            for (var i = 0; i < desCrypto.Key.Length; i++)
            {
                bytKey[i] = key[i];
                bytIV[i] = key[(i + 1) * 5 - 1];
            }
            desCrypto.Key = bytKey;
            desCrypto.IV = bytIV;
            return desCrypto;
        }

        /// <summary>
        /// Accepts only Base64 produced by Encrypt with the same key string. Invalid Base64 makes
        /// Convert.FromBase64String throw a FormatException.
        /// </summary>
        public static string Decrypt(string strCypherText, DESCryptoServiceProvider key)
        {
            //把Base64字符串转换成字节流以作进一步转换 
            var DecryptStream = new MemoryStream(Convert.FromBase64String(strCypherText));

            //创建CryptoStream实现加密数据的流读取 
            var csDecrypt = new CryptoStream(DecryptStream, key.CreateDecryptor(), CryptoStreamMode.Read);

            //创建StreamReader从CryptoStream中读取解密后的明文 
            var DecryptReader = new StreamReader(csDecrypt);
            var strPlainText = DecryptReader.ReadToEnd();
            // Removes the single line terminator that Encrypt's WriteLine appended. If the
            // plaintext had its own trailing newline, that one is kept.
            if (strPlainText.EndsWith("\r\n", StringComparison.Ordinal))
                strPlainText = strPlainText.Substring(0, strPlainText.Length - 2);
            else if (strPlainText.EndsWith("\n", StringComparison.Ordinal))
                strPlainText = strPlainText.Substring(0, strPlainText.Length - 1);
            DecryptReader.Close();
            csDecrypt.Close();
            DecryptStream.Close();

            //返回解密后的值 
            return strPlainText;
        }

        public static string Encrypt(string PlainText, DESCryptoServiceProvider key)
        {
            //创建一个第一级Stream用于存储加密后的数据 
            var EncryptStream = new MemoryStream();

            //创建CryptoStream实现加密数据的流写入 
            var csEncrypt = new CryptoStream(EncryptStream, key.CreateEncryptor(), CryptoStreamMode.Write);

            //创建StreamWriter向CryptoStream中写入要加密的数据 
            var EncryptWriter = new StreamWriter(csEncrypt);
            EncryptWriter.WriteLine(PlainText);
            // Closing the writer flushes the CryptoStream so it emits the final padded block.
            // ToArray must run after this point and still works on the closed MemoryStream.
            EncryptWriter.Close();
            csEncrypt.Close();
            var bytOut = EncryptStream.ToArray();

            //返回以Base64编码后的加密数据 
            EncryptStream.Close();
            return Convert.ToBase64String(bytOut);
        }
    }

    public class EncryptHelper
    {
        /// <summary>
        /// Builds a fresh DES provider from the key string on every call, so no key state is shared
        /// between calls.
        /// </summary>
        public static string DES_Decrypt(string strCypherText, string key)
        {
            DESCryptoServiceProvider desCrypto = DESEncrypt.CreateKey(key);
            return DESEncrypt.Decrypt(strCypherText, desCrypto);
        }

        public static string DES_Encrypt(string Text, string Key)
        {
            DESCryptoServiceProvider desCrypto = DESEncrypt.CreateKey(Key);
            return DESEncrypt.Encrypt(Text, desCrypto);
        }

        public static string SHA_EncryptHash(string Text)
        {
            return HashEncrypt.EncryptSha1(Text);
        }
    }
}
