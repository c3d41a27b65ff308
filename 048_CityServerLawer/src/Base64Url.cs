/*
 * Converts between bytes or UTF-8 text and the URL-safe base64 form. That form is standard base64
 * with the '=' padding removed, '+' turned into '-' and '/' into '_'. Decode reverses the
 * character swap and restores the padding from the string length before handing off to
 * Convert.FromBase64String.
 */
using System;
using System.Text;

namespace CityServer.Lawer
{
    /// <summary>
    /// Base64 url编码
    /// </summary>
    public class Base64Url
    {
        /// <summary>
        /// 用utf8编码转换为url的格式
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string UTF8Encode(string arg)
        {
            // Null and empty input both give an empty string, so this never throws on null.
            if (string.IsNullOrEmpty(arg))
            {
                return string.Empty;
            }

            return Encode(Encoding.UTF8.GetBytes(arg));
        }

        /// <summary>
        /// 用utf8方式解码
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string UTF8Decode(string arg)
        {
            byte[] data = Decode(arg);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// 转换为url的格式
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string Encode(byte[] arg)
        {
            string str = System.Convert.ToBase64String(arg);
            // Example: bytes FB FF encode to "+/8=", which becomes "-_8".
            str = str.TrimEnd('=');
            str = str.Replace('+', '-');
            str = str.Replace('/', '_');
            return str;
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static byte[] Decode(string arg)
        {
            string chunk = arg;
            chunk = chunk.Replace('-', '+');
            chunk = chunk.Replace('_', '/');
            // add padding:
            switch (chunk.Length % 4)
            {
                case 0:
                    break;
                case 2:
                    chunk += @"==";
                    break;
                case 3:
                    chunk += @"=";
                    break;
                default:
                    throw new Exception("Illegal base64url string length!");
            }
            return System.Convert.FromBase64String(chunk);
        }
    }
}
