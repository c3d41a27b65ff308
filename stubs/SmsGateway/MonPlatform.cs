// Route of the HTTP stand-in: a monitoring-object platform (BizData answers) that 012's galnebex and
// jingzhou sync jobs read (ConfCenter/<solution>/DataSync/<source>.json, under /mon/). From the account,
// station types and stations (each with its fields' latest values and history) the test gives it answers
// GetToken (Code 0 and a token for the right user and password), GetStationType, GetStations (of a
// MonTypeSeq), GetSensors (of a MonSeq), GetSensorRealTimeData (the fields of the ArrTgtInfo stations)
// and GetHistroyData (rows of MonSeq, Time and the FldNames values between SDate and EDate).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class MonStation
        {
            public int Seq, TypeSeq;
            public string Name, Location;
            public double X, Y;
            public Dictionary<string, MonField> Fields = new Dictionary<string, MonField>();
        }

        public class MonField
        {
            public string Name, Unit;
            public List<KeyValuePair<DateTime, double>> Values = new List<KeyValuePair<DateTime, double>>();
        }

        public SmsGateway MonPlatform(string user, string password, Dictionary<int, string> types, IList<MonStation> stations)
        {
            var tokens = new HashSet<string>();
            return Route("/mon/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Split('/').Last();
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                Func<string, string> fail = m => new JObject { ["Code"] = 1, ["msg"] = m, ["Sub_code"] = 0, ["Sub_msg"] = "" }.ToString();
                Func<IEnumerable<JObject>, string> ok = d => new JObject { ["Code"] = 0, ["msg"] = "", ["Biz_data"] = new JArray(d) }.ToString();
                if (method == "GetToken")
                {
                    if ((string)request["user"] != user || (string)request["password"] != password)
                        return fail("用户名或密码错误");
                    string token = Guid.NewGuid().ToString("N");
                    lock (tokens) tokens.Add(token);
                    return ok(new[] { new JObject { ["token"] = token } });
                }
                lock (tokens)
                    if (!tokens.Contains(context.Request.Headers["token"] ?? ""))
                        return fail("令牌无效");
                switch (method)
                {
                    case "GetStationType":
                        return ok(types.Select(t => new JObject { ["fd_seq"] = t.Key, ["fd_name"] = t.Value, ["fd_num"] = stations.Count(s => s.TypeSeq == t.Key) }));
                    case "GetStations":
                        return ok(stations.Where(s => s.TypeSeq == (int)request["MonTypeSeq"]).Select(s => new JObject
                        {
                            ["fd_seq"] = s.Seq, ["fd_id"] = "M" + s.Seq, ["fd_name"] = s.Name, ["fd_location"] = s.Location, ["fd_montypeseq"] = s.TypeSeq, ["fd_x"] = s.X, ["fd_y"] = s.Y
                        }));
                    case "GetSensors":
                        MonStation one = stations.FirstOrDefault(s => s.Seq == (int)request["MonSeq"]);
                        return ok(one == null ? new JObject[0] : one.Fields.Select(f => new JObject { ["fd_fldname"] = f.Key, ["fd_name"] = f.Value.Name, ["fd_alias"] = f.Value.Name }));
                    case "GetSensorRealTimeData":
                        var asked = new HashSet<int>(((JArray)request["ArrTgtInfo"]).Select(a => (int)a["MonSeq"]));
                        return ok(stations.Where(s => asked.Contains(s.Seq)).SelectMany(s => s.Fields.Where(f => f.Value.Values.Count > 0).Select(f => new JObject
                        {
                            ["MonSeq"] = s.Seq, ["TgtSeq"] = 0, ["TgtValue"] = f.Value.Values.OrderBy(v => v.Key).Last().Value, ["TgtFlag"] = 0, ["TgtUnit"] = f.Value.Unit, ["TgtFldName"] = f.Key
                        })));
                    case "GetHistroyData":
                        DateTime start = (DateTime)request["SDate"], end = (DateTime)request["EDate"];
                        var rows = new JArray();
                        foreach (JToken target in (JArray)request["MonTgtArr"])
                        {
                            MonStation s = stations.FirstOrDefault(x => x.Seq.ToString() == (string)target["MonSeq"]);
                            if (s == null) continue;
                            var names = ((string)target["FldNames"] ?? "").Split(',');
                            foreach (var time in s.Fields.Where(f => names.Contains(f.Key)).SelectMany(f => f.Value.Values.Select(v => v.Key)).Where(t => t >= start && t <= end).Distinct().OrderBy(t => t))
                            {
                                var row = new JObject { ["MonSeq"] = s.Seq.ToString(), ["Time"] = time.ToString("yyyy-MM-dd HH:mm:ss") };
                                foreach (var f in s.Fields.Where(f => names.Contains(f.Key)))
                                    foreach (var v in f.Value.Values.Where(v => v.Key == time))
                                        row[f.Key] = v.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                rows.Add(row);
                            }
                        }
                        return new JObject { ["Code"] = 0, ["Biz_data"] = new JObject { ["Rows"] = rows }.ToString() }.ToString();
                }
                return fail("没有该接口：" + method);
            });
        }
    }
}
