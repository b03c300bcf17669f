using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Singular value decomposition A = U · diag(W) · Vᵀ of an m x n matrix (thin form, k = min(m, n)):
    /// U is m x k, W holds the k singular values in descending order, V is n x k. Arrays are rows.
    /// The decomposition itself is done by MathNet.Numerics.
    /// </summary>
    public class SVD
    {
        private readonly int _rows;
        private readonly int _columns;

        public double[][] U { get; }
        public double[] W { get; }
        public double[][] V { get; }

        public SVD(double[][] a) : this(Matrix<double>.Build.DenseOfRowArrays(a))
        {
        }

        public SVD(double[,] a) : this(Matrix<double>.Build.DenseOfArray(a))
        {
        }

        public SVD(Matrix3D m) : this(new[] { new[] { m.M11, m.M12, m.M13 }, new[] { m.M21, m.M22, m.M23 }, new[] { m.M31, m.M32, m.M33 } })
        {
        }

        /// <summary>
        /// The three vectors are the columns of the matrix.
        /// </summary>
        public SVD(Vector3D column1, Vector3D column2, Vector3D column3) : this(new Matrix3D(column1, column2, column3))
        {
        }

        private SVD(Matrix<double> a)
        {
            _rows = a.RowCount;
            _columns = a.ColumnCount;
            int k = Math.Min(_rows, _columns);
            var svd = a.Svd(true);
            U = svd.U.SubMatrix(0, _rows, 0, k).ToRowArrays();
            W = svd.S.ToArray();
            V = svd.VT.SubMatrix(0, k, 0, _columns).Transpose().ToRowArrays();
        }

        private double Tolerance => Math.Max(_rows, _columns) * (W.Length > 0 ? W[0] : 0) * 2.220446049250313e-16;

        /// <summary>
        /// Number of singular values above the round-off tolerance.
        /// </summary>
        public int Rank() => W.Count(w => w > Tolerance);

        /// <summary>
        /// Least-squares solution x of A·x = b (pseudo-inverse; singular values at round-off level are dropped).
        /// </summary>
        public double[] Solve(double[] b)
        {
            if (b == null) throw new ArgumentNullException(nameof(b));
            if (b.Length != _rows) throw new ArgumentException(b.Length.ToString(), nameof(b));
            double tolerance = Tolerance;
            var x = new double[_columns];
            for (int j = 0; j < W.Length; j++)
            {
                if (W[j] <= tolerance) continue;
                double s = 0;
                for (int i = 0; i < _rows; i++)
                    s += U[i][j] * b[i];
                s /= W[j];
                for (int i = 0; i < _columns; i++)
                    x[i] += V[i][j] * s;
            }
            return x;
        }
    }

    /// <summary>
    /// Eigenvalues and eigenvectors of a 3x3 matrix (MathNet.Numerics).
    /// </summary>
    public class EigenVectorDecomposition
    {
        private readonly MathNet.Numerics.LinearAlgebra.Factorization.Evd<double> _evd;

        public EigenVectorDecomposition(Matrix3D m)
        {
            _evd = Matrix<double>.Build.DenseOfRowArrays(new[] { m.M11, m.M12, m.M13 }, new[] { m.M21, m.M22, m.M23 }, new[] { m.M31, m.M32, m.M33 }).Evd();
        }

        public double GetRealEigenValue(int index) => _evd.EigenValues[index].Real;

        public double[] GetEigenVector(int index) => _evd.EigenVectors.Column(index).ToArray();
    }
}
