/*
 * An immutable 2x2 matrix value whose operators always return new values. Rotate builds a
 * counterclockwise rotation, and RotationAngle reads that angle back from the first column. Invert
 * uses the closed form, the adjugate divided by the determinant, without a singularity check.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a 2x2 matrix. Mrc is the element in row r and column c.
    /// </summary>
    public readonly struct Matrix2D
    {
        public static readonly Matrix2D Identity = new Matrix2D(1, 0, 0, 1);

        public readonly double M11, M12;
        public readonly double M21, M22;

        public Matrix2D(double m11, double m12, double m21, double m22)
        {
            M11 = m11; M12 = m12;
            M21 = m21; M22 = m22;
        }

        /// <summary>
        /// From a 2x2 array of rows.
        /// </summary>
        public Matrix2D(double[][] m) : this(m[0][0], m[0][1], m[1][0], m[1][1])
        {
        }

        /// <summary>
        /// A single NaN element marks the whole matrix undefined.
        /// </summary>
        public bool IsUndefined
        {
            get { return double.IsNaN(M11) || double.IsNaN(M12) || double.IsNaN(M21) || double.IsNaN(M22); }
        }

        /// <summary>
        /// The angle of a rotation matrix, counterclockwise positive.
        /// </summary>
        public double RotationAngle()
        {
            // For Rotate(a), M21 is sin a and M11 is cos a, so Atan2 returns a folded into its
            // range. For example, Rotate(3π/2) reads back as -π/2.
            return Math.Atan2(M21, M11);
        }

        /// <summary>
        /// Counterclockwise rotation by angleRad.
        /// </summary>
        public static Matrix2D Rotate(double angleRad)
        {
            double c = Math.Cos(angleRad);
            double s = Math.Sin(angleRad);
            // The rows are (c, -s) and (s, c), so the point (1, 0) maps to (cos a, sin a), a
            // counterclockwise turn.
            return new Matrix2D(c, -s, s, c);
        }

        public Matrix2D Transpose()
        {
            return new Matrix2D(M11, M21, M12, M22);
        }

        public double Determinant()
        {
            return M11 * M22 - M12 * M21;
        }

        /// <summary>
        /// Array of rows.
        /// </summary>
        public double[][] ToArray() => new[] { new[] { M11, M12 }, new[] { M21, M22 } };

        public Matrix2D Invert()
        {
            double det = Determinant();
            // A zero determinant yields infinite or NaN elements through floating-point division
            // instead of an exception. For example, [[1,2],[3,4]] has determinant -2 and inverts
            // to [[-2,1],[1.5,-0.5]].
            return new Matrix2D(M22 / det, -M12 / det, -M21 / det, M11 / det);
        }

        #region Operators

        public static Matrix2D operator *(Matrix2D a, Matrix2D b)
        {
            // Row-by-column product; when the result transforms a point, b acts first.
            return new Matrix2D(
                a.M11 * b.M11 + a.M12 * b.M21, a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21, a.M21 * b.M12 + a.M22 * b.M22);
        }

        public static Point2D operator *(Matrix2D m, Point2D p)
        {
            // The point is treated as a column vector, and no translation is added.
            return new Point2D(m.M11 * p.X + m.M12 * p.Y, m.M21 * p.X + m.M22 * p.Y);
        }

        public static Matrix2D operator *(double d, Matrix2D m)
        {
            return new Matrix2D(d * m.M11, d * m.M12, d * m.M21, d * m.M22);
        }

        public static Matrix2D operator +(Matrix2D a, Matrix2D b)
        {
            return new Matrix2D(a.M11 + b.M11, a.M12 + b.M12, a.M21 + b.M21, a.M22 + b.M22);
        }

        public static Matrix2D operator -(Matrix2D a, Matrix2D b)
        {
            return new Matrix2D(a.M11 - b.M11, a.M12 - b.M12, a.M21 - b.M21, a.M22 - b.M22);
        }

        #endregion

        public override string ToString()
        {
            // Invariant culture keeps the decimal point the same under every current culture.
            return string.Format(CultureInfo.InvariantCulture, "[[{0}, {1}], [{2}, {3}]]", M11, M12, M21, M22);
        }
    }
}
