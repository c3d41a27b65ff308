/*
 * Converts latitude/longitude in degrees to local plane coordinates by Gauss projection, then a
 * four-parameter planar similarity (rotate, scale, shift), then x_move/y_move, and converts back
 * by undoing each step in reverse order. The constructor stores the parameters, sets the central
 * meridian and picks the ellipsoid, so an unknown ellipsoid type makes both conversions return
 * zeros. The Mercator overrides add and remove lon_off/lat_off around the base projection.
 */
using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 四参数坐标转换
    /// </summary>
    public class FourParamCoorTrans : CoorTransBase
    {
        #region   重要参数集

        private FourParam _param;

        #endregion
        public FourParamCoorTrans(FourParam param, double middleLine, int ellipseType)
        {
            _param = param;
            _middleLine = middleLine;
            SetEP(ellipseType); //设置椭球参数
        }

        /// <summary>
        /// 四参数转换，平面直角相似变换
        /// </summary>
        protected override void ParamTrans(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            NNMatrix M1 = new NNMatrix(2, 1);
            M1.Matrix[0, 0] = _param.x_off;
            M1.Matrix[1, 0] = _param.y_off;

            NNMatrix M2 = new NNMatrix(1, 1);
            M2.Matrix[0, 0] = (1.0 + _param.m);

            // The angle is read in arc-seconds: 3600 gives one degree, about 0.01745 radians.
            double angle = _param.angle * Math.PI / 180.0 / 3600.0;
            NNMatrix M3 = new NNMatrix(2, 2);
            M3.Matrix = new double[2, 2] { { Math.Cos(angle), -Math.Sin(angle) },
                                        { Math.Sin(angle), Math.Cos(angle) }};
            NNMatrix M4 = new NNMatrix(2, 1);
            M4.Matrix[0, 0] = x;
            M4.Matrix[1, 0] = y;
            NNMatrix M5 = new NNMatrix(2, 1);
            // The order is rotation, scale, then shift; with angle 0, m 0 and offsets 100 and 200,
            // (x, y) becomes (x + 100, y + 200).
            M4 = M3 * M4;//m3先进行角度方面的x,y转换
            M4 = M4 * M2;//再进行尺度变换
            M5 = M4 + M1;//再进行平面坐标xy偏移
            x1 = M5.Matrix[0, 0];
            y1 = M5.Matrix[1, 0];
            z1 = z;
        }

        private void ParamTrans(double x, double y, out double x1, out double y1)
        {
            double z = 0;
            // z is a throwaway for the three-axis signature; the planar transform only passes it
            // through.
            ParamTrans(x, y, z, out x1, out y1, out z);
        }

        /// <summary>
        /// 四参数转换的逆变换
        /// </summary>
        protected override void ParamTransReverse(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            NNMatrix M1 = new NNMatrix(2, 1);
            M1.Matrix[0, 0] = -_param.x_off;
            M1.Matrix[1, 0] = -_param.y_off;

            NNMatrix M2 = new NNMatrix(1, 1);
            M2.Matrix[0, 0] = (1.0 / (1.0 + _param.m));

            double angle = _param.angle * Math.PI / 180.0 / 3600.0;
            NNMatrix M3 = new NNMatrix(2, 2);
            // This transposed matrix rotates by -angle, inverting the forward rotation.
            M3.Matrix = new double[2, 2] { { Math.Cos(angle), Math.Sin(angle) },
                                    { -Math.Sin(angle),Math.Cos(angle) }};
            NNMatrix M4 = new NNMatrix(2, 1);
            M4.Matrix[0, 0] = x;
            M4.Matrix[1, 0] = y;
            NNMatrix M5 = new NNMatrix(2, 1);
            // Steps run in the reverse of ParamTrans: remove the shift, divide out the scale, then
            // rotate back.
            M4 = M4 + M1;
            M4 = M4 * M2;
            M5 = M3 * M4;
            x1 = M5.Matrix[0, 0];
            y1 = M5.Matrix[1, 0];
            z1 = z;
        }

        private void ParamTransReverse(double x, double y, out double x1, out double y1)
        {
            double z = 0;
            ParamTransReverse(x, y, z, out x1, out y1, out z);
        }

        /// <summary>
        ///依据position进行x,y坐标偏移
        /// </summary>
        protected override void _lonlat2xy(double lon, double lat, out double x, out double y)
        {
            // The offset is added in degrees before projecting; _xy2lonlat subtracts it after the
            // inverse, so the pair round-trips.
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
            // GaussProject expects radians, hence the conversion above; its output already
            // includes the 500000 false easting.
            GaussProject(B, L, out x, out y);
            ParamTrans(x, y, out x, out y);
            // The move is applied last, after the similarity, so CoorTransReverse removes it
            // first.
            x = x + _param.x_move;
            y = y + _param.y_move;
        }

        /// <summary>
        /// 高斯的x,y转换为经纬度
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
