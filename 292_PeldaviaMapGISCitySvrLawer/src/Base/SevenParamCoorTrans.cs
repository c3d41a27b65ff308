/*
 * Applies a seven-parameter spatial similarity to a latitude/longitude point, using one reference
 * ellipsoid on both sides, then Gauss-projects it and adds x_move/y_move. The forward path goes
 * from degrees to radians, then to Earth-centred x, y, z, through ParamTrans, back to
 * latitude/longitude, through GaussProject, and finally the move; CoorTransReverse walks the same
 * chain backwards with ParamTransReverse. The three rotation angles are used as radians without
 * conversion, unlike the arc-second angle of the four-parameter class. An unknown ellipsoid type
 * makes both conversions return zeros, and the Mercator overrides add and remove lon_off/lat_off
 * as the other subclasses do.
 */
using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 七参数坐标转换
    /// </summary>
    public class SevenParamCoorTrans : CoorTransBase
    {
        #region   重要参数集

         private SevenParam _param;

        #endregion

        public SevenParamCoorTrans(SevenParam param, double middleLine, int ellipseType)
        {
            _param = param;
            _middleLine = middleLine;
            SetEP(ellipseType);             //设置椭球参数
        }

        #region   原始参数方法
        /// <summary>
        /// 空间直角坐标的三维相似变换：先进行尺度变换（1+m），再按x_angle、y_angle、z_angle旋转，最后按x_off、y_off、z_off平移
        /// </summary>
        protected override void ParamTrans(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            NNMatrix M1 = new NNMatrix(3, 1);
            M1.Matrix[0, 0] = x;
            M1.Matrix[1, 0] = y;
            M1.Matrix[2, 0] = z;

            NNMatrix M2 = new NNMatrix(3, 1);
            M2.Matrix[0, 0] = _param.x_off;
            M2.Matrix[1, 0] = _param.y_off;
            M2.Matrix[2, 0] = _param.z_off;


            NNMatrix M3 = new NNMatrix(3, 1);
            NNMatrix M4 = new NNMatrix(1, 1);
            M4.Matrix[0, 0] = (1 + _param.m);

            NNMatrix M5 = new NNMatrix(3, 3);
            // M5, M6 and M7 are rotations about the x, y and z axes by the given angles, taken as
            // radians.
            M5.Matrix = new double[3, 3] { {1, 0,0 },
                                           {0,Math.Cos( _param.x_angle),Math.Sin( _param.x_angle)},
                                           {0 ,-Math.Sin( _param.x_angle),Math.Cos( _param.x_angle)}};

            NNMatrix M6 = new NNMatrix(3, 3);
            M6.Matrix = new double[3, 3] { {Math.Cos(  _param.y_angle),0,-Math.Sin(  _param.y_angle) },
                                           {0,1,0},
                                           {Math.Sin(  _param.y_angle),0 ,Math.Cos(  _param.y_angle)}};

            NNMatrix M7 = new NNMatrix(3, 3);
            M7.Matrix = new double[3, 3] { {Math.Cos(  _param.z_angle),Math.Sin(  _param.z_angle),0 },
                                           {-Math.Sin(  _param.z_angle),Math.Cos(  _param.z_angle),0},
                                           {0,0 ,1}};

            NNMatrix M8 = new NNMatrix(3, 3);
            // M8 = M7·M6·M5, so on a column vector the x rotation acts first, then y, then z.
            M8 = M7 * M6;
            M8 = M8 * M5;

            // Scaling is a scalar factor, so its place relative to the rotation does not change
            // the result, but the shift must come last; with every parameter zero the point comes
            // out unchanged.
            M3 = M1 * M4;//首先进行空间坐标xy的尺度变化
            M3 = M8 * M3;//再进行空间坐标系的旋转变换
            M3 = M3 + M2;//最后进行x,y空间的偏移变换
            x1 = M3.Matrix[0, 0];
            y1 = M3.Matrix[1, 0];
            z1 = M3.Matrix[2, 0];

        }

        /// <summary>
        /// 得到变换过程的逆过程
        /// 由7参数计算的逆七参数变换
        /// </summary>
        protected override void ParamTransReverse(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            NNMatrix M1 = new NNMatrix(3, 1);
            M1.Matrix[0, 0] = x;
            M1.Matrix[1, 0] = y;
            M1.Matrix[2, 0] = z;

            NNMatrix M2 = new NNMatrix(3, 1);
            M2.Matrix[0, 0] = -_param.x_off;
            M2.Matrix[1, 0] = -_param.y_off;
            M2.Matrix[2, 0] = -_param.z_off;

            NNMatrix M3 = new NNMatrix(3, 1);
            NNMatrix M4 = new NNMatrix(1, 1);
            // Dividing by 1 + m undoes the forward scale.
            M4.Matrix[0, 0] = 1 / (1 + _param.m);

            NNMatrix M5 = new NNMatrix(3, 3);
            // Negating each angle gives the transpose, which is the inverse of that single-axis
            // rotation.
            M5.Matrix = new double[3, 3] { {1, 0,0 },
                                           {0,Math.Cos(-_param.x_angle),Math.Sin(-_param.x_angle)},
                                           {0 ,-Math.Sin(-_param.x_angle),Math.Cos(-_param.x_angle)}};

            NNMatrix M6 = new NNMatrix(3, 3);
            M6.Matrix = new double[3, 3] { {Math.Cos(-_param.y_angle),0,-Math.Sin(-_param.y_angle) },
                                           {0,1,0},
                                           {Math.Sin(-_param.y_angle),0 ,Math.Cos(-_param.y_angle)}};

            NNMatrix M7 = new NNMatrix(3, 3);
            M7.Matrix = new double[3, 3] { {Math.Cos(-_param.z_angle),Math.Sin(-_param.z_angle),0 },
                                           {-Math.Sin(-_param.z_angle),Math.Cos(-_param.z_angle),0},
                                           {0,0 ,1}};

            NNMatrix M8 = new NNMatrix(3, 3);
            // M5·M6·M7 reverses the forward order, so M8 is the inverse of the forward rotation
            // product.
            M8 = M5 * M6;
            M8 = M8 * M7;

            // The shift is removed first, mirroring its being added last in ParamTrans.
            M3 = M1 + M2;
            M3 = M8 * M3;
            M3 = M3 * M4;
            x1 = M3.Matrix[0, 0];
            y1 = M3.Matrix[1, 0];
            z1 = M3.Matrix[2, 0];

        }
        #endregion

        #region  置换形式转换为xy (同四参数）

        /// <summary>
        ///依据position进行x,y坐标偏移
        /// </summary>
        protected override void _lonlat2xy(double lon, double lat, out double x, out double y)
        {
            // The shift is added in degrees before Mercator, and _xy2lonlat removes it after the
            // inverse.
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
        #endregion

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
            double z = 0;
            //椭球为空
            if (_ep == null)
                return;

            B = B * Math.PI / 180.0;
            L = L * Math.PI / 180.0;
            // BL2xyz places the point on the ellipsoid with zero height.
            BL2xyz(B, L, out x, out y, out z);
            ParamTrans(x, y, z, out x, out y, out z);
            // Only latitude and longitude come back from the shifted point; its distance from the
            // ellipsoid surface is not carried into the projection.
            xyz2BL(x, y, z, out B, out L);
            // GaussProject receives radians straight from xyz2BL, and its y includes the 500000
            // false easting.
            GaussProject(B, L, out x, out y);
            x = x + _param.x_move;
            y = y + _param.y_move;
        }

        /// <summary>
        /// 高斯的x,y转换为经纬度
        /// </summary>
        public override void CoorTransReverse(double x, double y, out double B, out double L)
        {
            B = L = 0;
            double z = 0;
            //椭球为空
            if (_ep == null)
                return;

            x -= _param.x_move;
            y -= _param.y_move;
            // GaussProjectReverse returns radians, which BL2xyz needs, so no unit conversion
            // happens until the last two lines.
            GaussProjectReverse(x, y, out B, out L);
            BL2xyz(B, L, out x, out y, out z);
            ParamTransReverse(x, y, z, out x, out y, out z);
            xyz2BL(x, y, z, out B, out L);
            // Radians from xyz2BL become degrees for the caller.
            B = B / Math.PI * 180.0;
            L = L / Math.PI * 180.0;
        }

        #endregion
    }
}
