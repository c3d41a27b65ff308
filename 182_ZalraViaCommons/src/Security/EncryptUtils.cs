/*
 * Public entry points for string encryption. The DES methods build a fresh provider from the key
 * string on every call and pass it to DESEncrypt. The SHA method returns HashEncrypt.EncryptSha1
 * of the text.
 */
using ZalraVia.Commons.Security.Encrypt;
using HashEncrypt = MelveTec.Utility.HashEncrypt;
using System.Security.Cryptography;

namespace ZalraVia.Commons.Security
{
    /// <summary>
    /// 加密工具
    /// </summary>
    public class EncryptUtils
    {
        #region DES

        /// <summary>
        /// 加密方法
        /// </summary>
        /// <param name="Text">明文</param>
        /// <param name="Key">密钥</param>
        /// <returns>密文</returns>
        public static string DES_Encrypt(string Text, string Key)
        {
            DESCryptoServiceProvider set = DESEncrypt.CreateKey(Key);
            return DESEncrypt.Encrypt(Text, set);
        }

        /// <summary>
        /// 解密方法
        /// </summary>
        /// <param name="strCypherText">密文</param>
        /// <param name="key">密钥</param>
        /// <returns>明文</returns>
        public static string DES_Decrypt(string strCypherText, string key)
        {
            // The provider is built exactly as in DES_Encrypt, so only the same key string
            // recovers the text.
            DESCryptoServiceProvider set = DESEncrypt.CreateKey(key);
            return DESEncrypt.Decrypt(strCypherText, set);

        }
        #endregion

        #region SHA
        /// <summary>
        /// 提供无密钥的单向加密方法
        /// </summary>
        /// <param name="Text">明文</param>
        /// <returns></returns>
        public static string SHA_EncryptHash(string Text)
        {
            // This is the same hash that CreateKey applies to key strings shorter than 40 bytes.
            return HashEncrypt.EncryptSha1(Text);
        }
        #endregion
    }
}
