/*
 * A dense matrix of any size, stored in a private 2D array indexed [line, column] whose size is
 * fixed at construction. The indexer setter is the only member that changes a matrix. Transpose,
 * Invert, ToArray and the operators each build a new result and leave their operands unchanged.
 * Invert runs Gauss-Jordan elimination on a copy and applies every row step to an identity matrix
 * as well, so that matrix ends up holding the inverse. ToMatrix3D and ToMatrix2D both convert
 * through the jagged array from ToArray.
 */
using System;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Matrix of any size; [line, column].
    /// </summary>
    public class Matrix
    {
        private readonly double[,] _values;

        public Matrix(int lines, int columns)
        {
            _values = new double[lines, columns];
        }

        public Matrix(double[,] values)
        {
            // The array is cloned, so later writes to the caller's array do not reach this matrix.
            _values = (double[,])values.Clone();
        }

        /// <summary>
        /// From an array of lines.
        /// </summary>
        public Matrix(double[][] lines) : this(lines.Length, lines.Length == 0 ? 0 : lines[0].Length)
        {
            // The column count comes from the first line. A shorter later line throws
            // IndexOutOfRangeException, and extra entries of a longer line are dropped. An empty
            // outer array gives a 0x0 matrix.
            for (int i = 0; i < Lines; i++)
                for (int j = 0; j < Columns; j++)
                    _values[i, j] = lines[i][j];
        }

        public int Lines => _values.GetLength(0);
        public int Columns => _values.GetLength(1);

        public double this[int line, int column]
        {
            get => _values[line, column];
            set => _values[line, column] = value;
        }

        /// <summary>
        /// Ones on the main diagonal.
        /// </summary>
        public static Matrix Identity(int lines, int columns)
        {
            var m = new Matrix(lines, columns);
            // For a non-square size only the leading min(lines, columns) diagonal entries are set,
            // e.g. Identity(2, 3) is [[1,0,0],[0,1,0]].
            for (int i = 0; i < Math.Min(lines, columns); i++)
                m[i, i] = 1;
            return m;
        }

        public static Matrix Diagonal(double[] values)
        {
            var m = new Matrix(values.Length, values.Length);
            for (int i = 0; i < values.Length; i++)
                m[i, i] = values[i];
            return m;
        }

        public Matrix Transpose()
        {
            var m = new Matrix(Columns, Lines);
            for (int i = 0; i < Lines; i++)
                for (int j = 0; j < Columns; j++)
                    m[j, i] = _values[i, j];
            return m;
        }

        public double Trace()
        {
            double sum = 0;
            for (int i = 0; i < Math.Min(Lines, Columns); i++)
                sum += _values[i, i];
            return sum;
        }

        /// <summary>
        /// Inverse of a square matrix (Gauss-Jordan with partial pivoting); throws when it is singular.
        /// </summary>
        public Matrix Invert()
        {
            int n = Lines;
            if (Columns != n)
                throw new InvalidOperationException("Only a square matrix can be inverted.");
            var a = (double[,])_values.Clone();
            var inv = Identity(n, n);
            for (int c = 0; c < n; c++)
            {
                // Partial pivoting picks the row at or below the diagonal with the largest
                // absolute value in column c. This avoids dividing by a small pivot when a larger
                // one is available.
                int pivot = c;
                for (int r = c + 1; r < n; r++)
                    if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
                        pivot = r;
                // Only an exact zero counts as singular. A nearly singular matrix passes this test
                // and yields very large entries.
                if (a[pivot, c] == 0)
                    throw new InvalidOperationException("The matrix is singular.");
                for (int j = 0; j < n; j++)
                {
                    // The same swap is applied to inv, so inv keeps the product of every row
                    // operation done on a.
                    double t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t;
                    t = inv[c, j]; inv[c, j] = inv[pivot, j]; inv[pivot, j] = t;
                }
                // The pivot row is divided by its pivot so that a[c, c] becomes 1.
                double p = a[c, c];
                for (int j = 0; j < n; j++)
                {
                    a[c, j] /= p;
                    inv[c, j] /= p;
                }
                for (int r = 0; r < n; r++)
                {
                    // Column c is cleared in every other row, above the diagonal as well as below,
                    // so a reduces to the identity rather than to a triangle. Rows already zero in
                    // column c are skipped. For [[2,0],[0,4]] only the scaling runs, giving
                    // [[0.5,0],[0,0.25]].
                    if (r == c || a[r, c] == 0) continue;
                    double f = a[r, c];
                    for (int j = 0; j < n; j++)
                    {
                        a[r, j] -= f * a[c, j];
                        inv[r, j] -= f * inv[c, j];
                    }
                }
            }
            return inv;
        }

        /// <summary>
        /// Array of lines.
        /// </summary>
        public double[][] ToArray()
        {
            var result = new double[Lines][];
            for (int i = 0; i < Lines; i++)
            {
                result[i] = new double[Columns];
                for (int j = 0; j < Columns; j++)
                    result[i][j] = _values[i, j];
            }
            return result;
        }

        public Matrix3D ToMatrix3D() => new Matrix3D(ToArray());

        /// <summary>
        /// The Matrix2D constructor reads only the top-left 2x2 block. A larger matrix is cut to
        /// that block; one with fewer than 2 lines or columns throws.
        /// </summary>
        public Matrix2D ToMatrix2D() => new Matrix2D(ToArray());

        public static Matrix operator +(Matrix a, Matrix b) => Combine(a, b, 1);

        public static Matrix operator -(Matrix a, Matrix b) => Combine(a, b, -1);

        public static Matrix operator *(Matrix a, Matrix b)
        {
            // An m x n matrix times an n x p matrix gives m x p, where each entry is the dot
            // product of line i of a with column j of b.
            if (a.Columns != b.Lines)
                throw new ArgumentException("Matrix sizes do not match.");
            var m = new Matrix(a.Lines, b.Columns);
            for (int i = 0; i < a.Lines; i++)
                for (int j = 0; j < b.Columns; j++)
                {
                    double s = 0;
                    for (int k = 0; k < a.Columns; k++)
                        s += a[i, k] * b[k, j];
                    m[i, j] = s;
                }
            return m;
        }

        public static Vector operator *(Matrix a, Vector v)
        {
            // The result has one entry per line of a, each the dot product of that line with v.
            if (a.Columns != v.Dimension())
                throw new ArgumentException("Matrix and vector sizes do not match.");
            var result = new Vector(a.Lines);
            for (int i = 0; i < a.Lines; i++)
            {
                double s = 0;
                for (int k = 0; k < a.Columns; k++)
                    s += a[i, k] * v[k];
                result[i] = s;
            }
            return result;
        }

        /// <summary>
        /// Shared by + and -: a sign of 1 adds b element-wise and -1 subtracts it.
        /// </summary>
        private static Matrix Combine(Matrix a, Matrix b, double sign)
        {
            if (a.Lines != b.Lines || a.Columns != b.Columns)
                throw new ArgumentException("Matrix sizes do not match.");
            var m = new Matrix(a.Lines, a.Columns);
            for (int i = 0; i < a.Lines; i++)
                for (int j = 0; j < a.Columns; j++)
                    m[i, j] = a[i, j] + sign * b[i, j];
            return m;
        }
    }
}
