/*
 * Geodetic math for civil coordinate conversion, with all angles in radians. It covers Gauss
 * projection between latitude/longitude and plane x/y on an Ellipsoid, geodetic-to-Cartesian
 * conversion in both directions, the seven-parameter spatial similarity transform, and the
 * four-parameter plane transform with its inverse. CalcSevenParam and CalcFourParam derive
 * parameter objects from matched control points, and those objects go straight into
 * SevenParamTrans and FourParamTrans. The methods chain together: BLH2XYZ output can go through
 * SevenParamTrans and back through XYZ2BLH before GaussProjectForward. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public partial class CoorTransUtils
    {
        public static readonly double Pi = 3.141592653589793;

        private static double sin(double d)
        {
            return Math.Sin(d);
        }

        private static double cos(double d)
        {
            return Math.Cos(d);
        }

        private static double pow(double x, double y)
        {
            return Math.Pow(x, y);
        }

        private static double sqrt(double d)
        {
            return Math.Sqrt(d);
        }

        private static double tan(double d)
        {
            return Math.Tan(d);
        }

        private static double arctan(double d)
        {
            return Math.Atan(d);
        }

        /// <summary>
        /// Projects latitude B and longitude L, both in radians, onto the Gauss plane around
        /// central meridian L0. x is northing: the meridian arc plus a series in the longitude
        /// difference. y is easting.
        /// </summary>
        public static void GaussProjectForward(Ellipsoid ellipsoid, double B, double L, double L0, out double x, out double y)
        {
            double n0 = ellipsoid.n0;
                double n2 = ellipsoid.n2;
                double n4 = ellipsoid.n4;
                double n6 = ellipsoid.n6;
                double n8 = ellipsoid.n8;
                double e1 = ellipsoid.e1;
                double e2 = ellipsoid.e2;
                double a = ellipsoid.a;

                double tempResult;
                double N;
                double dl, Z, fn, n2n2, RYn;
            //进行相应的计算操作

                tempResult = n0 * B - sin(B) * cos(B) * (n2 - n4 + n6 + (2 * n4 - 16.0 * n6 / 3) * sin(B) * sin(B) + 16 * n6 * pow(sin(B), 4) / 3);

                // The series terms below grow with powers of dl, so accuracy falls as the point
                // moves away from L0.
                dl = L - L0;
                // This is the second eccentricity times cos B, often written eta; every series
                // term uses its square or fourth power.
                n2n2 = e2 * cos(B);
                fn = sin(B);
                Z = cos(B);
                RYn = tan(B);
                // N is first computed as W = sqrt(1 - e² sin²B) and then divided into a, giving
                // the prime vertical radius of curvature.
                N = sqrt(1 - e1 * e1 * fn * fn);
                N = a / N;

                // The x series runs through dl^6. Example: a point on the central meridian (L =
                // L0) has dl = 0, so x equals the meridian arc and y below ends up exactly 500000.
                x = tempResult + (N * fn * Z * dl * dl / 2) + (N * fn * Z * Z * Z) * (5 - RYn * RYn + 9 * n2n2 * n2n2 + 4 * n2n2 * n2n2 * n2n2 * n2n2) * dl * dl * dl * dl / 24 + (N * fn * Z * Z * Z * Z * Z) * (61 - 58 * RYn * RYn + RYn * RYn * RYn * RYn) * dl * dl * dl * dl * dl * dl / 720;
                y = N * Z * dl + (N * Z * Z * Z) * (1 - RYn * RYn + n2n2 * n2n2) * dl * dl * dl / 6 + (N * Z * Z * Z * Z * Z) * (5 - 18 * RYn * RYn + RYn * RYn * RYn * RYn + 14 * n2n2 * n2n2 - 58 * n2n2 * n2n2 * RYn * RYn) * dl * dl * dl * dl * dl / 120;

                // A false easting of 500000 keeps y positive west of L0; GaussProjectBackward
                // removes it before inverting.
                y = y + 500000;
        }

        /// <summary>
        /// Inverts GaussProjectForward. It first finds the footpoint latitude Bf, the latitude
        /// whose meridian arc equals x, and then applies series corrections in the easting distance
        /// y to get B and L in radians.
        /// </summary>
        public static void GaussProjectBackward(Ellipsoid ellipsoid, double x, double y, double L0, out double B, out double L)
        {
            

                double n0 = ellipsoid.n0;
                double n2 = ellipsoid.n2;
                double n4 = ellipsoid.n4;
                double n6 = ellipsoid.n6;
                double n8 = ellipsoid.n8;
                double a = ellipsoid.a;
                double b = ellipsoid.b;
                double c = ellipsoid.c;

                double e1 = ellipsoid.e1;
                double e2 = ellipsoid.e2;
                // Removes the same 500000 false easting that GaussProjectForward adds. Without
                // this step, every point would be treated as lying 500 km east of L0.
                y -= 500000;
                // getBf solves the meridian arc equation for x iteratively, so this call is the
                // costly step in the inverse.
                double Bf = ellipsoid.getBf(x);

                double n2n2;
                double RYn = tan(Bf);
                double N, V;
                double N1 = sqrt(1 - e1 * e1 * sin(Bf) * sin(Bf));
                        
                N = a / N1;
                // V is the meridian radius of curvature a(1 - e²)/W³, and N is the prime vertical
                // radius; both are evaluated at Bf, not at B.
                V = (a * (1 - e1 * e1)) / (N1 * N1 * N1);

                n2n2 = e2 * cos(Bf);
                B = Bf - RYn * y * y / (2 * V * N) + RYn * (5 + 3 * RYn * RYn + n2n2 * n2n2 - 9 * n2n2 * n2n2 * RYn * RYn) * pow(y, 4) / (24 * V * pow(N, 3)) - RYn * (61 + 90 * RYn * RYn + 45 * pow(RYn, 4)) * pow(y, 6) / (720 * V * pow(N, 5));
                double a1 = y / (N * cos(Bf));
                double a2 = (1 + 2 * RYn * RYn + n2n2 * n2n2) * pow(y, 3) / (6 * pow(N, 3) * cos(Bf));
                double a3 = (5 + 28 * RYn * RYn + 24 * pow(RYn, 4) + 6 * n2n2 * n2n2 + 8 * n2n2 * n2n2 * RYn * RYn) * pow(y, 5) / (120 * pow(N, 5) * cos(Bf));

                // Longitude comes back as an offset from the central meridian plus L0, so the
                // caller must pass the same L0 used for the forward projection.
                L = a1 - a2 + a3 + L0;
        }

        /// <summary>
        /// Converts geodetic latitude, longitude and ellipsoidal height to earth-centred X, Y, Z.
        /// Example: B = L = H = 0 gives x = a, y = 0, z = 0.
        /// </summary>
        public static void BLH2XYZ(Ellipsoid ellipsoid, double B, double L, double H, out double x, out double y, out double z)
        {
            double a = ellipsoid.a;
            double e1 = ellipsoid.e1;
            double N = a / sqrt(1 - e1 * e1 * sin(B) * sin(B));

            x = (N + H) * cos(B) * cos(L);

            y = (N + H) * cos(B) * sin(L);

            z = (N * (1 - e1 * e1) + H) * sin(B);
        }

        /// <summary>
        /// Recovers B, L, H from X, Y, Z. L comes straight from Atan2, which returns a value
        /// between -π and π. B comes from fixed-point iteration that starts with the spherical
        /// guess atan(z/p), where p is the distance from the polar axis.
        /// </summary>
        public static void XYZ2BLH(Ellipsoid ellipsoid, double x, double y, double z, out double B, out double L, out double H)
        {
            double a = ellipsoid.a;
            double e1 = ellipsoid.e1;
            double N = 0;
            L = Math.Atan2(y, x);
            B = 0;
            double tempB = arctan(z / sqrt(x * x + y * y));
            // The loop stops when two successive latitudes differ by less than π/(180·3600·1000)
            // rad, which is one milliarcsecond.
            while (Math.Abs(tempB - B) >= Pi / (180.0 * 3600.0 * 1000))
            {
                B = tempB;
                N = a / sqrt(1 - e1 * e1 * sin(B) * sin(B));
                tempB = arctan((z + N * e1 * e1 * sin(B)) / (sqrt(x * x + y * y)));
            }
            B = tempB;
            N = a / sqrt(1 - e1 * e1 * sin(B) * sin(B));
            // Height is taken from the z equation using the final B and its N.
            H = z / sin(B) - N * (1 - e1 * e1);
        }

        /// <summary>
        /// Applies a seven-parameter transform to a point: scale by (1 + K), rotate with the matrix
        /// a·b·c built from WX, WY, WZ in radians, then add the shift DX, DY, DZ. Here K is a scale
        /// offset from 1, not the full scale factor.
        /// </summary>
        public static void SevenParamTrans(SevenParam param, double X0, double Y0, double Z0, out double X1, out double Y1, out double Z1)
        {
            NNMatrix sourceXYZ = new NNMatrix(3, 1);
            sourceXYZ.Matrix[0, 0] = X0;
            sourceXYZ.Matrix[1, 0] = Y0;
            sourceXYZ.Matrix[2, 0] = Z0;

            NNMatrix SevenParam = new NNMatrix(3, 1);
            SevenParam.Matrix[0, 0] = param.DX;
            SevenParam.Matrix[1, 0] = param.DY;
            SevenParam.Matrix[2, 0] = param.DZ;

            NNMatrix TransXYZ = new NNMatrix(3, 1);

            NNMatrix K = new NNMatrix(1, 1);
            K.Matrix[0, 0] = (1 + param.K);

            NNMatrix a = new NNMatrix(3, 3);
            a.Matrix = new double[,] { { 1, 0, 0 }, { 0, Math.Cos(param.WX), Math.Sin(param.WX) }, { 0, -Math.Sin(param.WX), Math.Cos(param.WX) } };
            NNMatrix b = new NNMatrix(3, 3);
            b.Matrix = new double[,] { { Math.Cos(param.WY), 0, -Math.Sin(param.WY) }, { 0, 1, 0 }, { Math.Sin(param.WY), 0, Math.Cos(param.WY) } };
            NNMatrix c = new NNMatrix(3, 3);
            c.Matrix = new double[,] { { Math.Cos(param.WZ), Math.Sin(param.WZ), 0 }, { -Math.Sin(param.WZ), Math.Cos(param.WZ), 0 }, { 0, 0, 1 } };
            NNMatrix d = new NNMatrix(3, 3);
            // The rotation matrices are multiplied in x, y, z order. Changing the order changes
            // the result for non-small angles.
            d = a * b;
            d = d * c;
            // Scaling is a scalar multiply, so doing it before the rotation gives the same result
            // as doing it after.
            TransXYZ = sourceXYZ * K;
            TransXYZ = d * TransXYZ;
            TransXYZ = TransXYZ + SevenParam;
            
            X1 = TransXYZ.Matrix[0, 0];
            Y1 = TransXYZ.Matrix[1, 0];
            Z1 = TransXYZ.Matrix[2, 0];
        }

        /// <summary>
        /// Applies a plane four-parameter transform: rotate by T (radians, counter-clockwise),
        /// multiply by the full scale factor K, then add DX, DY. Unlike SevenParam, K here is the
        /// scale itself. Example: T = 0 and K = 1 give a pure shift.
        /// </summary>
        public static void FourParamTrans(FourParam param, double X0, double Y0, out double X1, out double Y1)
        {
            NNMatrix MixParam = new NNMatrix(2, 1);
            MixParam.Matrix[0, 0] = param.DX;
            MixParam.Matrix[1, 0] = param.DY;
            NNMatrix K = new NNMatrix(1, 1);
            K.Matrix[0, 0] = param.K;
            double angle = param.T;
            NNMatrix R = new NNMatrix(2, 2);
            R.Matrix = new double[,] { { Math.Cos(angle), -Math.Sin(angle) }, { Math.Sin(angle), Math.Cos(angle) } };
            NNMatrix source = new NNMatrix(2, 1);
            source.Matrix[0, 0] = X0;
            source.Matrix[1, 0] = Y0;
            NNMatrix target = new NNMatrix(2, 1);
            source = R * source;
            source = source * K;
            target = source + MixParam;
            X1 = target.Matrix[0, 0];
            Y1 = target.Matrix[1, 0];
        }

        /// <summary>
        /// Undoes FourParamTrans with the same parameters: subtract the shift, apply the inverse
        /// rotation, then divide by K. K must be non-zero.
        /// </summary>
        public static void FourParamTransInverse(FourParam param, double X0, double Y0, out double X1, out double Y1)
        {
            NNMatrix sourceXY = new NNMatrix(2, 1);
            sourceXY.Matrix[0, 0] = X0 - param.DX;
            sourceXY.Matrix[1, 0] = Y0 - param.DY;
            NNMatrix R = new NNMatrix(2, 2);
            R.Matrix[0, 0] = cos(param.T); R.Matrix[0, 1] = -sin(param.T);
            R.Matrix[1, 0] = sin(param.T); R.Matrix[1, 1] = cos(param.T);
            NNMatrix target = NNMatrix.Invers(R) * sourceXY * (1.0 / param.K);
            X1 = target.Matrix[0, 0];
            Y1 = target.Matrix[1, 0];
        }

        /// <summary>
        /// Solves seven parameters by least squares from matched 3D points. Each point adds three
        /// rows (X, Y, Z) to the design matrix. The unknowns are the shift, a scale s, and s times
        /// each small rotation angle, which linearizes the rotation used by SevenParamTrans. At
        /// least three non-collinear points are needed so that AᵀA (7×7) can be inverted. toXYHs
        /// must have at least as many entries as fromXYHs.
        /// </summary>
        public static SevenParam CalcSevenParam(List<XYZ> fromXYHs, List<XYZ> toXYHs)
        {
                        //构造设计矩阵A
            double[,] a = new double[fromXYHs.Count * 3, 7];
            for (int i = 0; i < a.GetLength(0); i++)
            {
                if (i % 3 == 0)
                {
                    a[i, 0] = 1;
                    a[i, 1] = 0;
                    a[i, 2] = 0;
                    a[i, 3] = fromXYHs[i / 3].X;
                    a[i, 4] = 0;
                    a[i, 5] = -fromXYHs[i / 3].Z;
                    a[i, 6] = +fromXYHs[i / 3].Y;
                }
                else if (i % 3 == 1)
                {
                    a[i, 0] = 0;
                    a[i, 1] = 1;
                    a[i, 2] = 0;
                    a[i, 3] = (fromXYHs[i / 3].Y);
                    a[i, 4] = (fromXYHs[i / 3].Z);
                    a[i, 5] = 0;
                    a[i, 6] = (-fromXYHs[i / 3].X);
                }
                else if (i % 3 == 2)
                {
                    a[i, 0] = 0;
                    a[i, 1] = 0;
                    a[i, 2] = 1;
                    a[i, 3] = (fromXYHs[i / 3].Z);
                    a[i, 4] = (-fromXYHs[i / 3].Y);
                    a[i, 5] = fromXYHs[i / 3].X;
                    a[i, 6] = 0;
                }
            }
            NNMatrix A = new NNMatrix(a);
            double[,] b = new double[fromXYHs.Count * 3, 1];
            for (int i = 0; i < b.GetLength(0); i++)
            {
                if (i % 3 == 0)
                {
                    b[i, 0] = toXYHs[i / 3].X;
                }
                else if (i % 3 == 1)
                {
                    b[i, 0] = toXYHs[i / 3].Y;
                }
                else if (i % 3 == 2)
                {
                    b[i, 0] = toXYHs[i / 3].Z;
                }
            }
            NNMatrix B = new NNMatrix(b);
            // Normal equations: the solution vector is (AᵀA)⁻¹AᵀB.
            NNMatrix AT = NNMatrix.Transpos(A);
            NNMatrix ATA = AT * A;
            ATA = NNMatrix.Invers(ATA);
            NNMatrix ATB = AT * B;
            NNMatrix split = ATA * ATB;

            // The solved scale is stored as K = s - 1 to match SevenParamTrans's (1 + K), and each
            // angle is divided by s to remove the scale folded into it.
            SevenParam param = new SevenParam
            {
                DX = split[0, 0],
                DY = split[1, 0],
                DZ = split[2, 0],
                K = split[3, 0] - 1,
                WX = split[4, 0] / split[3, 0],
                WY = split[5, 0] / split[3, 0],
                WZ = split[6, 0] / split[3, 0],
                paramType = BaseParam.TYPE_SEVEN_PARAM
            };
            return param;
        }

        /// <summary>
        /// Derives four parameters from exactly two point pairs. T is the change in bearing of the
        /// baseline, K is the ratio of baseline lengths, and DX, DY make the first source point
        /// land exactly on the first target point. Example: from (0,0),(1,0) to (10,10),(10,12)
        /// gives T = π/2, K = 2, DX = 10, DY = 10.
        /// </summary>
        public static FourParam CalcFourParam(List<XY> fromXYs, List<XY> toXYs)
        {
            // Any other count, or mismatched list sizes, throws before any arithmetic is done.
            if (fromXYs.Count != 2 || fromXYs.Count != toXYs.Count)
            {
                throw new Exception("四参数求解需要传递两对已知点");
            }

            double ex = fromXYs[1].X - fromXYs[0].X;
            double ey = fromXYs[1].Y - fromXYs[0].Y;


            double fx = toXYs[1].X - toXYs[0].X;
            double fy = toXYs[1].Y - toXYs[0].Y;

            double T = Math.Atan2(fy, fx) - Math.Atan2(ey, ex);
            // The two source points must differ; if they coincide, the denominator here is zero.
            double K = Math.Sqrt(fy * fy + fx * fx) / Math.Sqrt(ey * ey + ex * ex);
            double mixParamX = toXYs[0].X - fromXYs[0].X * K * cos(T) + fromXYs[0].Y * K * sin(T);
            double mixParamY = toXYs[0].Y - fromXYs[0].Y * K * cos(T) - fromXYs[0].X * K * sin(T);

            FourParam param = new FourParam
            {
                DX = mixParamX,
                DY = mixParamY,
                T = T,
                K = K,
                paramType = BaseParam.TYPE_FOUR_PARAM
            };
            return param;
        }

        #region utils

        public static double degree2rad(double d)
        {
            return d * CoorTransUtils.Pi / 180;
        }

        public static double rad2degree(double d)
        {
            return d / CoorTransUtils.Pi * 180;
        }

        public static double dms2rad(string dms)
        {
            string[] dms_arr = dms.Split(new char[] { ':' });
            double degree = Convert.ToDouble(dms_arr[0]);
            double minute = Convert.ToDouble(dms_arr[1]);
            double second = Convert.ToDouble(dms_arr[2]);
            return degree2rad(degree + minute / 60 + second / 3600);
        }

        /// <summary>
        /// Replaces the [x] and [y] placeholders with the numbers as text and evaluates the result
        /// with DataTable.Compute. Example: "[x]*2+[y]" with x = 3 and y = 1 becomes "3*2+1", which
        /// gives 7. Number formatting follows the current culture.
        /// </summary>
        public static double EvalExpression(double x, double y, string expression)
        {
            expression = expression.Replace("[x]", x.ToString()).Replace("[y]", y.ToString());
            System.Data.DataTable dt = new System.Data.DataTable();
            object eval = dt.Compute(expression, "");
            return Double.Parse(eval.ToString());
        }

        #endregion
    }
}
