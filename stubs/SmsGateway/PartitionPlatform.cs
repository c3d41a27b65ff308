// Route of the HTTP stand-in: the partition and GIS monitoring platform that 012's zalnovio,
// gismonitor and melvevel sync jobs read (ConfCenter/<solution>/DataSync/<source>.json, under /hz/).
// From the account, monitoring points (with their readings), partitions and monthly sums the test gives
// it answers getToken (status 0 and a token for the right user name and password), and with that token
// consoleGisMapPointInfo, consoleGisMapRealDate (each point's latest reading), interval (the latest
// reading of each point, its id as the meter code), readPartitionTree, readPartitionInfo and readpmusum
// (the sums of the searchMonth asked); a call without the token gets status 1.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class PartitionData
        {
            public string UserName, Password;
            public List<JObject> Points = new List<JObject>();
            public Dictionary<string, List<JObject>> Readings = new Dictionary<string, List<JObject>>();
            public List<JObject> Partitions = new List<JObject>();
            public List<JObject> PartitionInfos = new List<JObject>();
            public Dictionary<string, List<JObject>> MonthSums = new Dictionary<string, List<JObject>>();
        }

        public SmsGateway PartitionPlatform(PartitionData data)
        {
            var tokens = new HashSet<string>();
            return Route("/hz/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Split('/').Last();
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                Func<JObject, string> ok = content => new JObject { ["status"] = "0", ["content"] = content }.ToString();
                if (method == "getToken")
                {
                    if ((string)request["username"] != data.UserName || (string)request["password"] != data.Password)
                        return new JObject { ["status"] = "1", ["content"] = new JObject() }.ToString();
                    string token = Guid.NewGuid().ToString("N");
                    lock (tokens) tokens.Add(token);
                    return ok(new JObject { ["token"] = token });
                }
                lock (tokens)
                    if (!tokens.Contains(context.Request.Headers["token"] ?? ""))
                        return new JObject { ["status"] = "1", ["message"] = "令牌无效" }.ToString();
                Func<string, JObject> latest = id => data.Readings.ContainsKey(id) ? data.Readings[id].OrderBy(r => (string)r["collectedTime"]).LastOrDefault() : null;
                switch (method)
                {
                    case "consoleGisMapPointInfo":
                        return ok(new JObject { ["pointInfos"] = new JArray(data.Points) });
                    case "consoleGisMapRealDate":
                        var real = new JObject();
                        foreach (JObject point in data.Points.Where(x => latest((string)x["pointId"]) != null))
                            real[(string)point["pointId"]] = new JArray(latest((string)point["pointId"]));
                        return ok(new JObject { ["realDate"] = new JObject { ["areaRealDate"] = "", ["pointRealDate"] = real } });
                    case "interval":
                        var result = data.Points.Select(x => latest((string)x["pointId"])).Where(r => r != null).Select(r => (JObject)r.DeepClone()).ToList();
                        foreach (var x in data.Points.Where(x => latest((string)x["pointId"]) != null).Zip(result, (x, r) => new { x, r }))
                            x.r["meterCode"] = x.x["pointId"];
                        return ok(new JObject { ["result"] = new JArray(result), ["count"] = result.Count });
                    case "readPartitionTree":
                        return ok(new JObject { ["partitionSpaceDatas"] = new JArray(data.Partitions) });
                    case "readPartitionInfo":
                        return ok(new JObject { ["partitionInfos"] = new JArray(data.PartitionInfos) });
                    case "readpmusum":
                        List<JObject> sums;
                        return ok(new JObject { ["result"] = new JArray(data.MonthSums.TryGetValue((string)request["searchMonth"] ?? "", out sums) ? sums : new List<JObject>()) });
                }
                return new JObject { ["status"] = "1", ["message"] = "没有该接口：" + method }.ToString();
            });
        }
    }
}
