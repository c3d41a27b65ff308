// Route of the HTTP stand-in for the program's cross-domain proxy (GET/POST /OGCProxy/proxy.ashx?<address>, which
// 316's DDModule.GetUrl puts before each DingTalk, WeChat Work and WeChat service account API address when the setting
// OGCProxyAddr names it: http://127.0.0.1:8120/ in web.config) and the sign-in and message APIs behind it. A plain
// stand-in: a token for the corp id and secret the test gives (errcode 40001 else), the account of a sign-in code it
// gives (40029 else), a WeChat Work app it names (40056 else), a service account's followers and tags, and each message
// sent to a known user or follower kept in Sent (address path and body) with errcode 0 and a msgid; 40003 for a user it
// does not know. DingTalk's TOP gateway (/router/rest) takes a work notice to a known user (its form kept in Sent).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class ThirdPartyApis
    {
        public string CorpId = "", CorpSecret = "", Token = Guid.NewGuid().ToString("N");
        /// <summary>Sign-in code → user id.</summary>
        public Dictionary<string, string> Codes = new Dictionary<string, string>();
        /// <summary>User id → its details (name, mobile...).</summary>
        public Dictionary<string, JObject> Users = new Dictionary<string, JObject>();
        /// <summary>The service account's tags (name → followers); its followers are those of every tag.</summary>
        /// <summary>WeChat Work apps (agent id → name).</summary>
        public Dictionary<string, string> Agents = new Dictionary<string, string>();
        public Dictionary<string, List<string>> Tags = new Dictionary<string, List<string>>();
        public List<KeyValuePair<string, JObject>> Sent = new List<KeyValuePair<string, JObject>>();
    }

    public partial class SmsGateway
    {
        public SmsGateway OGCProxy(ThirdPartyApis apis)
        {
            return Route("/OGCProxy/proxy.ashx", (context, p, body) =>
            {
                Uri target = new Uri(Uri.UnescapeDataString(context.Request.Url.Query.Substring(1)));
                var q = ParseQuery(target.Query);
                string path = target.AbsolutePath.Replace("/cgi-bin/", "/");
                Func<int, string, JObject> error = (code, msg) => new JObject { ["errcode"] = code, ["errmsg"] = msg };
                if (path == "/gettoken")
                    return (q["corpid"] == apis.CorpId && q["corpsecret"] == apis.CorpSecret
                        ? new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["access_token"] = apis.Token, ["expires_in"] = 7200 }
                        : error(40001, "invalid credential")).ToString();
                if (path == "/router/rest")
                {
                    // DingTalk's TOP gateway: a work notice (the form's session is the token) to a known user.
                    var form = ParseQuery(body);
                    JObject result = form["session"] != apis.Token ? new JObject { ["success"] = false, ["error_msg"] = "invalid session" }
                        : !apis.Users.ContainsKey(form["userid_list"] ?? "") ? new JObject { ["success"] = false, ["error_msg"] = "invalid userid" }
                        : new JObject { ["success"] = true };
                    if ((bool)result["success"])
                        lock (apis.Sent) apis.Sent.Add(new KeyValuePair<string, JObject>(path, new JObject(form.AllKeys.Select(k => new JProperty(k, form[k])))));
                    return new JObject { [form["method"].Replace('.', '_') + "_response"] = new JObject { ["result"] = result } }.ToString();
                }
                if (q["access_token"] != apis.Token) return error(40001, "invalid credential").ToString();
                string user;
                switch (path)
                {
                    case "/user/getuserinfo":
                        if (!apis.Codes.TryGetValue(q["code"] ?? "", out user)) return error(40029, "invalid code").ToString();
                        return new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["userid"] = user, ["UserId"] = user }.ToString();
                    case "/user/get":
                        if (q["userid"] == null)
                        {
                            var all = apis.Tags.Values.SelectMany(t => t).Distinct().ToList();
                            return new JObject { ["total"] = all.Count, ["count"] = all.Count, ["data"] = new JObject { ["openid"] = new JArray(all) }, ["next_openid"] = "" }.ToString();
                        }
                        JObject detail;
                        if (!apis.Users.TryGetValue(q["userid"], out detail)) return error(60111, "userid not found").ToString();
                        JObject answer = new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["userid"] = q["userid"] };
                        answer.Merge(detail);
                        return answer.ToString();
                    case "/agent/get":
                        string agent;
                        if (!apis.Agents.TryGetValue(q["agentid"] ?? "", out agent)) return error(40056, "invalid agentid").ToString();
                        return new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["agentid"] = q["agentid"], ["name"] = agent, ["close"] = 0 }.ToString();
                    case "/tags/get":
                        return new JObject { ["tags"] = new JArray(apis.Tags.Keys.Select((name, i) => new JObject { ["id"] = 100 + i, ["name"] = name, ["count"] = apis.Tags[name].Count })) }.ToString();
                    case "/user/tag/get":
                        int id = (int)JObject.Parse(body)["tagid"] - 100;
                        if (id < 0 || id >= apis.Tags.Count) return error(40003, "invalid tag").ToString();
                        return new JObject { ["count"] = apis.Tags.Values.ElementAt(id).Count, ["data"] = new JObject { ["openid"] = new JArray(apis.Tags.Values.ElementAt(id)) }, ["next_openid"] = "" }.ToString();
                    default:
                        JObject message = JObject.Parse(body);
                        user = (string)message["touser"];
                        if (!apis.Users.ContainsKey(user ?? "") && !apis.Tags.Values.Any(t => t.Contains(user))) return error(40003, "invalid openid").ToString();
                        lock (apis.Sent)
                        {
                            apis.Sent.Add(new KeyValuePair<string, JObject>(path, message));
                            return new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["msgid"] = apis.Sent.Count }.ToString();
                        }
                }
            });
        }
    }
}
