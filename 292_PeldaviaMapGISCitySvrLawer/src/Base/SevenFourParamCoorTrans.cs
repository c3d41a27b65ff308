/*
 * Converts geographic coordinates in degrees to plane coordinates in another datum, and back. The
 * forward chain runs geodetic to Cartesian, a seven-parameter spatial similarity transform, back
 * to geodetic, a Gauss projection, a four-parameter planar similarity transform and a final fixed
 * shift. CoorTransReverse runs the inverse of each step in the opposite order, so every forward
 * step has a matching reverse here or in CoorTransBase. All parameters come from one
 * SevenFourParam held for the object's lifetime. Its seven-parameter angles are used as radians,
 * while the four-parameter angle is in arcseconds.
 */
using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 七四参数转换类
    /// <remarks>
    /// 七参数转四参数，四参数在进行坐标转换
    /// 将74参数组合成10个参数
    /// 实现?2000与54以及国家坐标系与54/80或西安80之间的转换
    /// </remarks>
    /// </summary>
    public class SevenFourParamCoorTrans : CoorTransBase
    {
        //转换所用参数
        private SevenFourParam _param;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="param"><see cref="SevenFourParam"/>参数集，数据格式请参阅名称空间说明。</param>
        /// <param name="middleLine"><para>中央子午线，必须为三度带中央子午线。</para>
        /// <para>(如果使用此类，其投影的不同带必须有不同的中央子午线，以实现不同投影带的转换)。</para></param>
        /// <param name="ellipseType">椭球类型，指定ellipse_table表中的ID</param>
        public SevenFourParamCoorTrans(SevenFourParam param, double middleLine, int ellipseType)
        {
            // _middleLine and SetEP are CoorTransBase members, set here from the caller's
            // arguments before any conversion runs.
            _param = param;
            _middleLine = middleLine;
            SetEP(ellipseType);
        }
        #endregion

        #region 转换相关方法
        /// <summary>
        /// 七参数转换
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="z">z值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        /// <param name="z1">转换后的z值</param>
        protected override void ParamTrans(double x, double y, double z,
            out double x1, out double y1, out double z1)
        {
            //定义矩阵
            NNMatrix x0 = new NNMatrix(3, 1);
            x0.Matrix[0, 0] = x;
            x0.Matrix[1, 0] = y;
            x0.Matrix[2, 0] = z;

            NNMatrix D = new NNMatrix(3, 1);
            D.Matrix[0, 0] = _param.x_off7;
            D.Matrix[1, 0] = _param.y_off7;
            D.Matrix[2, 0] = _param.z_off7;

            NNMatrix xt = new NNMatrix(3, 1);

            NNMatrix k = new NNMatrix(1, 1);
            // Scale is stored as a difference from 1, e.g. m7 = 0.000002 gives k = 1.000002.
            k.Matrix[0, 0] = 1 + _param.m7;


            NNMatrix Rx = new NNMatrix(3, 3);
            // Each matrix rotates about one axis by an angle in radians, e.g. x_angle7 ≈ 4.85e-6
            // (1 arcsecond) gives cos ≈ 1 and sin ≈ 4.85e-6.
            Rx.Matrix = new double[3, 3]
            {
              {1,0,0 },
              {0,Math.Cos(_param.x_angle7),Math.Sin(_param.x_angle7)},
              {0,-Math.Sin(_param.x_angle7),Math.Cos(_param.x_angle7)}
            };


            NNMatrix Ry = new NNMatrix(3, 3);
            Ry.Matrix = new double[3, 3]
            {
              {Math.Cos(_param.y_angle7),0,-Math.Sin(_param.y_angle7) },
              {0,1,0},
              {Math.Sin(_param.y_angle7),0,Math.Cos(_param.y_angle7)}
            };

            NNMatrix Rz = new NNMatrix(3, 3);
            Rz.Matrix = new double[3, 3]
            {
              {Math.Cos(_param.z_angle7),Math.Sin(_param.z_angle7), 0},
              {-Math.Sin(_param.z_angle7),Math.Cos(_param.z_angle7),0},
              {0,0,1}
            };


            NNMatrix R = new NNMatrix(3, 3);

            // Combined rotation R = Rz·Ry·Rx: a point is rotated about x first, then y, then z.
            R = Rz * Ry;

            R *= Rx;


            // Forward form: result = R·(k·X) + D; scaling before rotating gives the same result
            // because k is a scalar.
            xt = x0 * k;

            xt = R * xt;
            xt += D;


            x1 = xt.Matrix[0, 0];
            y1 = xt.Matrix[1, 0];
            z1 = xt.Matrix[2, 0];

        }
        /// <summary>
        /// 七参数转换反解
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="z">z值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        /// <param name="z1">转换后的z值</param>
        protected override void ParamTransReverse(double x, double y, double z,
            out double x1, out double y1, out double z1)
        {

            //定义矩阵
            NNMatrix x0 = new NNMatrix(3, 1);
            x0.Matrix[0, 0] = x;
            x0.Matrix[1, 0] = y;
            x0.Matrix[2, 0] = z;

            NNMatrix D = new NNMatrix(3, 1);
            // Negated offsets, because the reverse first subtracts the translation that the
            // forward step added last.
            D.Matrix[0, 0] = -_param.x_off7;
            D.Matrix[1, 0] = -_param.y_off7;
            D.Matrix[2, 0] = -_param.z_off7;

            NNMatrix xt = new NNMatrix(3, 1);

            NNMatrix k = new NNMatrix(1, 1);
            // Reciprocal of the forward scale, e.g. 1/1.000002 ≈ 0.999998.
            k.Matrix[0, 0] = 1 / (1 + _param.m7);


            NNMatrix Rx = new NNMatrix(3, 3);
            // Negating an angle gives the inverse of that single-axis rotation.
            Rx.Matrix = new double[3, 3]
            {
              {1,0,0 },
              {0,Math.Cos(-_param.x_angle7),Math.Sin(-_param.x_angle7)},
              {0,-Math.Sin(-_param.x_angle7),Math.Cos(-_param.x_angle7)}
            };


            NNMatrix Ry = new NNMatrix(3, 3);
            Ry.Matrix = new double[3, 3]
            {
              {Math.Cos(-_param.y_angle7),0,-Math.Sin(-_param.y_angle7) },
              {0,1,0},
              {Math.Sin(-_param.y_angle7),0,Math.Cos(-_param.y_angle7)}
            };

            NNMatrix Rz = new NNMatrix(3, 3);
            Rz.Matrix = new double[3, 3]
            {
              {Math.Cos(-_param.z_angle7),Math.Sin(-_param.z_angle7), 0},
              {-Math.Sin(-_param.z_angle7),Math.Cos(-_param.z_angle7),0},
              {0,0,1}
            };


            NNMatrix R = new NNMatrix(3, 3);

            // Rx(−a)·Ry(−b)·Rz(−c) is the inverse of Rz(c)·Ry(b)·Rx(a), since inverting a product
            // reverses its order.
            R = Rx * Ry;

            R *= Rz;


            // Reverse form: X = k⁻¹·R⁻¹·(X' − D), which inverts R·(k·X) + D exactly.
            xt = x0 + D;

            xt = R * xt;
            xt *= k;


            x1 = xt.Matrix[0, 0];
            y1 = xt.Matrix[1, 0];
            z1 = xt.Matrix[2, 0];
        }

        /// <summary>
        /// 四参数转换
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        private void FourParamTrans(double x, double y, out double x1, out double y1)
        {

            //定义矩阵

            NNMatrix D = new NNMatrix(2, 1);
            D.Matrix[0, 0] = _param.x_off4;
            D.Matrix[1, 0] = _param.y_off4;

            NNMatrix k = new NNMatrix(1, 1);
            k.Matrix[0, 0] = 1 + _param.m4;

            // angle4 is in arcseconds, e.g. 3600 becomes π/180 ≈ 0.01745 rad.
            double jiaodu = _param.angle4 * Math.PI / 180 / 3600;
            NNMatrix R = new NNMatrix(2, 2);
            R.Matrix = new double[2, 2]
            {
              {Math.Cos(jiaodu),-Math.Sin(jiaodu) },
              {Math.Sin(jiaodu),Math.Cos(jiaodu)}
            };


            NNMatrix x0 = new NNMatrix(2, 1);
            x0.Matrix[0, 0] = x;
            x0.Matrix[1, 0] = y;

            NNMatrix xt = new NNMatrix(2, 1);

            // Forward form: (x', y') = k·R·(x, y) + (x_off4, y_off4).
            x0 = R * x0;

            x0 *= k;
            xt = x0 + D;

            x1 = xt.Matrix[0, 0];
            y1 = xt.Matrix[1, 0];
        }

        /// <summary>
        /// 四参数转换反解
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        private void FourParamTransReverse(double x, double y, out double x1, out double y1)
        {

            //定义矩阵

            NNMatrix D = new NNMatrix(2, 1);
            D.Matrix[0, 0] = -_param.x_off4;
            D.Matrix[1, 0] = -_param.y_off4;

            NNMatrix k = new NNMatrix(1, 1);
            // Reciprocal scale, so dividing out what FourParamTrans multiplied in.
            k.Matrix[0, 0] = 1 / (1 + _param.m4);

            double jiaodu = _param.angle4 * Math.PI / 180 / 3600;
            NNMatrix R = new NNMatrix(2, 2);
            // Transpose of the forward matrix, which is the rotation by −jiaodu and so its
            // inverse.
            R.Matrix = new double[2, 2]
            {
              {Math.Cos(jiaodu),Math.Sin(jiaodu) },
              {-Math.Sin(jiaodu),Math.Cos(jiaodu)}
            };


            NNMatrix x0 = new NNMatrix(2, 1);
            x0.Matrix[0, 0] = x;
            x0.Matrix[1, 0] = y;

            NNMatrix xt = new NNMatrix(2, 1);

            // Removes the offsets and divides out the scale before rotating back: (x, y) =
            // R⁻¹·k⁻¹·((x', y') − offsets).
            x0 += D;

            x0 *= k;


            xt = R * x0;



            x1 = xt.Matrix[0, 0];
            y1 = xt.Matrix[1, 0];
        }
        #endregion

        /// <summary>
        /// 重写经纬度转化平面坐标方法
        /// </summary>
        /// <param name="lon">弧度经度</param>
        /// <param name="lat">弧度纬度</param>
        /// <param name="x">转换后x值</param>
        /// <param name="y">转换后y值</param>
        protected override void _lonlat2xy(double lon, double lat, out double x, out double y)
        {

            // lon_off and lat_off are added to radian inputs here and subtracted again in
            // _xy2lonlat.
            lon += _param.lon_off;
            lat += _param.lat_off;
            lonlat2xy(lon, lat, out x, out y);

        }

        /// <summary>
        /// 重写平面坐标转化经纬度方法
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="lon">弧度经度</param>
        /// <param name="lat">弧度纬度</param>
        protected override void _xy2lonlat(double x, double y, out double lon, out double lat)
        {
            xy2lonlat(x, y, out lon, out lat);
            lon = lon - _param.lon_off;
            lat = lat - _param.lat_off;
        }

        /// <summary>
        /// 坐标转换方法 经纬度->平面坐标
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        /// <param name="x">转换后x值</param>
        /// <param name="y">转换后y值</param>
        public override void CoorTrans(double B, double L, out double x, out double y)
        {
            //转换过程
            //B,L           -> x,y,z
            //x,y,z         -> x_,y_,z_   七参数转换
            //x_,y_,z_      -> B_,L_      
            //B_,L_         ->  x,y       投影变换
            //x,y           -> x,y        四参数变换

            double z = 0; //椭球高，经纬度=>平面坐标默认为0
            //度->弧度
            B = B * Math.PI / 180;
            // Inputs are degrees, e.g. 30° becomes π/6 ≈ 0.5236 rad, before the radian-based steps
            // below.
            L = L * Math.PI / 180;


            //经度纬度->平面  目前转换计算使用的是高斯投影坐标系
            BL2xyz(B, L, out x, out y, out z);

            //参数转换
            ParamTrans(x, y, z, out x, out y, out z);

            //平面->经度纬度
            xyz2BL(x, y, z, out B, out L);

            //需要转回进行带投影计算
            //高斯投影 经纬度->平面
            GaussProject(B, L, out x, out y);

            //参数转换
            FourParamTrans(x, y, out x, out y);

            // x_move and y_move are a final fixed shift after the four-parameter step;
            // CoorTransReverse subtracts them first.
            x = x + _param.x_move;
            y = y + _param.y_move;

        }

        /// <summary>
        /// 坐标转换反习 平面坐标->经纬度
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        public override void CoorTransReverse(double x, double y, out double B, out double L)
        {
            double z = 0; //椭球高，经纬度<=平面坐标默认为0

            // The reverse walks the forward chain backwards: shift, four-parameter inverse,
            // inverse Gauss projection, then the seven-parameter inverse in Cartesian space.
            x -= _param.x_move;
            y -= _param.y_move;

            FourParamTransReverse(x, y, out x, out y);

            //高斯投影 平面->经纬度
            GaussProjectReverse(x, y, out B, out L);

            //经纬度->平面
            BL2xyz(B, L, out x, out y, out z);

            //参数转换
            ParamTransReverse(x, y, z, out x, out y, out z);

            //平面->经纬度
            xyz2BL(x, y, z, out B, out L);

            //弧度->度
            B = B / Math.PI * 180;
            // Output is converted back to degrees, the same unit CoorTrans takes as input.
            L = L / Math.PI * 180;
        }
    }
}
