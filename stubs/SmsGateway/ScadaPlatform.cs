// Route of the HTTP stand-in: a monitoring platform with a station tree that 012's sync jobs read
// (ConfCenter/<solution>/DataSync/<source>.json names its addresses, under /scada/). It answers from the
// account and stations (each with its sensors and their readings) the test gives: getToken (Code 0 and
// a new token for the right user name and password, else Code 1), stationTree (the stations under one
// root node; Code 2 for a token it did not give), sensorTree (the same stations, each with its sensors as
// child nodes), realtime (each station's latest readings, From/Size
// paged), history (one station's readings between Begin and End, milliseconds since 1970) and
// realtimeNew (the latest readings of the sensor Ids asked for).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class ScadaStation
        {
            public string StationNo, Name, StationType;
            public double Lng, Lat;
            public List<ScadaSensor> Sensors = new List<ScadaSensor>();
        }

        public class ScadaSensor
        {
            public string Id, Name, Type, Unit;
            public List<KeyValuePair<DateTime, double>> Values = new List<KeyValuePair<DateTime, double>>();
        }

        private static long Milliseconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public SmsGateway ScadaPlatform(string userName, string password, IList<ScadaStation> stations)
        {
            var tokens = new HashSet<string>();
            return Route("/scada/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Split('/').Last();
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                if (method == "getToken")
                {
                    if ((string)request["UserName"] != userName || (string)request["Password"] != password)
                        return new JObject { ["Code"] = 1, ["Message"] = "用户名或密码错误" }.ToString();
                    string token = Guid.NewGuid().ToString("N");
                    lock (tokens) tokens.Add(token);
                    return new JObject { ["Code"] = 0, ["Message"] = "", ["Response"] = new JObject { ["Token"] = token } }.ToString();
                }
                lock (tokens)
                    if (!tokens.Contains((string)request["Token"] ?? ""))
                        return new JObject { ["Code"] = 2, ["Message"] = "Token过期" }.ToString();
                Func<ScadaStation, JObject> station = s => new JObject { ["Sn"] = s.StationNo, ["Name"] = s.Name, ["stationTypeName"] = s.StationType };
                Func<ScadaSensor, KeyValuePair<DateTime, double>, JObject> sensor = (s, v) => new JObject
                {
                    ["Id"] = s.Id, ["Name"] = s.Name, ["Type"] = s.Type, ["Unit"] = s.Unit, ["Value"] = v.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Time"] = Milliseconds(v.Key)
                };
                switch (method)
                {
                    case "stationTree":
                    case "sensorTree":
                        var children = new JArray(stations.Select(s => new JObject
                        {
                            ["Type"] = "station", ["Name"] = s.Name, ["StationNo"] = s.StationNo, ["StationType"] = s.StationType,
                            ["Position"] = new JObject { ["Lng"] = s.Lng.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Lat"] = s.Lat.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                            ["Children"] = method == "sensorTree" ? new JArray(s.Sensors.Select(x => new JObject { ["Type"] = x.Type, ["Name"] = x.Name, ["ObjId"] = x.Id })) : new JArray()
                        }));
                        return new JObject { ["Code"] = 0, ["Response"] = new JObject { ["Type"] = "root", ["Name"] = "全部", ["Children"] = children } }.ToString();
                    case "realtime":
                        int from = (int?)request["From"] ?? 0, size = (int?)request["Size"] ?? 10;
                        var data = stations.Skip(from).Take(size).Select(s => new JObject
                        {
                            ["Station"] = station(s),
                            ["Sensors"] = new JArray(s.Sensors.Where(x => x.Values.Count > 0).Select(x => sensor(x, x.Values.OrderBy(v => v.Key).Last())))
                        });
                        return new JObject { ["Code"] = 0, ["Response"] = new JObject { ["Data"] = new JArray(data), ["Total"] = stations.Count, ["From"] = from, ["Size"] = size } }.ToString();
                    case "history":
                        ScadaStation one = stations.FirstOrDefault(s => s.StationNo == (string)request["StationId"]);
                        long begin = (long?)request["Begin"] ?? 0, end = (long?)request["End"] ?? 0;
                        var sensors = one == null ? new JArray() : new JArray(one.Sensors.Select(x =>
                        {
                            JObject s = sensor(x, new KeyValuePair<DateTime, double>(DateTime.Now, 0));
                            s["Vals"] = new JArray(x.Values.Where(v => Milliseconds(v.Key) >= begin && Milliseconds(v.Key) <= end)
                                .Select(v => new JObject { ["Val"] = v.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Time"] = v.Key.ToString("yyyy-MM-dd HH:mm:ss") }));
                            return s;
                        }));
                        return new JObject { ["Code"] = 0, ["Response"] = new JObject { ["Sensors"] = sensors } }.ToString();
                    case "realtimeNew":
                        var ids = new HashSet<string>(((JArray)request["Ids"] ?? new JArray()).Select(i => (string)i));
                        var values = stations.SelectMany(s => s.Sensors).Where(x => ids.Contains(x.Id) && x.Values.Count > 0).Select(x =>
                        {
                            var last = x.Values.OrderBy(v => v.Key).Last();
                            return new JObject { ["Id"] = x.Id, ["Value"] = last.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Time"] = last.Key.ToString("yyyy-MM-dd HH:mm:ss") };
                        });
                        return new JObject { ["Code"] = 0, ["Response"] = new JArray(values) }.ToString();
                }
                return new JObject { ["Code"] = 1, ["Message"] = "没有该接口：" + method }.ToString();
            });
        }
    }
}
