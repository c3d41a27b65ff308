/*
 * Three ways to turn a string into a SHA-1 hex digest, differing in text encoding and output
 * format, so the same input yields a different string from each. The class is abstract and cannot
 * be instantiated, so only its static members are used.
 */
using System;
using System.Text;
using System.Security.Cryptography; // 包含加密名字空间
using System.Web.Security;          // FormsAuthentication需要名字空间

namespace MelveTec.Utility
{
    abstract class HashEncrypt
    {
        #region SHA1
        ///   <summary>   
        ///   获取字符串SHA1加密串
        ///   </summary>   
        ///   <param   name="oriPassWrd">oriPassWrd为要加密的字符串</param>   
        ///   <returns></returns>   
        public static string EncryptSha1(string oriPassWrd)
        {

            string encryPassWrd = "";
            // The ASP.NET helper returns the 20-byte digest as 40 uppercase hex characters with no
            // separators.
            encryPassWrd = FormsAuthentication.HashPasswordForStoringInConfigFile(oriPassWrd, "sha1");   //Sha1是大写的   
            
            return encryPassWrd;
        }

        #endregion
        #region 方案一

        /// <summary>
        /// SHA1加密算法
        /// </summary>
        /// <param name="cleanStr"></param>
        /// <returns></returns>
        private static string Encrypt(string cleanStr)
        {
            // Encoding.Default is the system's ANSI code page, so non-ASCII input hashes
            // differently on machines with different settings.
            var enc = Encoding.Default;
            byte[] buffer = enc.GetBytes(cleanStr);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            try
            {
                byte[] result = sha1.ComputeHash(buffer);
                string strResult = BitConverter.ToString(result);
                // BitConverter gives pairs like "0A-1B-…"; splitting on '-' and appending the
                // parts drops the dashes, leaving 40 hex digits.
                string[] strings = strResult.Split('-');
                var sb = new StringBuilder();
                for (int i = 0; i < strings.Length; i++)
                {
                    sb.Append(strings[i]);
                }
                return sb.ToString().Trim();
            }
            finally
            {
                if (sha1 != null) sha1.Dispose();
            }
        }
        #endregion
        #region 方案二
        /// <summary>
        /// 哈希加密
        /// </summary>
        /// <param name="cleanStr"></param>
        /// <returns></returns>
        public static string EncryptHash(string cleanStr)
        {
            var unicodeEncoding = new UnicodeEncoding();
            // UnicodeEncoding produces UTF-16 little-endian bytes, two per ASCII character, so
            // "ab" hashes four bytes here.
            byte[] buffer = unicodeEncoding.GetBytes(cleanStr);
            HashAlgorithm sha1 = (HashAlgorithm)CryptoConfig.CreateFromName("SHA1");
            byte[] result = sha1.ComputeHash(buffer);
            // The dashes are kept here: 20 bytes give 40 hex digits plus 19 dashes, 59 characters
            // in all.
            return BitConverter.ToString(result);
        }
        #endregion

    }

}
