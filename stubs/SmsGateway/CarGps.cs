// Route of the HTTP stand-in for the vehicle GPS platform that 026's patrol car jobs read (GetAllPatrolCarInfoForZJ,
// GetSingleCarTraceForZJ; the data dictionary's 车辆轨迹配置信息/请求IP, 用户名, key): under /gps-web/api/, login.jsp gives a
// session for the user and key (password) the test gives (rspCode 1; rspCode 0 and why else); with that session,
// get_gps_r.jsp answers the cars the test gives (their last positions) and get_gps_h.jsp?carId=&startTime=&endTime= (times
// yyyyMMddHHmmss) the track points of that car between those times; another session: rspCode 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class CarGpsPlatform
    {
        public string User, Key;
        /// <summary>The cars (carId, carName, carPlate, teamId, teamName, time, speed, state, lat, lng).</summary>
        public List<JObject> Cars = new List<JObject>();
        /// <summary>carId → its track points (time yyyy-MM-dd HH:mm:ss, lat, lng).</summary>
        public Dictionary<string, List<JObject>> Tracks = new Dictionary<string, List<JObject>>();
    }

    public partial class SmsGateway
    {
        public SmsGateway CarGps(CarGpsPlatform platform)
        {
            string session = "session-" + platform.User;
            return Route("/gps-web/api/", (context, p, body) =>
            {
                string api = context.Request.Url.AbsolutePath.Substring("/gps-web/api/".Length);
                if (api == "login.jsp")
                    return (p["userId"] == platform.User && p["password"] == platform.Key
                        ? new JObject { ["rspCode"] = 1, ["sessionId"] = session }
                        : new JObject { ["rspCode"] = 0, ["rspDesc"] = "用户名或密码错误" }).ToString();
                if (p["sessionId"] != session)
                    return new JObject { ["rspCode"] = 0, ["rspDesc"] = "会话无效" }.ToString();
                if (api == "get_gps_r.jsp")
                    return new JObject { ["rspCode"] = 1, ["list"] = new JArray(platform.Cars) }.ToString();
                if (api != "get_gps_h.jsp")
                    return new JObject { ["rspCode"] = 0, ["rspDesc"] = "未知接口" }.ToString();
                Func<string, DateTime> at = s => DateTime.ParseExact(s, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                DateTime from = at(p["startTime"]), to = at(p["endTime"]);
                List<JObject> track;
                platform.Tracks.TryGetValue(p["carId"] ?? "", out track);
                var points = (track ?? new List<JObject>()).Where(t => DateTime.Parse((string)t["time"], CultureInfo.InvariantCulture) is DateTime time && time >= from && time <= to);
                return new JObject { ["rspCode"] = 1, ["list"] = new JArray(points) }.ToString();
            });
        }
    }
}
