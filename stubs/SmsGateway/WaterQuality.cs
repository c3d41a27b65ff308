// Route of the HTTP stand-in: the water quality system that 012's water quality jobs read
// (ConfCenter/<solution>/DataSync/waterquality.json and zalnorix_waterquality.json, under /waterquality/).
// online answers the online readings the test gives (success false when it gave none);
// chuchangshui, guanwangshui and yuanshui answer the sample rows of that kind of water it gives.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway WaterQuality(IList<JObject> online, Dictionary<string, List<JObject>> samples)
        {
            return Route("/waterquality/", (context, p, body) =>
            {
                string kind = context.Request.Url.AbsolutePath.Split('/').Last();
                if (kind == "online")
                    return new JObject { ["success"] = online.Count > 0, ["total"] = online.Count, ["rows"] = new JArray(online) }.ToString();
                List<JObject> rows;
                return new JObject { ["success"] = samples.TryGetValue(kind, out rows), ["message"] = "", ["list"] = new JArray(rows ?? new List<JObject>()) }.ToString();
            });
        }
    }
}
