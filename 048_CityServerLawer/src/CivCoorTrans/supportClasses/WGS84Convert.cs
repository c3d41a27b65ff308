using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    /// <summary>
    /// WGS84 longitude/latitude to and from the national GCJ-02 offset, BD-09 (GCJ-02 with
    /// Baidu's further offset) and the spherical (web) Mercator of radius 6378137 m. All angles
    /// are degrees; points outside China are not offset by GCJ-02.
    /// </summary>
    public class WGS84Convert
    {
        private const double MercatorRadius = 6378137.0;
        // The Krasovsky ellipsoid GCJ-02 is computed on.
        private const double A = 6378245.0;
        private const double EE = 0.00669342162296594323;
        private const double XPi = Math.PI * 3000.0 / 180.0;

        private static bool OutOfChina(double lon, double lat)
        {
            return lon < 72.004 || lon > 137.8347 || lat < 0.8293 || lat > 55.8271;
        }

        private static double TransformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320.0 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        private static double TransformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return ret;
        }

        /// <summary>
        /// WGS84 to GCJ-02, longitude first.
        /// </summary>
        public static void ToGCJ02(double wgLon, double wgLat, out double mgLon, out double mgLat)
        {
            if (OutOfChina(wgLon, wgLat))
            {
                mgLon = wgLon;
                mgLat = wgLat;
                return;
            }
            double dLat = TransformLat(wgLon - 105.0, wgLat - 35.0);
            double dLon = TransformLon(wgLon - 105.0, wgLat - 35.0);
            double radLat = wgLat / 180.0 * Math.PI;
            double magic = Math.Sin(radLat);
            magic = 1 - EE * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((A * (1 - EE)) / (magic * sqrtMagic) * Math.PI);
            dLon = (dLon * 180.0) / (A / sqrtMagic * Math.Cos(radLat) * Math.PI);
            mgLat = wgLat + dLat;
            mgLon = wgLon + dLon;
        }

        /// <summary>
        /// GCJ-02 back to WGS84, longitude first: the offset is refined until applying ToGCJ02
        /// gives the input again.
        /// </summary>
        public static void FromGCJ02(double mgLon, double mgLat, out double wgLon, out double wgLat)
        {
            wgLon = mgLon;
            wgLat = mgLat;
            for (int i = 0; i < 30; i++)
            {
                double lon, lat;
                ToGCJ02(wgLon, wgLat, out lon, out lat);
                double dLon = lon - mgLon;
                double dLat = lat - mgLat;
                wgLon -= dLon;
                wgLat -= dLat;
                if (Math.Abs(dLon) < 1e-12 && Math.Abs(dLat) < 1e-12)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// BD-09 to GCJ-02, latitude first; the result is {lat, lon}.
        /// </summary>
        public static double[] Bd2gcj(double lat, double lon)
        {
            double x = lon - 0.0065;
            double y = lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * XPi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * XPi);
            return new double[] { z * Math.Sin(theta), z * Math.Cos(theta) };
        }

        /// <summary>
        /// BD-09 to WGS84, longitude first.
        /// </summary>
        public static void FromBaidu09(double bdLon, double bdLat, out double wgLon, out double wgLat)
        {
            double[] gcj = Bd2gcj(bdLat, bdLon);
            FromGCJ02(gcj[1], gcj[0], out wgLon, out wgLat);
        }

        /// <summary>
        /// WGS84 to BD-09, longitude first.
        /// </summary>
        public static void ToBaidu09(double wgLon, double wgLat, out double bdLon, out double bdLat)
        {
            double x, y;
            ToGCJ02(wgLon, wgLat, out x, out y);
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * XPi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * XPi);
            bdLon = z * Math.Cos(theta) + 0.0065;
            bdLat = z * Math.Sin(theta) + 0.006;
        }

        /// <summary>
        /// WGS84 to GCJ-02, latitude first; the result is {lon, lat} (290's map extents).
        /// </summary>
        public static double[] Wgs2gcj(double lat, double lon)
        {
            double mgLon, mgLat;
            ToGCJ02(lon, lat, out mgLon, out mgLat);
            return new double[] { mgLon, mgLat };
        }

        /// <summary>
        /// WGS84 to BD-09, latitude first; the result is {lon, lat} (290's map extents).
        /// </summary>
        public static double[] Wgs2bd(double lat, double lon)
        {
            double bdLon, bdLat;
            ToBaidu09(lon, lat, out bdLon, out bdLat);
            return new double[] { bdLon, bdLat };
        }

        /// <summary>
        /// Web Mercator metres to longitude/latitude; the result is {lon, lat}.
        /// </summary>
        public static double[] Mercator2Lonlat(double x, double y)
        {
            double lon, lat;
            FromMercator(x, y, out lon, out lat);
            return new double[] { lon, lat };
        }

        /// <summary>
        /// Longitude/latitude to web Mercator metres; the result is {x, y}.
        /// </summary>
        public static double[] Lonlat2Mercator(double lon, double lat)
        {
            double x = lon * Math.PI / 180.0 * MercatorRadius;
            double y = Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360.0)) * MercatorRadius;
            return new double[] { x, y };
        }

        /// <summary>
        /// BD-09 to WGS84, latitude first; the result is {lat, lon}.
        /// </summary>
        public static double[] Bd2wgs(double lat, double lon)
        {
            double wgLon, wgLat;
            FromBaidu09(lon, lat, out wgLon, out wgLat);
            return new double[] { wgLat, wgLon };
        }

        /// <summary>
        /// Longitude/latitude to web Mercator metres, longitude first.
        /// </summary>
        public static void ToMercator(double lon, double lat, out double x, out double y)
        {
            double[] xy = Lonlat2Mercator(lon, lat);
            x = xy[0];
            y = xy[1];
        }

        /// <summary>
        /// Web Mercator metres back to longitude/latitude.
        /// </summary>
        public static void FromMercator(double x, double y, out double lon, out double lat)
        {
            lon = x / MercatorRadius * 180.0 / Math.PI;
            lat = (2 * Math.Atan(Math.Exp(y / MercatorRadius)) - Math.PI / 2) * 180.0 / Math.PI;
        }
    }
}
