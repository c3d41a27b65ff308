/*
 * Models a reference ellipsoid from its semi-major axis a and flattening f. The other quantities
 * are computed on every read from those two values: semi-minor axis, eccentricities, and the m and
 * n meridian-arc coefficients that the Gauss projection in CoorTransUtils consumes. Named static
 * instances cover four datums, and GetEllipsoid selects one by name. getBf inverts the meridian
 * arc for backward projection.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    /// <summary>
    /// 椭球体类
    /// </summary>
    public class Ellipsoid
    {
        public const string ELLIPSOID_CGCS2000 = "CGCS2000";
        public const string ELLIPSOID_BEIJIN54 = "BeiJin54";
        public const string ELLIPSOID_XIAN80 = "XiAn80";
        public const string ELLIPSOID_WGS84 = "WGS84";
        //标准椭球 
        public static readonly Ellipsoid CGCS2000 = new Ellipsoid(6378137.0, 1 / 298.257222101);
        public static readonly Ellipsoid WGS84 = new Ellipsoid(6378137.0, 1 / 298.2572236);
        public static readonly Ellipsoid BeiJin54 = new Ellipsoid(6378245.0, 1 / 298.3);
        public static readonly Ellipsoid XiAn80 = new Ellipsoid(6378140.0, 1 / 298.257);

        /// <summary>
        /// 参考空的构造函数
        /// </summary>
        public Ellipsoid()
        {
        }

        /// <summary>
        /// 带有参数的构造函数
        /// </summary>
        public Ellipsoid(double a, double f)
        {
            this.a = a;
            this.f = f;
        }
        /// <summary>
        /// 长半轴 a
        /// </summary>
        public double a
        {
            get;
            set;
        }

        /// <summary>
        /// Flattening, stored as a fraction such as 1/298.3, not as the denominator.
        /// </summary>
        public double f
        {
            get;
            set;
        }

        /// <summary>
        /// 短半轴 b
        /// </summary>
        public double b
        {
            get
            {
                return a * (1 - f);
            }
        }
        public double e1
        {
            get
            {
                // First eccentricity e = sqrt(a² - b²)/a.
                return Math.Sqrt(a * a - b * b) / a;
            }
        }
        public double e2
        {
            get
            {
                // Second eccentricity e' = sqrt(a² - b²)/b, used in the projection series as
                // e'·cos B.
                return Math.Sqrt(a * a - b * b) / b;
            }
        }
        /// <summary>
        /// 极曲率半径
        /// </summary>
        public double c
        {
            get
            {
                return a * a / b;
            }
        }

        /// <summary>
        /// m0 to m8 are expansion coefficients of the meridian radius of curvature. Each one is the
        /// previous one times ((k+1)/k)·e².
        /// </summary>
        public double m0
        {
            get
            {
                return a * (1 - e1 * e1);

            }
        }
        public double m2
        {
            get
            {
                return 3.0 * (e1 * e1 * m0) / 2.0;
            }
        }
        public double m4
        {
            get
            {
                return 5.0 * (e1 * e1 * m2) / 4.0;
            }
        }
        public double m6
        {
            get
            {
                return 7.0 * (e1 * e1 * m4) / 6.0;
            }
        }
        public double m8
        {
            get
            {
                return 9.0 * (e1 * e1 * m6) / 8.0;
            }
        }
        /// <summary>
        /// n0 to n8 regroup the m terms into coefficients of B and sin 2B, sin 4B, and so on, in
        /// the meridian arc length formula.
        /// </summary>
        public double n0
        {
            get
            {
                return m0 + m2 / 2.0 + 3.0 * m4 / 8.0 + 5.0 * m6 / 16.0 + 35.0 * m8 / 128.0;
            }
        }
        public double n2
        {
            get
            {
                return m2 / 2.0 + m4 / 2.0 + 15.0 * m6 / 32.0 + 7.0 * m8 / 16.0;
            }
        }
        public double n4
        {
            get
            {
                return m4 / 8.0 + 3.0 * m6 / 16.0 + 7.0 * m8 / 32.0;
            }
        }
        public double n6
        {
            get
            {
                return m6 / 32.0 + m8 / 16.0;
            }
        }
        public double n8
        {
            get
            {
                return m8 / 128.0;
            }
        }

        /// <summary>
        /// Finds the footpoint latitude for meridian arc length x by fixed-point iteration. It
        /// starts at x/n0, subtracts the periodic sin terms, and divides by n0 again until the
        /// change is no more than π·10⁻⁸/648 rad, which is 0.00001 arcsecond.
        /// </summary>
        public double getBf(double x)
        {
            double RYn = x / n0;
            double BRYn = 0;
            double tempSum = 0;
            int llk;
            {
                do
                {
                    llk = 0;
                    BRYn = -n2 * Math.Sin(2 * RYn) / 2.0 + n4 * Math.Sin(4 * RYn) / 4.0 - n6 * Math.Sin(6 * RYn) / 6.0;
                    tempSum = (x - BRYn) / n0;
                    if (Math.Abs(tempSum - RYn) > Math.PI * Math.Pow(10, -8) / 648.0)
                    {
                        llk = 1;
                        RYn = tempSum;
                    }
                } while (llk == 1);
                return tempSum;
            }
        }

        /// <summary>
        /// Matches the name exactly (case-sensitive) and returns the shared static instance.
        /// Setting a or f on that result changes it for every other caller. Unknown names throw.
        /// </summary>
        public static Ellipsoid GetEllipsoid(string ellipsoidtype)
        {
            if (ellipsoidtype == ELLIPSOID_CGCS2000)
            {
                return CGCS2000;
            }
            else if (ellipsoidtype == ELLIPSOID_WGS84)
            {
                return WGS84;
            }
            else if (ellipsoidtype == ELLIPSOID_BEIJIN54)
            {
                return BeiJin54;
            }
            else if (ellipsoidtype == ELLIPSOID_XIAN80)
            {
                return XiAn80;
            }
            else
            {
                throw new Exception("未知的椭球类型" + ellipsoidtype);
            }

        }
    }
}
