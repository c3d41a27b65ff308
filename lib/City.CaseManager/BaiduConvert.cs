/*
 * Converts longitude and latitude between WGS84, GCJ-02 and BD-09, and between degrees and
 * spherical web Mercator metres. ToGCJ02 adds an offset built from the sums Lat and Lng, scaled to
 * degrees by the ellipsoid's radii at the point's latitude. The BD-09 pair wraps that step in a
 * small polar stretch and rotation plus a fixed shift. The inverses subtract the forward offset
 * taken at the input point, so a round trip lands close to the start rather than exactly on it.
 */
using System;

namespace City.CaseManager
{
    /// <summary>
    /// Web map coordinates to and from WGS84 degrees: GCJ-02 (the offset of Chinese web maps),
    /// BD-09 (Baidu's further offset of GCJ-02) and web Mercator metres (spherical, as stubs/Baidu's
    /// MCObject).
    /// </summary>
    public static class BaiduConvert
    {
        /// <summary>
        /// A and EE enter ToGCJ02 as the semi-major axis and squared eccentricity of the ellipsoid
        /// that turns the offset into degrees; R is the sphere radius of the Mercator pair.
        /// </summary>
        private const double A = 6378245.0;
        private const double EE = 0.00669342162296594323;
        private const double XPi = Math.PI * 3000.0 / 180.0;
        private const double R = 6378137.0;

        /// <summary>
        /// Called with x = lng − 105 and y = lat − 35; at lng 105, lat 35 both are 0, every sine
        /// and root is 0, and the sum is −100 (Lng gives 300 there).
        /// </summary>
        private static double Lat(double x, double y)
        {
            double r = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            r += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            r += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            r += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return r;
        }

        private static double Lng(double x, double y)
        {
            double r = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            r += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            r += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            r += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return r;
        }

        /// <summary>WGS84 to GCJ-02.</summary>
        public static void ToGCJ02(double lng, double lat, out double gcjLng, out double gcjLat)
        {
            double dLat = Lat(lng - 105.0, lat - 35.0);
            double dLng = Lng(lng - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * Math.PI;
            double magic = 1 - EE * Math.Sin(radLat) * Math.Sin(radLat);
            double sqrtMagic = Math.Sqrt(magic);
            // Divides by the meridian's radius of curvature A(1−EE)/(1−EE·sin²φ)^1.5 times π/180
            // to get degrees of latitude; the next line uses the parallel's radius
            // A/√(1−EE·sin²φ)·cos φ for longitude.
            dLat = dLat * 180.0 / ((A * (1 - EE)) / (magic * sqrtMagic) * Math.PI);
            dLng = dLng * 180.0 / (A / sqrtMagic * Math.Cos(radLat) * Math.PI);
            gcjLng = lng + dLng;
            gcjLat = lat + dLat;
        }

        /// <summary>GCJ-02 to WGS84 (the offset at the point taken off once).</summary>
        public static void FromGCJ02(double gcjLng, double gcjLat, out double lng, out double lat)
        {
            double l, b;
            // Evaluates the forward offset at the GCJ point itself and subtracts it: 2·gcjLng − l
            // equals gcjLng − (l − gcjLng).
            ToGCJ02(gcjLng, gcjLat, out l, out b);
            lng = gcjLng * 2 - l;
            lat = gcjLat * 2 - b;
        }

        /// <summary>WGS84 to BD-09.</summary>
        public static void ToBaidu09(double lng, double lat, out double bdLng, out double bdLat)
        {
            double x, y;
            ToGCJ02(lng, lat, out x, out y);
            // In polar form about the origin, the radius grows by 0.00002·sin(lat·XPi) and the
            // angle by 0.000003·cos(lng·XPi) before the fixed shift is added.
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * XPi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * XPi);
            bdLng = z * Math.Cos(theta) + 0.0065;
            bdLat = z * Math.Sin(theta) + 0.006;
        }

        /// <summary>BD-09 to WGS84.</summary>
        public static void FromBaidu09(double bdLng, double bdLat, out double lng, out double lat)
        {
            // Undoes ToBaidu09 in reverse order: shift back, shrink radius and angle with the same
            // terms taken at the shifted point, then strip the GCJ offset.
            double x = bdLng - 0.0065, y = bdLat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * XPi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * XPi);
            FromGCJ02(z * Math.Cos(theta), z * Math.Sin(theta), out lng, out lat);
        }

        /// <summary>Degrees to web Mercator metres.</summary>
        public static void ToMercator(double lng, double lat, out double x, out double y)
        {
            x = lng * Math.PI / 180.0 * R;
            // y = R·ln tan(45° + lat/2): at the equator tan 45° = 1 gives y = 0, and y grows
            // without bound toward either pole.
            y = Math.Log(Math.Tan((90.0 + lat) * Math.PI / 360.0)) * R;
        }

        /// <summary>Web Mercator metres to degrees.</summary>
        public static void FromMercator(double x, double y, out double lng, out double lat)
        {
            lng = x / R * 180.0 / Math.PI;
            // Inverse of the line above: y = 0 gives latitude 0, and x = π·R gives longitude 180.
            lat = (2 * Math.Atan(Math.Exp(y / R)) - Math.PI / 2) * 180.0 / Math.PI;
        }
    }
}
