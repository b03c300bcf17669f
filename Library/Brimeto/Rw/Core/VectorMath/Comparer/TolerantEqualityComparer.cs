/*
 * Compares two 3x3 matrices element by element within one fixed absolute tolerance. Equals
 * succeeds only when all nine element pairs pass Near.
 */
using System;

namespace Brimeto.Rw.Core.VectorMath.Comparer
{
    /// <summary>
    /// Compares element by element with an absolute tolerance.
    /// </summary>
    public class TolerantEqualityComparer
    {
        private readonly double _tolerance;

        public TolerantEqualityComparer(double tolerance)
        {
            _tolerance = tolerance;
        }

        public bool Equals(Matrix3D x, Matrix3D y)
        {
            return Near(x.M11, y.M11) && Near(x.M12, y.M12) && Near(x.M13, y.M13)
                && Near(x.M21, y.M21) && Near(x.M22, y.M22) && Near(x.M23, y.M23)
                && Near(x.M31, y.M31) && Near(x.M32, y.M32) && Near(x.M33, y.M33);
        }

        private bool Near(double a, double b)
        {
            // A NaN on either side makes the difference NaN, so the test fails. A tolerance of 0
            // demands exact equality.
            return Math.Abs(a - b) <= _tolerance;
        }
    }
}
