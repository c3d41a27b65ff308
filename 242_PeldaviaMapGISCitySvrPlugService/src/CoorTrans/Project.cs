/*
 * Projects geodetic coordinates to Gauss–Krüger plane coordinates about the central meridian given
 * at construction, and back, and also performs spherical Web Mercator projection both ways. The
 * public degree methods convert between degrees and radians around private radian methods that
 * evaluate series expansions built from the ellipsoid's a and f. Gauss x is northing and y is
 * easting with a 500000 m false easting and no zone prefix. The Mercator methods ignore the
 * ellipsoid, use a fixed radius of 6378137 m, and return zeros outside their valid range.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 投影类（包含墨卡托投影和高斯投影两种）
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 高斯投影中央子午线
        /// </summary>
        protected double _middleLine;
        /// <summary>
        /// 椭球体参数
        /// </summary>
        protected EllipsoidParameters _ep;
        /// <summary>
        /// 投影类
        /// </summary>
        /// <param name="middleLine">高斯投影中央子午线</param>
        /// <param name="ellipseType">椭球体坐标类型</param>
        public Project(double middleLine, EllipseType ellipseType)
        {
            // middleLine is in degrees; both Gauss methods convert it to radians themselves.
            this._middleLine = middleLine;
            _ep = new EllipsoidParameters(ellipseType);
        }

        /// <summary>
        /// 大地坐标（度）转高斯平面坐标
        /// </summary>
        /// <param name="B">纬度（度）</param>
        /// <param name="L">经度（度）</param>
        /// <param name="x">投影X坐标</param>
        /// <param name="y">投影Y坐标</param>
        public void GaussProjectDegree(double B, double L, out double x, out double y)
        {
            double radB = B * Math.PI / 180;
            double radL = L * Math.PI / 180;
            GaussProject(radB, radL, out x, out y);
        }
        /// <summary>
        /// 高斯平面坐标转大地坐标（度）
        /// </summary>
        /// <param name="x">投影X坐标</param>
        /// <param name="y">投影Y坐标</param>
        /// <param name="B">纬度（度）</param>
        /// <param name="L">经度（度）</param>
        public void GaussProjectDegreeReverse(double x,double y,out double B,out double L)
        {
            double B1 = 0, L1=0;
            GaussProjectReverse(x, y, out B1, out  L1);

            B = B1*180/Math.PI;
            L = L1*180/Math.PI;
        }

        /// <summary>
        /// 大地坐标（弧度）转高斯平面坐标
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        /// <param name="x">投影X坐标</param>
        /// <param name="y">投影Y坐标</param>
        private void GaussProject(double B,double L,out double x,out double y)
        {
            double degToRad = 0.0174532925199433;
            double the_ellipsoid_a = _ep.a, the_ellipsoid_flat = _ep.f;
            //中央子午线（弧度）
            double L0 = _middleLine * degToRad;
            //第一偏心率的平方
            double ee = (2.0 * the_ellipsoid_flat) - (the_ellipsoid_flat * the_ellipsoid_flat);
            //第二偏心率的平方
            double eta = ee / (1.0 - ee);
            double N = the_ellipsoid_a / Math.Sqrt(1.0 - ee * Math.Sin(B) * Math.Sin(B));
            double p = (Math.Tan(B) * Math.Tan(B));
            double q = eta * Math.Cos(B) * Math.Cos(B);
            // dl is the longitude offset from the central meridian scaled by cos B; for example,
            // 3° east of the meridian at the equator gives dl ≈ 0.05236.
            double dl = (L - L0) * Math.Cos(B);
            //子午线弧长
            double f1 = the_ellipsoid_a * ((1 - ee / 4 - 3 * ee * ee / 64 - 5 * ee * ee * ee / 256) * B - (3 * ee / 8 + 3 * ee * ee / 32 + 45 * ee * ee * ee / 1024) * Math.Sin(2 * B) + (15 * ee * ee / 256 + 45 * ee * ee * ee / 1024) * Math.Sin(4 * B) - 35 * ee * ee * ee / 3072 * Math.Sin(6 * B));
            double f2 = N * (dl + (1 - p + q) * dl * dl * dl / 6 + (5 - 18 * p + p * p + 72 * q - 58 * eta) * dl * dl * dl * dl * dl / 120);
            double f3 = f1 + N * Math.Tan(B) * (dl * dl / 2 + (5 - p + 9 * q + 4 * q * q) * dl * dl * dl * dl / 24 + (61 - 58 * p + p * p + 600 * q - 330 * eta) * dl * dl * dl * dl * dl * dl / 720);
            // Adds the 500000 m false easting, so a point on the central meridian gets y = 500000
            // and x equal to its meridian arc length.
            y = f2 + 500000;
            x = f3;
        }
        /// <summary>
        /// 高斯加平面坐标转换为高斯投影大地坐标
        /// </summary>
        /// <param name="x">高斯平面坐标X</param>
        /// <param name="y">高斯平面坐标Y</param>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        private void GaussProjectReverse(double x, double y, out double B, out double L)
        {
            //变量定义 
            double n, e, c, d, f, g, h, i, j, k, l, m;
            double degToRad = 0.0174532925199433;
            h = _ep.a;
            g = _ep.f;
            double Lo;
            Lo = _middleLine * degToRad;
            c = 500000;
            d = 0;

            // Removes the false easting from y. d is zero, so x, the northing, is used unchanged.
            double adjusted_northing = y - c;
            double adjusted_easting = x - d;
            f = (2.0 * g) - (g * g);

            // This is the series parameter e1 = (1 - √(1 - e²))/(1 + √(1 - e²)), used in the
            // footpoint latitude expansion.
            e = (1 - Math.Sqrt(1 - f)) / (1 + Math.Sqrt(1 - f));

            i = (f) / (1 - f);
            double agroth;

            // Divides the northing by the arc-length factor to get the rectifying latitude μ, in
            // radians.
            agroth = adjusted_easting / (h * (1 - f / 4 - 3 * f * f / 64 - 5 * f * f * f / 256));


            // k is the footpoint latitude, obtained by correcting μ with a series in e1.
            k = agroth + (3 * e / 2 - 27 * e * e * e / 32) * Math.Sin(2 * agroth) + (21 * e * e / 16 - 55 * e * e * e * e / 32) * Math.Sin(4 * agroth) + 151 * e * e * e / 96 * Math.Sin(6 * agroth) + 1097 * e * e * e * e / 512 * Math.Sin(8 * agroth);
            j = i * Math.Cos(k) * Math.Cos(k);
            l = (Math.Tan(k) * Math.Tan(k));
            // m is the prime vertical radius and n the meridian radius of curvature, both
            // evaluated at the footpoint latitude.
            m = (h) / Math.Sqrt(1 - f * Math.Sin(k) * Math.Sin(k));
            n = (h * (1 - f)) / Math.Sqrt((1 - f * Math.Sin(k) * Math.Sin(k)) * (1 - f * Math.Sin(k) * Math.Sin(k)) * (1 - f * Math.Sin(k) * Math.Sin(k)));
            double b1, f1, g1;
            b1 = adjusted_northing / m;
            // Longitude equals the central meridian plus a series in b1 divided by cos of the
            // footpoint latitude; like the latitude below, it is in radians.
            f1 = Lo + (b1 - (1 + 2 * l + j) * b1 * b1 * b1 / 6 + (5 - 2 * j + 28 * l - 3 * j * j + 8 * i + 24 * l * l) * b1 * b1 * b1 * b1 * b1 / 120) / Math.Cos(k);
            // Latitude is the footpoint latitude minus a correction that vanishes when the easting
            // offset is zero, so points on the central meridian return B = k.
            g1 = k - m * Math.Tan(k) / n * (b1 * b1 / 2 - (5 + 3 * l + 10 * j - 4 * j * j - 9 * i) * b1 * b1 * b1 * b1 / 24 + (61 + 90 * l + 298 * j + 45 * l * l - 256 * i - 3 * j * j) * b1 * b1 * b1 * b1 * b1 * b1 / 720);
            B = g1;
            L = f1;
        }

        /// <summary>
        /// 墨卡托投影
        /// </summary>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        /// <param name="x">投影X坐标</param>
        /// <param name="y">投影Y坐标</param>
        public virtual void MercatorProject(double lon,double lat,out double x,out double y)
        {
            double minLon = -180;
            double maxLon = 180;
            // ±85.05112878° is the latitude at which y equals the x limit of π·6378137, which
            // makes the projected world square.
            double minLat = -85.05112877980;
            double maxLat = 85.05112877980;
            double EarthA = 6378137;

            x = 0;
            y = 0;

            // Out-of-range input returns (0, 0), which cannot be told apart from the projection of
            // longitude 0, latitude 0.
            if (lon < minLon||lon >maxLon)
            {
                return;
            }
            if (lat < minLat || lat > maxLat)
            {
                return;
            }
            lon = lon * Math.PI / 180;

            x = EarthA * lon;



            lat = lat * Math.PI / 180;
            double sinT = Math.Sin(lat);
            // Equivalent to a·ln tan(π/4 + φ/2); latitude 0 gives sinT = 0 and y = 0.
            y = EarthA / 2 * Math.Log((1 + sinT) / (1 - sinT));
        }
        /// <summary>
        /// 墨卡托投影反算
        /// </summary>
        /// <param name="x">投影X坐标</param>
        /// <param name="y">投影Y坐标</param>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        public virtual void MercatorProjectReverse(double x, double y, out double lon, out double lat)
        {
            // 20037508.342789 ≈ π × 6378137, half the equator's length; the same bound is applied
            // to both x and y.
            double minLon = -20037508.342789;
            double maxLon = 20037508.342789;

            double EarthAxis = 6378137;

            lon = 0;
            lat = 0;
            if (x < minLon || x > maxLon||
                y < minLon || y > maxLon)
            {
                return;
            }

            // x/(πa)·180 simplifies to x/a in degrees; for example, x = 20037508.34 gives 180.
            lon = x / (Math.PI * EarthAxis) * 180;
            lat = y / (Math.PI * EarthAxis) * 180;

            // Inverse Gudermannian: latitude = 2·atan(exp(y/a)) - π/2, in degrees; y = 0 gives
            // 2·π/4 - π/2 = 0.
            lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(lat * Math.PI / 180)) - Math.PI / 2);
        }

        /// <summary>
        /// Computes meridian arc length to latitude B from an N-term series: A[j] accumulates the
        /// coefficient products, and as1 = a(1 - e²). N must be at least 1, because A[0] is read
        /// after the loops.
        /// </summary>
        private double MeridianArcLen(double B, int N)
        {
            double[] A = new double[N];
            double e2 = _ep.f * (2 - _ep.f);
            double as1 = _ep.a * (1 - e2);
            double a1 = 1;

            for (int i = 1; i <= N; i++)
            {
                // a1 holds the running product of (2i - 1)(2i + 1)/(4i²)·e²; for i = 1 it is
                // 3/4·e², and each value is added to A[0] through A[i - 1].
                a1 *= (2 * i - 1.0) * (2 * i + 1.0) / (4 * i * i) * e2;
                for (int j = 0; j < i; j++)
                {
                    A[j] += a1;
                }
            }
            double t1 = 1 + A[0];
            double t2 = -A[0];
            double t3 = 1.0;

            for (int i = 1; i < N; i++)
            {
                // t3 builds successive powers of sin²B with the factor 2i/(2i + 1), weighting each
                // higher coefficient A[i] in t2.
                t3 *= (2 * i) / (2 * i + 1.0) * Math.Sin(B) * Math.Sin(B);
                t2 += -A[i] * t3;
            }
            return as1 * (B * t1 + 0.5 * t2 * Math.Sin(2 * B));
        }
    }
}
