// Route of the HTTP stand-in: the real-time data forwarder that 012's GetSensorRealTimeData_zc asks
// (http://ip:port/CZRealData, the address the caller gives). It answers each sensor's latest value
// from the readings the test gives, Code 0.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway Forwarder(Dictionary<string, List<KeyValuePair<DateTime, double>>> readings)
        {
            return Route("/CZRealData", (context, p, body) => new JObject
            {
                ["Code"] = 0, ["Message"] = "",
                ["Response"] = new JArray(readings.Where(r => r.Value.Count > 0).Select(r =>
                {
                    var last = r.Value.OrderBy(v => v.Key).Last();
                    return new JObject { ["Id"] = r.Key, ["Value"] = last.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Time"] = last.Key.ToString("yyyy-MM-dd HH:mm:ss") };
                }))
            }.ToString());
        }
    }
}
