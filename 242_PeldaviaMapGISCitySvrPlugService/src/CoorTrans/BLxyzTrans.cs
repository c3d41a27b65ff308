/*
 * Converts geodetic latitude and longitude in radians to earth-centred x, y, z in metres, and
 * back, on the ellipsoid chosen at construction. Height is neither taken nor returned, so points
 * are treated as lying on the ellipsoid surface. Both directions compute the prime vertical radius
 * N from the shared EllipsoidParameters. The reverse direction finds latitude by iteration.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 大地坐标与空间坐标变换类
    /// </summary>
    public class BLXYZTrans
    {
        private EllipsoidParameters _ep;
        /// <summary>
        /// 大地坐标与空间坐标变换类构造函数
        /// </summary>
        /// <param name="ellipseType">椭球体坐标类型</param>
        public BLXYZTrans(EllipseType ellipseType)
        {
            _ep = new EllipsoidParameters(ellipseType);
        }
        /// <summary>
        /// 大地坐标向空间坐标转换
        /// </summary>
        /// <param name="B">纬度（弧度）</param>
        /// <param name="L">经度（弧度）</param>
        /// <param name="x">地心坐标系x（m）</param>
        /// <param name="y">地心坐标系y（m）</param>
        /// <param name="z">地心坐标系z（m）</param>
        public void BL2xyz(double B, double L, out double x , out double y,out double z)
        {
            double N = 0;
            // N is the prime vertical radius of curvature at latitude B; at B = 0 it equals a, and
            // it grows toward the poles.
            N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(B) * Math.Sin(B));

            x = N*Math.Cos(B)* Math.Cos(L);
            y = N * Math.Cos(B) * Math.Sin(L);
            // The (1 - e2) factor places z on the ellipsoid surface for zero height.
            z = N * (1 - _ep.e2)*Math.Sin(B);
        }
        /// <summary>
        ///  空间坐标向大地坐标转换
        /// </summary>
        /// <param name="x">地心坐标系x（m）</param>
        /// <param name="y">地心坐标系y（m）</param>
        /// <param name="z">地心坐标系z（m）</param>
        /// <param name="B">纬度（弧度）</param>
        /// <param name="L">经度（弧度）</param>
        public void xyz2BL(double x,double y,double z,out double B,out double L)
        {
            B = 0;
            // Atan2 uses the signs of both x and y, so longitude comes out in the correct quadrant
            // in radians.
            L = Math.Atan2(y, x);

            if (L < -Math.PI)
            {
                L = Math.PI;
            }
            else if (L > Math.PI)
            {
                L = -Math.PI;
            }

            double B0 = 0;

            // Fixed-point iteration starting from B = 0: the first pass gives the geocentric
            // latitude atan2(z, r), and each later pass recomputes N at the previous estimate
            // until latitude changes by at most 1e-9 rad.
            do
            {
                B0 = B;
                double N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(B0) * Math.Sin(B0));
                B = Math.Atan2(z + _ep.e2 * N * Math.Sin(B0), Math.Sqrt(x * x + y * y));
            }
            while (Math.Abs(B - B0) > 0.000000001);

            if (B < -Math.PI)
            {
                B = Math.PI;
            }
            else if (B > Math.PI)
            {
                B = -Math.PI;
            }
        }
        

    }
}
