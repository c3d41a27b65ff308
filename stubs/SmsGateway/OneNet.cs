// Route of the HTTP stand-in: the OneNET device platform that 012's normeno/GetSensorRealTimeData reads
// (ConfCenter/<solution>/DataSync/onenet.json, under /onenet/devices/). With the api-key header the test
// gives, devices/{id} answers the device (title and datastreams) and devices/{id}/datastreams/{ds} the
// stream's current value, from the devices the test gives; errno 2 for a wrong key, 3 for an unknown device.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class OneNetDevice
        {
            public string Id, Title;
            public Dictionary<string, KeyValuePair<DateTime, string>> Streams = new Dictionary<string, KeyValuePair<DateTime, string>>();
        }

        public SmsGateway OneNet(string apiKey, IList<OneNetDevice> devices)
        {
            return Route("/onenet/devices/", (context, p, body) =>
            {
                string[] path = context.Request.Url.AbsolutePath.Substring("/onenet/devices/".Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
                if (context.Request.Headers["api-key"] != apiKey)
                    return new JObject { ["errno"] = 2, ["error"] = "auth failed" }.ToString();
                OneNetDevice device = devices.FirstOrDefault(d => d.Id == path[0]);
                if (device == null || (path.Length == 3 && !device.Streams.ContainsKey(path[2])))
                    return new JObject { ["errno"] = 3, ["error"] = "not found" }.ToString();
                if (path.Length == 3)
                {
                    var stream = device.Streams[path[2]];
                    return new JObject { ["errno"] = 0, ["error"] = "succ", ["data"] = new JObject { ["id"] = path[2], ["update_at"] = stream.Key.ToString("yyyy-MM-dd HH:mm:ss"), ["current_value"] = stream.Value } }.ToString();
                }
                return new JObject
                {
                    ["errno"] = 0, ["error"] = "succ",
                    ["data"] = new JObject { ["id"] = device.Id, ["title"] = device.Title, ["online"] = true, ["datastreams"] = new JArray(device.Streams.Keys.Select(k => new JObject { ["id"] = k, ["unit"] = "" })) }
                }.ToString();
            });
        }
    }
}
