/*
 * Immutable 2D point of two doubles, with distances, arithmetic operators, explicit conversions to
 * and from Vector2D, and value equality. Undefined marks a missing point with NaN, which
 * IsUndefined and ToString detect. Equality goes through double.Equals, so two Undefined points
 * compare equal.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a point in two-dimensional space.
    /// </summary>
    public readonly struct Point2D : IEquatable<Point2D>
    {
        /// <summary>
        /// An undefined point. All values are NaN.
        /// </summary>
        public static readonly Point2D Undefined = new Point2D(double.NaN, double.NaN);

        public static readonly Point2D Zero = new Point2D(0, 0);

        public readonly double X;
        public readonly double Y;

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The projection of a 3D point onto the XY plane.
        /// </summary>
        /// <summary>
        /// From the first two values, x and y.
        /// </summary>
        public Point2D(double[] p) : this(p[0], p[1])
        {
        }

        /// <summary>
        /// Keeps X and Y of p and drops its Z, so (1, 2, 9) becomes (1, 2).
        /// </summary>
        public Point2D(Point3D p) : this(p.X, p.Y)
        {
        }

        public bool IsUndefined
        {
            // True if either coordinate is NaN, not only when both are, so a half-set point also
            // counts as undefined.
            get { return double.IsNaN(X) || double.IsNaN(Y); }
        }

        public static double Distance(Point2D a, Point2D b)
        {
            // Takes the square root of SquaredDistance, so (0, 0) to (3, 4) gives sqrt(25) = 5.
            // SquaredDistance alone is enough for comparing distances and skips the root.
            return Math.Sqrt(SquaredDistance(a, b));
        }

        public static double SquaredDistance(Point2D a, Point2D b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return dx * dx + dy * dy;
        }

        public double[] ToArray()
        {
            return new[] { X, Y };
        }

        public double Distance(Point2D p)
        {
            return Distance(this, p);
        }

        public double SquaredDistance(Point2D p)
        {
            return SquaredDistance(this, p);
        }

        #region Operators

        public static Point2D operator -(Point2D a, Point2D b)
        {
            return new Point2D(a.X - b.X, a.Y - b.Y);
        }

        public static Point2D operator +(Point2D a, Point2D b)
        {
            return new Point2D(a.X + b.X, a.Y + b.Y);
        }

        public static Point2D operator +(Point2D p, Vector2D v)
        {
            return new Point2D(p.X + v.X, p.Y + v.Y);
        }

        public static Point2D operator -(Point2D p, Vector2D v)
        {
            return new Point2D(p.X - v.X, p.Y - v.Y);
        }

        public static Point2D operator *(Point2D p, double d)
        {
            return new Point2D(p.X * d, p.Y * d);
        }

        public static Point2D operator *(double d, Point2D p)
        {
            return new Point2D(p.X * d, p.Y * d);
        }

        public static Point2D operator /(Point2D p, double d)
        {
            // Division by zero does not throw; the double division gives infinite or NaN
            // coordinates.
            return new Point2D(p.X / d, p.Y / d);
        }

        public static bool operator ==(Point2D a, Point2D b)
        {
            // Delegates to Equals, which uses double.Equals. Unlike == on raw doubles, that treats
            // NaN as equal to NaN, so Undefined == Undefined is true.
            return a.Equals(b);
        }

        public static bool operator !=(Point2D a, Point2D b)
        {
            return !a.Equals(b);
        }

        public static explicit operator Vector2D(Point2D p)
        {
            return new Vector2D(p.X, p.Y);
        }

        public static explicit operator Point2D(Vector2D v)
        {
            return new Point2D(v.X, v.Y);
        }

        #endregion

        public bool Equals(Point2D other)
        {
            return X.Equals(other.X) && Y.Equals(other.Y);
        }

        public override bool Equals(object obj)
        {
            return obj is Point2D other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked so the multiply by 397 wraps instead of throwing when the build checks
                // for overflow.
                return (X.GetHashCode() * 397) ^ Y.GetHashCode();
            }
        }

        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal point on every locale, e.g. (1.5, 2).
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
        }
    }
}
