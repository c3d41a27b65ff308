// Routes of the HTTP stand-in for the work platforms' web APIs that 009's case centre calls (settings QywxApiUrl,
// DingTalkApiUrl, WxAppletApiUrl): /qywx/ (WeChat Work) and /dingtalk/ (DingTalk) give a token to the app id and
// secret the test gives (errcode 40001 else), a JS ticket and the members for that token, and a member's id for a
// sign-in code the test gives (errcode 40029 else); /wxapplet/sns/jscode2session (WeChat mini program) the openid
// of a code the test gives to that app id and secret (errcode 40029 else).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers the app id and secret given, sign-in codes (code → member id or openid) and members (id → name).</summary>
        public SmsGateway WorkPlatforms(string appId, string secret, IDictionary<string, string> codes, IDictionary<string, string> members)
        {
            string token = "token-" + appId;
            JObject refused = new JObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" };
            JArray list = new JArray(members.Select(m => new JObject { ["userid"] = m.Key, ["name"] = m.Value }));
            foreach (string platform in new[] { "/qywx/", "/dingtalk/" })
            {
                bool qywx = platform == "/qywx/";
                Route(platform, (context, p, body) =>
                {
                    string path = context.Request.Url.AbsolutePath.Substring(platform.Length);
                    if (path == "gettoken")
                        return (qywx ? p["corpid"] == appId && p["corpsecret"] == secret : p["appkey"] == appId && p["appsecret"] == secret)
                            ? new JObject { ["errcode"] = 0, ["access_token"] = token, ["expires_in"] = 7200 }.ToString()
                            : new JObject { ["errcode"] = 40001, ["errmsg"] = "invalid credential" }.ToString();
                    if (p["access_token"] != token)
                        return new JObject { ["errcode"] = 40014, ["errmsg"] = "invalid access_token" }.ToString();
                    string member;
                    switch (path)
                    {
                        case "user/getuserinfo":
                            if (!codes.TryGetValue(p["code"] ?? "", out member)) return refused.ToString();
                            return new JObject { ["errcode"] = 0, [qywx ? "UserId" : "userid"] = member }.ToString();
                        case "get_jsapi_ticket":
                            return new JObject { ["errcode"] = 0, ["ticket"] = "ticket-" + appId, ["expires_in"] = 7200 }.ToString();
                        case "user/simplelist":
                            return new JObject { ["errcode"] = 0, ["userlist"] = list }.ToString();
                        case "topapi/user/listsimple":
                            return new JObject { ["errcode"] = 0, ["result"] = new JObject { ["has_more"] = false, ["list"] = list } }.ToString();
                    }
                    return new JObject { ["errcode"] = 404, ["errmsg"] = "unknown api " + path }.ToString();
                });
            }
            return Route("/wxapplet/sns/jscode2session", (context, p, body) =>
            {
                string openid;
                if (p["appid"] != appId || p["secret"] != secret || p["grant_type"] != "authorization_code" || !codes.TryGetValue(p["js_code"] ?? "", out openid))
                    return refused.ToString();
                return new JObject { ["openid"] = openid, ["session_key"] = "session-" + openid }.ToString();
            });
        }
    }
}
