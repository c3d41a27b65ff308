/*
 * Provides the shared geodesy for the coordinate conversion subclasses. It covers Gauss projection
 * forward and inverse on a selectable reference ellipsoid, conversion between latitude/longitude
 * and Earth-centred x, y, z, packed degree-minute-second values, and a spherical Mercator
 * projection on radius 6378137. Each subclass constructor sets _middleLine and calls SetEP before
 * CoorTrans or CoorTransReverse are used, and those two combine these helpers with the subclass's
 * own ParamTrans steps. CoorTransEx takes Mercator coordinates through the inverse Mercator with
 * the subclass lon/lat offset removed, then into CoorTrans, and CoorTransReverseEx runs that path
 * backwards. Internal helpers work in radians, while CoorTrans, CoorTransReverse and the Mercator
 * methods take degrees.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标系转换抽象基类
    /// </summary>
    public abstract class CoorTransBase
    {
        #region  变量集

        /// <summary>
        /// Central meridian in degrees; the Gauss methods turn it into radians and measure
        /// longitude from it.
        /// </summary>
        protected double _middleLine;        //中央子午线

        #endregion

        #region 椭球参数

        /// <summary>
        /// Set by SetEP and left null for an unknown ellipsoid type, which the subclass CoorTrans
        /// methods check so they return zeros instead of projecting.
        /// </summary>
        protected EllipsoidParameters _ep;              	//参考椭球参数

        #endregion

       #region 坐标转换核心方法

        /// <summary>
        ///经纬度转换为高斯的x,y,需根据每个转换的参数规定不同的坐标转换
        /// </summary>
        public abstract void CoorTrans(double B, double L, out double x, out double y);

       /// <summary>
       ///高斯的x,y转换为经纬度,,需根据每个转换的参数规定不同的坐标转换
       /// </summary>
        public abstract void CoorTransReverse(double x, double y, out double B, out double L);
       #endregion

       #region  具体参数（旋转，偏移等）相关的操作序列
       
        /// <summary>
        /// 依据转换参数进行坐标变换（平移、旋转、尺度变换）
        /// </summary>
        protected abstract void ParamTrans(double x, double y, double z, out double x1, out double y1, out double z1);

        /// <summary>
        /// 依据转换参数进行坐标变换的逆过程
        /// </summary>      
        protected abstract void ParamTransReverse(double x, double y, double z, out double x1, out double y1, out double z1);


        /// <summary>
        ///经纬度经偏移后转换为墨卡托坐标系下平面坐标
        /// </summary>
        protected abstract void _lonlat2xy(double lon, double lat, out double x, out double y);

        /// <summary>
        ///墨卡托坐标系下的平面坐标转换为经纬度并去除偏移
        /// </summary>
        protected abstract void _xy2lonlat(double x, double y, out double lon, out double lat);
        #endregion

        #region  涉及不同坐标系（空间直角，大地，空间大地，平面直角等坐标系）之间的相关操作序列

        /// <summary>
        /// 大地坐标转高斯投影坐标
        /// </summary>
        protected virtual void GaussProject(double B, double L, out double x, out double y)
        {

            x = y = 0;
            // t is the second eccentricity times cos B, so t2 is the usual eta squared; B must
            // already be in radians.
            double t = Math.Sqrt(_ep.e2 / (1 - _ep.e2)) * Math.Cos(B);//第二偏心率与cosB之积
            double t2 = t * t;
            double t4 = t2 * t2;
            double w = Math.Tan(B);
            double w2 = w * w;
            double w4 = w2 * w2;
            // Longitude difference from the central meridian in radians, scaled by cos B; every
            // term of the series below is a power of this value.
            double l = (L - _middleLine * Math.PI / 180.0) * Math.Cos(B);
            double l2 = l * l;
            double l3 = l2 * l;
            double l4 = l3 * l;
            double l5 = l4 * l;
            double l6 = l5 * l;
            double N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(B) * Math.Sin(B));//卯酉圈曲率半径
            // Five series terms are used; on the central meridian l is 0, so x reduces to this arc
            // length and y to exactly 500000.
            double S = MeridianArcLen(B, 5);//子午线弧长
            x = S + N * w * l2 / 2 + N * w * (5 - w2 + 9 * t2 + 4 * t4) * l4 / 24.0 + N * w * (61 - 58 * w2 + w4 + 270 * t2 - 330 * t2 * w2) * l6 / 720.0;
            // 500000 is added as a false easting so y stays positive west of the meridian;
            // GaussProjectReverse subtracts the same amount.
            y = N * l + N * (1 - w2 + t2) * l3 / 6.0 + N * (5 - 18 * w2 + 14 * t2 - 58 * t2 * w2) * l5 / 120.0 + 500000;
        }

       /// <summary>
        /// 高斯投影坐标转大地坐标
       /// </summary>
        protected virtual void GaussProjectReverse(double x, double y, out double B, out double L)
        {

            B = L = 0;
            // Removes the false easting added by GaussProject; y is a value parameter, so the
            // caller's variable is unchanged.
            y -= 500000;

            //常数迭代求大地坐标：
            double B0 = x / _ep.A1;
            double B1 = 0;
            double  diff=0;
            // Fixed-point iteration for the footpoint latitude: B0 is held in degrees, converted
            // to radians only to evaluate the sine terms, and the loop stops once two passes
            // differ by at most 1e-9 degrees; for x = 0 the first pass yields 0 and the loop ends.
            do
            {
                B1 = B0;
                B0 = B0 * Math.Acos(-1) / 180.0;
                B0 = (x - (_ep.A2 * Math.Sin(2 * B0) + _ep.A3 * Math.Sin(4 * B0) + _ep.A4 * Math.Sin(6 * B0))) / _ep.A1;
                diff = Math.Abs(B0 - B1);
            } while (diff > 1E-9);
            //大地纬度B正算出之后，即可按照如下公式算出L，L0为中央子午线的地理经度.      
            B0 = B0 * Math.Acos(-1) / 180.0;
            // From here on B0 is in radians, and the outputs B and L are radians too; the callers
            // convert them to degrees.
            double L0 = _middleLine * (Math.PI / 180.0);
            double _sinB = Math.Sin(B0);
            double _cosB = Math.Cos(B0);
            double _tanB = Math.Tan(B0);
            double N0 = _ep.a / Math.Sqrt(1 - _ep.e2 * _sinB * _sinB);
            double Eta2 = _cosB * _cosB * _ep.e2 / (1 - _ep.e2);
            double Eta = Math.Sqrt(1 + Eta2);
            // N here is the ratio of the de-offset y to the prime vertical radius at the
            // footpoint, not a radius; at input y = 500000 it is 0, so B is the footpoint latitude
            // and L the central meridian.
            double N = y / N0;
            double N2 = N * N;
            //依次算出
            B = B0 - (N2 - (5 + 3 * _tanB * _tanB + Eta2 - 9 * Eta2 * _tanB * _tanB) * N * N * N * N / 12
               + (61 + 90 * _tanB * _tanB + 45 * _tanB * _tanB * _tanB * _tanB) * N * N * N * N * N * N / 360.0) * Eta * Eta * _tanB / 2.0;
            L = L0 + (N - (1 + 2 * _tanB * _tanB + Eta2) * N * N * N / 6
               + (5 + 28 * _tanB * _tanB + 24 * _tanB * _tanB * _tanB * _tanB + 6 * Eta2 + 8 * Eta2 * _tanB * _tanB) * N * N * N * N * N / 120.0) / _cosB;
        }

        /// <summary>
        /// 大地坐标转空间直角坐标
        /// </summary>
        protected virtual void BL2xyz(double B, double L, out double x, out double y, out double z)
        {
            double N = 0;
            N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(B) * Math.Sin(B));
            // Places the point on the ellipsoid surface with no height term; B = 0, L = 0 gives
            // (a, 0, 0).
            x = N * Math.Cos(B) * Math.Cos(L);
            y = N * Math.Cos(B) * Math.Sin(L);
            z = N * (1 - _ep.e2) * Math.Sin(B);
        }

        /// <summary>
        /// 空间坐标转大地坐标
        /// </summary>
        protected virtual void xyz2BL(double x, double y, double z, out double B, out double L)
        {
            B = 0;
            // Longitude comes straight from Atan2, so it lies between -π and π radians.
            L = Math.Atan2(y, x);
            if (L < -Math.PI) L = Math.PI;
            else if (L > Math.PI) L = -Math.PI;

            double tempB = 0;
            do
            {
                // Iterates latitude from 0, recomputing N from the previous estimate, until
                // successive values differ by at most 1e-9 radians; a point on the equator such as
                // (a, 0, 0) stops after one pass with B = 0.
                tempB = B;
                double N = _ep.a / Math.Sqrt(1 - _ep.e2 * Math.Sin(tempB) * Math.Sin(tempB));
                B = Math.Atan2(z + _ep.e2 * N * Math.Sin(tempB), Math.Sqrt(x * x + y * y));
            }
            while (Math.Abs(B - tempB) > 1e-9);

            if (B < -Math.PI) B = Math.PI;
            else if (B > Math.PI) B = -Math.PI;
        }

        /// <summary>
        /// 子午线弧长函数
        /// </summary>
        private double MeridianArcLen(double B, int N)
        {
            // A[j] accumulates the series coefficients; the array length N fixes how many terms
            // are summed, and B must be in radians.
            double[] A = new double[N];
            // ep is the first eccentricity squared rebuilt from the flattening, and c0 is a(1 -
            // ep).
            double ep = _ep.f * (2 - _ep.f);
            double c0 = _ep.a * (1 - ep);
            //strMeridianArcLen=现行国家大地坐标系椭球参数、椭球常数计算公式.pdf
            double e1 = 1;
            double x;
            double sinB, mtmp;
            for (int k = 1; k <= N; k++)
            {
                // Each pass multiplies e1 by (2k-1)(2k+1)/(4k²)·ep and adds it to every A[j] with
                // j < k; for k = 1 this adds 0.75·ep to A[0].
                e1 = e1 * (2 * k - 1) * (2 * k + 1) / (4 * k * k) * ep;
                for (int j = 0; j < k; j++) A[j] = A[j] + e1;
            }
            x = 1 + A[0];
            mtmp = -A[0];
            sinB = 1;
            // sinB holds a running product of 2k/(2k+1)·sin²B, so each later coefficient is
            // weighted by a higher power of sin²B.
            for (int k = 1; k < N; k++)
            {
                sinB *= 2 * k / (2 * k + 1.0) * Math.Sin(B) * Math.Sin(B);
                mtmp += -A[k] * sinB;
            }
            // The first part is linear in B and the second is a sin 2B correction; at B = 0 the
            // result is 0.
            return c0 * (B * x + 0.5 * mtmp * Math.Sin(2 * B));
        }

        /// <summary>
        /// 度分秒表示的数转为度。
        /// </summary>
        protected virtual double DFMToDU(double ddffmm)
        {
            double D = 0;
            double F = 0;
            double M = 0;
            int sign = 0;
            if (ddffmm < 0)
                sign = -1;
            else
                sign = 1;
            // The sign is stripped here and reapplied at the end, so -1203045.5 converts to the
            // negative of what 1203045.5 gives.
            ddffmm = Math.Abs(ddffmm);
            // The value packs degrees, minutes and seconds as DDDMMSS.s: 1203045.5 gives D = 120,
            // F = 30, M = 45.5, and the result is 120 + 0.5 + 0.0126389 = 120.5126389 degrees.
            D = Math.Floor(ddffmm / 10000);
            F = Math.Floor((ddffmm - D * 10000) / 100);
            M = ddffmm - D * 10000 - F * 100;
            return sign * (D + F / 60 + M / 3600);
        }

        /// <summary>
        /// 度分秒表示的数，求角度制下的弧度。
        /// </summary>
        protected virtual double DFMToRad(double ddffmm)
        {
            return DFMToDU(ddffmm) * Math.PI / 180.0;
        }

        /// <summary>
        /// 将弧度转换为度分秒表示。
        /// </summary>
        protected virtual double RadToDFM(double rad)
        {
            // Inverse of DFMToDU: 120.5 degrees expressed in radians gives d = 120, f = 30, o = 0
            // and returns 1203000, with the sign applied to the whole packed value.
            double sign = rad < 0 ? -1 : 1;
            double du = Math.Abs(rad) * 180.0 / Math.PI;
            double d = Math.Floor(du);
            double fm = (du - d) * 60;
            double f = Math.Floor(fm);
            double o = (fm - f) * 60;
            return sign * (d * 10000 + f * 100 + o);
        }
       #endregion 

        #region 椭球参数设置(设置EllipsoidParameters各自参数值)

        /// <summary>
        /// 设置参考椭球参数
        /// </summary>
        protected virtual void SetEP(int ellipseType)
        {
            // A fresh instance replaces any earlier one; A1 to A4 are read only by the footpoint
            // iteration in GaussProjectReverse.
            _ep = new EllipsoidParameters();
            //椭球整体大小系由长半轴a度量，椭球的扁率越大，椭球越扁，反之越接近于球。 
            switch (ellipseType)
            {
                case 1:
                    _ep.a = 6378245;    //克拉索夫斯基椭球体的长半轴
                    _ep.f = 1 / 298.3;  //克拉索夫斯基椭球体的扁率
                    _ep.e2 = 0.006693421623;//克拉索夫斯基椭球体的e2

                    _ep.A1 = 111134.8611;
                    _ep.A2 = -16036.4803;
                    _ep.A3 = 16.8281;
                    _ep.A4 = -0.022;
                    break;

                case 2:
                    _ep.a = 6378140;    //1980西安坐标系的长半轴
                    _ep.f = 1 / 298.257;  //1980西安坐标系的扁率
                    _ep.e2 = 0.0066943849995879;

                    _ep.A1 = 111133.0047;
                    _ep.A2 = -16038.5282;
                    _ep.A3 = 16.8326;
                    _ep.A4 = -0.022;
                    break;

                case 3:
                    _ep.a = 6378137;    //WGS84椭球体长半轴
                    _ep.f = 0.003352810552334091;  //WGS84椭球体的扁率
                    _ep.e2 = 0.006694379989;

                    _ep.A1 = 0;
                    _ep.A2 = 0;
                    _ep.A3 = 0;
                    _ep.A4 = 0;
                    break;
                default:
                    // Any type other than 1, 2 or 3 leaves _ep null, which makes the subclass
                    // CoorTrans and CoorTransReverse return zeros.
                    _ep = null;
                    break;
            }
        }
        
        #endregion

        #region 墨卡托基本操作序列（提供，纬度正负85.05113的范围，经度正负180度的范围,获取xy的WGS84墨卡托投影坐标）

        /// <summary>
        ///墨卡托投影法的正变换：计算xy的WGS84球面墨卡托投影坐标。提供，纬度正负85.05113的范围，经度正负180度的范围。
        /// </summary>
        public virtual void lonlat2xy(double lon, double lat, out double x, out double y)
        {
            // These latitude bounds give a projected y range equal to the ±20037508.34 x range
            // that xy2lonlat checks.
            double Xmin = -180;
            double Xmax = 180;
            double Ymin = -85.0511287798;
            double Ymax = 85.0511287798;
            double A = 6378137;
            // WGS84半长径（单位：米）
            //计算x,y
            x = 0;
            y = 0;
            // Out-of-range input returns with x and y still 0 and no error.
            if (lon < Xmin || lon > Xmax)
                return;
            if (lat < Ymin || lat > Ymax)
                return;
            //经度乘A 
            lon = lon * Math.PI / 180;
            // At lon = 180 this gives 6378137·π ≈ 20037508.34, the x bound used in xy2lonlat.
            x = A * lon;
            //纬度
            lat = lat * Math.PI / 180;
            double sign_lat = Math.Sin(lat);
            // Equals A·atanh(sin lat): lat = 0 gives y = 0, and y grows without bound toward the
            // poles, which is why latitude is capped.
            y = A / 2 * Math.Log((1 + sign_lat) / (1 - sign_lat));
        }

        /// <summary>
        ///墨卡托投影法的正变换：计算xy的WGS84球面墨卡托投影坐标
        /// </summary>
        public virtual void lonlat2xy(double lon, double lat, bool applywgs84off, out double x, out double y)
        {
            // With the flag set, the subclass _lonlat2xy shifts lon/lat by lon_off/lat_off and
            // then calls the unflagged overload; without it no shift is applied.
            if (applywgs84off)
                _lonlat2xy(lon, lat, out x, out y);
            else
                lonlat2xy(lon, lat, out x, out y);
        }

        /// <summary>
        ///  墨卡托投影法的逆变换：根据xy求lonlat,返回经纬度坐标
        /// </summary>
        public virtual void xy2lonlat(double x, double y, out double lon, out double lat)
        {
            double Xmin = -20037508.3427890;
            double Xmax = 20037508.3427890;
            double Ymin = -20037508.3427890;
            double Ymax = 20037508.3427890;
            double A = 6378137;
            lon = 0;
            lat = 0;
            if (x < Xmin || x > Xmax || y < Ymin || y > Ymax)
                return;
            //X转为经度
            lon = x / (2 * Math.PI * A) * 360;
            //Y-》纬度
            lat = y / (2 * Math.PI * A) * 360;
            // Inverse Gudermannian: the degree value is turned back into y/A radians and mapped
            // through 2·atan(e^(y/A)) - π/2, so y = 0 returns lat = 0.
            lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(lat * Math.PI / 180)) - Math.PI / 2);
        }

        /// <summary>
        ///墨卡托投影法的逆变换：根据xy求lonlat,返回经纬度坐标(经wgs84偏移后的单位经纬度)
        /// </summary>
        public virtual void xy2lonlat(double x, double y, bool applywgs84off, out double lon, out double lat)
        {
            // With the flag set, the subclass _xy2lonlat inverts the projection and then subtracts
            // lon_off/lat_off, undoing the shift added by the flagged lonlat2xy.
            if (applywgs84off)
                _xy2lonlat(x, y, out lon, out lat);
            else
                xy2lonlat(x, y, out lon, out lat);
        }
        #endregion

        #region  以墨卡托球体为基础的数据互相转换

        /// <summary>
        ///将MapGIS K9墨卡托平面坐标(mx,my)转化为bxx\bxy坐标。
        /// </summary>
        public virtual void CoorTransEx(double mx, double my, out double bxx, out double bxy)
        {
            double lat, lon;
            xy2lonlat(mx, my, true, out lon, out lat);
            // CoorTrans takes latitude first and returns the Gauss x then y, so the Gauss x lands
            // in bxy and the Gauss y, with its 500000 false easting, in bxx.
            CoorTrans(lat, lon, out bxy, out bxx);
        }


        /// <summary>
        /// 提供bxx\bxy坐标,返回MapGIS K9墨卡托平面坐标(mx,my)
        /// </summary>
        public virtual void CoorTransReverseEx(double bxx, double bxy, out double mx, out double my)
        {
            double lat, lon;
            // Arguments are swapped back to match CoorTransEx; CoorTransReverse returns degrees,
            // which the Mercator projection expects.
            CoorTransReverse(bxy, bxx, out lat, out lon);
            lonlat2xy(lon, lat, true, out mx, out my);
        }
        #endregion
    }
}
