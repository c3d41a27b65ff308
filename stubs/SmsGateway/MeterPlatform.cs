// Route of the HTTP stand-in: the metering platform that 017's SyncStationInfo and SyncSensorData read (the data dictionary's
// 计量数据对接配置/url, under /dlwms/gis/): meter answers the test's meters and daily their readings, each a page of
// {"page":{"page","pageSize"}} as the request asks, with the number of pages.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway MeterPlatform(IList<JObject> meters, IList<JObject> readings)
        {
            return Route("/dlwms/gis/", (context, p, body) =>
            {
                JObject request = JObject.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body);
                int page = (int?)request.SelectToken("page.page") ?? 1, size = (int?)request.SelectToken("page.pageSize") ?? 10;
                IList<JObject> records = context.Request.Url.AbsolutePath.EndsWith("/meter") ? meters
                    : context.Request.Url.AbsolutePath.EndsWith("/daily") ? readings : null;
                if (records == null || page < 1 || size < 1)
                    return new JObject { ["success"] = false, ["code"] = "404", ["msg"] = "no such query", ["message"] = "no such query" }.ToString();
                return new JObject
                {
                    ["success"] = true, ["code"] = "200",
                    ["data"] = new JObject { ["totalPage"] = (int)Math.Ceiling(records.Count / (double)size), ["result"] = new JArray(records.Skip((page - 1) * size).Take(size)) }
                }.ToString();
            });
        }
    }
}
