/*
 * Builds a DES provider whose key and IV both come from the bytes of a passphrase, and uses it to
 * encrypt text to Base64 and decrypt it back. When the passphrase is shorter than 40 bytes, its
 * SHA-1 hex text is used instead. Encrypt writes the text with WriteLine, so the ciphertext
 * carries a trailing newline that Decrypt strips. Both directions need a key built by CreateKey
 * from the same passphrase.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace CityServer.Lawer
{
    internal class DESEncrypt
    {
        /// <summary>
        ///   生成key
        /// </summary>
        /// <param name="strkey"></param>
        /// <returns></returns>
        public static DESCryptoServiceProvider CreateKey(string strkey)
        {
            var myKey = new DESCryptoServiceProvider();
            // A SHA-1 hex digest is 40 characters, long enough for the IV indexing below; input of
            // 40 bytes or more is used as it is.
            if (Encoding.UTF8.GetByteCount(strkey) < 40)
            {
                strkey = HashEncrypt.EncryptSha1(strkey);
            }
            var bkey = Encoding.UTF8.GetBytes(strkey);
            var key = new byte[myKey.Key.Length];
            var iv = new byte[myKey.Key.Length];
            // DES keys are 8 bytes, so key takes bytes 0 to 7 and iv takes every fifth byte:
            // indexes 4, 9 and so on up to 39.
            for (var i = 0; i < myKey.Key.Length; i++)
            {
                key[i] = bkey[i];
                iv[i] = bkey[(i + 1) * 5 - 1];
            }
            myKey.Key = key;
            myKey.IV = iv;
            return myKey;
        }

        /// <summary>
        ///   解密
        /// </summary>
        /// <param name="strCypherText">要解密的字符串</param>
        /// <param name="key">解密用的key</param>
        /// <returns></returns>
        public static string Decrypt(string strCypherText, DESCryptoServiceProvider key)
        {
            // Text that is not valid Base64 throws FormatException before any decryption runs.
            var abyCypher = new MemoryStream(System.Convert.FromBase64String(strCypherText));
            var myCs = new CryptoStream(abyCypher, key.CreateDecryptor(), CryptoStreamMode.Read);
            var sr = new StreamReader(myCs);
            var strPlainText = sr.ReadToEnd();
            // Removes exactly one line ending, the one that Encrypt's WriteLine appended.
            if (strPlainText.EndsWith("\r\n"))
                strPlainText = strPlainText.Substring(0, strPlainText.Length - 2);
            else if (strPlainText.EndsWith("\n"))
                strPlainText = strPlainText.Substring(0, strPlainText.Length - 1);
            sr.Close();
            myCs.Close();
            abyCypher.Close();
            return strPlainText;
        }

        /// <summary>
        ///   将要加密的字符串转换为 Byte 数组。
        ///   创建 MemoryStream 以保存加密的数据。
        ///   创建串行化流 (CryptoStream) 并将它链接到内存流 和 加密密钥。   CryptoStream 充当加密对象转换器。
        ///   使用 Write 方法将数据写入 CryptoStream 。在此点它被加密。
        ///   或者，您可以使用 ToArray 方法将流转换为 Byte 数组（另请参阅example）。
        ///   再加密后的 转成64位字符
        /// </summary>
        /// <param name="PlainText">The plain text.</param>
        /// <param name="key">加密用的key</param>
        /// <returns></returns>
        public static string Encrypt(string PlainText, DESCryptoServiceProvider key)
        {
            var ms = new MemoryStream();
            var encStream = new CryptoStream(ms, key.CreateEncryptor(), CryptoStreamMode.Write);
            var sEncrypt = new StreamWriter(encStream);
            sEncrypt.WriteLine(PlainText);
            // Closing the writer and the crypto stream flushes the final padded block into ms.
            // MemoryStream.ToArray still works after the stream is closed.
            sEncrypt.Close();
            encStream.Close();
            var bout = ms.ToArray();
            ms.Close();
            return System.Convert.ToBase64String(bout);
        }
    }
}
