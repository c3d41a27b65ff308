/*
 * Static entry points for string encryption. The DES pair turn the key string into a provider with
 * DESEncrypt.CreateKey and pass the text and that provider to DESEncrypt, while SHA_EncryptHash
 * forwards to HashEncrypt.EncryptSha1.
 */
namespace MelveTec.Utility
{
    public class EncryptHelper
    {
        //加密字符串
        /// <summary>
        /// 利用DES加密算法加密字符串
        /// </summary>
        /// <param name="Text">需要加密的字符串</param>
        /// <param name="Key">加密的密钥</param>
        /// <returns>加密后的数据</returns>
        public static string DES_Encrypt(string Text, string Key)
        {
            var serviceProvider = DESEncrypt.CreateKey(Key);
            return  DESEncrypt.Encrypt(Text, serviceProvider);
        }

        public static string DES_Decrypt(string strCypherText, string key)
        {
            var serviceProvider = DESEncrypt.CreateKey(key);
            return  DESEncrypt.Decrypt(strCypherText, serviceProvider);
        }

        /// <summary>
        /// Hashing is one-way, so this method has no matching decrypt.
        /// </summary>
        public static string SHA_EncryptHash(string Text)
        {
            return HashEncrypt.EncryptSha1(Text);
        }
    }
}
