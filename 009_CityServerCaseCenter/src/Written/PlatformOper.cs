// The work platforms' sign-in and contacts that the case centre's contract names (WeChat mini program,
// WeChat Work, DingTalk), written from its models of their answers (AppToken, Ticket, MinAppConfig,
// QywxUserID, AppUserList, DdUserList): each platform's web API at its setting (WxAppletApiUrl, QywxApiUrl,
// DingTalkApiUrl; the mini program's WxAppletAppId and WxAppletSecret), and an account bound to a user in
// FLOW_USERS' wxid (type wx) or ddid (type dd).
using CityServer.CaseCenter.Model;
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// Calls the WeChat Work and DingTalk web APIs and the mini program's session API, and binds or
    /// looks up platform accounts in FLOW_USERS. Every platform call first fetches a fresh access
    /// token with the given credentials; nothing is kept between calls.
    /// </summary>
    public static class PlatformOper
    {
        private static string Api(string setting, string defaultUrl)
        {
            string url = ConfigurationManager.AppSettings[setting];
            // A configured base URL is made to end in exactly one slash so that paths can be
            // appended. When the setting is missing or blank, the default, which already ends in a
            // slash, is used.
            return string.IsNullOrWhiteSpace(url) ? defaultUrl : url.TrimEnd('/') + "/";
        }

        private static string QywxApi { get { return Api("QywxApiUrl", "https://qyapi.weixin.qq.com/cgi-bin/"); } }
        private static string DingTalkApi { get { return Api("DingTalkApiUrl", "https://oapi.dingtalk.com/"); } }

        /// <summary>
        /// Sends a GET when form is null, otherwise a form-encoded POST of the form text. The
        /// answer is read as UTF-8 and parsed as JSON into T; network and HTTP errors are thrown by
        /// WebClient.
        /// </summary>
        private static T Call<T>(string url, string form = null)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                string text;
                if (form == null)
                {
                    text = client.DownloadString(url);
                }
                else
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    text = client.UploadString(url, form);
                }
                return JsonConvert.DeserializeObject<T>(text);
            }
        }

        private static string Q(string value)
        {
            // Escapes a value for a URL query string; null becomes an empty value.
            return Uri.EscapeDataString(value ?? "");
        }

        private static string QywxToken(string corpId, string secret)
        {
            AppToken token = Call<AppToken>(QywxApi + "gettoken?corpid=" + Q(corpId) + "&corpsecret=" + Q(secret));
            // Throws on a nonzero errcode or an empty token, so every method needing a token fails
            // with an exception rather than an empty answer.
            if (token.errcode != 0 || string.IsNullOrEmpty(token.access_token))
            {
                throw new Exception("企业微信鉴权失败：" + token.errmsg);
            }
            return token.access_token;
        }

        private static string DingTalkToken(string appkey, string secret)
        {
            AppToken token = Call<AppToken>(DingTalkApi + "gettoken?appkey=" + Q(appkey) + "&appsecret=" + Q(secret));
            if (token.errcode != 0 || string.IsNullOrEmpty(token.access_token))
            {
                throw new Exception("钉钉鉴权失败：" + token.errmsg);
            }
            return token.access_token;
        }

        /// <summary>
        /// JS-SDK的签名：sha1("jsapi_ticket=..&amp;noncestr=..&amp;timestamp=..&amp;url=..")
        /// </summary>
        private static MinAppConfig Signature(string ticket, string url, string agentId, string corpId)
        {
            MinAppConfig config = new MinAppConfig { agentId = agentId, corpId = corpId };
            // The nonce is the first 16 hex digits of a new GUID, and the timestamp is whole
            // seconds of Unix time.
            config.nonceStr = Guid.NewGuid().ToString("N").Substring(0, 16);
            config.timeStamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            using (SHA1 sha1 = SHA1.Create())
            {
                // The four fields are joined in this fixed order and hashed as given; the
                // signature is the 40-character lowercase hex of the SHA-1 digest.
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes("jsapi_ticket=" + ticket + "&noncestr=" + config.nonceStr + "&timestamp=" + config.timeStamp + "&url=" + url));
                config.signature = string.Concat(hash.Select(b => b.ToString("x2")));
            }
            return config;
        }

        /// <summary>小程序登录凭证换取openid</summary>
        public static string GetWxAppletOpenid(string jsCode)
        {
            // The app id and secret come from settings. An answer without openid, such as an error
            // reply, gives an empty string.
            var session = Call<Dictionary<string, object>>(Api("WxAppletApiUrl", "https://api.weixin.qq.com/") + "sns/jscode2session?appid=" + Q(ConfigurationManager.AppSettings["WxAppletAppId"])
                + "&secret=" + Q(ConfigurationManager.AppSettings["WxAppletSecret"]) + "&js_code=" + Q(jsCode) + "&grant_type=authorization_code");
            object openid;
            return session.TryGetValue("openid", out openid) ? Convert.ToString(openid) : "";
        }

        /// <summary>钉钉免登授权码换取用户ID</summary>
        public static string GetDdAppletOpenid(string appkey, string secret, string jsCode)
        {
            // Trades the one-time code for the DingTalk user id; the result is empty when the
            // answer has no userid.
            var user = Call<Dictionary<string, object>>(DingTalkApi + "user/getuserinfo?access_token=" + Q(DingTalkToken(appkey, secret)) + "&code=" + Q(jsCode));
            object userid;
            return user.TryGetValue("userid", out userid) ? Convert.ToString(userid) : "";
        }

        public static MinAppConfig GetDdSignature(string appkey, string secret, string url, string agentId, string corpId)
        {
            // Gets a token, then a JS-API ticket, then signs the ticket for url; agentId and
            // corpId are only copied into the config.
            Ticket ticket = Call<Ticket>(DingTalkApi + "get_jsapi_ticket?access_token=" + Q(DingTalkToken(appkey, secret)));
            return Signature(ticket.ticket, url, agentId, corpId);
        }

        /// <summary>企业微信授权码换取成员UserID</summary>
        public static string GetQywqID(string corpid, string secret, string code)
        {
            QywxUserID user = Call<QywxUserID>(QywxApi + "user/getuserinfo?access_token=" + Q(QywxToken(corpid, secret)) + "&code=" + Q(code));
            // An answer without UserId gives an empty string instead of null.
            return user.UserId ?? "";
        }

        public static MinAppConfig GetQywxSignature(string secret, string url, string agentId, string corpId)
        {
            // corpId serves both as the corp id for the token and as the value copied into the
            // config.
            Ticket ticket = Call<Ticket>(QywxApi + "get_jsapi_ticket?access_token=" + Q(QywxToken(corpId, secret)));
            return Signature(ticket.ticket, url, agentId, corpId);
        }

        public static Results<UserList> GetQywxUserList(string secret, string corpId)
        {
            // department_id=1 with fetch_child=1 asks for the members of department 1 and all its
            // sub-departments.
            AppUserList users = Call<AppUserList>(QywxApi + "user/simplelist?access_token=" + Q(QywxToken(corpId, secret)) + "&department_id=1&fetch_child=1");
            return UserLists(users.userlist);
        }

        public static Results<UserList> GetDdUserList(string appkey, string secret)
        {
            // A form-encoded POST for the first page (cursor 0) of at most 100 users in department
            // 1. A missing result gives an empty list.
            DdUserList users = Call<DdUserList>(DingTalkApi + "topapi/user/listsimple?access_token=" + Q(DingTalkToken(appkey, secret)), "dept_id=1&cursor=0&size=100");
            return UserLists(users.result == null ? null : users.result.list);
        }

        private static Results<UserList> UserLists(List<UserInfoItem> users)
        {
            Results<UserList> results = new Results<UserList>();
            // Maps each user's name to title and userid to key; a null list gives an empty result.
            results.getMe = (users ?? new List<UserInfoItem>()).Select(u => new UserList { title = u.name, key = u.userid }).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        private static string Column(string type)
        {
            // Only "wx" and "dd" map to a column, and that column name is the only part of the SQL
            // not passed as a parameter; any other type is refused before a query is built.
            switch (type)
            {
                case "wx": return "wxid";
                case "dd": return "ddid";
                default: return null;
            }
        }

        /// <summary>绑定用户（工号）的平台账号；空为成功</summary>
        public static string BindAppletOpenid(string username, string openid, string type)
        {
            string column = Column(type);
            if (column == null || string.IsNullOrWhiteSpace(openid))
            {
                // An unknown type is reported before an empty openid.
                return column == null ? "平台类型无效：" + type : "openid不能为空";
            }
            string err;
            int count = DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set " + column + "=@openid where 工号=@username",
                new[] { new SqlParameter("@openid", openid), new SqlParameter("@username", username ?? "") }, out err);
            // Returns the error text first; otherwise an empty string when a user row changed,
            // else 用户不存在. Users are matched by 工号 here.
            return !string.IsNullOrWhiteSpace(err) ? err : count > 0 ? "" : "用户不存在：" + username;
        }

        /// <summary>平台账号所绑定用户的token；未绑定时为空</summary>
        public static string OpenidGetToken(string openid, string type)
        {
            string column = Column(type);
            if (column == null || string.IsNullOrEmpty(openid))
            {
                return "";
            }
            // Unknown types, empty openids and accounts bound to no user all give an empty string;
            // otherwise the token is made for the bound user's 工号.
            string loginName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工号 from FLOW_USERS where " + column + "=@openid", new[] { new SqlParameter("@openid", openid) }));
            return string.IsNullOrEmpty(loginName) ? "" : new CityServer.Services.REST().GenerateTokenStrQuick(loginName);
        }

        /// <summary>解除用户的平台账号绑定；空为成功</summary>
        public static string UnBindAppletOpenid(string userId, string type)
        {
            string column = Column(type);
            if (column == null)
            {
                return "平台类型无效：" + type;
            }
            string err;
            // Clears the column for the user found by 用户ID, unlike BindAppletOpenid, which matches
            // 工号. A user with nothing bound still counts as success.
            int count = DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set " + column + "=NULL where 用户ID=@userId",
                new[] { new SqlParameter("@userId", userId ?? "") }, out err);
            return !string.IsNullOrWhiteSpace(err) ? err : count > 0 ? "" : "用户不存在：" + userId;
        }
    }
}
