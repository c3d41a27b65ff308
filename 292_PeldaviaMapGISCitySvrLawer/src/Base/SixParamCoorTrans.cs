/*
 * Converts latitude/longitude in degrees to local plane coordinates by Gauss projection, then a
 * planar transform tied to a pair of matching origins, then x_move/y_move. CoorTransReverse
 * removes the move, calls ParamTransReverse and inverts the Gauss projection, returning degrees.
 * The constructor stores the parameters, sets the central meridian and picks the ellipsoid, so an
 * unknown ellipsoid type makes both conversions return zeros.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 六参数坐标转换
    /// </summary>
    public class SixParamCoorTrans : CoorTransBase
    {
        #region   重要参数集

        private SixParam _param;
        #endregion

        public SixParamCoorTrans(SixParam param, double middleLine, int ellipseType)
        {
            _param = param;
            _middleLine = middleLine;
            SetEP(ellipseType); //设置椭球参数
        }

        /// <summary>
        /// 针对平面进行六参数转换[两点坐标平移，两点坐标夹角确定平面旋转矩阵]
        /// </summary>
        protected override void ParamTrans(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            // The point is taken relative to the GPS origin, rotated by angle in radians, scaled
            // by 1 + m and placed at the local origin; a point equal to (x0_gps, y0_gps) maps to
            // (x0_local, y0_local) whatever the angle and scale.
            x1 = _param.x0_local + (1 + _param.m) * ((x - _param.x0_gps) * Math.Cos(_param.angle) + (y - _param.y0_gps) * Math.Sin(_param.angle));
            y1 = _param.y0_local + (1 + _param.m) * ((y - _param.y0_gps) * Math.Cos(_param.angle) - (x - _param.x0_gps) * Math.Sin(_param.angle));
            z1 = z;
        }

        private void ParamTrans(double x, double y, out double x1, out double y1)
        {
            double z = 0;
            // z is a placeholder for the three-axis signature and is passed through unchanged.
            ParamTrans(x, y, z, out x1, out y1, out z);
        }

        /// <summary>
        /// 针对平面进行六参数转换,逆过程未实现，坐标保持不变
        /// </summary>
        protected override void ParamTransReverse(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            x1 = x;
            y1 = y;
            z1 = z;
        }

        private void ParamTransReverse(double x, double y, out double x1, out double y1)
        {
            double z = 0;
            ParamTransReverse(x, y, z, out x1, out y1, out z);
        }


        /// <summary>
        /// 依据position进行x,y坐标偏移
        /// </summary>
        protected override void _lonlat2xy(double lon, double lat, out double x, out double y)
        {
            // The shift is added in degrees before Mercator and removed after the inverse in
            // _xy2lonlat.
            lon += _param.lon_off;
            lat += _param.lat_off;
            lonlat2xy(lon, lat, out x, out y);
        }

        /// <summary>
        /// 依据position进行x,y坐标偏移(逆过程)
        /// </summary>
        protected override void _xy2lonlat(double x, double y, out double lon, out double lat)
        {
            xy2lonlat(x, y, out lon, out lat);

            lon = lon - _param.lon_off;
            lat = lat - _param.lat_off;
        }

        #region   协调坐标转换

        /// <summary>
        /// 依据参数进行平面坐标之间的相互转换
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        /// <param name="x">返回x</param>
        /// <param name="y">返回y</param>
        public override void CoorTrans(double B, double L, out double x, out double y)
        {
            x = y = 0;
            //椭球为空
            if (_ep == null)
                return;

            B = B * Math.PI / 180.0;
            L = L * Math.PI / 180.0;
            // GaussProject needs radians, and its y includes the 500000 false easting, so
            // x0_gps/y0_gps are compared against coordinates in that same frame.
            GaussProject(B, L, out x, out y);
            ParamTrans(x, y, out x, out y);
            // The move is applied after the planar transform and removed first in
            // CoorTransReverse.
            x = x + _param.x_move;
            y = y + _param.y_move;
        }

        /// <summary>
        ///高斯的x,y转换为经纬度
        /// </summary>
        public override void CoorTransReverse(double x, double y, out double B, out double L)
        {
            B = L = 0;
            //椭球为空
            if (_ep == null)
                return;

            x -= _param.x_move;
            y -= _param.y_move;

            ParamTransReverse(x, y, out x, out y);
            GaussProjectReverse(x, y, out B, out L);
            // GaussProjectReverse returns radians, converted here to degrees.
            B = B / Math.PI * 180.0;
            L = L / Math.PI * 180.0;
        }

        #endregion
    }
}
