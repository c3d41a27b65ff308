/*
 * Holds the constants of one reference ellipsoid selected by EllipseType: semi-major axis a in
 * metres, flattening f, first eccentricity squared e2, and four meridian-arc coefficients A1 to
 * A4. The constructor fills every field from a fixed table for four ellipsoid types and throws for
 * any other value, so a constructed instance always has all fields set. The fields are public and
 * mutable, and BLXYZTrans and Project each build their own instance.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 椭球体参数类
    /// </summary>
    public class EllipsoidParameters
    {
        /// <summary>
        /// 椭球体赤道半径
        /// </summary>
        public double a;
        /// <summary>
        /// 椭球体扁率
        /// </summary>
        public double f;
        /// <summary>
        /// 椭球体第一偏心率的平方
        /// </summary>
        public double e2;

        /// <summary>
        /// 子午线弧长计算参数
        /// </summary>
        public double A1;
        /// <summary>
        /// 子午线弧长计算参数
        /// </summary>
        public double A2;
        /// <summary>
        /// 子午线弧长计算参数
        /// </summary>
        public double A3;
        /// <summary>
        /// 子午线弧长计算参数
        /// </summary>
        public double A4;

        /// <summary>
        /// 椭球体参数类
        /// </summary>
        public EllipsoidParameters(EllipseType ellipseType)
        {
            // Each case sets all seven fields, so no field keeps its default of zero after
            // construction.
            switch (ellipseType)
            {
                //北京54
                case EllipseType.BeiJing54:
                    a = 6378245.0000000000;
                    f = 0.003352329869259135;
                    // e2 agrees with f through e2 = f(2 - f); for this ellipsoid 2 × 0.0033523299
                    // - 0.0033523299² ≈ 0.0066934216.
                    e2 = 0.0066934216230000;

                    A1 = 111134.861082812;
                    A2 = -16036.4802219163;
                    A3 = 16.8280532822264;
                    A4 = -0.0219719037600494;
                    break;
                //西安80
                case EllipseType.XiAn80:
                    a = 6378140.0000000000;
                    f = 0.0033528131778969143;
                    e2 = 0.0066943849995879;

                    A1 = 111133.004679296;
                    A2 = -16038.5281810859;
                    A3 = 16.8326328236524;
                    A4 = -0.0219810560573023;
                    break;
                //WGS84
                case EllipseType.WGS84:
                    a = 6378137.0000000000;
                    f = 0.0033528106647474805;
                    e2 = 0.0066943799901300;

                    A1 = 111132.952546922;
                    A2 = -16038.5086153363;
                    A3 = 16.832599650854;
                    A4 = -0.0219809962394445;
                    break;
                //CGCS2000
                case EllipseType.CGCS2000:
                    // CGCS2000 shares a with WGS84, and its f differs only from the eleventh
                    // significant digit on, so results for the two are nearly identical.
                    a = 6378137.0000000000;
                    f = 0.0033528106811823190;
                    e2 = 0.0066943800229007;

                    A1 = 111132.952546008;
                    A2 = -16038.5086939809;
                    A3 = 16.8325998160692;
                    A4 = -0.0219809965631169;
                    break;
                // Any other value, such as an integer cast to EllipseType, throws a plain
                // Exception at construction.
                default:
                    throw new Exception("Unkown EllipseType");
            }
        }
    }
}
