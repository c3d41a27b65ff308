/*
 * Converts latitude/longitude between the WGS-84 and GCJ coordinate systems, and from Baidu-offset
 * coordinates back to GCJ. transformFromWGSToGCJ adds an offset built from two fixed
 * polynomial-plus-sine series and scales it by the ellipsoid constants a and ee.
 * transformFromGCJToWGS has no closed form, so it repeatedly runs the forward transform and
 * corrects its guess until the error is tiny. Points outside a rough latitude/longitude box keep
 * their values. The Baidu conversions work in polar form around fixed offsets scaled by x_pi.
 */
using System;

namespace CitySupport
{
    /// <summary>
    /// 坐标偏转类
    /// </summary>
    public class CoorTrans
    {
        /// <summary>
        /// Ellipsoid radius used with ee in transformFromWGSToGCJ to scale the series offsets into
        /// degree changes.
        /// </summary>
        private static double a = 6378245.0; 
        private static double ee = 0.00669342162296594323; // (a^2 - b^2) / a^2; 
        private const double pi = Math.PI;

        /// <summary>
        /// 从WGS84坐标系转换到中国的GCJ坐标系。
        /// (如果该经纬度位于中国大陆外则不发生变化（WGS-84 UTM）) 
        /// </summary>
        /// <param name="wgLoc">The wg loc.</param>
        /// <returns></returns>
        public static LatLng transformFromWGSToGCJ(LatLng wgLoc)
        {
            LatLng mgLoc = new LatLng();
            // Points outside the box come back with the same lat/lng values and no offset applied.
            if (outOfChina(wgLoc.lat, wgLoc.lng))
            {
                mgLoc = wgLoc.clone();
                return mgLoc;
            }
            // Both series are evaluated on the position relative to longitude 105 and latitude 35,
            // with longitude passed first.
            double dLat = transformLat(wgLoc.lng - 105.0, wgLoc.lat - 35.0);
            double dLon = transformLon(wgLoc.lng - 105.0, wgLoc.lat - 35.0);
            double radLat = wgLoc.lat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            // magic = 1 - ee·sin²(lat), the shared term of both curvature radii below.
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            // Dividing by the meridian radius a(1-ee)/magic^1.5 times pi/180 turns the latitude
            // offset into degrees; the longitude line uses the parallel radius
            // a/sqrt(magic)·cos(lat) instead.
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            mgLoc.lat = wgLoc.lat + dLat;
            mgLoc.lng = wgLoc.lng + dLon;
            return mgLoc;
        }


        /// <summary>
        /// GCJ到WGS84的偏转（使用逆向推算的方法来推算）
        /// </summary>
        /// <param name="gcLoc">The gc loc.</param>
        /// <returns></returns>
        public static LatLng transformFromGCJToWGS(LatLng  gcLoc)
        {
            //使用简单迭代法
            LatLng firsLatlen = gcLoc.clone();
            LatLng mcg = new LatLng();
            LatLng dlatlng = new LatLng();
            // Fixed-point search that starts from the GCJ point itself: run the forward transform
            // on the guess, measure how far the result lands from gcLoc, and shift the guess by
            // that gap. The loop ends only through one of the two returns inside it.
            do
            {
                mcg = transformFromWGSToGCJ(firsLatlen);
                dlatlng.lat = gcLoc.lat - mcg.lat;
                dlatlng.lng = gcLoc.lng - mcg.lng;

                //误差的大小
                if (Math.Abs(dlatlng.lat) < 1e-7 && Math.Abs(dlatlng.lng) < 1e-7)
                {
                    return firsLatlen;
                }

                // A guess that has left the box maps to itself, so further passes would only
                // alternate; the guess reached from inside the box is kept.
                if (outOfChina(firsLatlen.lat, firsLatlen.lng) && !outOfChina(gcLoc.lat, gcLoc.lng))
                {
                    // A guess that has crossed the box edge is returned even though the 1e-7
                    // tolerance was not met.
                    return firsLatlen;
                }

                // Moving the guess by the residual works because the offset changes slowly, so
                // each pass shrinks the error.
                firsLatlen.lat += dlatlng.lat;
                firsLatlen.lng += dlatlng.lng;


            } while (true);
        }

