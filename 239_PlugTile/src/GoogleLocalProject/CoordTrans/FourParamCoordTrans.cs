/*
 * Fits and applies a four-parameter plane similarity transform: a shift, one rotation and one
 * uniform scale. The transform is built either from explicit parameters or from matched source and
 * destination point lists, which are solved by iterative least squares. Either constructor fills
 * the forward coefficients a, b, c, d first and then derives the inverse coefficients from them,
 * so both TransCoord and TransCoordReverse work as soon as construction ends. The solver runs on
 * small private matrix helpers (sum, difference, transpose, product, inverse, determinant) that
 * work on rectangular double[,] arrays.
 */
using System;

namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct PointPair
    {
        public PointD Pt1;
        public PointD Pt2;
        public PointPair(PointD pt1, PointD pt2)
        {
            Pt1 = pt1;
            Pt2 = pt2;
        }
    }

    public struct RectangleD
    {
        /// <summary>
        /// 矩形左上角坐标
        /// </summary>
        public PointD TopLeft;
        /// <summary>
        /// 矩形宽度
        /// </summary>
        public double Width;
        /// <summary>
        /// 矩形高度
        /// </summary>
        public double Height;

        public RectangleD(PointD pos, double w, double h)
        {
            TopLeft = pos;
            Width = w;
            Height = h;
        }

        /// <summary>
        /// Sets the corner from separate numbers: the value passed as ymax becomes TopLeft.Y,
        /// paired with xmin as TopLeft.X.
        /// </summary>
        public RectangleD(double xmin, double ymax, double w, double h)
        {
            TopLeft.X = xmin;
            TopLeft.Y = ymax;
            Width = w;
            Height = h;
        }

    }

    /// <summary>
    /// Four-parameter plane similarity transformation: x' = a + c·x − d·y, y' = b + d·x + c·y,
    /// where c = m·cosθ and d = m·sinθ.
    /// </summary>
    public class FourParamCoordTrans : FourParam
    {
        /// <summary>
        /// Forward coefficients: a and b are the shift, c and d are the scaled cosine and sine of
        /// the rotation, as used in TransCoord.
        /// </summary>
        private double a, b, c, d;
        /// <summary>
        /// Coefficients of the inverse transform, in the same form as a, b, c, d, so
        /// TransCoordReverse can reuse the forward formula.
        /// </summary>
        private double ar, br, cr, dr;  //反解参数
        /// <summary>
        /// Both constructors set this to true once the inverse coefficients exist.
        /// </summary>
        private bool bCalcEqualsParams = false;

        /// <summary>
        /// The angle goes straight to Math.Cos and Math.Sin, so it is in radians. The scale must be
        /// nonzero: a zero scale makes c and d both zero, and the inverse coefficients then divide
        /// by zero.
        /// </summary>
        public FourParamCoordTrans(double xOffset, double yOffset, double rotateAngle, double scale)
        {
            x_off = xOffset;
            y_off = yOffset;
            m = scale;
            angle = rotateAngle;

            a = x_off;
            b = y_off;
            // With these definitions c carries cosθ and d carries sinθ, so a rotation angle of 0
            // gives c = m and d = 0.
            c = m * Math.Cos(angle);
            d = m * Math.Sin(angle);

            CalcReverseEqualParams();

            bCalcEqualsParams = true;
        }

        /// <summary>
        /// Solves the parameters from point pairs, where index i of the source arrays matches index
        /// i of the destination arrays. At least two distinct source points are needed. With one
        /// point, or with points that all coincide, the centred design matrix is all zeros and its
        /// normal matrix cannot be inverted.
        /// </summary>
        public FourParamCoordTrans(double[] srcX, double[] srcY, double[] desX, double[] desY)
        {
            if (srcX.Length < 1)
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            // All four arrays must have the same length. Otherwise the pairs cannot be matched one
            // to one.
            if (!(srcX.Length == srcY.Length && srcX.Length == desX.Length && srcX.Length == desY.Length)
                || !(desX.Length == desY.Length))
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }


            double[,] xx;
            CaleFourParam(srcX, srcY, desX, desY, out xx);

            // The solver returns [c, d, a, b]: the rotation and scale terms first, then the shift.
            a = xx[2, 0];
            b = xx[3, 0];
            c = xx[0, 0];
            d = xx[1, 0];

            CalcReverseEqualParams();

            bCalcEqualsParams = true;
        }





        /// <summary>
        /// 正坐标变换
        /// </summary>
        /// <param name="srcX"></param>
        /// <param name="srcY"></param>
        /// <param name="desX"></param>
        /// <param name="desY"></param>
        public void TransCoord(double srcX, double srcY, out double desX, out double desY)
        {
            desX = 0;
            desY = 0;

            // Example: with a = 10, b = 20, c = 1, d = 0 (scale 1, angle 0), the source point (1,
            // 2) maps to (11, 22).
            desX = a + srcX * c - srcY * d;
            desY = b + srcX * d + srcY * c;
        }

        public void TransCoordReverse(double desX, double desY, out double srcX, out double srcY)
        {
            srcX = 0;
            srcY = 0;

            // Continuing the forward example: ar = -10, br = -20, cr = 1, dr = 0, so (11, 22) maps
            // back to (1, 2).
            srcX = ar + desX * cr - desY * dr;
            srcY = br + desX * dr + desY * cr;
        }



        private void CalcReverseEqualParams()
        {
            // Inverts the 2×2 matrix [[c, -d], [d, c]] by dividing by its determinant c²+d², then
            // applies the result to the negated shift. This gives cr = c/k and dr = -d/k, and the
            // reverse formula keeps the same sign pattern as the forward one.
            ar = -(a * c + b * d) / (c * c + d * d);
            br = (a * d - b * c) / (c * c + d * d);
            cr = c / (c * c + d * d);
            dr = -d / (c * c + d * d);
        }




        #region 四参数解析相关函数实现
        /// <summary>
        /// Centres both point sets on their centroids, so only c and d need to be solved. It then
        /// repeats a least-squares step with a correction of the design matrix until the step
        /// becomes negligible. The shift is recovered from the centroids at the end.
        /// </summary>
        private void CaleFourParam(double[] x, double[] y, double[] x1, double[] y1, out double[,] xx)
        {
            double[,] overall_x = new double[2, 1];

            if (!(x.Length == y.Length && x.Length == x1.Length) || !(x1.Length == y1.Length))
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            xx = new double[4, 1];

            double[,] B = new double[2 * x.Length, 2];
            double[,] C = new double[2, 2 * x.Length];
            double[,] N = new double[2, 2];
            double[,] D_inv = new double[2, 2 * x.Length];
            double[,] N_inv = new double[2, 2];
            double[,] L = new double[2 * x.Length, 1];
            double[,] L0 = new double[2, 1];
            double sumX = 0;
            double averageX;
            double averageY;
            double averageX1;
            double averageY1;
            averageY1 = sumX;
            averageX1 = sumX;
            averageY = sumX;
            averageX = sumX;
            double[,] l;
            // Sums the coordinates, then divides by the point count to get the centroids of the
            // source and destination sets.
            for (int i = 0; i < x.Length; i++)
            {
                averageX += x[i];
                averageY += y[i];
                averageX1 += x1[i];
                averageY1 += y1[i];
            }
            averageX /= x.Length;
            averageY /= x.Length;
            averageX1 /= x.Length;
            averageY1 /= x.Length;


            // Each point gives two observation rows. The rows [dx, -dy] and [dy, dx] times [c, d]
            // reproduce the centred destination x and y from the forward formula.
            for (int i = 0; i < x.Length; i++)
            {
                B[2 * i, 0] = x[i] - averageX;
                B[2 * i, 1] = averageY - y[i];
                B[2 * i + 1, 0] = -B[2 * i, 1];
                B[2 * i + 1, 1] = B[2 * i, 0];
                L[2 * i, 0] = x1[i] - averageX1;
                L[2 * i + 1, 0] = y1[i] - averageY1;
            }
            l = L;
            // Each pass solves the normal equations (BᵀB)⁻¹BᵀL for an increment and adds it to
            // overall_x. Example: for the pure shift (0,0)→(10,20), (1,0)→(11,20), the first
            // increment is (1, 0). The residual is zero, so the next increment is (0, 0) and the
            // loop ends.
            while (true)
            {
                C = transpose(B);
                N = multiply(C, B);
                N_inv = ReverseMatrix(N, 2);
                D_inv = multiply(N_inv, C);
                L0 = multiply(D_inv, L);
                overall_x[0, 0] += L0[0, 0];
                overall_x[1, 0] += L0[1, 0];
                // The loop exits only when both components of the increment fall below 1e-6.
                if (Math.Abs(L0[0, 0]) < 1e-6 && Math.Abs(L0[1, 0]) < 1e-6)
                {
                    break;
                }
                // Residual v = L − B·L0. B then receives the rank-one correction v·(L0ᵀL0 +
                // 1)⁻¹·L0ᵀ. The bracket is 1×1, so its inverse is a single reciprocal. For
                // example, L0 = (1, 0) gives 2 and then 0.5.
                double[,] vTemp1 = MinusMatrix(L, multiply(B, L0));
                double[,] vTemp2 = transpose(L0);
                double[,] vTemp3 = multiply(vTemp2, L0);
                vTemp3[0, 0]++;
                vTemp3 = ReverseMatrix(vTemp3, 1);
                //这里要求逆
                double[,] vTemp4 = multiply(multiply(vTemp1, vTemp3), vTemp2);
                B = PlusMatrix(B, vTemp4);
                double[,] tempB = multiply(B, overall_x);
                // The remaining misfit is always measured against the original centred
                // observations l, using the corrected B and the accumulated solution.
                L = MinusMatrix(l, tempB);
            }

            xx[0, 0] = overall_x[0, 0];
            xx[1, 0] = overall_x[1, 0];
            // The shift is whatever carries the rotated and scaled source centroid onto the
            // destination centroid. In the shift example this gives a = 10.5 − 1·0.5 = 10 and b =
            // 20 − 0 = 20.
            xx[2, 0] = averageX1 - (overall_x[0, 0] * averageX - averageY * overall_x[1, 0]);
            xx[3, 0] = averageY1 - (averageY * overall_x[0, 0] + averageX * overall_x[1, 0]);
        }

        /// <summary>
        /// Uses the same centring and design matrix as CaleFourParam, but solves the least squares
        /// once, with no correction loop.
        /// </summary>
        private void CaleFourParam1(double[] x, double[] y, double[] x1, double[] y1, out double[,] xx)
        {
            if (!(x.Length == y.Length && x.Length == x1.Length) || !(x1.Length == y1.Length))
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            xx = new double[4, 1];

            double[,] B = new double[2 * x.Length, 2];
            double[,] C = new double[2, 2 * x.Length];
            double[,] N = new double[2, 2];
            double[,] D_inv = new double[2, 2 * x.Length];
            double[,] N_inv = new double[2, 2];
            double[,] L = new double[2 * x.Length, 1];

            double averageX, averageY;
            double averageX1, averageY1;
            double[,] level1 = new double[2, 1];

            averageX = 0;
            averageY1 = 0;
            averageY = 0;
            averageX1 = 0;
            for (int i = 0; i < x.Length; i++)
            {
                averageX += x[i];
                averageY += y[i];
                averageX1 += x1[i];
                averageY1 += y1[i];
            }
            averageX /= x.Length;
            averageY /= x.Length;
            averageX1 /= x.Length;
            averageY1 /= x.Length; ;

            for (int i = 0; i < x.Length; i++)
            {
                B[2 * i, 0] = x[i] - averageX;
                B[2 * i, 1] = averageY - y[i];
                B[2 * i + 1, 0] = -B[2 * i, 1];
                B[2 * i + 1, 1] = B[2 * i, 0];
                L[2 * i, 0] = x1[i] - averageX1;
                L[2 * i + 1, 0] = y1[i] - averageY1;
            }

            C = transpose(B);
            N = multiply(C, B);
            N_inv = ReverseMatrix(N, 2);
            D_inv = multiply(N_inv, C);
            level1 = multiply(D_inv, L);

            xx[0, 0] = level1[0, 0];
            xx[1, 0] = level1[1, 0];
            xx[2, 0] = averageX1 - (level1[0, 0] * averageX - averageY * level1[1, 0]);
            xx[3, 0] = averageY1 - (averageY * level1[0, 0] + averageX * level1[1, 0]);
        }
        #endregion




        #region 矩阵运算
        /// <summary>
        /// Adds element by element. The inputs must have the same shape, or an ArgumentException is
        /// thrown.
        /// </summary>
        double[,] PlusMatrix(double[,] a, double[,] b)//两个矩阵相加
        {
            int iRows1, iRows2;
            int iColumns1, iColumns2;

            iRows1 = a.GetLength(0);
            iColumns1 = a.GetLength(1);
            iRows2 = b.GetLength(0);
            iColumns2 = b.GetLength(1);

            if (iRows1 != iRows2 || iColumns1 != iColumns2)
                throw new ArgumentException("两个矩阵对应行列数不相等");
            double[,] afterPlus = new double[iRows1, iColumns2];
            for (int i = 0; i < iRows1; i++)
            {
                for (int j = 0; j < iColumns1; j++)
                    afterPlus[i, j] = a[i, j] + b[i, j];
            }
            return afterPlus;
        }

        /// <summary>
        /// Subtracts element by element. The inputs must have the same shape, or an
        /// ArgumentException is thrown.
        /// </summary>
        double[,] MinusMatrix(double[,] a, double[,] b)
        {
            int iRows1, iRows2;
            int iColumns1, iColumns2;

            iRows1 = a.GetLength(0);
            iColumns1 = a.GetLength(1);
            iRows2 = b.GetLength(0);
            iColumns2 = b.GetLength(1);

            if (iRows1 != iRows2 || iColumns1 != iColumns2)
                throw new ArgumentException("两个矩阵对应行列数不相等");
            double[,] afterMinus = new double[iRows1, iColumns2];
            for (int i = 0; i < iRows1; i++)
            {
                for (int j = 0; j < iColumns1; j++)
                    afterMinus[i, j] = a[i, j] - b[i, j];
            }
            return afterMinus;
        }

        /// <summary>
        /// GetUpperBound returns the last index, so the result size uses bound + 1 in each
        /// dimension.
        /// </summary>
        double[,] transpose(double[,] array)//矩阵的转置
        {
            int row = array.GetUpperBound(0);
            int column = array.GetUpperBound(1);
            double[,] temp = new double[column + 1, row + 1];
            for (int i = 0; i <= row; i++)
            {
                for (int j = 0; j <= column; j++)
                {
                    temp[j, i] = array[i, j];
                }
            }
            return temp;
        }

        /// <summary>
        /// The column count is derived as total length divided by the row count. The product needs
        /// the left column count to equal the right row count, or an ArgumentException is thrown.
        /// </summary>
        double[,] multiply(double[,] array, double[,] array1)//矩阵相乘
        {
            int iColumnLength = array.GetLength(0);
            int iRowLength = array.Length / array.GetLength(0);
            int iArray1Column = array1.GetLength(0);
            int iArray1RowLen = array1.Length / array1.GetLength(0);

            if (iRowLength != iArray1Column)
            {
                throw new ArgumentException("矩阵相乘出现错误：前一矩阵的列数不等于后一矩阵的行数！");
            }
            double[,] fResultArray = new double[iColumnLength, iArray1RowLen];//中间的矩阵的元素的个数是iRowLength或iArray1Column
            for (int i = 0; i < iColumnLength; i++)
            {
                for (int j = 0; j < iArray1RowLen; j++)
                {
                    fResultArray[i, j] = 0;
                    for (int k = 0; k < iArray1Column; k++)
                    {
                        fResultArray[i, j] += array[i, k] * array1[k, j];
                    }
                }
            }
            return fResultArray;
        }

        /// <summary>
        /// Gauss-Jordan inversion of the augmented matrix [A | I]. It returns null when the
        /// determinant from MatrixValue is exactly zero. Callers pass the matrix order as Level.
        /// </summary>
        double[,] ReverseMatrix(double[,] dMatrix, int Level)
        {
            double dd = MatrixValue(dMatrix, Level);
            if (dd == 0) return null;//是奇异阵就没有逆矩阵
            double[,] FMatrix;
            FMatrix = new double[Level, 2 * Level];
            double dTemp;
            double[,] FArray;


            for (int i = 0; i < Level; i++)//给扩充矩阵附初值，左边等于自己，右边是单位矩阵
            {
                for (int j = 0; j < 2 * Level; j++)
                    if (j < Level)
                        FMatrix[i, j] = dMatrix[i, j];
                    else
                        FMatrix[i, j] = 0;
                FMatrix[i, Level + i] = 1;
            }

            // Forward pass: a zero pivot is replaced by adding a later row, each pivot row is
            // scaled so its pivot is 1, and the entries below the pivot are cleared.
            for (int i = 0, j = 0; i < Level && j < Level; i++, j++)
            {
                if (FMatrix[i, j] == 0)
                {
                    // Searches downward for a row with a nonzero entry in this column. The row is
                    // added, not swapped, so the pivot becomes nonzero without changing the
                    // inverse.
                    int n = i; while (dMatrix[n, j] == 0) { n++; }
                    if (n == Level)
                        return null;

                    for (int m = j; m < 2 * Level; m++)
                    {
                        FMatrix[i, m] += FMatrix[n, m];
                    }
                }
                //将有这个非零数的那行看成单位行，将改行主对角线的值变为一
                dTemp = FMatrix[i, j];
                if (dTemp != 1)
                {
                    for (int fTemp = j; fTemp < 2 * Level; fTemp++)
                        if (FMatrix[i, fTemp] != 0)
                            FMatrix[i, fTemp] /= dTemp;
                }
                //将下面对应列的数变为0
                for (int n = Level - 1; n > i; n--)
                {
                    dTemp = FMatrix[n, j];
                    for (int m = j; m < 2 * Level; m++)
                    {
                        FMatrix[n, m] -= FMatrix[i, m] * dTemp;
                    }
                }
            }

            //将改正规的阶梯阵规范一下，对角线变为1，其他位置变为0
            for (int i = Level - 2; i >= 0; i--)
            {
                // Back substitution: subtracts lower pivot rows to clear the entries above each
                // diagonal 1. This leaves the inverse in the right half.
                for (int j = i + 1; j < Level; j++)
                    if (FMatrix[i, j] != 0)
                    {
                        dTemp = FMatrix[i, j];
                        for (int k = j; k < 2 * Level; k++)
                        {
                            FMatrix[i, k] -= dTemp * FMatrix[j, k];
                        }
                    }
            }

            // Copies the right half of the augmented matrix, which now holds A⁻¹.
            FArray = new double[Level, Level];

            for (int i = 0; i < Level; i++)
            {
                for (int j = 0; j < Level; j++)
                    FArray[i, j] = FMatrix[i, j + Level];
            }
            return FArray;
        }

        /// <summary>
        /// Computes the determinant on a copy, by elimination to upper-triangular form, so the
        /// caller's matrix is not changed.
        /// </summary>
        double MatrixValue(double[,] MatrixList, int Level)
        {
            double[,] Matrix;
            //MatrixList是所要求行列式的矩阵   Level是矩阵的阶数 
            //求出MatrixList决定式的值  
            double temp, var;
            int sign;
            double value;
            Matrix = new double[Level, Level];

            for (int i = 0; i < Level; i++)
            {
                for (int j = 0; j < Level; j++)
                    Matrix[i, j] = MatrixList[i, j];
            }

            sign = 1;//符号;

            for (int i = 0, j = 0; i < Level && j < Level; i++, j++)//给对角线第一个元素寻找一个非零元素     
            {
                // A zero pivot is swapped with a later nonzero row, and each swap flips the sign.
                // Example: [[0,1],[1,0]] becomes the identity after one swap, so the determinant
                // is −1.
                if (Matrix[i, j] == 0)
                {
                    int row = i;
                    while (Matrix[row, j] == 0)
                    {
                        row++;
                    }

                    if (row == Level)
                        return 0;

                    //进行行交换     
                    int col = j;
                    while (col < Level)
                    {
                        temp = Matrix[i, col];
                        Matrix[i, col] = Matrix[row, col];
                        Matrix[row, col] = temp;
                        col++;
                    }

                    //交换了两行所以其符号相反     
                    sign *= -1;
                }
                // Clears the entries below the pivot by subtracting multiples of the pivot row.
                for (int row = Level - 1; row > i; row--)
                {
                    var = Matrix[row, j];
                    for (int cal = j; cal < Level; cal++)
                    {
                        Matrix[row, cal] -= Matrix[i, cal] * (var / Matrix[i, j]);
                    }
                }
            }

            // Multiplies the diagonal entries. A zero on the diagonal returns 0 at once.
            value = 1;
            //结果值就是矩阵对角线上的数字的相乘     
            for (int i = 0; i < Level; i++)
            {
                if (Matrix[i, i] != 0)
                    value *= Matrix[i, i];
                else
                    return 0;
            }
            return sign * value;
        }
        #endregion
    }
}
