// Route of the HTTP stand-in: the hotline system that 012's hotline jobs read (setting
// "HotLineApiUrl", under /hotline/). From the cases, call counts and pressure readings the test gives
// it answers GetHotLineData?date= (that day's cases), callServiceDaily (today's incoming and missed
// calls, each with its change from yesterday), callServiceAccount (agents, waiting and served
// callers), callServiceTrend?time= (the counts whose legend starts with the time) and
// GetCYHistoryData?startDate=&endDate= (the readings of those days). A date that is no date is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class HotLineData
        {
            public List<JObject> Cases = new List<JObject>();
            public int CallInToday, CallInYesterday, MissedToday, MissedYesterday, Agents, Waiting, Served;
            public List<JObject> Trend = new List<JObject>();
            public List<JObject> Readings = new List<JObject>();
        }

        private static JObject Rate(int today, int yesterday)
        {
            return new JObject
            {
                ["num"] = today.ToString(),
                ["rate"] = yesterday == 0 ? "" : Math.Round((today - yesterday) * 100.0 / yesterday, 2).ToString(CultureInfo.InvariantCulture),
                ["arrow"] = today >= yesterday ? "up" : "down"
            };
        }

        public SmsGateway HotLine(HotLineData data)
        {
            return Route("/hotline/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Substring("/hotline/".Length);
                Func<object, string> ok = d => new JObject { ["ret"] = 0, ["message"] = "ok", ["data"] = JToken.FromObject(d).ToString() }.ToString();
                DateTime day, start, end;
                switch (method)
                {
                    case "GetHotLineData":
                        if (!DateTime.TryParse(p["date"], out day))
                            return new JObject { ["ret"] = 1, ["message"] = "日期不正确" }.ToString();
                        return ok(data.Cases.Where(c => DateTime.Parse((string)c["reportTime"]).Date == day.Date));
                    case "GetCYHistoryData":
                        if (!DateTime.TryParse(p["startDate"], out start) || !DateTime.TryParse(p["endDate"], out end))
                            return new JObject { ["ret"] = 1, ["message"] = "日期不正确" }.ToString();
                        return ok(data.Readings.Where(r => (DateTime)r["time"] >= start.Date && (DateTime)r["time"] < end.Date.AddDays(1)));
                    case "callServiceDaily":
                        return new JObject { ["responseCode"] = "0", ["message"] = "ok", ["result"] = new JObject { ["callInTimes"] = Rate(data.CallInToday, data.CallInYesterday), ["misscallTimes"] = Rate(data.MissedToday, data.MissedYesterday) } }.ToString();
                    case "callServiceAccount":
                        return new JObject { ["responseCode"] = "0", ["message"] = "ok", ["result"] = new JObject { ["inServiceAgentAccount"] = data.Agents.ToString(), ["inWaitingCustomerAccount"] = data.Waiting.ToString(), ["servicedCustomerAccount"] = data.Served.ToString() } }.ToString();
                    case "callServiceTrend":
                        return new JObject { ["responseCode"] = "0", ["message"] = "ok", ["result"] = new JArray(data.Trend.Where(t => ((string)t["legend"]).StartsWith(p["time"] ?? "\0"))) }.ToString();
                }
                return new JObject { ["ret"] = 1, ["responseCode"] = "404", ["message"] = "没有该接口：" + method }.ToString();
            });
        }
    }
}
