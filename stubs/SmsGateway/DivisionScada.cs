// Route of the HTTP stand-in: the real-time data interface by division that 012's torrotia
// SyncScada_ys and GetSensorRealTimeData_ys read (setting "ScadaYYApiUrl", /yy/GetRealTimeData). With
// the token the test gives (State false otherwise) it answers the readings the test gives whose
// station is among StationIds (all when empty) and whose time is after AfterTime.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway DivisionScada(string token, IList<JObject> readings)
        {
            return Route("/yy/", (context, p, body) =>
            {
                if (context.Request.Headers["token"] != token)
                    return new JObject { ["State"] = false, ["MessageText"] = "token错误" }.ToString();
                JObject request = JObject.Parse(body);
                var stations = new HashSet<string>(((string)request["StationIds"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                DateTime after = DateTime.Parse((string)request["AfterTime"] ?? "1900-01-01");
                return new JObject
                {
                    ["State"] = true, ["MessageText"] = "",
                    ["Response"] = new JArray(readings.Where(r => (stations.Count == 0 || stations.Contains((string)r["StationId"])) && (DateTime)r["Time"] > after))
                }.ToString();
            });
        }
    }
}
