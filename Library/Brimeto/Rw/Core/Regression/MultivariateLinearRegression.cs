/*
 * Fits a linear model to rows of sample inputs and outputs, optionally with a constant term, and
 * reports how well it fits. The constructor copies the inputs into a jagged matrix, adding a
 * column of ones when an offset is requested. It solves that matrix against the outputs through
 * the SVD class, then computes the residuals once and stores them. Evaluate applies the same
 * coefficients to new inputs, while the statistics properties and ToString derive everything from
 * the stored residuals.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Regression
{
    public class MultivariateLinearRegression
    {
        readonly int _dimensionXs;
        /// <summary>
        /// One coefficient per input column in column order, followed by the constant term when the
        /// offset is used, so the length is dim or dim + 1.
        /// </summary>
        readonly double[] _coefficients;
        readonly bool _offset;
        readonly double[] _residuals;

        public MultivariateLinearRegression(double[,] xs, double[] ys, bool withOffset = true)
        {
            if (xs == null)
                throw new ArgumentNullException("xs");
            if (ys == null)
                throw new ArgumentNullException("ys");

            int rows = xs.GetLength(0);
            int dim = xs.GetLength(1);
            // Rejects inputs with no columns, no rows, or an output count that differs from the
            // row count; the message carries the offending count.
            if (dim == 0)
                throw new ArgumentException("" + dim, "xs");
            if (rows == 0 || ys.Length != rows)
                throw new ArgumentException("" + ys.Length, "ys");

            double[][] mat = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                // With dim = 2 and an offset, a row becomes [x1, x2, 1], so the solved last
                // coefficient acts as the intercept.
                mat[i] = withOffset ? new double[dim + 1] : new double[dim];
                for (int j = 0; j < dim; j++)
                    mat[i][j] = xs[i, j];
                if (withOffset)
                    mat[i][dim] = 1.0;
            }

            var svd = new SVD(mat);
            _coefficients = svd.Solve(ys);
            _dimensionXs = dim;
            _offset = withOffset;

            _residuals = new double[rows];
            for (int i = 0; i < rows; i++)
            {
                double val = withOffset ? Coefficients[dim] : 0.0;
                for (int j = 0; j < dim; j++)
                    val += Coefficients[j] * xs[i, j];
                // The residual is prediction minus observation, using the same formula as
                // Evaluate, so a positive value means the model overestimates that point.
                Residuals[i] = val - ys[i];
            }
        }

        public int DimensionXs { get { return _dimensionXs; } }
        public double[] Coefficients { get { return _coefficients; } }
        public bool HasOffset { get { return _offset; } }

        public double Evaluate(params double[] xs)
        {
            // Callers pass only the input values and never the constant term.
            if (xs == null || DimensionXs != xs.Length)
                throw new ArgumentException("" + DimensionXs, "xs");

            double val = HasOffset ? Coefficients[DimensionXs] : 0.0;
            for (int i = 0; i < DimensionXs; i++)
                val += Coefficients[i] * xs[i];
            return val;
        }

        public double[] Residuals { get { return _residuals; } }
        /// <summary>
        /// Sums the squared residuals without subtracting their mean and divides by n − 1;
        /// residuals 1, −1 and 2 give 6 / 2 = 3.
        /// </summary>
        public double ResidualsVariance { get { return Residuals.Sum(d => d * d) / (Residuals.Length - 1); } }
        public double ResidualsStandardDeviation { get { return Math.Sqrt(ResidualsVariance); } }
        /// <summary>
        /// Builds a new Quartiles object from the residuals on every access.
        /// </summary>
        public Quartiles ResidualQuartilesAndOutliers { get { return new Quartiles(Residuals); } }

        public override string ToString()
        {
            // Uses the invariant culture so numbers always print with '.' as the decimal
            // separator, whatever the machine's locale.
            var fmt = NumberFormatInfo.InvariantInfo;
            StringBuilder builder = new StringBuilder();
            builder
                .AppendFormat(fmt,
                    "Multivariate linear regression (dim = {0}, {1}) on {2} points with standard deviation = {3}",
                    DimensionXs,
                    HasOffset ? "f(0) = 0" : "f(0) = arbitrary constant",
                    Residuals.Length,
                    ResidualsStandardDeviation).AppendLine()
                .AppendFormat(fmt, "  f(x) = {0}x1", Coefficients[0]);
            // Starts at the second coefficient because the first one is printed above; terms are
            // labelled from x1.
            for (int i = 1; i < DimensionXs; i++)
                builder.AppendFormat(fmt, " + {0}x{1}", Coefficients[i], i + 1);
            if (HasOffset)
                builder.AppendFormat(fmt, " + {0}", Coefficients[DimensionXs]);
            builder.AppendLine();

            Quartiles q = ResidualQuartilesAndOutliers;
            if (q.Outliers.Length > 0)
            {
                builder
                    .AppendFormat(fmt, "  outliers from residual quartiles box plot are: {0}", string.Join(", ", q.Outliers))
                    .AppendLine();
            }
            builder.AppendFormat(fmt, "  max: {0}", q.Max).AppendLine()
                .AppendFormat(fmt, "  3rd quartile Q3: {0}", q.Q3).AppendLine()
                .AppendFormat(fmt, "  median: {0}", q.Median).AppendLine()
                .AppendFormat(fmt, "  1st quartile Q1: {0}", q.Q1).AppendLine()
                .AppendFormat(fmt, "  min: {0}", q.Min);

            return builder.ToString();
        }
    }
}
