// Route of the HTTP stand-in for the WeChat business hall's API that 029's PojStatusCallBackOper pushes an installation
// order's step to (its host the dictionary's 微信掌上营业厅地址): GET /thirdApi/Oauth/Authorize (headers Appid, Appsecret)
// gives a code, POST /thirdApi/Oauth/AccessToken (header Code) a token for a code it gave, POST /RqOrder/SyncState (header
// Accesstoken; the order's {orderCode, busKey, stepName, stepTime}) takes the step when the token is one it gave and refuses
// it otherwise. Each step sent is added to steps (order code, step name, "1" when taken, "0" when refused).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway WeiXinHall(List<string[]> steps)
        {
            var codes = new HashSet<string>();
            var tokens = new HashSet<string>();
            Route("/thirdApi/Oauth/Authorize", (context, p, body) =>
            {
                if (string.IsNullOrEmpty(context.Request.Headers["Appid"]))
                    return JsonConvert.SerializeObject(new { Suc = false });
                string code = Guid.NewGuid().ToString("N");
                lock (codes) codes.Add(code);
                return JsonConvert.SerializeObject(new { Suc = true, Result = new { code } });
            });
            Route("/thirdApi/Oauth/AccessToken", (context, p, body) =>
            {
                lock (codes)
                    if (!codes.Remove(context.Request.Headers["Code"] ?? ""))
                        return JsonConvert.SerializeObject(new { Suc = false });
                string token = Guid.NewGuid().ToString("N");
                lock (tokens) tokens.Add(token);
                return JsonConvert.SerializeObject(new { Suc = true, Result = new { AccessToken = token, RefreshToken = Guid.NewGuid().ToString("N"), ExpiresIn = DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss") } });
            });
            return Route("/RqOrder/SyncState", (context, p, body) =>
            {
                JObject step = JObject.Parse(body);
                bool known;
                lock (tokens) known = tokens.Contains(context.Request.Headers["Accesstoken"] ?? "");
                lock (steps) steps.Add(new[] { (string)step["orderCode"], (string)step["stepName"], known ? "1" : "0" });
                return JsonConvert.SerializeObject(new { Suc = known });
            });
        }
    }
}
