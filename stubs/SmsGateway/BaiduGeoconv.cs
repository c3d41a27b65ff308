// Route of the HTTP stand-in for Baidu map's coordinate conversion API (GET /geoconv/v1/?coords=lon,lat;lon,lat
// &from=1&to=5&ak=), which 037's model space job (048's HydCalcClient) calls by its own host name: the app
// reaches it through its proxy setting (web.config system.net defaultProxy, 127.0.0.1:8121), so the test
// starts the stand-in with the prefix http://*:8121/. It converts GPS (WGS-84) coordinates to Baidu's
// (BD-09): the national offset (GCJ-02) and then Baidu's own, and refuses a key other than the test's.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers /geoconv/v1/ for the key ak.</summary>
        public SmsGateway BaiduGeoconv(string ak)
        {
            return Route("/geoconv/v1/", (context, p, body) =>
            {
                if (p["ak"] != ak) return "{\"status\":200,\"message\":\"APP不存在，AK有误请检查再重试\"}";
                if (p["from"] != "1" || p["to"] != "5") return "{\"status\":21,\"message\":\"from或to参数错误\"}";
                var result = new List<string>();
                foreach (string pair in (p["coords"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] xy = pair.Split(',');
                    double lon, lat;
                    if (xy.Length != 2 || !double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                        || !double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat))
                        return "{\"status\":24,\"message\":\"coords格式非法\"}";
                    double[] bd = ToBd09(lon, lat);
                    result.Add("{\"x\":" + bd[0].ToString("R", CultureInfo.InvariantCulture) + ",\"y\":" + bd[1].ToString("R", CultureInfo.InvariantCulture) + "}");
                }
                if (result.Count == 0) return "{\"status\":24,\"message\":\"coords格式非法\"}";
                return "{\"status\":0,\"result\":[" + string.Join(",", result) + "]}";
            });
        }

        /// <summary>WGS-84 to GCJ-02 (no offset outside China), then GCJ-02 to BD-09.</summary>
        public static double[] ToBd09(double lon, double lat)
        {
            if (lon >= 72.004 && lon <= 137.8347 && lat >= 0.8293 && lat <= 55.8271)
            {
                const double a = 6378245.0, ee = 0.00669342162296594323;
                double x = lon - 105.0, y = lat - 35.0;
                double dLat = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x))
                    + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                    + (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0
                    + (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320.0 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
                double dLon = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x))
                    + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                    + (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0
                    + (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
                double radLat = lat / 180.0 * Math.PI, magic = 1 - ee * Math.Sin(radLat) * Math.Sin(radLat), sqrtMagic = Math.Sqrt(magic);
                lat += dLat * 180.0 / (a * (1 - ee) / (magic * sqrtMagic) * Math.PI);
                lon += dLon * 180.0 / (a / sqrtMagic * Math.Cos(radLat) * Math.PI);
            }
            double xPi = Math.PI * 3000.0 / 180.0;
            double z = Math.Sqrt(lon * lon + lat * lat) + 0.00002 * Math.Sin(lat * xPi);
            double theta = Math.Atan2(lat, lon) + 0.000003 * Math.Cos(lon * xPi);
            return new[] { z * Math.Cos(theta) + 0.0065, z * Math.Sin(theta) + 0.006 };
        }
    }
}
