/*
 * Provides Gauss-Krüger forward and inverse projection on the ellipsoid selected by EllipseType.
 * The central meridian is given in degrees, and the projection adds a false easting of 500000 with
 * no false northing. The degree wrappers convert to and from radians around the private series
 * formulas. Those formulas output x as northing and y as easting. Static helpers convert between
 * degrees and spherical Web Mercator metres on a 6378137 m radius.
 */
using System;

namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    public class Project
    {
        protected double _middleLine;
        protected EllipsoidParameters _ep;
        private static double PI = 3.1415926535897;

        public Project(Double middleLine, EllipseType ellipseType)
        {
            _middleLine = middleLine;
            _ep = new EllipsoidParameters(ellipseType);
        }
        
        public void GaussProjectDegree(double B, double L, out double x, out double y)
        {
            double b = B * Project.PI / 180;
            double a = L * Project.PI / 180;

            GaussProject(b, a, out x, out y);
        }
        
        public void GaussProjectDegreeReverse(double x, double y, out double B, out double L)
        {
            double b, a;
            GaussProjectReverse(x, y, out b, out a);

            B = b * 180 / Project.PI;
            L = a * 180 / Project.PI;
        }

        /// <summary>
        /// B and L are in radians. dA is e² = 2f − f², E2M is the second eccentricity squared, f is
        /// the prime-vertical radius of curvature, df2 is tan²B and df is η². Example: a point on
        /// the central meridian at B = 0 gives l = 0, X = 0 and Y = 500000.
        /// </summary>
        private void GaussProject(double B, double L, out double x, out double y)
        {
            double l;
            double X, Y;

            double m_dfA, m_dfF, m_dfCenterMeridian;
            double dA, E2, E2M, f, df, df2;
            m_dfA = _ep.a;
            m_dfF = _ep.f;
            m_dfCenterMeridian = _middleLine/180*Math.PI;

            dA = 2 * m_dfF - m_dfF * m_dfF;
            E2 = 1 - dA;
            E2M = 1 / E2 - 1;

            f = m_dfA / Math.Sqrt(1 - dA * Math.Sin(B) * Math.Sin(B));
            df2 = Math.Pow(Math.Tan(B), 2);
            df = E2M * Math.Pow(Math.Cos(B), 2);

            l = (L - m_dfCenterMeridian) * Math.Cos(B);

            Y = f * (l + (1 - df2 + df) * Math.Pow(l, 3) / 6 + (5 - 18 * df2 + Math.Pow(df2, 2) + 72 * df - 58 * E2M) * Math.Pow(l, 5) / 120);
            // Meridian arc length from the equator to B as a series in e², followed by the
            // longitude-difference terms in powers of l.
            X = m_dfA * ((1 - dA / 4 - 3 * Math.Pow(dA, 2) / 64 - 5 * Math.Pow(dA, 3) / 256) * B - (3 * dA / 8 + 3 * Math.Pow(dA, 2) / 32 + 45 * Math.Pow(dA, 3) / 1024)
                * Math.Sin(2 * B) + (15 * Math.Pow(dA, 2) / 256 + 45 * Math.Pow(dA, 3) / 1024) * Math.Sin(4 * B) - (35 * Math.Pow(dA, 3) / 3072) * Math.Sin(6 * B));
            X = X + f * Math.Tan(B) * (Math.Pow(l, 2) / 2 + (5 - df2 + 9 * df + 4 * Math.Pow(df, 2)) * Math.Pow(l, 4) / 24
                + (61 - 58 * df2 + Math.Pow(df2, 2) + 600 * df - 330 * E2M) * Math.Pow(l, 6) / 720);

            Y += 500000;
            y = Y;
            x = X;
        }

        /// <summary>
        /// Inverts GaussProject. It first finds the footpoint latitude Bf for the northing, then
        /// corrects the latitude and longitude with series in m = easting / N. The local e holds
        /// the flattening, and f is reused for the series parameter (1−√(1−e²))/(1+√(1−e²)).
        /// Example: x = 0 and y = 500000 give B = 0 and L equal to the central meridian in radians.
        /// </summary>
        private void GaussProjectReverse(double x, double y, out double B, out double L)
        {
            double Bf, NBf, b;
            double ll, l, m, n, l0;
            double c1;
            double X, Y, f, t, e2;
            double BaseZeroMeter = 0;

            double a = _ep.a;
            double e = _ep.f;
            l0 = _middleLine;
            l0 = Math.PI * l0 / 180;
            Y = y - 500000;//东偏移
            X = x - BaseZeroMeter;//北偏移
            e2 = 2 * e - e * e;
            f = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            n = e2 / (1 - e2);
            l = X;
            Bf = l / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            Bf = Bf + (3 * f / 2 - 27 * f * f * f / 32) * Math.Sin(2 * Bf) + (21 * f * f / 16 - 55 * f * f * f * f / 32) * Math.Sin(4 * Bf)
                + (151 * f * f * f / 96) * Math.Sin(6 * Bf) + (1097 * f * f * f * f / 512) * Math.Sin(8 * Bf);
            t = n * Math.Pow(Math.Cos(Bf), 2);
            b = Math.Pow(Math.Tan(Bf), 2);
            NBf = a / Math.Sqrt(1 - e2 * Math.Sin(Bf) * Math.Sin(Bf));
            c1 = a * (1 - e2) / Math.Sqrt(Math.Pow((1 - e2 * Math.Sin(Bf) * Math.Sin(Bf)), 3));
            m = Y / NBf;
            ll = l0 + (m - (1 + 2 * b + t) * m * m * m / 6 + (5 - 2 * t + 28 * b - 3 * t * t + 8 * n + 24 * b * b) * Math.Pow(m, 5) / 120) / Math.Cos(Bf);
            B = Bf - ((NBf * Math.Tan(Bf)) / c1) * (m * m / 2 - (5 + 3 * b + 10 * t - 4 * t * t - 9 * n) * Math.Pow(m, 4) / 24 + (61 + 90 * b + 298 * t + 45 * b * b - 256 * n - 3 * t * t) * Math.Pow(m, 6) / 720);
            L = ll;
        }

        /// <summary>
        /// 墨卡托投影
        /// </summary>
        /// <param name="lon">经度(°)</param>
        /// <param name="lat">纬度(°)</param>
        /// <param name="x">墨卡托x(m)</param>
        /// <param name="y">墨卡托y(m)</param>
        public static void MercatorProject(double lon, double lat, out double x, out double y)
        {
            //定义一些常量
            double MinLongitude = -180;
            double MaxLongitude = 180;
            double MinLatitude = -85.05112877980659;
            double MaxLatitude = 85.05112877980659;
            double RadiusEquator = 6378137; //earth radii = 6378137m

            x = 0;
            y = 0;

            // Coordinates outside ±180° longitude or ±85.0511° latitude (the square Web Mercator
            // limit) return (0, 0).
            if (lon < MinLongitude || lon > MaxLongitude)
            {
                return;
            }
            if (lat < MinLatitude || lat > MaxLatitude)
            {
                return;
            }

            //经纬度转墨卡托
            lon = lon * 2 * Math.PI / 360;  //转化为弧度
            x = RadiusEquator * lon;

            lat = lat * 2 * Math.PI / 360;  //转化为弧度
            double temp = Math.Sin(lat);
            // Equivalent to R·ln(tan(π/4 + φ/2)). Example: longitude 180 gives x = π·6378137 ≈
            // 20037508.34.
            y = RadiusEquator / 2 * Math.Log((1.0 + temp) / (1.0 - temp));
        }

        /// <summary>
        /// 墨卡托投影反投影
        /// </summary>
        /// <param name="x">墨卡托x(m)</param>
        /// <param name="y">墨卡托y(m)</param>
        /// <param name="lon">经度(°)</param>
        /// <param name="lat">纬度(°)</param>
        public static void MercatorProjectReverse(double x, double y, out double lon, out double lat)
        {
            //定义常量
            double rXMin = -20037508.3427892;
            double rXMax = 20037508.3427892;
            double rYMin = -20037508.3427892;
            double rYMax = 20037508.3427892;
            double RadiusEquator = 6378137;  //earth radii = 6378137m

            lon = 0;
            lat = 0;

            // The bounds equal π·6378137. Input outside them returns (0, 0), which cannot be told
            // apart from the real origin.
            if (x < rXMin || x > rXMax || y < rYMin || y > rYMax)
            {
                return;
            }

            //墨卡托转经纬度
            lon = x / (Math.PI * RadiusEquator) * 180;
            lat = y / (Math.PI * RadiusEquator) * 180;
            // Inverse Gudermannian: the scaled y is mapped through 2·atan(exp) − π/2. Example: y =
            // 0 gives latitude 0.
            lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(lat * Math.PI / 180)) - Math.PI / 2);

        }

        /// <summary>
        /// Meridian arc length to latitude B from an N-term series in e², scaled by a(1−e²). N must
        /// be at least 1. With N = 1 the result reduces to a(1−e²)[(1 + 3e²/4)B − (3e²/8)sin2B].
        /// </summary>
        private double MeridianArcLen(double B, Int32 N)
        {
            double[] C = new double[N];

            double mEe = _ep.f * (2 - _ep.f);
            double mA = _ep.a * (1 - mEe);

            double m0 = 1.0;

            for (Int32 n = 1; n <= N; ++n)
            {
                m0 *= (2 * n - 1.0) * (2 * n + 1.0) / (4 * n * n) * mEe;
                for (int i = 0; i < n; ++i)
                    C[i] += m0;
            }
            double C0 = (C[0] + 1), C1 = -C[0], C2 = 1.0;
            for (int j = 1; j < N; ++j)
            {
                C2 *= (2 * j) / (2 * j + 1.0) * Math.Sin(B) * Math.Sin(B);
                C1 += -C[j] * C2;
            }

            return mA * (C0 * B + 0.5 * C1 * Math.Sin(2 * B));
        }
    }
}
