// Route of the HTTP stand-in: a platform that signs in by phone number that 012's suncun and peldavex
// sync jobs read (ConfCenter/<solution>/DataSync/<source>.json, under /phone/). login answers a token
// for the phone and password the test gives (an empty token otherwise); data, with that token in the
// header, answers the household meters of the userNames asked (all when none) as success/data, or the
// sensors' latest values as a list when the test gives sensor values instead of meters.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway PhonePlatform(string phone, string password, IList<JObject> meters, IList<JObject> sensorValues)
        {
            var tokens = new HashSet<string>();
            return Route("/phone/", (context, p, body) =>
            {
                if (context.Request.Url.AbsolutePath.EndsWith("/login"))
                {
                    JObject request = JObject.Parse(body);
                    string token = (string)request["phone"] == phone && (string)request["password"] == password ? Guid.NewGuid().ToString("N") : "";
                    lock (tokens) tokens.Add(token);
                    return new JObject { ["token"] = token }.ToString();
                }
                lock (tokens)
                    if (string.IsNullOrEmpty(context.Request.Headers["token"]) || !tokens.Contains(context.Request.Headers["token"]))
                        return new JObject { ["success"] = "false", ["message"] = "未登录" }.ToString();
                if (sensorValues != null)
                    return new JArray(sensorValues).ToString();
                var names = new HashSet<string>((p["userNames"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                var data = meters.Where(m => names.Count == 0 || names.Contains((string)m["userName"])).ToList();
                return new JObject { ["success"] = "true", ["message"] = "", ["total"] = data.Count.ToString(), ["data"] = new JArray(data) }.ToString();
            });
        }
    }
}
