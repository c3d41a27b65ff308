using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Configuration;
using CityServer.DataTypes;
using CityServer.Lawer;
using NetServ.Net.Json;
using CityServer.FileDownload;
using System.Data.SqlClient;
using System.Data;
using CityServer.ExportExcel;

namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        #region 矩阵

        /// <summary>
        /// 返回矩阵的逆矩阵
        /// </summary>
        /// <param name="a">矩阵</param>
        /// <returns>逆矩阵</returns>
        public static double[,] Inverse(double[,] a)
        {
            // 先求矩阵行列式的值，再求其伴随矩阵，两者相除得到逆矩阵。

            int rows = a.GetLength(0);
            int cols = a.GetLength(1);

            // D2ToD1 lays the matrix out column by column, so ad[row + 4 * col] holds a[row, col],
            // and every index below follows that layout. Only the top-left 4×4 block is read. A
            // smaller array throws IndexOutOfRangeException.
            double[] ad = D2ToD1(a);    // 输入矩阵
            // d is the adjugate (transposed cofactors) in the same column-major layout, so the
            // inverse is just d scaled by 1 / det.
            double[] d = new double[16]; // 输入矩阵对应的伴随矩阵
            d[0] = ad[5] * ad[10] * ad[15] - ad[5] * ad[11] * ad[14] - ad[9] * ad[6] * ad[15] + ad[9] * ad[7] * ad[14] + ad[13] * ad[6] * ad[11] - ad[13] * ad[7] * ad[10];
            d[4] = -ad[4] * ad[10] * ad[15] + ad[4] * ad[11] * ad[14] + ad[8] * ad[6] * ad[15] - ad[8] * ad[7] * ad[14] - ad[12] * ad[6] * ad[11] + ad[12] * ad[7] * ad[10];
            d[8] = ad[4] * ad[9] * ad[15] - ad[4] * ad[11] * ad[13] - ad[8] * ad[5] * ad[15] + ad[8] * ad[7] * ad[13] + ad[12] * ad[5] * ad[11] - ad[12] * ad[7] * ad[9];
            d[12] = -ad[4] * ad[9] * ad[14] + ad[4] * ad[10] * ad[13] + ad[8] * ad[5] * ad[14] - ad[8] * ad[6] * ad[13] - ad[12] * ad[5] * ad[10] + ad[12] * ad[6] * ad[9];
            d[1] = -ad[1] * ad[10] * ad[15] + ad[1] * ad[11] * ad[14] + ad[9] * ad[2] * ad[15] - ad[9] * ad[3] * ad[14] - ad[13] * ad[2] * ad[11] + ad[13] * ad[3] * ad[10];
            d[5] = ad[0] * ad[10] * ad[15] - ad[0] * ad[11] * ad[14] - ad[8] * ad[2] * ad[15] + ad[8] * ad[3] * ad[14] + ad[12] * ad[2] * ad[11] - ad[12] * ad[3] * ad[10];
            d[9] = -ad[0] * ad[9] * ad[15] + ad[0] * ad[11] * ad[13] + ad[8] * ad[1] * ad[15] - ad[8] * ad[3] * ad[13] - ad[12] * ad[1] * ad[11] + ad[12] * ad[3] * ad[9];
            d[13] = ad[0] * ad[9] * ad[14] - ad[0] * ad[10] * ad[13] - ad[8] * ad[1] * ad[14] + ad[8] * ad[2] * ad[13] + ad[12] * ad[1] * ad[10] - ad[12] * ad[2] * ad[9];
            d[2] = ad[1] * ad[6] * ad[15] - ad[1] * ad[7] * ad[14] - ad[5] * ad[2] * ad[15] + ad[5] * ad[3] * ad[14] + ad[13] * ad[2] * ad[7] - ad[13] * ad[3] * ad[6];
            d[6] = -ad[0] * ad[6] * ad[15] + ad[0] * ad[7] * ad[14] + ad[4] * ad[2] * ad[15] - ad[4] * ad[3] * ad[14] - ad[12] * ad[2] * ad[7] + ad[12] * ad[3] * ad[6];
            d[10] = ad[0] * ad[5] * ad[15] - ad[0] * ad[7] * ad[13] - ad[4] * ad[1] * ad[15] + ad[4] * ad[3] * ad[13] + ad[12] * ad[1] * ad[7] - ad[12] * ad[3] * ad[5];
            d[14] = -ad[0] * ad[5] * ad[14] + ad[0] * ad[6] * ad[13] + ad[4] * ad[1] * ad[14] - ad[4] * ad[2] * ad[13] - ad[12] * ad[1] * ad[6] + ad[12] * ad[2] * ad[5];
            d[3] = -ad[1] * ad[6] * ad[11] + ad[1] * ad[7] * ad[10] + ad[5] * ad[2] * ad[11] - ad[5] * ad[3] * ad[10] - ad[9] * ad[2] * ad[7] + ad[9] * ad[3] * ad[6];
            d[7] = ad[0] * ad[6] * ad[11] - ad[0] * ad[7] * ad[10] - ad[4] * ad[2] * ad[11] + ad[4] * ad[3] * ad[10] + ad[8] * ad[2] * ad[7] - ad[8] * ad[3] * ad[6];
            d[11] = -ad[0] * ad[5] * ad[11] + ad[0] * ad[7] * ad[9] + ad[4] * ad[1] * ad[11] - ad[4] * ad[3] * ad[9] - ad[8] * ad[1] * ad[7] + ad[8] * ad[3] * ad[5];
            d[15] = ad[0] * ad[5] * ad[10] - ad[0] * ad[6] * ad[9] - ad[4] * ad[1] * ad[10] + ad[4] * ad[2] * ad[9] + ad[8] * ad[1] * ad[6] - ad[8] * ad[2] * ad[5];

            // Expansion along the first column of a: ad[0..3] are that column and d[0], d[4],
            // d[8], d[12] are their cofactors. Example: for SetScale(2, 4, 5) this gives 2 × 4 × 5
            // = 40, and the inverse is the diagonal 0.5, 0.25, 0.2, 1.
            double det = ad[0] * d[0] + ad[1] * d[4] + ad[2] * d[8] + ad[3] * d[12]; // 行列式的值

            // When the determinant is within ep of zero, the array that was passed in is returned
            // itself, neither inverted nor copied. A matrix from SetScale with a zero factor lands
            // here.
            if (Math.Abs(det) < ep)   // 行列式的值可能为0,不能直接比较
                return a;

            det = 1.0 / det;
            double[] result = new double[16];
            for (int i = 0; i < 16; i++)
            {
                result[i] = d[i] * det;
            }
            // Converted back through the same column-major layout, so row and column indices come
            // out as in the input.
            return D1ToD2(result);
        }

        /// <summary>
        /// 矩阵
        /// </summary>
        /// <param name="s">一位矩阵的值</param>
        /// <returns>二维矩阵</returns>
        //矩阵的值必须为s[16]，否则会异常
        public static double[,] D1ToD2(double[] s)
        {
            // Reverse of D2ToD1: s[row + 4 * col] goes to x[row, col], so D1ToD2(D2ToD1(m))
            // reproduces a 4×4 m.
            double[,] x = new double[4, 4];
            x[0, 0] = s[0];
            x[0, 1] = s[4];
            x[0, 2] = s[8];
            x[0, 3] = s[12];
            x[1, 0] = s[1];
            x[1, 1] = s[5];
            x[1, 2] = s[9];
            x[1, 3] = s[13];
            x[2, 0] = s[2];
            x[2, 1] = s[6];
            x[2, 2] = s[10];
            x[2, 3] = s[14];
            x[3, 0] = s[3];
            x[3, 1] = s[7];
            x[3, 2] = s[11];
            x[3, 3] = s[15];
            return x;
        }

        /// <summary>
        /// 矩阵
        /// </summary>
        /// <param name="x">二维数组的矩阵</param>
        /// <returns>一位矩阵</returns>
        public static double[] D2ToD1(double[,] x)
        {
            // Column-major packing: x[row, col] goes to s[row + 4 * col]. For example, the
            // translation column x[0..2, 3] ends up in s[12], s[13], s[14].
            double[] s = new double[16];
            s[0] = x[0, 0];
            s[4] = x[0, 1];
            s[8] = x[0, 2];
            s[12] = x[0, 3];
            s[1] = x[1, 0];
            s[5] = x[1, 1];
            s[9] = x[1, 2];
            s[13] = x[1, 3];
            s[2] = x[2, 0];
            s[6] = x[2, 1];
            s[10] = x[2, 2];
            s[14] = x[2, 3];
            s[3] = x[3, 0];
            s[7] = x[3, 1];
            s[11] = x[3, 2];
            s[15] = x[3, 3];
            return s;
        }

        #endregion

        #region 向量

        /// <summary>
        /// 3维向量
        /// </summary>
        /// <returns></returns>
        public static double[] Vec3(double x, double y, double z)
        {
            return new double[3] { x, y, z };
        }
        /// <summary>
        /// 3维向量
        /// </summary>
        /// <returns></returns>
        public static double[] Vec3(double[] a)
        {
            // Copies the first three values. Extra entries are dropped, and a shorter array throws
            // IndexOutOfRangeException.
            return new double[3] { a[0], a[1], a[2] };
        }
        /// <summary>
        /// 4维向量
        /// </summary>
        public static double[] Vec4(double a, double b, double c, double d)
        {
            return new double[] { a, b, c, d };
        }
        /// <summary>
        /// 4维向量
        /// </summary>
        public static double[] Vec4(double a, double b, double c)
        {
            // w = 1 marks a point, so a translation matrix moves it.
            return new double[] { a, b, c, 1 };
        }

        public static double[] Vec4(double[] a)
        {
            // Exactly three values become a point with w = 1. Any other length copies the first
            // four, so a 4-element array keeps its own w, and arrays shorter than 4 (other than 3)
            // throw.
            if (a.Length == 3)
                return new double[] { a[0], a[1], a[2], 1 };
            else
                return new double[] { a[0], a[1], a[2], a[3] };
        }


        #endregion

        #region 向量的计算
        /// <summary>
        /// 弧度值转换为角度值
        /// </summary>
        /// <param name="angleR">弧度值</param>
        /// <returns>角度值</returns>
        public static double R2D(double angleR)
        {
            return angleR * 180.0 / Math.PI;
        }

        /// <summary>
        /// 角度值转换为弧度值
        /// </summary>
        /// <param name="angleD">角度值</param>
        /// <returns>弧度值</returns>
        public static double D2R(double angleD)
        {
            return angleD * Math.PI / 180.0;
        }

        /// <summary>
        /// 2个3维向量的点积（内积）。
        /// 点积为投影量的代数和，点积大于0表示投影到同一侧，
        /// 等于0表示投影组成的夹角为90度，小于0表示投影到异侧。
        /// </summary>
        /// <param name="a">3维向量</param>
        /// <param name="b">3维向量</param>
        /// <returns>点积</returns>
        public static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }
        /// <summary>
        /// 两个3维向量的叉积（外积）。右手坐标系的叉积，叉积结果向量为法线
        /// </summary>
        /// <param name="a">3维向量</param>
        /// <param name="b">3维向量</param>
        public static double[] Cross(double[] a, double[] b)
        {
            // Right-handed: (1, 0, 0) × (0, 1, 0) = (0, 0, 1). The length is |a|·|b|·sin of the
            // angle between them, so parallel inputs give a zero vector.
            return new double[] { a[1] * b[2] - b[1] * a[2], a[2] * b[0] - b[2] * a[0], a[0] * b[1] - b[0] * a[1] };
        }

        public static double[] CrossNN(double[] a, double[] b)
        {
            // Only the inputs are normalised, not the result. Its length is the sine of the angle
            // between them: 1 for perpendicular vectors, 0 for parallel ones. A zero-length input
            // throws from Normalize.
            a = Normalize(a);
            b = Normalize(b);
            return new double[] { a[1] * b[2] - b[1] * a[2], a[2] * b[0] - b[2] * a[0], a[0] * b[1] - b[0] * a[1] };
        }

        /// <summary>
        /// 3维向量长度
        /// </summary>
        /// <param name="a">3维向量</param>
        /// <returns>向量长度</returns>
        public static double Length(double[] a)
        {
            return Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
        }

        public static double Length(double[] a, double[] b)
        {
            // Distance between two points.
            return Length(Subtract(a, b));
        }
        /// <summary>
        /// 计算坐标长度
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <param name="z">Z坐标</param>
        public static double Length(double x, double y, double z)
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }


        /// <summary>
        /// 3维向量的标准化，并返回标准化的3维向量
        /// </summary>
        /// <param name="a">向量</param>
        /// <returns>标准化后的向量</returns>
        public static double[] Normalize(double[] a)
        {
            double length = Length(a);
            // Vectors no longer than ep throw rather than yield NaN or infinity. A new array is
            // returned and the input is left unchanged.
            if (length <= ep)
            {
                throw new Exception("向量长度等于0");
            }

            return new double[] {a[0] / length, a[1] / length, a[2] / length };
        }

        public static double[] Normalize(double x, double y, double z)
        {
            return Normalize(Vec3(x, y, z));
        }

        /// <summary>
        /// 已知不在相同直线上3点的坐标，
        /// 求这3点所在平面的法线（该法线已经过标准化）
        /// </summary>
        /// <param name="x1">第一个坐标的X值</param>
        /// <param name="y1">第一个坐标的Y值</param>
        /// <param name="z1">第一个坐标的Z值</param>
        /// <param name="x2">第二个坐标的X值</param>
        /// <param name="y2">第二个坐标的Y值</param>
        /// <param name="z2">第二个坐标的Z值</param>
        /// <param name="x3">第三个坐标的X值</param>
        /// <param name="y3">第三个坐标的Y值</param>
        /// <param name="z3">第三个坐标的Z值</param>
        /// <returns>法线</returns>
        public static double[] Normal(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            // A, B and C are the components of (p2 − p1) × (p3 − p1), so the normal follows the
            // order of the points. (0,0,0), (1,0,0), (0,1,0) give (0, 0, 1), and swapping two
            // points flips it.
            double A = y1 * z2 + y2 * z3 + y3 * z1 - y1 * z3 - y2 * z1 - y3 * z2;
            double B = -(x1 * z2 + x2 * z3 + x3 * z1 - x3 * z2 - x2 * z1 - x1 * z3);
            double C = x1 * y2 + x2 * y3 + x3 * y1 - x1 * y3 - x2 * y1 - x3 * y2;
            double D = -(x1 * y2 * z3 + x2 * y3 * z1 + x3 * y1 * z2 - x1 * y3 * z2 - x2 * y1 * z3 - x3 * y2 * z1);

            double E = Math.Sqrt(A * A + B * B + C * C);
            // E is the length of that cross product. It is near zero when points coincide or lie
            // on one line, and then the method throws.
            if (E <= ep)
                throw new Exception("变量 E 等于0");


            return new double[] { A / E, B / E, C / E };
        }



        public static double[] Normal(double[] a, double[] b, double[] c)
        {
            return Normal(a[0], a[1], a[2], b[0], b[1], b[2], c[0], c[1], c[2]);
        }



        /// <summary>
        /// 计算两个向量的夹角
        /// </summary>
        /// <param name="a">3维向量</param>
        /// <param name="b">3维向量</param>
        /// <returns>计算两个向量的夹角角度值</returns>
        public static double AngleD(double[] a, double[] b)
        {
            double aLength = Length(a);
            double bLength = Length(b);

            if (aLength <= ep)
                throw new Exception("向量 a 长度等于0");

            if (bLength <= ep)
                throw new Exception("向量 b 长度等于0");

            double x = Dot(a, b) / (aLength * bLength);

            // Rounding can push the cosine just past ±1 for parallel or opposite vectors, and
            // Math.Acos returns NaN outside [−1, 1]. Clamping keeps the result at 0° or 180°.
            if (x > 1)
                x = 1;
            else if (x < -1)
                x = -1;

            return R2D(Math.Acos(x));
        }


        /// <summary>
        /// 计算两个向量的夹角
        /// </summary>
        /// <param name="a">3维向量</param>
        /// <param name="b">3维向量</param>
        /// <returns>计算两个向量的夹角弧度值</returns>
        public static double AngleR(double[] a, double[] b)
        {
            double aLength = Length(a);
            double bLength = Length(b);

            if (aLength <= ep)
                throw new Exception("向量 a 长度等于0");

            if (bLength <= ep)
                throw new Exception("向量 b 长度等于0");

            double x = Dot(a, b) / (aLength * bLength);

            // Same clamp as in AngleD, so the result always lies in [0, π].
            if (x > 1)
                x = 1;
            else if (x < -1)
                x = -1;

            return Math.Acos(x);
        }

        public static bool AngleM(double angleR)
        {
            // Both comparisons are strict, so an angle equal to ep0R or ep180R returns false.
            return (angleR > ep0R && angleR < ep180R);
        }



        /// <summary>
        /// 设定旋转矩阵（使用角度值旋转，无位移，右手坐标系，旋转方向逆时针为正值，顺时针为负值）
        /// </summary>
        /// <param name="angleD">角度值</param>
        /// <param name="v">3维向量</param>
        /// <returns>旋转矩阵</returns>
        public static double[,] SetRotateD(double angleD, double[] v)
        {
            // These matrices act on column vectors [x, y, z, 1] multiplied from the right. A
            // positive angle turns counterclockwise when seen from the tip of the axis looking
            // toward the origin. Example: 90° about (0, 0, 1) maps (1, 0, 0) to (0, 1, 0).
            double x = v[0];
            double y = v[1];
            double z = v[2];

            double[,] m = new double[4, 4];
            // The angle is converted to radians once. Everything after this matches
            // SetRotateR(double, double[]).
            double a = D2R(angleD);

            double sina = Math.Sin(a);
            double cosa = Math.Cos(a);
            //绕X轴
            if ((x != 0) && (y == 0) && (z == 0))
            {
                // An axis that lies exactly on a coordinate axis takes a fixed matrix and only its
                // sign matters, so (5, 0, 0) and (1, 0, 0) give the same result. A negative axis
                // turns the other way, as if the angle were negated.
                if (x < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = 1.0;
                m[0, 1] = 0.0;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = cosa;
                m[1, 2] = -sina;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = sina;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Y轴
            else if ((x == 0) && (y != 0) && (z == 0))
            {
                if (y < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = cosa;
                m[0, 1] = 0.0;
                m[0, 2] = sina;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = 1.0;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = -sina;
                m[2, 1] = 0.0;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Z轴
            else if ((x == 0) && (y == 0) && (z != 0))
            {
                if (z < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = cosa;
                m[0, 1] = -sina;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = sina;
                m[1, 1] = cosa;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = 0.0;
                m[2, 2] = 1.0;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕任意向量
            else
            {
                // Any other axis goes through the general axis–angle formula. The fixed cases test
                // for exact zero, so an axis such as (1e-20, 0, 1) takes this path.
                double vlen = Length(v);
                if (vlen <= ep)
                    throw new Exception("旋转轴 v 长度等于0");

                double count, xy, yz, zx, xs, ys, zs;

                // The formula below assumes a unit axis, so the axis is scaled to length 1 first.
                // A zero-length axis has already thrown.
                if (vlen != 1.0)
                {
                    double bl = 1.0 / vlen;
                    x *= bl;
                    y *= bl;
                    z *= bl;
                }

                // count is 1 − cos a. For a unit axis along Z the entries reduce to the fixed Z
                // matrix above, e.g. m[1, 0] = 0 · count + sin a.
                count = 1 - cosa;
                xy = x * y;
                yz = y * z;
                zx = z * x;
                xs = x * sina;
                ys = y * sina;
                zs = z * sina;

                m[0, 0] = x * x * count + cosa;
                m[1, 0] = xy * count + zs;
                m[2, 0] = zx * count - ys;
                m[3, 0] = 0.0;

                m[0, 1] = xy * count - zs;
                m[1, 1] = y * y * count + cosa;
                m[2, 1] = yz * count + xs;
                m[3, 1] = 0.0;

                m[0, 2] = zx * count + ys;
                m[1, 2] = yz * count - xs;
                m[2, 2] = z * z * count + cosa;
                m[3, 2] = 0.0;

                m[0, 3] = 0.0;
                m[1, 3] = 0.0;
                m[2, 3] = 0.0;
                m[3, 3] = 1.0;
            }

            return m;
        }
        /// <summary>
        /// 设定旋转矩阵（使用弧度值旋转，无位移，右手坐标系，旋转方向逆时针为正值，顺时针为负值）
        /// </summary>
        /// <param name="angleR">弧度值</param>
        /// <param name="v">3维向量</param>
        /// <returns>旋转矩阵</returns>
        public static double[,] SetRotateR(double angleR, double[] v)
        {
            // Gives the same matrices as SetRotateD(double, double[]) with the angle already in
            // radians. Orientation and axis handling are the same.
            double x = v[0];
            double y = v[1];
            double z = v[2];

            double[,] m = new double[4, 4];
            double sina = Math.Sin(angleR);
            double cosa = Math.Cos(angleR);
            //绕X轴
            if ((x != 0) && (y == 0) && (z == 0))
            {
                if (x < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = 1.0;
                m[0, 1] = 0.0;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = cosa;
                m[1, 2] = -sina;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = sina;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Y轴
            else if ((x == 0) && (y != 0) && (z == 0))
            {
                if (y < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = cosa;
                m[0, 1] = 0.0;
                m[0, 2] = sina;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = 1.0;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = -sina;
                m[2, 1] = 0.0;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Z轴
            else if ((x == 0) && (y == 0) && (z != 0))
            {
                if (z < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = cosa;
                m[0, 1] = -sina;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = sina;
                m[1, 1] = cosa;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = 0.0;
                m[2, 2] = 1.0;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕任意向量
            else
            {
                double vlen = Length(v);
                if (vlen <= ep)
                    throw new Exception("旋转轴 v 长度等于0");

                double count, xy, yz, zx, xs, ys, zs;

                if (vlen != 1.0)
                {
                    double bl = 1.0 / vlen;
                    x *= bl;
                    y *= bl;
                    z *= bl;
                }

                count = 1 - cosa;
                xy = x * y;
                yz = y * z;
                zx = z * x;
                xs = x * sina;
                ys = y * sina;
                zs = z * sina;

                m[0, 0] = x * x * count + cosa;
                m[1, 0] = xy * count + zs;
                m[2, 0] = zx * count - ys;
                m[3, 0] = 0.0;

                m[0, 1] = xy * count - zs;
                m[1, 1] = y * y * count + cosa;
                m[2, 1] = yz * count + xs;
                m[3, 1] = 0.0;

                m[0, 2] = zx * count + ys;
                m[1, 2] = yz * count - xs;
                m[2, 2] = z * z * count + cosa;
                m[3, 2] = 0.0;

                m[0, 3] = 0.0;
                m[1, 3] = 0.0;
                m[2, 3] = 0.0;
                m[3, 3] = 1.0;
            }

            return m;
        }
        /// <summary>
        /// 设置平移矩阵(右手坐标系的平移)
        /// </summary>
        /// <param name="v">3维向量</param>
        /// <returns>平移矩阵</returns>
        public static double[,] SetTranslate(double[] v)
        {
            // The offset sits in column 3, so it moves a point [x, y, z, 1] and leaves a direction
            // [x, y, z, 0] unchanged. Example: offset (10, 0, 0) takes (1, 2, 3, 1) to (11, 2, 3,
            // 1).
            double[,] m = new double[4, 4];
            m[0, 0] = 1.0;
            m[0, 1] = 0.0;
            m[0, 2] = 0.0;
            m[0, 3] = v[0];
            m[1, 0] = 0.0;
            m[1, 1] = 1.0;
            m[1, 2] = 0.0;
            m[1, 3] = v[1];
            m[2, 0] = 0.0;
            m[2, 1] = 0.0;
            m[2, 2] = 1.0;
            m[2, 3] = v[2];
            m[3, 0] = 0.0;
            m[3, 1] = 0.0;
            m[3, 2] = 0.0;
            m[3, 3] = 1.0;

            return m;
        }

        /// <summary>
        /// 设定旋转矩阵（使用角度值旋转，无位移，右手坐标系，旋转方向逆时针为正值，顺时针为负值）
        /// </summary>
        /// <param name="angleD">角度值</param>
        /// <param name="x">x轴绕度</param>
        /// <param name="y">Y轴绕度</param>
        /// <param name="z">Z轴绕度</param>
        /// <returns>旋转矩阵</returns>
        public static double[,] SetRotateD(double angleD, double x, double y, double z)
        {
            // Same as SetRotateD(double, double[]) with the axis passed as components. The
            // arbitrary-axis branch measures it with Length(x, y, z).
            double[,] m = new double[4, 4];
            double a = D2R(angleD);

            double sina = Math.Sin(a);
            double cosa = Math.Cos(a);
            //绕X轴
            if ((x != 0) && (y == 0) && (z == 0))
            {
                if (x < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = 1.0;
                m[0, 1] = 0.0;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = cosa;
                m[1, 2] = -sina;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = sina;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Y轴
            else if ((x == 0) && (y != 0) && (z == 0))
            {
                if (y < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = cosa;
                m[0, 1] = 0.0;
                m[0, 2] = sina;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = 1.0;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = -sina;
                m[2, 1] = 0.0;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Z轴
            else if ((x == 0) && (y == 0) && (z != 0))
            {
                if (z < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = cosa;
                m[0, 1] = -sina;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = sina;
                m[1, 1] = cosa;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = 0.0;
                m[2, 2] = 1.0;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕任意向量
            else
            {
                double vlen = Length(x, y, z);
                if (vlen <= ep)
                    throw new Exception("旋转轴 v 长度等于0");

                double count, xy, yz, zx, xs, ys, zs;

                if (vlen != 1.0)
                {
                    double bl = 1.0 / vlen;
                    x *= bl;
                    y *= bl;
                    z *= bl;
                }

                count = 1 - cosa;
                xy = x * y;
                yz = y * z;
                zx = z * x;
                xs = x * sina;
                ys = y * sina;
                zs = z * sina;

                m[0, 0] = x * x * count + cosa;
                m[1, 0] = xy * count + zs;
                m[2, 0] = zx * count - ys;
                m[3, 0] = 0.0;

                m[0, 1] = xy * count - zs;
                m[1, 1] = y * y * count + cosa;
                m[2, 1] = yz * count + xs;
                m[3, 1] = 0.0;

                m[0, 2] = zx * count + ys;
                m[1, 2] = yz * count - xs;
                m[2, 2] = z * z * count + cosa;
                m[3, 2] = 0.0;

                m[0, 3] = 0.0;
                m[1, 3] = 0.0;
                m[2, 3] = 0.0;
                m[3, 3] = 1.0;
            }

            return m;
        }
        /// <summary>
        /// 设定旋转矩阵（使用弧度值旋转，无位移，右手坐标系，旋转方向逆时针为正值，顺时针为负值）
        /// </summary>
        /// <param name="angleR">弧度值</param>
        /// <param name="x">X轴弧度</param>
        /// <param name="y">Y轴弧度</param>
        /// <param name="z">Z轴弧度</param>
        /// <returns>旋转矩阵</returns>
        public static double[,] SetRotateR(double angleR, double x, double y, double z)
        {
            // Radian form of SetRotateD(double, double, double, double). Both handle the axis the
            // same way.
            double[,] m = new double[4, 4];
            double sina = Math.Sin(angleR);
            double cosa = Math.Cos(angleR);
            //绕X轴
            if ((x != 0) && (y == 0) && (z == 0))
            {
                if (x < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = 1.0;
                m[0, 1] = 0.0;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = cosa;
                m[1, 2] = -sina;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = sina;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Y轴
            else if ((x == 0) && (y != 0) && (z == 0))
            {
                if (y < 0)
                {
                    sina = -sina;
                }
                m[0, 0] = cosa;
                m[0, 1] = 0.0;
                m[0, 2] = sina;
                m[0, 3] = 0.0;
                m[1, 0] = 0.0;
                m[1, 1] = 1.0;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = -sina;
                m[2, 1] = 0.0;
                m[2, 2] = cosa;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕Z轴
            else if ((x == 0) && (y == 0) && (z != 0))
            {
                if (z < 0)
                {
                    sina = -sina;
                }

                m[0, 0] = cosa;
                m[0, 1] = -sina;
                m[0, 2] = 0.0;
                m[0, 3] = 0.0;
                m[1, 0] = sina;
                m[1, 1] = cosa;
                m[1, 2] = 0.0;
                m[1, 3] = 0.0;
                m[2, 0] = 0.0;
                m[2, 1] = 0.0;
                m[2, 2] = 1.0;
                m[2, 3] = 0.0;
                m[3, 0] = 0.0;
                m[3, 1] = 0.0;
                m[3, 2] = 0.0;
                m[3, 3] = 1.0;

            }
            //绕任意向量
            else
            {
                double vlen = Length(x, y, z);
                if (vlen <= ep)
                    throw new Exception("旋转轴 v 长度等于0");

                double count, xy, yz, zx, xs, ys, zs;

                if (vlen != 1.0)
                {
                    double bl = 1.0 / vlen;
                    x *= bl;
                    y *= bl;
                    z *= bl;
                }

                count = 1 - cosa;
                xy = x * y;
                yz = y * z;
                zx = z * x;
                xs = x * sina;
                ys = y * sina;
                zs = z * sina;

                m[0, 0] = x * x * count + cosa;
                m[1, 0] = xy * count + zs;
                m[2, 0] = zx * count - ys;
                m[3, 0] = 0.0;

                m[0, 1] = xy * count - zs;
                m[1, 1] = y * y * count + cosa;
                m[2, 1] = yz * count + xs;
                m[3, 1] = 0.0;

                m[0, 2] = zx * count + ys;
                m[1, 2] = yz * count - xs;
                m[2, 2] = z * z * count + cosa;
                m[3, 2] = 0.0;

                m[0, 3] = 0.0;
                m[1, 3] = 0.0;
                m[2, 3] = 0.0;
                m[3, 3] = 1.0;
            }

            return m;
        }

        /// <summary>
        /// 设置平移矩阵(右手坐标系的平移)
        /// </summary>
        public static double[,] SetTranslate(double x, double y, double z)
        {
            // Component form of SetTranslate(double[]) with the same column-3 layout.
            double[,] m = new double[4, 4];
            m[0, 0] = 1.0;
            m[0, 1] = 0.0;
            m[0, 2] = 0.0;
            m[0, 3] = x;
            m[1, 0] = 0.0;
            m[1, 1] = 1.0;
            m[1, 2] = 0.0;
            m[1, 3] = y;
            m[2, 0] = 0.0;
            m[2, 1] = 0.0;
            m[2, 2] = 1.0;
            m[2, 3] = z;
            m[3, 0] = 0.0;
            m[3, 1] = 0.0;
            m[3, 2] = 0.0;
            m[3, 3] = 1.0;

            return m;
        }

        /// <summary>
        /// 设置缩放矩阵(右手坐标系的缩放)
        /// </summary>
        public static double[,] SetScale(double x, double y, double z)
        {
            // A zero factor makes this matrix singular, and Inverse then returns it unchanged.
            double[,] m = new double[4, 4];
            m[0, 0] = x;
            m[0, 1] = 0.0;
            m[0, 2] = 0.0;
            m[0, 3] = 0.0;
            m[1, 0] = 0.0;
            m[1, 1] = y;
            m[1, 2] = 0.0;
            m[1, 3] = 0.0;
            m[2, 0] = 0.0;
            m[2, 1] = 0.0;
            m[2, 2] = z;
            m[2, 3] = 0.0;
            m[3, 0] = 0.0;
            m[3, 1] = 0.0;
            m[3, 2] = 0.0;
            m[3, 3] = 1.0;

            return m;
        }

        public static double[] PVL(double[] p, double[] v, double l)
        {
            // Only the direction of v counts. Example: p = (1, 1, 1), v = (0, 0, 10), l = 3 gives
            // (1, 1, 4). A negative l moves the other way, and a zero v throws.
            v = Normalize(v);
            return new double[] { p[0] + v[0] * l, p[1] + v[1] * l, p[2] + v[2] * l };
        }

        public static double[] MultiplyNumber(double[] v, double n)
        {
            return new double[] { v[0] * n, v[1] * n, v[2] * n };
        }

        #region 解方程

        private static double[] Equations31(double[,] a, double[] b)
        {
            // Cramer's rule: each unknown is the determinant with its column replaced by b,
            // divided by d. A system whose determinant is within ep of zero throws instead of
            // dividing.
            double d = Determinant3(a);
            if (Math.Abs(d) < ep)
            {
                throw new Exception("D 等于 0");
            }

            double d1 = Determinant3(new double[,]{{b[0], a[0, 1], a[0, 2]},
                                                   {b[1], a[1, 1], a[1, 2]},
                                                   {b[2], a[2, 1], a[2, 2]}});

            double d2 = Determinant3(new double[,]{{a[0, 0], b[0], a[0, 2]},
                                                   {a[1, 0], b[1], a[1, 2]},
                                                   {a[2, 0], b[2], a[2, 2]}});

            double d3 = Determinant3(new double[,]{{a[0, 0], a[0, 1], b[0]},
                                                   {a[1, 0], a[1, 1], b[1]},
                                                   {a[2, 0], a[2, 1], b[2]}});
            return new double[] { d1 / d, d2 / d, d3 / d };

        }
        private static double Determinant3(double[,] a)
        {
            // Rule of Sarrus: the three products along the diagonals minus the three along the
            // anti-diagonals.
            double d = a[0, 0] * a[1, 1] * a[2, 2] +
                        a[1, 0] * a[2, 1] * a[0, 2] +
                        a[2, 0] * a[0, 1] * a[1, 2] -
                        a[0, 0] * a[2, 1] * a[1, 2] -
                        a[1, 0] * a[0, 1] * a[2, 2] -
                        a[2, 0] * a[1, 1] * a[0, 2];
            return d;
        }

        #endregion

        public static double[,] AffineTransformation(double[] p1, double[] p2, double[] p3, double[] q1, double[] q2, double[] q3)
        {
            // Fits x' = e0·x + e1·y + e2, and the same form for y', from three point pairs. Only
            // the first two coordinates of each point are used. The three p points must not be
            // collinear, or Equations31 throws.
            double[,] a = new double[,] { { p1[0], p1[1], 1 }, 
                                          { p2[0], p2[1], 1 }, 
                                          { p3[0], p3[1], 1 } };
            double[] bx = new double[] { q1[0], q2[0], q3[0] };
            double[] by = new double[] { q1[1], q2[1], q3[1] };
            double[] ex = Equations31(a, bx);
            double[] ey = Equations31(a, by);

            // Row i holds the i-th coefficient for x' (column 0) and y' (column 1). Example: p =
            // (0,0), (1,0), (0,1) and q = (10,20), (12,20), (10,23) give {{2, 0}, {0, 3}, {10,
            // 20}}, i.e. x' = 2x + 10 and y' = 3y + 20.
            return new double[,] { { ex[0], ey[0] }, { ex[1], ey[1] }, { ex[2], ey[2] } };
        }

        public static double[] Plane(double[] p1, double[] p2, double[] p3)
        {
            // Consecutive points must differ, or Normalize throws. Collinear points leave a zero
            // cross product and throw on the next line.
            double[] d1 = Normalize(REST.Subtract(p2, p1));
            double[] d2 = Normalize(REST.Subtract(p3, p2));

            double[] d = Normalize(Cross(d1, d2));
            // The result is [a, b, c, d] for a·x + b·y + c·z + d = 0 with a unit normal, so d is
            // minus the normal's dot product with a point on the plane. Example: (0,0,5), (1,0,5),
            // (0,1,5) give [0, 0, 1, −5].
            double w = p1[0] * d[0] + p1[1] * d[1] + p1[2] * d[2];
            w = -w;

            return new double[] { d[0], d[1], d[2], w };
        }

        public static double[] Plane(double[] v, double[] p)
        {
            // v is kept as given, not normalised, so the coefficients scale with it.
            // DotPlaneLength divides by the normal's length and copes with that.
            double d = -(v[0] * p[0] + v[1] * p[1] + v[2] * p[2]);

            return new double[] { v[0], v[1], v[2], d };
        }

        public static double[] PlaneCross(double[] p1, double[] p2, double[] p3)
        {
            double[,] a = new double[,] { { p1[0], p1[1], p1[2] }, 
                                          { p2[0], p2[1], p2[2] }, 
                                          { p3[0], p3[1], p3[2] } };
            // Each plane a·x + b·y + c·z + d = 0 becomes one row with right side −d. Example:
            // [1,0,0,−1], [0,1,0,−2], [0,0,1,−3] meet at (1, 2, 3). Parallel planes, or three
            // planes through one line, throw from Equations31.
            double[] b = new double[] { -p1[3], -p2[3], -p3[3] };
            return Equations31(a, b);
        }

        public static double DotPlaneLength(double[] point, double[] plane)
        {
            // The distance is unsigned and does not need a unit normal. Example: point (0, 0, 8)
            // and plane [0, 0, 2, −10] give |16 − 10| / 2 = 3. A zero normal divides by zero and
            // yields NaN or infinity rather than throwing.
            return Math.Abs(plane[0] * point[0] + plane[1] * point[1] + plane[2] * point[2] + plane[3]) / Math.Sqrt(plane[0] * plane[0] + plane[1] * plane[1] + plane[2] * plane[2]);
        }

        public static double[] PlaneLineIntersectPoint(double[] planeVector, double[] planePoint, double[] lineVector, double[] linePoint)
        {
            double[] vpt = new double[3];
            double A1 = planeVector[0];
            double B1 = planeVector[1];
            double C1 = planeVector[2];
            double A2 = planePoint[0];
            double B2 = planePoint[1];
            double C2 = planePoint[2];
            double A3 = lineVector[0];
            double B3 = lineVector[1];
            double C3 = lineVector[2];
            double A4 = linePoint[0];
            double B4 = linePoint[1];
            double C4 = linePoint[2];
            double k1;
            // k2 is the dot product of the line direction and the plane normal. Neither vector
            // needs unit length.
            double k2 = A3 * A1 + B3 * B1 + C3 * C1;

            // Exactly zero means the line runs parallel to the plane, and null is returned. A
            // nearly parallel line still passes this test and can give very large coordinates.
            if (k2 == 0)
            {
                vpt = null;
            }
            else
            {
                // k1 is the line parameter at the hit point. Example: normal (0, 0, 1) through (0,
                // 0, 5) and a line from the origin along (0, 0, 2) give k2 = 2, k1 = 2.5 and the
                // point (0, 0, 5).
                k1 = ((A2 - A4) * A1 + (B2 - B4) * B1 + (C2 - C4) * C1) / k2;
                vpt[0] = A4 + A3 * k1;
                vpt[1] = B4 + B3 * k1;
                vpt[2] = C4 + C3 * k1;
            }
            return vpt;
        }

        public static double PlaneXYIntersectZ(double[] plane, double x, double y)
        {
            // Solves the plane equation for z. A vertical plane (plane[2] = 0) yields infinity or
            // NaN. Example: [1, 0, 1, −5] at x = 2, y = 7 gives z = 3.
            return -(plane[0] * x + plane[1] * y + plane[3]) / plane[2];
        }

        #region 数据库执行

        static DataTable ExecuteDataTable(string sql)
        {
            try
            {
                DataTable data = new DataTable();
                // A new connection is opened for each call and closed by the using block before
                // the method returns. The filled DataTable is disconnected and stays usable
                // afterwards.
                using (SqlConnection connection = new SqlConnection(ConnectionStringManager.GDBConnectionString))
                {
                    connection.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, connection))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(data);
                        }
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message. The original
                // exception type, such as SqlException, and its stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        static string ExecuteScalar(string sql)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionStringManager.GDBConnectionString))
                {
                    connection.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, connection))
                    {
                        object result = cmd.ExecuteScalar();
                        // An empty result set gives null and a SQL NULL gives DBNull.Value. Both
                        // are returned as null, so callers cannot tell them apart.
                        if (result == null || result == DBNull.Value)
                            return null;
                        else
                            return cmd.ExecuteScalar().ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion


        #endregion

    }
}
