// Route of the HTTP stand-in: the revenue system that 012's revenue and WeChat jobs call
// (ConfCenter/<solution>/DataSync/zalnorix.json and torrotia.json name its addresses, under /revenue/).
// From the account, meters, calibers, readings, monthly bills and WeChat subscribers the test gives it
// answers GetToken (a new token for the right user and password), KoujingWHBList, SBZKList (meters,
// paged by pageIndex/pageSize), ChaoBiaoSJLSBListByGSList (readings of the GSList users, or of one
// date), FP_DZListByGS (the bills of a year), SBZK_KZBList (the subscribers of the GSList users) and
// SendWXTempleMsg (kept; State false for an openID that no subscriber has). Other calls need the token.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class RevenueData
        {
            public string UserName, Password;
            public List<JObject> Calibers = new List<JObject>();
            public List<JObject> Meters = new List<JObject>();
            public List<JObject> Readings = new List<JObject>();
            public List<JObject> MonthUses = new List<JObject>();
            public Dictionary<string, string> OpenIDs = new Dictionary<string, string>();
            public List<JObject> WeChatSent = new List<JObject>();
        }

        public SmsGateway Revenue(RevenueData data)
        {
            var tokens = new HashSet<string>();
            return Route("/revenue/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Split('/').Last();
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                Func<string, JObject> fail = m => new JObject { ["State"] = false, ["MessageText"] = m };
                if (method == "GetToken")
                {
                    if ((string)request["UserName"] != data.UserName || (string)request["Password"] != data.Password)
                        return fail("用户名或密码错误").ToString();
                    string token = Guid.NewGuid().ToString("N");
                    lock (tokens) tokens.Add(token);
                    return new JObject { ["State"] = true, ["Data"] = token }.ToString();
                }
                lock (tokens)
                    if (!tokens.Contains(context.Request.Headers["token"] ?? ""))
                        return fail("未登录").ToString();
                var gs = new HashSet<string>(((string)request["GSList"] ?? "").Split(','));
                switch (method)
                {
                    case "KoujingWHBList":
                        return new JObject { ["State"] = true, ["EntityList"] = new JArray(data.Calibers) }.ToString();
                    case "SBZKList":
                        int index = (int?)request["pageIndex"] ?? 1, size = (int?)request["pageSize"] ?? 20;
                        return new JObject
                        {
                            ["State"] = true, ["EntityList"] = new JArray(data.Meters.Skip((index - 1) * size).Take(size)),
                            ["PageCacheEntity"] = new JObject { ["RecordCount"] = data.Meters.Count }
                        }.ToString();
                    case "ChaoBiaoSJLSBListByGSList":
                        string date = (string)request["date"];
                        return new JObject
                        {
                            ["State"] = true,
                            ["EntityList"] = new JArray(data.Readings.Where(r => date != null ? ((string)r["ChaobiaoSJ"]).StartsWith(date) : gs.Contains((string)r["ChaoBiaoHM"])))
                        }.ToString();
                    case "FP_DZListByGS":
                        return new JObject { ["State"] = true, ["Data"] = new JArray(data.MonthUses.Where(m => ((string)m["XZRQ"]).StartsWith((string)request["year"] ?? "\0"))) }.ToString();
                    case "SBZK_KZBList":
                        return new JObject { ["State"] = true, ["EntityList"] = new JArray(data.OpenIDs.Where(o => gs.Contains(o.Key)).Select(o => new JObject { ["GS"] = o.Key, ["WXOpenID"] = o.Value })) }.ToString();
                    case "SendWXTempleMsg":
                        lock (data.WeChatSent) data.WeChatSent.Add(request);
                        return data.OpenIDs.ContainsValue((string)request["JieShouZheID"]) ? new JObject { ["State"] = true }.ToString() : fail("该用户未关注公众号").ToString();
                }
                return fail("没有该接口：" + method).ToString();
            });
        }
    }
}
