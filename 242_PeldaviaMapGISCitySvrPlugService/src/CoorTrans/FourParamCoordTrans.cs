/*
 * Applies and fits a four-parameter similarity transform: desX = a + c·x − d·y and desY = b + d·x
 * + c·y. Here a and b are the shift, and c and d are scale times the cosine and sine of the
 * rotation. Both constructors set a, b, c and d and then call CalcReverseEqualParams, so
 * TransCoordReverse has its coefficients before any call. The array constructor fits the
 * parameters from matched points through CaleFourParam, which relies on private helpers on
 * double[,] arrays for transposes, products, sums, inverses and determinants.
 */
using System;
using Plug.Tile.GoogleLocalProject.CoordTrans;  // 239's PointD, PointPair and RectangleD, the same as this part's Geometry/PointD.cs

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 四参数坐标转换
    /// </summary>
    public class FourParamCoordTrans : FourParam
    {
        double a; //x平移量
        double b; //y平移量
        double c;
        double d;
        /// <summary>
        /// ar, br, cr and dr describe the inverse in the same shape as the forward transform, so
        /// TransCoordReverse only multiplies and adds.
        /// </summary>
        double ar; //反算系数，提高计算效率
        double br; //反算系数，提高计算效率
        double cr; //反算系数，提高计算效率
        double dr;  //反算系数，提高计算效率
        bool bCalcEqualsParams = false; //是否已经计算反算系数

        #region 构造函数
        /// <summary>
        /// 构造通过坐标平移，缩放，旋转的坐标转换，该方法的输入参数没有顺序，可以以任何
        /// 顺序传入参数
        /// </summary>
        /// <param name="xOffset">坐标系统在x方向上的平移量</param>
        /// <param name="yOffset">坐标系统在y方向上的平移量</param>
        /// <param name="rotateAngle">坐标系统的旋转角度（弧度）</param>
        /// <param name="scale">坐标系统的缩放比例</param>
        public FourParamCoordTrans(double xOffset, double yOffset, double rotateAngle, double scale)
        {
            x_off = xOffset;
            y_off = yOffset;
            m = scale;
            angle = rotateAngle;
            a = x_off;
            b = y_off;
            // c and d fold scale and rotation together, e.g. scale 1 and angle 0 give c = 1, d =
            // 0, so the rotation term rides on d rather than c.
            c = m * Math.Cos(angle);
            d = m * Math.Sin(angle);
            // Must run after c and d are set. With scale 0 the shared denominator c·c + d·d is 0,
            // and these double divisions yield infinity or NaN rather than throwing.
            CalcReverseEqualParams();
            bCalcEqualsParams = true;
        }

        /// <summary>
        /// 两套相对应的平面直角坐标解析坐标转换参数
        /// </summary>
        /// <param name="srcX">原始坐标系统的X值集合</param>
        /// <param name="srcY">原始坐标系统的Y值集合</param>
        /// <param name="desX">目标坐标系统的X值集合</param>
        /// <param name="desY">目标坐标系统的Y值集合</param>
        public FourParamCoordTrans(double[] srcX, double[] srcY, double[] desX, double[]desY)
        {
            // A null array throws NullReferenceException here and an empty one throws
            // ArgumentException. The fit also needs two distinct source points, otherwise the
            // centred normal matrix is all zero.
            if (srcX.Length<1)
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            if (srcX.Length != srcY.Length || srcX.Length != desX.Length ||
                srcX.Length != desY.Length || desX.Length != desY.Length)
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            double[,] xx = null;
            // xx holds c, d, a, b in that order, the scale-rotation terms before the shifts.
            CaleFourParam(srcX, srcY, desX, desY, out xx);
            a = xx[2, 0];
            b = xx[3, 0];
            c = xx[0, 0];
            d = xx[1, 0];
            CalcReverseEqualParams();
            bCalcEqualsParams = true;
        }
        #endregion

        #region 进行坐标转换
        /// <summary>
        /// 进行坐标转换
        /// </summary>
        /// <param name="srcX">原始坐标系X</param>
        /// <param name="srcY">原始坐标系Y</param>
        /// <param name="desX">转换后的坐标系X</param>
        /// <param name="desY">转换后的坐标系Y</param>
        public void TransCoord(double srcX, double srcY, out double desX, out double desY)
        {
            desX = 0;
            desY = 0;
            // Plain similarity transform: c and d carry scale times cos and sin of the angle, a
            // and b the shift.
            desX = a + srcX * c - srcY * d;
            desY = b + srcX * d + srcY * c;
        }

        /// <summary>
        /// 进行坐标反算（已知转换后的xy坐标，求取最开始的xy坐标）
        /// </summary>
        /// <param name="desX">已知转换后的X坐标</param>
        /// <param name="desY">已知转换后的Y坐标</param>
        /// <param name="srcX">转换前的X坐标</param>
        /// <param name="srcY">转换前的Y坐标</param>
        public void TransCoordReverse(double desX, double desY, out double srcX, out double srcY)
        {
            srcX = 0;
            srcY = 0;
            // This inverts TransCoord. The block [[c, −d], [d, c]] inverts to the same form
            // divided by c² + d², so the reverse reuses the forward shape with ar, br, cr and dr.
            // Example: with a = 10, b = 20, c = 0, d = 2, the point (1, 0) goes forward to (10,
            // 22). Here ar = −10, br = 5, cr = 0 and dr = −0.5 bring (10, 22) back to (1, 0).
            srcX = ar + desX * cr - desY * dr;
            srcY = br + desX * dr + desY * cr;
        }
        #endregion

        #region 计算反算方程参数
        /// <summary>
        /// 计算反算方程参数
        /// </summary>
        private void CalcReverseEqualParams()
        {
            // Solving the forward equations for x and y divides by c² + d², the squared scale. ar
            // and br are the shift rotated back and scaled down, and cr and dr are c and −d over
            // the same denominator.
            ar = -(a * c + b * d) / (c * c + d * d);
            br = (a * d - b * c) / (c * c + d * d);
            cr = c / (c * c + d * d);
            dr = (-d) / (c * c + d * d);
        }
        #endregion

        #region 计算四参数
        /// <summary>
        /// 求解四参数
        /// </summary>
        /// <param name="x">坐标1点的x数组集合</param>
        /// <param name="y">坐标1点的y数组集合</param>
        /// <param name="x1">坐标2点的x数组集合</param>
        /// <param name="y1">坐标2点的y数组集合</param>
        /// <param name="xx">四参数</param>
        private void CaleFourParam(double[] x, double[] y, double[] x1, double[] y1, out double[,] xx)
        {
            // t accumulates c and d across passes and starts at zero, as new arrays are
            // zero-filled.
            double[,] t = new double[2, 1];
            if (x.Length != y.Length || x.Length != x1.Length || x1.Length != y1.Length)
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            xx = new double[4, 1];

            double X = 0;
            double Y = 0;
            double X1 = 0;
            double Y1 = 0;

            //计算各坐标点的总坐标和
            for (int i = 0; i < x.Length; i++)
            {
                X += x[i];
                Y += y[i];
                X1 += x1[i];
                Y1 += y1[i];
            }
            //计算平均点的坐标
            X /= x.Length;
            Y /= x.Length;
            X1 /= x.Length;
            Y1 /= x.Length;

            double[,] B = new double[2 * x.Length, 2];
            double[,] BT = new double[2, 2 * x.Length];
            double[,] NBB = new double[2, 2];
            double[,] NBBT = new double[2, 2 * x.Length];
            double[,] NBBN = new double[2, 2];

            double[,] L = new double[2 * x.Length, 1];
            double[,] X0 = new double[2, 1];

            //组建系数矩阵和原始矩阵
            for (int i = 0; i < x.Length; i++)
            {
                // Each point gives two rows. With dx = x − X and dy = y − Y, row 2i is [dx, −dy]
                // and row 2i+1 is [dy, dx], so B·[c, d] reproduces the centred forward transform,
                // and BᵀB starts as S times the identity, where S is the summed squared distance
                // from the source mean. Example: sources (0,0), (1,0) and targets (10,20), (10,22)
                // give means (0.5,0) and (10,21), S = 0.5 and L = (0, −1, 0, 1).
                B[2 * i, 0] = x[i] - X;
                B[2 * i, 1] = Y - y[i];
                B[2 * i + 1, 0] = -B[2 * i, 1];
                B[2 * i + 1, 1] = B[2 * i, 0];
                L[2 * i, 0] = x1[i] - X1;
                L[2 * i + 1, 0] = y1[i] - Y1;
            }

            // Load keeps the original centred targets, because L is later reassigned to new arrays
            // and never changed in place.
            double[,] Load = L;
            while (true)
            {
                //系数矩阵的转置矩阵
                BT = transpose(B);
                //将系数矩阵与系数矩阵的转置矩阵进行相乘
                NBB = multiply(BT, B);
                //系数矩阵与系数矩阵转置矩阵的积矩阵求逆
                NBBN = ReverseMatrix(NBB, 2);
                //系数矩阵转置矩阵与积矩阵的逆矩阵相乘
                NBBT = multiply(NBBN, BT);
                //求的最终的四参数
                X0 = multiply(NBBT, L);
                // X0 is the least-squares solution (BᵀB)⁻¹BᵀL for the current B and L. On the
                // first pass it is the whole fit; on later passes it is a correction added into t.
                // In the example BᵀL = (0, 1) and (BᵀB)⁻¹ = 2I, so X0 = (0, 2), which is scale 2
                // and a rotation of 90 degrees.
                t[0, 0] += X0[0, 0];
                t[1, 0] += X0[1, 0];

                // The loop has no pass limit and ends only when both components of the latest
                // correction are below 1e-6. In the example the residuals are all zero, so the
                // second pass solves X0 = (0, 0), adds nothing to t and exits.
                if (Math.Abs(X0[0, 0]) < 1e-6 && Math.Abs(X0[1, 0]) < 1e-6)
                {
                    break;
                }
                
                //改正数
                double[,] V = MinusMatrix(L, multiply(B, X0));
                double[,] VV = transpose(X0);
                //T矩阵与V矩阵相乘
                double[,] VTV = multiply(VV, X0);
                //执行矩阵+1
                VTV[0, 0] += 1.0;
                //矩阵求逆
                VTV = ReverseMatrix(VTV, 1);
                //系数矩阵改正
                double[,] DL = multiply(multiply(V, VTV), VV);
                B = PlusMatrix(B, DL);
                //计算新的误差矩阵
                double[,] Vx = multiply(B,t);
                // Subtracting the corrected B times the running total t makes the next X0 a
                // correction to t rather than a new total.
                L = MinusMatrix(Load, Vx);
            }

            xx[0, 0] = t[0, 0];
            xx[1, 0] = t[1, 0];
            // The shifts come from requiring the source mean to land on the target mean. In the
            // example a = 10 − (0·0.5 − 0·2) = 10 and b = 21 − (0·0 + 0.5·2) = 20, so (0,0) maps
            // to (10,20) and (1,0) to (10,22).
            xx[2,0] = X1-(t[0,0]*X-Y*t[1,0]);
            xx[3,0] = Y1-(Y*t[0,0]+X*t[1,0]);
        }

        /// <summary>
        /// 求解四参数1
        /// </summary>
        /// <param name="x">坐标1点的x数组集合</param>
        /// <param name="y">坐标1点的y数组集合</param>
        /// <param name="x1">坐标2点的x数组集合</param>
        /// <param name="y1">坐标2点的y数组集合</param>
        /// <param name="xx">四参数</param>
        private void CaleFourParam1(double[] x, double[] y, double[] x1, double[] y1, out double[,] xx)
        {
            // Performs only the single centred least-squares solve that forms the first pass of
            // CaleFourParam, with no correction loop, and derives a and b from the means in the
            // same way.
            if (x.Length != y.Length || x.Length != x1.Length || x1.Length != y1.Length)
            {
                throw new ArgumentException("四参数转换解析坐标对提供不合法");
            }

            xx = new double[4, 1];            
            
            double[,] B = new double[2 * x.Length, 2];
            double[,] BT = new double[2, 2 * x.Length];
            double[,] NBB = new double[2, 2];
            double[,] NBBT = new double[2, 2 * x.Length];
            double[,] NBBN = new double[2, 2];
            
            double[,] L = new double[2 * x.Length, 1];
            double[,] X0 = new double[2, 1];            
            
            double X = 0;
            double Y = 0;
            double X1 = 0;
            double Y1 = 0;

            for (int i = 0; i < x.Length; i++)
            {
                X += x[i];
                Y += y[i];
                X1 += x1[i];
                Y1 += y1[i];
            }

            X /= x.Length;
            Y /= x.Length;
            X1 /= x.Length;
            Y1 /= x.Length;
            for (int i = 0; i < x.Length; i++)
            {
                B[2 * i, 0] = x[i] - X;
                B[2 * i, 1] = Y - y[i];
                B[2 * i + 1, 0] = -B[2 * i, 1];
                B[2 * i + 1, 1] = B[2 * i, 0];
                L[2 * i, 0] = x1[i] - X1;
                L[2 * i + 1, 0] = y1[i] - Y1;
            }


            BT = transpose(B);

            NBB = multiply(BT, B);

            NBBN = ReverseMatrix(NBB, 2);
            NBBT = multiply(NBBN, BT);

            X0 = multiply(NBBT, L);

            xx[0, 0] = X0[0, 0];
            xx[1, 0] = X0[1, 0];
            
            xx[2, 0] = X1 - (X0[0, 0] * X - Y * X0[1, 0]);
            xx[3, 0] = Y1 - (Y * X0[0, 0] + X * X0[1, 0]);
        }
        #endregion

        #region 两个矩阵相加
        /// <summary>
        /// 两个矩阵相加
        /// </summary>
        /// <param name="a">矩阵a</param>
        /// <param name="b">矩阵b</param>
        /// <returns>矩阵c</returns>
        private double[,] PlusMatrix(double[,] a, double[,] b)
        {
            int row1 = a.GetLength(0);
            int col1 = a.GetLength(1);
            int row2 = b.GetLength(0);
            int col2 = b.GetLength(1);

            // Works element by element into a new array; the shapes must match or
            // ArgumentException is thrown. MinusMatrix below follows the same rule.
            if (row1 != row2 || col1 != col2)
            {
                throw new ArgumentException("两个矩阵对应行列数不相等");
            }

            double[,] c = new double[row1, col2];
            for (int i = 0; i < row1; i++)
            {
                for (int j = 0; j < col1; j++)
                {
                    c[i, j] = a[i, j] + b[i, j];
                }
            }

            return c;
        }
        #endregion

        #region 两个矩阵相减
        /// <summary>
        /// 两个矩阵相减
        /// </summary>
        /// <param name="a">矩阵</param>
        /// <param name="b">矩阵</param>
        /// <returns>矩阵c</returns>
        private double[,] MinusMatrix(double[,] a, double[,] b)
        {
            int row1= a.GetLength(0);
            int col1 = a.GetLength(1);
            int row2 = b.GetLength(0);
            int col2 = b.GetLength(1);

            if (row1!=row2 || col1!=col2)
            {
                throw new ArgumentException("两个矩阵对应行列数不相等");
            }

            double[,] c = new double[row1, col2];
            for (int i = 0; i < row1; i++)
            {
                for (int j = 0; j < col1; j++)
                {
                    c[i, j] = a[i, j] - b[i, j];
                }
            }

            return c;
        }
        #endregion

        #region 矩阵转置
        /// <summary>
        /// 矩阵转置
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        private double[,] transpose(double[,] array)
        {
            // GetUpperBound returns the last index rather than the count, hence the +1 when
            // sizing. An r×c input yields a c×r array.
            int iRow = array.GetUpperBound(0);
            int iCol = array.GetUpperBound(1);

            double[,] temp = new double[iCol + 1, iRow + 1];

            for (int r = 0; r <= iRow; r++)
            {
                for (int c = 0; c <= iCol; c++)
                {
                    temp[c, r] = array[r, c];
                }
            }
            return temp;
        }
        #endregion

        #region 矩阵乘法
        /// <summary>
        /// 矩阵乘法
        /// </summary>
        /// <param name="array"></param>
        /// <param name="array1"></param>
        /// <returns></returns>
        private double[,] multiply(double[,] array, double[,] array1)
        {
            int row = array.GetLength(0); //矩阵A的行数
            // The total element count divided by the row count gives the column count of a
            // two-dimensional array. The inner sum runs to row1, which equals column after the
            // check.
            int column = array.Length / array.GetLength(0);//矩阵A的列数
            int row1 = array1.GetLength(0);//矩阵B的行数
            int column1 = array1.Length / array1.GetLength(0);//矩阵B的列数

            //计算
            if (column != row1)//两个矩阵可以进行相乘的判断
            {
                throw new ArgumentException("矩阵相乘出现错误：前一矩阵的列数不等于后一矩阵的行数！");
            }

            double[,] final = new double[row, column1]; //声明一个相乘后的矩阵

            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < column1; j++)
                {
                    final[i, j] = 0;
                    for (int k = 0; k < row1; k++)
                    {
                        final[i, j] += array[i, k] * array1[k, j];
                    }
                }
            }
            return final;
        }
        #endregion

        #region 矩阵求逆
        /// <summary>
        /// 矩阵求逆
        /// </summary>
        /// <param name="dMatrix">矩阵</param>
        /// <param name="Level">矩阵的阶数</param>
        /// <returns></returns>
        private double[,] ReverseMatrix(double[,] dMatrix, int Level)
        {
            // Inverts by Gauss-Jordan elimination on the augmented matrix [A | I]. It returns null
            // instead of throwing when MatrixValue reports a determinant of exactly 0; a tiny
            // nonzero determinant passes.
            if (MatrixValue(dMatrix, Level) == 0)
            {
                return null;
            }

            double[,] dMatrixInvs = new double[Level, 2 * Level];

            double TemptValue;
            double p;
            double[,] AResult;

            for (int i = 0; i < Level; i++)
            {
                for (int j = 0; j < 2 * Level; j++)
                {
                    if (j < Level)
                    {
                        dMatrixInvs[i, j] = dMatrix[i, j];
                    }
                    else
                    {
                        dMatrixInvs[i, j] = 0;
                    }
                }
                // The right half starts as the identity. The row operations that turn the left
                // half into the identity turn this half into the inverse.
                dMatrixInvs[i, Level + i] = 1;
            }

            int lie;
            int hang;

            for (lie = 0, hang = 0; lie < Level && hang < Level; lie++, hang++)
            {
                // A zero pivot is repaired by adding a lower row to the pivot row. This elementary
                // row operation leaves the resulting inverse unchanged.
                if (dMatrixInvs[lie, hang] == 0)
                {

                    int temptHang = lie;
                    while (dMatrix[temptHang, hang] == 0)
                    {
                        temptHang++;
                    }

                    if (temptHang == Level)
                    {
                        return null;
                    }

                    for (int temptLie = hang; temptLie < 2 * Level; temptLie++)
                    {
                        dMatrixInvs[lie, temptLie] = dMatrixInvs[lie, temptLie] + dMatrixInvs[temptHang, temptLie];
                    }
                }

                // Dividing the pivot row by its pivot gives a unit pivot; zero entries are skipped
                // because dividing them changes nothing. For Level 1, as used on VTV, [5 | 1]
                // becomes [1 | 0.2], so the inverse is 0.2.
                TemptValue = dMatrixInvs[lie, hang];
                if (TemptValue != 1)
                {

                    for (int i = hang; i < 2 * Level; i++)
                    {
                        if (dMatrixInvs[lie, i] != 0)
                        {
                            dMatrixInvs[lie, i] = dMatrixInvs[lie, i] / TemptValue;
                        }
                    }
                }

                for (int i = Level - 1; i > lie; i--)
                {
                    TemptValue = dMatrixInvs[i, hang];
                    for (int j = hang; j < 2 * Level; j++)
                    {
                        dMatrixInvs[i, j] = dMatrixInvs[i, j] - dMatrixInvs[lie, j] * TemptValue;
                    }
                }
            }

            for (int i = Level - 2; i >= 0; i--)
            {
                for (int j = i + 1; j < Level; j++)
                {
                    if (dMatrixInvs[i, j] != 0)
                    {
                        p = dMatrixInvs[i, j];
                        for (int k = j; k < 2 * Level; k++)
                        {
                            dMatrixInvs[i, k] = dMatrixInvs[i, k] - p * dMatrixInvs[j, k];
                        }
                    }
                }
            }

            AResult = new double[Level, Level];

            for (int i = 0; i < Level; i++)
            {
                for (int j = 0; j < Level; j++)
                {
                    AResult[i, j] = dMatrixInvs[i, j + Level];
                }
            }
            return AResult;
        }
        #endregion

        #region 得到矩阵的值
        /// <summary>
        /// 得到矩阵的值
        /// </summary>
        /// <param name="MatrixList">存放矩阵数据</param>
        /// <param name="Level">矩阵的阶数</param>
        /// <returns>矩阵的值</returns>
        private double MatrixValue(double[,] MatrixList, int Level)
        {
            // Works on a copy, so the caller's matrix is untouched. It reduces the copy to
            // upper-triangular form and returns the product of the diagonal times k, the sign from
            // row swaps.
            double[,] MatrixListTemp = new double[Level, Level];
            double TemptValue;
            double p;
            int k;
            double s;

            for (int i = 0; i < Level; i++)
            {
                for (int j = 0; j < Level; j++)
                {
                    MatrixListTemp[i, j] = MatrixList[i, j];
                }
            }

            k = 1;

            int lie;
            int hang;

            for (lie = 0, hang = 0; lie < Level && hang < Level; lie++, hang++)
            {
                // A zero pivot is swapped with the first lower row that has a nonzero entry in
                // this column, and each swap flips k. Example: [[0,1],[1,0]] swaps once to the
                // identity, giving −1·1 = −1.
                if (MatrixListTemp[lie, hang] == 0)
                {
                    int temptHang = lie;
                    while (MatrixListTemp[temptHang, hang] == 0)
                    {
                        temptHang++;
                    }

                    if (temptHang == Level)
                    {
                        return 0; //矩阵行列式为零
                    }

                    for (int temptLie = hang; temptLie < Level; temptLie++)//交换行列式
                    {
                        p = MatrixListTemp[lie, temptLie];
                        MatrixListTemp[lie, temptLie] = MatrixListTemp[temptHang, temptLie];
                        MatrixListTemp[temptHang, temptLie] = p;
                    }

                    k = -k;
                }


                for (int i = Level - 1; i > lie; i--)
                {
                    TemptValue = MatrixListTemp[i, hang];
                    for (int j = hang; j < Level; j++)
                    {
                        // Subtracts the pivot row scaled by entry/pivot, which zeroes this column
                        // below the pivot and leaves the determinant unchanged.
                        MatrixListTemp[i, j] -= MatrixListTemp[lie, j] * (TemptValue / MatrixListTemp[lie, hang]);
                    }
                }
            }

            s = 1;
            // Any zero on the diagonal returns 0 at once, and ReverseMatrix treats that exact 0 as
            // singular.
            for (int i = 0; i < Level; i++)
            {
                if (MatrixListTemp[i, i] != 0)
                {
                    s = s * MatrixListTemp[i, i];
                }
                else
                {
                    return 0;
                }
            }
            return (k * s);
        }
        #endregion

    }
}
