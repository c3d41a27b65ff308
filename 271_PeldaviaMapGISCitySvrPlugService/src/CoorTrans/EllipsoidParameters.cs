/*
 * Holds the constants of one reference ellipsoid chosen by the constructor switch over four
 * EllipseType values: semi-major axis a in metres, flattening f, squared first eccentricity e2 and
 * four coefficients A1 to A4. Any other value throws, and the fields are public and writable.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 椭球参数
    /// </summary>
    public class EllipsoidParameters
    {
        public double a;
        public double f;
        public double e2;
        public double A1;
        public double A2;
        public double A3;
        public double A4;
        public EllipsoidParameters(EllipseType ellipseType)
        {
            switch (ellipseType)
            {
                case EllipseType.BeiJing54:
                    {
                        a = 6378245;
                        // 1 / 298.3 divides by a double literal, so f keeps its fraction instead
                        // of truncating to zero.
                        f = 1 / 298.3;
                        // e2 is a stored literal, not computed from f, though it matches f·(2 −
                        // f): 2/298.3 − (1/298.3)² ≈ 0.0067046598 − 0.0000112381 = 0.0066934217.
                        // Editing f alone leaves e2 unchanged.
                        e2 = 0.006693421623;
                        A1 = 111134.861082812;
                        A2 = -16036.4802219163;
                        A3 = 16.8280532822264;
                        A4 = -0.0219719037600494;
                    }
                    break;
                case EllipseType.XiAn80:
                    {
                        a = 6378140;
                        f = 1.0 / 298.257;
                        e2 = 0.0066943849995878643;
                        A1 = 111133.00467929600;
                        A2 = -16038.5281810859;
                        A3 = 16.8326328236524;
                        A4 = -0.0219810560573023;
                    }
                    break;
                case EllipseType.WGS84:
	            	{
                        a = 6378137;
                        f = 1 / 298.257223563;
                        e2 = 0.00669437999013;

                        A1=111132.952546922;
                        A2=-16038.5086153363;
                        A3=16.832599650854;
                        A4=-0.0219809962394445;
                    }
                    break;
                case EllipseType.CGCS2000:
                    {
                        // Same a as WGS84; f and e2 differ from it only in far decimal places.
                        a =6378137;
                        f = 1/298.2572221009113;
                        e2 = 0.0066943800229007;
                        A1 = 111132.952546008;
                        A2 = -16038.5086939809;
                        A3 = 16.8325998160692;
                        A4 = -0.0219809965631169;
                    }
                    break;
                // Any EllipseType outside these four cases stops construction with a general
                // Exception.
                default: 
                    throw new Exception("Unkown EllipseType");
            }
        }
    }
}
