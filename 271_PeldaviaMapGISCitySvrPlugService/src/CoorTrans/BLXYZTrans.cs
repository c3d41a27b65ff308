/*
 * Converts geodetic latitude B and longitude L, in radians, to Earth-centred x, y, z on one
 * reference ellipsoid and back. It reads only a and e2 from the EllipsoidParameters made in the
 * constructor, and no height is taken or returned.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// BL大地坐标到XYZ计心直角坐标转换类
    /// </summary>
    public class BLXYZTrans
    {
        private EllipsoidParameters _ep;
        public BLXYZTrans(EllipseType ellipseType)
        {
            _ep = new EllipsoidParameters(ellipseType);
        }

        public void BL2xyz(double B, double L, out double x, out double y, out double z)
        {            
            double N = 0;
            N = _ep.a / 
            Math.Sqrt(1 - _ep.e2 * Math.Sin(B) * Math.Sin(B));
            x = N * Math.Cos(B) * Math.Cos(L);
            y = N * Math.Cos(B) * Math.Sin(L);
            z = N * (1 - _ep.e2) * Math.Sin(B);
        }

        public void xyz2BL(double x, double y, double z, out double B, out double L)
        {
            B = 0;
            L = Math.Atan2(y, x);
            if (L < -Math.PI) L = Math.PI; else if (L > Math.PI) L = -Math.PI; 
            double B0 = 0;
            double N;
            // This is a fixed-point iteration from B = 0. Each pass recomputes N from the previous
            // latitude and stops once two passes differ by at most 1e-9 radians.
            do
            {
                B0 = B;
                N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(B0) * Math.Sin(B0));
                B = Math.Atan2(z + _ep.e2 * N * Math.Sin(B0), Math.Sqrt(x * x + y * y));
            }while(Math.Abs(B - B0) > 1e-9);
            if (B < -Math.PI) B = Math.PI; else if (B > Math.PI) B = -Math.PI; 
        }
    }
}
