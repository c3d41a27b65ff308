// Route of the HTTP stand-in: the hotline system that 094's hook submits the reported patrol repair events to, at the
// address of the 通用配置 node 热线系统IP (api/Oauth/Authorize with the app's Appid and Appsecret headers gives a
// one-time code, api/Oauth/AccessToken with it as the Code header a token, api/ManualDataSubmit/Submit with the token
// as the Accesstoken header takes the event). It serves the app the test gives, keeps each event it takes and answers
// Suc; another app, an unknown code or token, or an event without its number gets Suc false and the reason.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<JObject> hotlineEvents = new List<JObject>();
        private readonly HashSet<string> hotlineCodes = new HashSet<string>(), hotlineTokens = new HashSet<string>();

        /// <summary>The events the hotline system took.</summary>
        public List<JObject> HotlineEvents
        {
            get { lock (hotlineEvents) return new List<JObject>(hotlineEvents); }
        }

        public SmsGateway HotlineSubmit(string appId, string appSecret)
        {
            Func<string, string, string> fail = (code, message) => new JObject { ["Suc"] = false, ["ErrCode"] = code, ["ErrMsg"] = message }.ToString();
            Route("/api/Oauth/Authorize", (context, p, body) =>
            {
                if (context.Request.Headers["Appid"] != appId || context.Request.Headers["Appsecret"] != appSecret) return fail("401", "应用不存在");
                string code = Guid.NewGuid().ToString("N");
                lock (hotlineEvents) hotlineCodes.Add(code);
                return new JObject { ["Suc"] = true, ["Result"] = new JObject { ["code"] = code } }.ToString();
            });
            Route("/api/Oauth/AccessToken", (context, p, body) =>
            {
                lock (hotlineEvents)
                    if (!hotlineCodes.Remove(context.Request.Headers["Code"] ?? "")) return fail("402", "身份标识无效");
                string token = Guid.NewGuid().ToString("N");
                lock (hotlineEvents) hotlineTokens.Add(token);
                return new JObject { ["Suc"] = true, ["Result"] = new JObject { ["AccessToken"] = token, ["RefreshToken"] = "", ["ExpiresIn"] = "7200" } }.ToString();
            });
            return Route("/api/ManualDataSubmit/Submit", (context, p, body) =>
            {
                lock (hotlineEvents)
                    if (!hotlineTokens.Contains(context.Request.Headers["Accesstoken"] ?? "")) return fail("403", "令牌无效");
                JObject item = JObject.Parse(body);
                if (string.IsNullOrEmpty((string)item["exterId"])) return fail("400", "缺少exterId");
                lock (hotlineEvents) hotlineEvents.Add(item);
                return new JObject { ["Suc"] = true, ["Result"] = (string)item["exterId"] }.ToString();
            });
        }
    }
}
