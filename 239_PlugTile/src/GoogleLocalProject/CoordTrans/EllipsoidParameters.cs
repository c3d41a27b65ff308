/*
 * Gives the semi-major axis a (in meters) and the flattening f of the reference ellipsoid chosen
 * by an EllipseType. Both values are set once in the constructor and read directly as public
 * fields.
 */
using System;

namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    /// <summary>
    /// 椭球体参数类（Project 所用的赤道半径与扁率）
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

        public EllipsoidParameters(EllipseType ellipseType)
        {
            switch (ellipseType)
            {
                case EllipseType.BeiJing54:
                    a = 6378245;
                    // f is stored as a fraction, so the inverse flattening is written as a
                    // divisor, for example 1 / 298.3.
                    f = 1 / 298.3;
                    break;
                case EllipseType.XiAn80:
                    a = 6378140;
                    f = 1 / 298.257;
                    break;
                //Google Earth 的经纬度基于 WGS84 椭球
                case EllipseType.WGS84:
                // This case falls through and shares the WGS84 values.
                case EllipseType.GoogleEarth:
                    a = 6378137;
                    f = 1 / 298.257223563;
                    break;
                case EllipseType.CGCS2000:
                    // Same axis as WGS84; only the last digits of the flattening differ.
                    a = 6378137;
                    f = 1 / 298.257222101;
                    break;
                default:
                    // Any other value, including Unkonwn, throws instead of leaving a and f at 0.
                    throw new Exception("Unkown EllipseType");
            }
        }
    }
}
