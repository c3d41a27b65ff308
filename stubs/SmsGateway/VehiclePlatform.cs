// Route of the HTTP stand-in for the outside vehicle platform that 162's vehicle jobs read (EvleVel/GasManageREST.svc
// GetAllPatrolCarInfo, GetSingleCarTrace; CarOper at the data dictionary's 车辆配置信息/baseUrl): under /v1/, every request
// signed as the platform asks (sign: MD5, upper hex, of the app's secret, the other parameters' names and values in name
// order, and the secret again; else success false, "签名错误"). token/get?userId= gives a token to the user it knows
// (else success false and why); with a token it gave in X-Access-Token, vehicle/list answers the vehicles the test gives,
// device/location/get?imeis= the last position of that device and device/track/list?imei=&startTime=&endTime= its track
// points between those times (yyyy-MM-dd HH:mm:ss); another token: success false, "token无效".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class VehiclePlatform
    {
        public string User, AppKey, Secret;
        /// <summary>The vehicles (imei, licensePlate, vehicleTypeId).</summary>
        public List<JObject> Vehicles = new List<JObject>();
        /// <summary>imei → its last position (status, speed, lat, lng, gpsTime).</summary>
        public Dictionary<string, JObject> Locations = new Dictionary<string, JObject>();
        /// <summary>imei → its track points (gpsTime yyyy-MM-dd HH:mm:ss, lat, lng, gpsSpeed).</summary>
        public Dictionary<string, List<JObject>> Tracks = new Dictionary<string, List<JObject>>();
        /// <summary>The tokens given, in their order.</summary>
        public List<string> Tokens = new List<string>();
    }

    public partial class SmsGateway
    {
        public SmsGateway VehiclePlatform(VehiclePlatform platform)
        {
            return Route("/v1/", (context, p, body) =>
            {
                Func<string, JObject> refuse = message => new JObject { ["code"] = 500, ["success"] = false, ["message"] = message };
                string signed = platform.Secret + string.Concat(p.AllKeys.Where(k => k != "sign").OrderBy(k => k, StringComparer.Ordinal).Select(k => k + p[k])) + platform.Secret;
                string sign;
                using (var md5 = MD5.Create())
                    sign = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(signed.Trim())).Select(b => b.ToString("X2")));
                if (p["appKey"] != platform.AppKey || p["sign"] != sign)
                    return refuse("签名错误").ToString();
                string api = context.Request.Url.AbsolutePath.Substring("/v1/".Length);
                if (api == "token/get")
                {
                    if (p["userId"] != platform.User)
                        return refuse("用户不存在").ToString();
                    string token;
                    lock (platform.Tokens)
                    {
                        token = "tk" + platform.Tokens.Count + "-" + Guid.NewGuid().ToString("N");
                        platform.Tokens.Add(token);
                    }
                    return new JObject { ["code"] = 0, ["success"] = true, ["result"] = new JObject { ["accessToken"] = token, ["expiresIn"] = int.Parse(p["expiresIn"]), ["account"] = p["userId"] } }.ToString();
                }
                lock (platform.Tokens)
                    if (!platform.Tokens.Contains(context.Request.Headers["X-Access-Token"] ?? ""))
                        return refuse("token无效").ToString();
                JToken result;
                if (api == "vehicle/list")
                    result = new JArray(platform.Vehicles);
                else if (api == "device/location/get")
                    result = new JArray(p["imeis"].Split(',').Where(platform.Locations.ContainsKey).Select(imei => platform.Locations[imei]));
                else if (api == "device/track/list")
                {
                    Func<string, DateTime> at = s => DateTime.ParseExact(s, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    DateTime from = at(p["startTime"]), to = at(p["endTime"]);
                    List<JObject> track;
                    platform.Tracks.TryGetValue(p["imei"] ?? "", out track);
                    result = new JArray((track ?? new List<JObject>()).Where(t => at((string)t["gpsTime"]) >= from && at((string)t["gpsTime"]) <= to));
                }
                else
                    return refuse("未知接口").ToString();
                return new JObject { ["code"] = 0, ["success"] = true, ["result"] = result }.ToString();
            });
        }
    }
}
