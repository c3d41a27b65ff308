/*
 * Converts between geographic coordinates in degrees and plane coordinates, using a Gauss-Krüger
 * transverse Mercator projection on the ellipsoid chosen at construction and a separate spherical
 * Web Mercator pair. The public degree methods convert degrees to radians and hand off to private
 * series expansions. Those expansions read the central meridian and ellipsoid fields, which the
 * constructor sets once. In the Gauss results x is the northing along the meridian and y is the
 * easting with 500000 added, and the reverse expects the same layout. The Mercator methods ignore
 * both fields and use the fixed radius 6378137.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 投影坐标系
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 中央子午线
        /// </summary>
        protected double _middleLine;

        /// <summary>
        /// 椭球参数
        /// </summary>
        protected EllipsoidParameters _ep;

        /// <summary>
        /// 投影坐标系
        /// </summary>
        /// <param name="middleLine">中央子午线</param>
        /// <param name="ellipseType">椭球类型</param>
        public Project(double middleLine, EllipseType ellipseType)
        {
            // _middleLine is kept in degrees, and both Gauss series convert it to radians on each
            // call.
            _middleLine = middleLine;
            _ep = new EllipsoidParameters(ellipseType);
        }

        /// <summary>
        /// 高斯投影正变换(经纬度->平面坐标）
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">精度</param>
        /// <param name="x">对应投影带X平面坐标</param>
        /// <param name="y">对应投影带Y平面坐标</param>
        public void GaussProjectDegree(double B, double L, out double x, out double y)
        {
            double dX, dY;
            double S_B, C_L;

            // Degrees to radians, since GaussProject works in radians throughout; the central
            // meridian is converted separately inside it.
            S_B = B * Math.PI / 180.0;
            C_L = L * Math.PI / 180.0;
            GaussProject(S_B, C_L, out dX, out dY);
            y = dY;
            x = dX;
        }

       /// <summary>
       /// 高斯投影逆投影（平面坐标-->经纬度）
       /// </summary>
       /// <param name="x">平面坐标x</param>
       /// <param name="y">平面坐标y</param>
       /// <param name="B">纬度</param>
       /// <param name="L">精度</param>
        public void GaussProjectDegreeReverse(double x, double y, out double B, out double L)
        {
            double b, l;
            GaussProjectReverse(x, y, out b, out l);
            // GaussProjectReverse returns radians, so both values are multiplied by 180/π; for
            // example, 0.5236 rad becomes about 30°.
            B = b * 180.0 / Math.PI;
            L = l * 180.0 / Math.PI;
        }

        /// <summary>
        /// 高斯正投影
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">精度</param>
        /// <param name="x">对应投影带X平面坐标</param>
        /// <param name="y">对应投影带Y平面坐标</param>
        private void GaussProject(double B, double L, out double x, out double y)
        {
            double f0, l0;
            double a, f, C;
            double e2, ee, N, t, eta, X;
            double l;
            double col, row;

            a = _ep.a; // 椭球长半轴
            f = _ep.f; // 扁率            
            // Central meridian from degrees to radians; the constant is π/180.
            f0 = _middleLine * 0.0174532925199433;//中央子午线
            l0 = 0; // 源点相对于中央子午线的偏离量?
            // First eccentricity squared derived from flattening: e² = f(2 − f).
            e2 = 2 * f - f * f; // 偏心率第一想e的平方
            // Second eccentricity squared e2/(1-e2), the same ee term that GaussProjectReverse
            // uses.
            ee = e2 / (1.0 - e2);// 偏心率第二相e'的平方
            // Prime vertical radius N at latitude B, which scales both the easting and the
            // northing series.
            N = a / Math.Sqrt(1 - e2 * Math.Sin(B) * Math.Sin(B));// N为卯酉圈曲率半径

            t = Math.Tan(B) * Math.Tan(B);
            // eta is e'²cos²B, used by the higher-order terms of both series.
            eta = ee * Math.Cos(B) * Math.Cos(B);
            // l is the longitude offset from the central meridian scaled by cos B, and the series
            // below run in powers of it. Example: 1° east of the meridian at 60° latitude gives l
            // ≈ 0.01745 × 0.5 ≈ 0.00873.
            l = (L - f0) * Math.Cos(B);
            // X is the meridian arc length from the equator to B, written as a series in e² with
            // sin 2B, sin 4B and sin 6B terms.
            X = a * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * B
               - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * B)
               + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * B)
               - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * B));
            // Easting before the offset, from odd powers of l up to the fifth; it is zero on the
            // central meridian.
            row = N * (l + (1 - t + eta) * l * l * l / 6 + (5 - 18 * t + t * t + 72 * eta - 58 * ee) * l * l * l * l * l / 120);
            // Northing is the arc length plus even powers of l up to the sixth, so a point on the
            // central meridian gets exactly X.
            col = X + N * Math.Tan(B) * (l * l / 2 + (5 - t + 9 * eta + 4 * eta * eta) * l * l * l * l / 24 + (61 - 58 * t + t * t + 600 * eta - 330 * ee) * l * l * l * l * l * l / 720);
            // A false easting of 500000 keeps eastings positive west of the meridian; no zone
            // number is prefixed and no false northing is added.
            row = row + 500000;
            y = row;
            x = col;
        }

       /// <summary>
       /// 高斯投影逆投影
       /// </summary>
       /// <param name="x">平面坐标x</param>
       /// <param name="y">平面坐标y</param>
       /// <param name="B">纬度</param>
       /// <param name="L">精度</param>
        private void GaussProjectReverse(double x, double y, out double B, out double L)
        {
            double f0, l0;
            double f, a;
            double x0, y0;
            double X, Y;
            double n, e2, ee, v;
            double N, t, eta;
            double B0, B1, D;
            double l;

            a = _ep.a;
            f = _ep.f; 
            f0 = _middleLine * 0.0174532925199433;//中央经线
            l0 = 0.0;
            x0 = 500000;
            y0 = 0.0;

            // Y becomes the easting relative to the central meridian once the 500000 that
            // GaussProject added is removed, and X is the northing, used as is.
            Y = y - x0;
            X = x - y0;
            e2 = 2 * f - f * f;
            // n is the third flattening, (1 − √(1 − e²)) / (1 + √(1 − e²)), used by the footpoint
            // series.
            n = (1.0 - Math.Sqrt(1 - e2)) / (1.0 + Math.Sqrt(1 - e2));
            ee = e2 / (1 - e2);
            D = X;
            // B0 is a first guess at the footpoint latitude: the northing divided by the leading
            // coefficient of the arc-length series in GaussProject.
            B0 = X / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            // Refines B0 into the footpoint latitude B1 with a series in n. B1 is the latitude on
            // the central meridian with the same northing, and the remaining terms are evaluated
            // at it.
            B1 = B0 + (3 * n / 2 - 27 * n * n * n / 32) * Math.Sin(2 * B0) +
              (21 * n * n / 16 - 55 * n * n * n * n / 32) * Math.Sin(4 * B0) +
              (151 * n * n * n / 96) * Math.Sin(6 * B0) + (1097 * n * n * n * n / 512) * Math.Sin(8 * B0);
            eta = ee * Math.Cos(B1) * Math.Cos(B1);
            t = Math.Tan(B1) * Math.Tan(B1);
            N = a / Math.Sqrt(1 - e2 * Math.Sin(B1) * Math.Sin(B1));
            // v is the meridian radius of curvature a(1 − e²) / (1 − e²sin²B1)^1.5, with the power
            // written as a product of three identical factors.
            v = a * (1 - e2) / Math.Sqrt((1 - e2 * Math.Sin(B1) * Math.Sin(B1)) * (1 - e2 * Math.Sin(B1) *
              Math.Sin(B1)) * (1 - e2 * Math.Sin(B1) * Math.Sin(B1)));
            // l is the easting divided by N, the dimensionless offset in which the longitude and
            // latitude series expand.
            l = Y / N;
            // Longitude is the central meridian plus the odd-power series divided by cos B1, so l
            // = 0 gives L = f0.
            L = f0 + (l - (1 + 2 * t + eta) * l * l * l / 6 + (5 - 2 * eta + 28 * t - 3 * eta * eta + 8 * ee + 24 * t * t) *
              l * l * l * l * l / 120) / Math.Cos(B1);
            // Latitude is B1 minus even-power corrections, so a point on the central meridian
            // returns B1 unchanged.
            B = B1 - N * Math.Tan(B1) / v * (l * l / 2 - (5 + 3 * t + 10 * eta - 4 * eta * eta - 9 * ee) * l * l * l * l / 24 +
              (61 + 90 * t + 298 * eta + 45 * t * t - 256 * ee - 3 * eta * eta) * l * l * l * l * l * l / 720);
        }

        /// <summary>
        /// 墨卡托投影
        /// </summary>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        /// <param name="x">X平面坐标</param>
        /// <param name="y">Y平面坐标</param>
        public virtual void MercatorProject(double lon, double lat, out double x, out double y)
        {
            // Web Mercator bounds in degrees; ±85.0511287798° is the latitude at which the square
            // world extent ends.
            double minX = -180;
            double maxX = 180;
            double minY = -85.0511287798;
            double maxY = 85.0511287798;

            double a = 6378137;
            x = 0.0;
            y = 0.0;
            // Any longitude or latitude outside the bounds leaves x and y at 0 and returns without
            // projecting.
            if (lon >= minX && lon <= maxX)
            {

            }
            else
            {
                return;
            }
            if (lat >= minY && lat <= maxY)
            {

            }
            else
            {
                return;
            }

            lon = lon / 180.0 * Math.PI;
            x = a * (lon);
            lat = lat / 180.0 * Math.PI;
            double sinLatitude = Math.Sin(lat);
            // y = a/2·ln((1 + sin φ) / (1 − sin φ)), which equals a·ln tan(π/4 + φ/2). At the
            // equator sin φ = 0, so y = 0.
            y = (a / 2.0 * Math.Log((1.0 + sinLatitude) / (1.0 - sinLatitude)));
        }

       /// <summary>
       /// 墨卡托投影逆投影
       /// </summary>
       /// <param name="x">平面坐标x</param>
       /// <param name="y">平面坐标y</param>
       /// <param name="lon">经度</param>
       /// <param name="lat">纬度</param>
        public virtual void MercatorProjectReverse(double x, double y, out double lon, out double lat)
        {
            // The limits equal π × 6378137, the projected half-width matching the forward bounds.
            double minX = -20037508.3427892;
            double maxX = 20037508.3427892;

            double minY = -20037508.3427892;
            double maxY = 20037508.3427892;

            double a = 6378137.0;

            lon = 0;
            lat = 0;
            // Outside the square extent, lon and lat stay 0.
            if (x >= minX && x <= maxX && y >= minY && y <= maxY)
            {

            }
            else
            {
                return;
            }
            lon = x / (Math.PI * a) * 180;
            // Here lat is only an intermediate value: y scaled to degrees the same way as x,
            // before the inverse step below.
            lat = y / (Math.PI * a) * 180;

            // Latitude comes from 2·atan(e^(y/a)) − π/2 and is converted back to degrees, since
            // 57.2957… is 180/π. Example: y = 0 gives 2·atan(1) − π/2 = 0.
            lat = 57.29577951308232 * (2.0 * Math.Atan(Math.Exp(lat / 180.0 * Math.PI)) - Math.PI / 2.0);
        }

        /// <summary>
        /// 子午线弧长(M表达式）
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="N">谐波展开次数</param>
        /// <returns>子午线弧长表达式值</returns>
        private double MeridianArcLen(double B, int N)
        {
            // u must hold at least one entry, because u[0] is read after the loops, so N ≥ 1.
            double[] u = new double[N];
            double e2 = _ep.f * (2 - _ep.f);
            double A = _ep.a * (1 - e2);
            double C = 1.0;
            for (int i = 1; i <= N; i++)
            {
                // C is the i-th series coefficient, built from the previous one. Adding it to
                // u[0..i−1] makes u[j] the sum of the coefficients from index j+1 up to N.
                C = C * (2 * i - 1) * (2 * i + 1) / (4 * i * i) * e2;
                for (int j = 0; j < i; j++)
                {
                    u[j] = u[j] + C;
                }
            }

            double M1 = 1 + u[0];
            double M2 = -u[0];
            double M3 = 1.0;

            for (int i = 1; i < N; i++)
            {
                // M3 carries the growing sin²B power factor, and M2 collects the coefficient of
                // the sin 2B term in the return value.
                M3 = M3 * 2 * i / (2 * i + 1) * Math.Sin(B) * Math.Sin(B);
                M2 = M2 - u[i] * M3;
            }
            return A * (B * M1 + 0.5 * M2 * Math.Sin(2 * B));
        }
    }
}
