/*
 * Immutable 2D vector of two doubles with dot and cross products, angles, length, normalizing,
 * perpendiculars, arithmetic operators and value equality. Most helpers come in static and
 * instance forms, and the instance forms call the static ones. NaN components mark Undefined, and
 * equality uses double.Equals, so Undefined equals Undefined.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a vector in two-dimensional space.
    /// </summary>
    public readonly struct Vector2D : IEquatable<Vector2D>
    {
        /// <summary>
        /// An undefined vector. All values are NaN.
        /// </summary>
        public static readonly Vector2D Undefined = new Vector2D(double.NaN, double.NaN);

        public static readonly Vector2D XAxis = new Vector2D(1, 0);

        public readonly double X;
        public readonly double Y;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The vector pointing from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public Vector2D(Point2D from, Point2D to) : this(to.X - from.X, to.Y - from.Y)
        {
        }

        public bool IsUndefined
        {
            get { return double.IsNaN(X) || double.IsNaN(Y); }
        }

        public static double DotProduct(Vector2D a, Vector2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>
        /// The Z component of the 3D cross product; positive when b lies counterclockwise of a.
        /// </summary>
        public static double CrossProduct(Vector2D a, Vector2D b)
        {
            // (1, 0) × (0, 1) = 1 and (0, 1) × (1, 0) = -1; the result is 0 for parallel vectors.
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>
        /// Cosine of the angle between a and b.
        /// </summary>
        public static double DotProductNormalized(Vector2D a, Vector2D b)
        {
            // One square root of the product of the squared lengths replaces two roots. A
            // zero-length vector gives 0 / 0 = NaN.
            return DotProduct(a, b) / Math.Sqrt(a.SquaredLength() * b.SquaredLength());
        }

        /// <summary>
        /// Unsigned angle between a and b in radians, 0..PI.
        /// </summary>
        public static double InnerAngle(Vector2D a, Vector2D b)
        {
            // Atan2 of cross and dot gives the signed angle, and Abs drops the sign. For (1, 0)
            // and (0, -1), atan2(-1, 0) = -PI/2 is returned as PI/2.
            return Math.Abs(Math.Atan2(CrossProduct(a, b), DotProduct(a, b)));
        }

        public double InnerAngle(Vector2D v)
        {
            return InnerAngle(this, v);
        }

        public double Distance(Vector2D v)
        {
            // Treats both vectors as positions and returns the length of their difference.
            return (this - v).Length();
        }

        public double DotProduct(Vector2D v)
        {
            return DotProduct(this, v);
        }

        public double CrossProduct(Vector2D v)
        {
            return CrossProduct(this, v);
        }

        public double SquaredLength()
        {
            return X * X + Y * Y;
        }

        public double Length()
        {
            return Math.Sqrt(SquaredLength());
        }

        public Vector2D Normalize()
        {
            double length = Length();
            // A zero vector divides by a zero length and gives NaN components instead of throwing.
            return new Vector2D(X / length, Y / length);
        }

        public Vector2D ScaleToLength(double length)
        {
            // Scales by length / Length(), so (3, 4) scaled to 10 uses factor 2 and gives (6, 8).
            // A negative length reverses the direction.
            return this * (length / Length());
        }

        public Vector2D PerpendicularClockwise()
        {
            // Turns (1, 0) into (0, -1); the counterclockwise form below gives (0, 1). Both keep
            // the length.
            return new Vector2D(Y, -X);
        }

        public Vector2D PerpendicularCounterClockwise()
        {
            return new Vector2D(-Y, X);
        }

        #region Operators

        public static Vector2D operator *(double d, Vector2D v)
        {
            return new Vector2D(d * v.X, d * v.Y);
        }

        public static Vector2D operator *(Vector2D v, double d)
        {
            return new Vector2D(d * v.X, d * v.Y);
        }

        public static Vector2D operator /(Vector2D v, double d)
        {
            // Division by zero does not throw; the components become infinite or NaN.
            return new Vector2D(v.X / d, v.Y / d);
        }

        public static Vector2D operator -(Vector2D v)
        {
            return new Vector2D(-v.X, -v.Y);
        }

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        public static bool operator ==(Vector2D a, Vector2D b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Vector2D a, Vector2D b)
        {
            return !a.Equals(b);
        }

        #endregion

        public bool Equals(Vector2D other)
        {
            return X.Equals(other.X) && Y.Equals(other.Y);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2D other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (X.GetHashCode() * 397) ^ Y.GetHashCode();
            }
        }

        public override string ToString()
        {
            // Uses square brackets where Point2D uses parentheses; invariant culture keeps '.' as
            // the decimal point.
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "[{0}, {1}]", X, Y);
        }
    }
}
