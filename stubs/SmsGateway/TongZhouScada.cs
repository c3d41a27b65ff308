// Route of the HTTP stand-in: the monitoring interface that 012's zalnorix realtime and flow meter
// jobs read (ConfCenter/<solution>/DataSync/zalnorix_scada.json, under /zscada/). From the tags,
// device states and flow meter readings the test gives it answers realtime (each tag's latest value),
// states, flowmeters (each meter's latest row) and flowhistory?stationNo=&startTime=&endTime= (that
// meter's rows in the range; Code of a failure when the meter is unknown).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class TongZhouData
        {
            public Dictionary<string, List<KeyValuePair<DateTime, double>>> Tags = new Dictionary<string, List<KeyValuePair<DateTime, double>>>();
            public List<JObject> States = new List<JObject>();
            public List<JObject> FlowRows = new List<JObject>();
        }

        public SmsGateway TongZhouScada(TongZhouData data)
        {
            return Route("/zscada/", (context, p, body) =>
            {
                switch (context.Request.Url.AbsolutePath.Split('/').Last())
                {
                    case "realtime":
                        return new JObject
                        {
                            ["Code"] = "0", ["Message"] = "",
                            ["Data"] = new JArray(data.Tags.Where(t => t.Value.Count > 0).Select(t => { var v = t.Value.OrderBy(x => x.Key).Last(); return new JObject { ["TAGNAME"] = t.Key, ["TIMESTAMP"] = v.Key.ToString("yyyy-MM-dd HH:mm:ss"), ["VALUE"] = v.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) }; }))
                        }.ToString();
                    case "states":
                        return new JArray(data.States).ToString();
                    case "flowmeters":
                        return new JObject { ["Table"] = new JArray(data.FlowRows.GroupBy(r => (string)r["GPRSNo"]).Select(g => g.OrderBy(r => (DateTime)r["DataTime"]).Last())) }.ToString();
                    case "flowhistory":
                        DateTime start = DateTime.Parse(p["startTime"]), end = DateTime.Parse(p["endTime"]);
                        return new JObject { ["Table"] = new JArray(data.FlowRows.Where(r => (string)r["GPRSNo"] == p["stationNo"] && (DateTime)r["DataTime"] >= start && (DateTime)r["DataTime"] <= end)) }.ToString();
                }
                context.Response.StatusCode = 404;
                return "not found";
            });
        }
    }
}