        /// <summary>
        /// Baidu_Map to the encrypt的偏转
        /// </summary>
        /// <param name="gcLoc">The gc loc.</param>
        /// <returns></returns>
        public static LatLng bd_encrypt(LatLng gcLoc)
        {
            // Works in polar form: the radius and angle of (lng, lat) each get a small sine or
            // cosine nudge of the x_pi-scaled coordinate, then the fixed offsets 0.0065 and 0.006
            // are added.
            double x = gcLoc.lng;
            double  y = gcLoc.lat;
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * x_pi);
            LatLng  bdloc  =new LatLng();
            bdloc.lat  = z * Math.Sin(theta) + 0.006;
            bdloc.lng = z * Math.Cos(theta) + 0.0065;
            return bdloc;
        }



        /// <summary>
        /// Baidu_Map to the Encrypt
        /// </summary>
        /// <param name="bdLoc">The BD loc.</param>
        /// <returns></returns>
        public static LatLng  bd_decrypt(LatLng bdLoc)
        {
            // Undoes bd_encrypt in reverse order: subtract the offsets, then remove the nudges.
            // The nudges are evaluated at the shifted point rather than the original one, so an
            // encrypt–decrypt round trip is close but not exact.
            double x = bdLoc.lng - 0.0065, y = bdLoc.lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * x_pi);
            LatLng gcLoc = new LatLng();
            gcLoc.lat = z * Math.Sin(theta);
            gcLoc.lng = z * Math.Cos(theta);
            return gcLoc;
        }

        private static bool outOfChina(double lat, double  lon)
        {
            // The bounds are inclusive, so a point lying exactly on an edge counts as inside.
            if (lon < 72.004 || lon > 137.8347)
                return true;
            if (lat < 0.8293 || lat > 55.8271)
                return true;
            return false;
        }



        private static double transformLat(double x, double y)
        {
            // The ternary takes |x| before the square root, so negative offsets west of longitude
            // 105 stay valid.
            double res = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y
                + 0.2 * Math.Sqrt(x>0?x:-x);
            res += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            res += (20.0 * Math.Sin(y * pi) + 40.0 * Math.Sin(y / 3.0 * pi)) * 2.0 / 3.0;
            res += (160.0 * Math.Sin(y / 12.0 * pi) + 320 * Math.Sin(y * pi / 30.0)) * 2.0 / 3.0;
            return res;
        }
            
        private static double transformLon(double x, double y)
        {
           double res =  300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 
               * Math.Sqrt(x > 0 ? x : -x);
           res += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            res += (20.0 * Math.Sin(x * pi) + 40.0 * Math.Sin(x / 3.0 * pi)) * 2.0 / 3.0;
            res += (150.0 * Math.Sin(x / 12.0 * pi) + 300.0 * Math.Sin(x / 30.0
                    * pi)) * 2.0 / 3.0;
            return res;
        }


        /// <summary>
        /// Transformats the bd geo coord.
        /// </summary>
        /// <param name="fBDLat">The f BD lat.</param>
        /// <param name="fBDLng">The f BD lng.</param>
        /// <param name="fGoogleLat">The f google lat.</param>
        /// <param name="fGoogleLng">The f google lng.</param>
        public static void TransformatBDGeoCoord(double fBDLat, double fBDLng,out double fGoogleLat,out double fGoogleLng)
        {  
            // Same steps as bd_decrypt, returned through out parameters. dDatalat holds the polar
            // radius and dDatalng the angle. Its offsets and coefficients differ from bd_decrypt's
            // in the low digits, so the two can give slightly different results.
            double dX = fBDLng - 0.006500000134110451;
            double dY = fBDLat - 0.006000000052154064;
            double dDatalat = Math.Sqrt(dX * dX + dY * dY) - 1.9999999494757503e-05 * Math.Sin(dY * x_pi);
            double dDatalng = Math.Atan2(dY, dX) - 3.000000106112566e-06 * Math.Cos(dX * x_pi);
            fGoogleLng = dDatalat * Math.Cos(dDatalng);
            fGoogleLat = dDatalat * Math.Sin(dDatalng);
        }


        /// <summary>
        /// This field is declared after the methods that use it. That is harmless: static field
        /// initialisers run before any static method of the class executes.
        /// </summary>
        private static double x_pi = 52.35987755982988; // 3.14159265358979324 * 3000.0 / 180.0;
    }
}
