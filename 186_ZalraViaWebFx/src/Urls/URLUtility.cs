/*
 * Normalizes URL strings and matches a URL against a case-insensitive pattern in which an asterisk
 * stands for any run of characters.
 */
using System;
using System.Text.RegularExpressions;

namespace ZalraVia.WebFx.Urls
{
    public class URLUtility
    {
        /// <summary>
        /// 对URL进行格式整理，将反斜杠换成斜杠，在前面加上/
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static String FormatURL(String url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            // Trims the URL, turns backslashes into slashes and adds a leading slash, so " a\b "
            // becomes "/a/b". A null or empty input returns "".
            url = url.Trim().Replace("\\", "/");
            if (!url.StartsWith("/")) url = "/" + url;
            return url;
        }

        /// <summary>
        /// 按类似/system/*的格式进行路径匹配;
        /// <para> * : 匹配零个或多个任意字符。</para>
        /// <para>与字符大小写无关。</para>
        /// </summary>
        /// <param name="url"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static bool MatchURLWithAsterisk(String url, String pattern)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(pattern)) return false;
            // These three patterns accept any non-empty URL without building a regex. A pattern
            // with no asterisk must equal the URL, ignoring case.
            if (pattern.Equals("*") || pattern.Equals("*.*") || pattern.Equals("/*")) return true;
            int pos = pattern.IndexOf("*");
            if (pos == -1) {
                return String.Compare(url, pattern, true) == 0;
            } else {
                String pat = "^" + Regex.Escape(pattern).Replace("\\*", "(.*)").Replace("\\ ", " ") + "$";
                bool result = Regex.IsMatch(url, pat, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                return result;
            }
        }


    }
}
