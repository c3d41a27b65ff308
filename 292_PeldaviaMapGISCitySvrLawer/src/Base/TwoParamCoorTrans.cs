/*
 * Converts latitude/longitude in degrees to plane coordinates by Gauss projection plus two
 * additive shifts, x_off/y_off and then x_move/y_move. CoorTransReverse subtracts both shifts and
 * inverts the projection back to degrees. The constructor stores the parameters, sets the central
 * meridian and picks the ellipsoid, so an unknown ellipsoid type makes both conversions return
 * zeros. The Mercator overrides add and remove lon_off/lat_off around the base projection.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 二参数坐标转换
    /// </summary>
    public class TwoParamCoorTrans : CoorTransBase
    {
        #region   重要参数集

        private TwoParam _param;

        #endregion
        public TwoParamCoorTrans(TwoParam param, double middleLine, int ellipseType)
        {
            _param = param; 
            _middleLine = middleLine;
            SetEP(ellipseType);             //设置椭球参数
        }

        /// <summary>
        /// Z参数不变
        /// </summary>
        protected override void ParamTrans(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            // Returns its inputs as they are; this class applies its shifts directly in CoorTrans
            // instead.
            x1 = x;
            y1 = y;
            z1 = z;
        }
        private void ParamTrans(double x, double y, out double x1, out double y1)
        {
            double z = 0;
            ParamTrans(x, y, z, out x1, out y1, out z);
        }

        /// <summary>
        /// Z参数不变(逆变换)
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
            GaussProject(B, L, out x, out y);
            // Both shifts simply add, so their order does not matter: with x_off 100 and x_move
            // 50, x grows by 150.
            x = x + _param.x_off;
            y = y + _param.y_off;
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
            // Subtracting both shifts first restores the raw Gauss coordinates, which still carry
            // the 500000 false easting that GaussProjectReverse removes.
            x -= _param.x_move;
            y -= _param.y_move;
            x -= _param.x_off;
            y -= _param.y_off;
            GaussProjectReverse(x, y, out B, out L);
            // Radians from GaussProjectReverse become degrees for the caller.
            B = B / Math.PI * 180.0;
            L = L / Math.PI * 180.0;
        }
        #endregion

    }
}
