/*
 * Signs URLs with a hash tied to the current session, checks that signature when the request
 * arrives, and derives short codes from the configured seed. AddValidatePara appends a SessionHash
 * parameter computed from the query string plus four characters of the session ID. ValidatePage
 * recomputes the same value from the incoming query and compares the two.
 */
using System;
using System.Web;
using System.Web.UI;
using MelveTec.UI.Configure;
using ZalraVia.Commons.Security;
using MelveTec.UI.Cache;

namespace MelveTec.UI.Security
{
    /// <summary>
    /// 防止用户进行非法的直接url访问，防止某些用户直接利用地址栏访问一些需要权限的页面
    /// </summary>
    public class UrlValidate
    {
        /// <summary>
        /// 验证此刻的页面访问是否合法
        /// </summary>
        /// <returns>合法的请求返回true,否则返回false</returns>
        public static bool ValidatePage(Page page)
        {
            string Hash_Code = page.Request.QueryString["SessionHash"];
            if (!string.IsNullOrEmpty(Hash_Code))
            {
                //当前地址＋Session中的4个字符组合到一起
                string RequestUrl = HttpUtility.UrlDecode(page.Request.QueryString.ToString());
                string _Url="";
                int Index = RequestUrl.IndexOf("SessionHash");
                // The signed part is the text before "SessionHash", minus the "&" that joins them.
                // For example, "id=5&SessionHash=X" gives "id=5". A query that starts with
                // SessionHash signs the empty string, which matches a URL that had no "?".
                if (Index > 0)_Url = RequestUrl.Substring(0, Index - 1);
                // Characters 10 to 13 of the session ID bind the hash to this session, so a link
                // signed in another session does not validate.
                string UrlCode =_Url + page.Session.SessionID.Substring(10, 4);
                // The comparison ignores case.
                if (string.Compare(EncryptUtils.SHA_EncryptHash(WebSiteConfig.ValidateCodeSeed + UrlCode), Hash_Code,true)==0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 将Session加密并添加到访问的Url中
        /// </summary>
        /// <param name="Url">Url地址</param>
        public static void AddValidatePara(Page page, ref string Url)
        {
            if (string.IsNullOrEmpty(Url)) return;
            //当前地址＋Session中的4个字符组合到一起
            string _Url = "", UrlTemp = "";
            int Index = Url.IndexOf("?");
            if (Index > 0) _Url = Url.Substring(Index + 1);
            UrlTemp = _Url + page.Session.SessionID.Substring(10, 4);
            string UrlCode = EncryptUtils.SHA_EncryptHash(WebSiteConfig.ValidateCodeSeed + UrlTemp);
            if(Index>0) Url = Url+"&SessionHash=" + UrlCode;
            else Url = Url + "?SessionHash=" + UrlCode;
        }
        /// <summary>
        /// 随机生成的验证码
        /// </summary>
        /// <param name="RndNum"></param>
        /// <returns></returns>
        public static string GetRandomCode(string RndNum) 
        {
            int Len = 0;
            string Ln = WebSiteConfig.ValidateCodeLength;
            if (!int.TryParse(Ln, out Len))
            {
                Len = 4;
            }
            // An unparsable length falls back to 4, and lengths outside 1 to 27 return an empty
            // string. With Len 4, the result is the four hash characters starting at index 13.
            if (Len <= 0 || Len > 27) return string.Empty;

            string Seed = WebSiteConfig.ValidateCodeSeed;
            string RndStr = EncryptUtils.SHA_EncryptHash(Seed + RndNum.ToString());
            RndStr = RndStr.Substring(13, Len);
            return RndStr;
        }
    }
}
