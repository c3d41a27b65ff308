/*
 * Provides dense matrix arithmetic on a two-dimensional double array. The operators and Transpos
 * each check dimensions first, then allocate a new result sized from their operands. Invers works
 * on a copy and swaps the inverse into the matrix passed in only at the end. Rows and Cols are
 * read from the array itself, so replacing Matrix through its setter changes the reported size.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    /// <summary>
    /// A rows x cols matrix of doubles for the coordinate transforms: products, sums, scaling,
    /// transpose and inverse. Invers inverts the matrix it is given in place and returns that same
    /// matrix, so "NNMatrix.Invers(m);" leaves m inverted.
    /// </summary>
    public class NNMatrix
    {
        public NNMatrix(int rows, int cols)
        {
            Matrix = new double[rows, cols];
        }

        public NNMatrix(double[,] matrix)
        {
            // The array is stored by reference, not copied, so later writes through the indexer
            // also change the caller's array.
            Matrix = matrix;
        }

        public double[,] Matrix { get; set; }

        public int Rows { get { return Matrix.GetLength(0); } }

        public int Cols { get { return Matrix.GetLength(1); } }

        public double this[int row, int col]
        {
            get { return Matrix[row, col]; }
            set { Matrix[row, col] = value; }
        }

        public static NNMatrix operator *(NNMatrix left, NNMatrix right)
        {
            // Example: a 2x3 times a 3x4 gives a 2x4, while a 2x3 times a 2x3 throws.
            if (left.Cols != right.Rows)
            {
                throw new ArgumentException("矩阵维数不匹配");
            }
            NNMatrix result = new NNMatrix(left.Rows, right.Cols);
            for (int i = 0; i < left.Rows; i++)
            {
                for (int j = 0; j < right.Cols; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < left.Cols; k++)
                    {
                        // Entry (i, j) is the dot product of row i of left with column j of right.
                        sum += left.Matrix[i, k] * right.Matrix[k, j];
                    }
                    result.Matrix[i, j] = sum;
                }
            }
            return result;
        }

        /// <summary>
        /// Scaling returns a new matrix and leaves the operand unchanged.
        /// </summary>
        public static NNMatrix operator *(NNMatrix matrix, double factor)
        {
            NNMatrix result = new NNMatrix(matrix.Rows, matrix.Cols);
            for (int i = 0; i < matrix.Rows; i++)
            {
                for (int j = 0; j < matrix.Cols; j++)
                {
                    result.Matrix[i, j] = matrix.Matrix[i, j] * factor;
                }
            }
            return result;
        }

        public static NNMatrix operator +(NNMatrix left, NNMatrix right)
        {
            // Sums need identical shapes; each entry is added to its counterpart in a new matrix.
            if (left.Rows != right.Rows || left.Cols != right.Cols)
            {
                throw new ArgumentException("矩阵维数不匹配");
            }
            NNMatrix result = new NNMatrix(left.Rows, left.Cols);
            for (int i = 0; i < left.Rows; i++)
            {
                for (int j = 0; j < left.Cols; j++)
                {
                    result.Matrix[i, j] = left.Matrix[i, j] + right.Matrix[i, j];
                }
            }
            return result;
        }

        public static NNMatrix Transpos(NNMatrix matrix)
        {
            // The result has the swapped shape, so a 2x3 input gives a 3x2 whose entry (j, i) is
            // the input's (i, j).
            NNMatrix result = new NNMatrix(matrix.Cols, matrix.Rows);
            for (int i = 0; i < matrix.Rows; i++)
            {
                for (int j = 0; j < matrix.Cols; j++)
                {
                    result.Matrix[j, i] = matrix.Matrix[i, j];
                }
            }
            return result;
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting; a singular matrix throws.
        /// </summary>
        public static NNMatrix Invers(NNMatrix matrix)
        {
            int n = matrix.Rows;
            if (n != matrix.Cols)
            {
                throw new ArgumentException("只有方阵可以求逆");
            }
            // Elimination runs on a clone, so when a singular matrix throws below, the caller's
            // matrix is still untouched.
            double[,] a = (double[,])matrix.Matrix.Clone();
            double[,] inverse = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                // inverse starts as the identity and receives every row operation applied to a, so
                // once a has become the identity, inverse holds the result.
                inverse[i, i] = 1;
            }
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                // Partial pivoting picks the row at or below col with the largest absolute entry
                // in this column, which avoids dividing by a tiny pivot.
                for (int row = col + 1; row < n; row++)
                {
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = row;
                    }
                }
                // If even the largest candidate is below 1e-300 in magnitude, the column has no
                // usable pivot and the matrix counts as singular.
                if (Math.Abs(a[pivot, col]) < 1e-300)
                {
                    throw new InvalidOperationException("矩阵不可逆");
                }
                if (pivot != col)
                {
                    // The pivot row is swapped into place in both arrays so they stay in step.
                    for (int j = 0; j < n; j++)
                    {
                        double t = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = t;
                        t = inverse[col, j]; inverse[col, j] = inverse[pivot, j]; inverse[pivot, j] = t;
                    }
                }
                double d = a[col, col];
                // Dividing the pivot row by its pivot makes a[col, col] equal 1.
                for (int j = 0; j < n; j++)
                {
                    a[col, j] /= d;
                    inverse[col, j] /= d;
                }
                // Every other row has its col entry cleared by subtracting a multiple of the pivot
                // row; rows already zero there are skipped. Example: [[2,0],[0,4]] is reduced to
                // the identity while inverse becomes [[0.5,0],[0,0.25]].
                for (int row = 0; row < n; row++)
                {
                    if (row == col || a[row, col] == 0)
                    {
                        continue;
                    }
                    double f = a[row, col];
                    for (int j = 0; j < n; j++)
                    {
                        a[row, j] -= f * a[col, j];
                        inverse[row, j] -= f * inverse[col, j];
                    }
                }
            }
            // The input object now holds the inverse; its original values are gone and that same
            // object is returned.
            matrix.Matrix = inverse;
            return matrix;
        }
    }
}
