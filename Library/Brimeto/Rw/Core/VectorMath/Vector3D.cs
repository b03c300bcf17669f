using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a vector in three-dimensional space.
    /// </summary>
    public readonly struct Vector3D
    {
        public static readonly Vector3D XAxis = new Vector3D(1, 0, 0);
        public static readonly Vector3D YAxis = new Vector3D(0, 1, 0);
        public static readonly Vector3D ZAxis = new Vector3D(0, 0, 1);
        public static readonly Vector3D Zero = new Vector3D(0, 0, 0);

        /// <summary>
        /// An undefined vector. All values are NaN.
        /// </summary>
        public static readonly Vector3D Undefined = new Vector3D(double.NaN, double.NaN, double.NaN);

        public readonly double X;
        public readonly double Y;
        public readonly double Z;

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The vector pointing from <paramref name="src"/> to <paramref name="dest"/>.
        /// </summary>
        public Vector3D(Point3D src, Point3D dest)
        {
            X = dest.X - src.X;
            Y = dest.Y - src.Y;
            Z = dest.Z - src.Z;
        }

        public bool IsUndefined
        {
            get { return double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z); }
        }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Cosine of the angle between a and b.
        /// </summary>
        public static double DotProductNormalized(Vector3D a, Vector3D b)
        {
            return DotProduct(a, b) / Math.Sqrt(a.SquaredLength() * b.SquaredLength());
        }

        /// <summary>
        /// Unsigned angle between a and b in radians, 0..PI.
        /// </summary>
        public static double Angle(Vector3D a, Vector3D b)
        {
            return Math.Atan2(CrossProduct(a, b).Length(), DotProduct(a, b));
        }

        /// <summary>
        /// Signed angle in the XY plane from a to b in radians, counterclockwise positive, -PI..PI.
        /// </summary>
        public static double SignedAngle2D(Vector3D a, Vector3D b)
        {
            return Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
        }

        public static Vector3D Normalize(Vector3D v)
        {
            return v.Normalize();
        }

        public double DotProduct(Vector3D v)
        {
            return DotProduct(this, v);
        }

        public Vector3D CrossProduct(Vector3D v)
        {
            return CrossProduct(this, v);
        }

        public double Angle(Vector3D v)
        {
            return Angle(this, v);
        }

        public double SquaredLength()
        {
            return X * X + Y * Y + Z * Z;
        }

        public double Length()
        {
            return Math.Sqrt(SquaredLength());
        }

        public Vector3D Normalize()
        {
            double length = Length();
            return new Vector3D(X / length, Y / length, Z / length);
        }

        public Vector3D ScaleToLength(double length)
        {
            return this * (length / Length());
        }

        /// <summary>
        /// Bearing in the XY plane, measured from the Y axis clockwise towards the X axis.
        /// </summary>
        public double HorizontalAngle()
        {
            return Math.Atan2(X, Y);
        }

        /// <summary>
        /// Elevation above the XY plane, positive upwards.
        /// </summary>
        public double VerticalAngle()
        {
            return Math.Atan2(Z, Math.Sqrt(X * X + Y * Y));
        }

        /// <summary>
        /// Rotates this vector about axis by angleRad (right hand rule, Rodrigues' formula).
        /// </summary>
        public Vector3D RotateAbout(Vector3D axis, double angleRad)
        {
            Vector3D k = axis.Normalize();
            double cos = Math.Cos(angleRad);
            double sin = Math.Sin(angleRad);
            return cos * this + sin * CrossProduct(k, this) + (DotProduct(k, this) * (1 - cos)) * k;
        }

        public Vector2D ToVector2D()
        {
            return new Vector2D(X, Y);
        }

        public double[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        #region Operators

        public static Vector3D operator *(double d, Vector3D v)
        {
            return new Vector3D(d * v.X, d * v.Y, d * v.Z);
        }

        public static Vector3D operator *(Vector3D v, double d)
        {
            return new Vector3D(d * v.X, d * v.Y, d * v.Z);
        }

        public static Vector3D operator /(Vector3D v, double d)
        {
            return new Vector3D(v.X / d, v.Y / d, v.Z / d);
        }

        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }

        public static Vector3D operator +(Vector3D v)
        {
            return v;
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        #endregion

        public override string ToString()
        {
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "[{0}, {1}, {2}]", X, Y, Z);
        }
    }
}
