/*
 * Immutable 3D point of three doubles with full and XY-plane distances, interpolation, distance to
 * a line, rotation about a point, a 24-byte binary form, arithmetic operators and value equality.
 * Rotation and line distance go through Vector3D: the point becomes an offset from a reference
 * point, the vector work is done on that offset, and the result is added back. Points convert
 * implicitly to Vector3D but only explicitly back. NaN coordinates mark Undefined, and equality
 * through double.Equals treats two Undefined points as equal.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a point in three-dimensional space.
    /// </summary>
    public readonly struct Point3D : IEquatable<Point3D>
    {
        /// <summary>
        /// An undefined point. All values are NaN.
        /// </summary>
        public static readonly Point3D Undefined = new Point3D(double.NaN, double.NaN, double.NaN);

        public readonly double X;
        public readonly double Y;
        public readonly double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Z is set to 0, which places the point on the XY plane.
        /// </summary>
        public Point3D(double x, double y) : this(x, y, 0.0)
        {
        }

        /// <summary>
        /// Reads three doubles (24 bytes) in the order X, Y, Z, as <see cref="ToBytes()"/> writes them.
        /// </summary>
        public Point3D(byte[] buffer, int offset)
        {
            // Needs at least offset + 24 bytes in buffer, else BitConverter throws. Offsets 0, 8
            // and 16 match the layout ToBytes writes, so a round trip returns the same
            // coordinates.
            X = BitConverter.ToDouble(buffer, offset);
            Y = BitConverter.ToDouble(buffer, offset + 8);
            Z = BitConverter.ToDouble(buffer, offset + 16);
        }

        public bool IsUndefined
        {
            get { return double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z); }
        }

        public static double Distance(Point3D a, Point3D b)
        {
            return Math.Sqrt(SquaredDistance(a, b));
        }

        public static double SquaredDistance(Point3D a, Point3D b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double dz = b.Z - a.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        /// <summary>
        /// Distance in the XY plane; Z is ignored.
        /// </summary>
        public static double Distance2D(Point3D a, Point3D b)
        {
            // Only dx and dy enter the sum, so (0, 0, 0) and (3, 4, 100) are 5 apart here but
            // about 100.1 apart by Distance.
            return Math.Sqrt(SquaredDistance2D(a, b));
        }

        public static double SquaredDistance2D(Point3D a, Point3D b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return dx * dx + dy * dy;
        }

        public double Distance(Point3D p)
        {
            return Distance(this, p);
        }

        public double SquaredDistance(Point3D p)
        {
            return SquaredDistance(this, p);
        }

        public double Distance2D(Point3D p)
        {
            return Distance2D(this, p);
        }

        public double SquaredDistance2D(Point3D p)
        {
            return SquaredDistance2D(this, p);
        }

        /// <summary>
        /// Linear interpolation: t = 0 gives a, t = 1 gives b.
        /// </summary>
        public static Point3D Lerp(Point3D a, Point3D b, double t)
        {
            // Values of t outside 0..1 extrapolate along the line. With a = (0, 0, 0) and b = (10,
            // 0, 0), t = 0.25 gives (2.5, 0, 0) and t = 2 gives (20, 0, 0).
            return new Point3D(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), a.Z + t * (b.Z - a.Z));
        }

        /// <summary>
        /// Distance of this point to the line through linePoint with the given direction.
        /// </summary>
        public double DistanceToLine(Vector3D direction, Point3D linePoint)
        {
            // The cross product's length is |direction| times the distance, so dividing by
            // |direction| lets direction have any nonzero length. Example: direction (0, 0, 2),
            // linePoint at the origin and this = (3, 4, 7) give cross (-8, 6, 0) of length 10, and
            // 10 / 2 = 5. A zero direction yields 0 / 0 = NaN.
            Vector3D cross = Vector3D.CrossProduct(direction, new Vector3D(linePoint, this));
            return cross.Length() / direction.Length();
        }

        /// <summary>
        /// Rotates this point about the axis through center by angleRad (right hand rule).
        /// </summary>
        public Point3D RotateAboutPoint(Point3D center, Vector3D axis, double angleRad)
        {
            // Takes the offset from center, rotates it with Vector3D.RotateAbout, then adds it
            // back to center. Rotating (2, 0, 0) about center (1, 0, 0) and the Z axis by PI/2
            // gives (1, 1, 0).
            return center + new Vector3D(center, this).RotateAbout(axis, angleRad);
        }

        public double[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        /// <summary>
        /// X, Y, Z as three little-endian doubles, 24 bytes.
        /// </summary>
        public byte[] ToBytes()
        {
            var buffer = new byte[24];
            ToBytes(buffer, 0);
            return buffer;
        }

        /// <summary>
        /// Writes into the caller's buffer at offset..offset + 23; Buffer.BlockCopy throws if fewer
        /// than 24 bytes remain there.
        /// </summary>
        public void ToBytes(byte[] buffer, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(X), 0, buffer, offset, 8);
            Buffer.BlockCopy(BitConverter.GetBytes(Y), 0, buffer, offset + 8, 8);
            Buffer.BlockCopy(BitConverter.GetBytes(Z), 0, buffer, offset + 16, 8);
        }

        #region Operators

        public static Point3D operator -(Point3D a, Point3D b)
        {
            // Point minus point yields a Point3D here. The Vector3D(src, dest) constructor gives
            // the difference as a vector.
            return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Point3D operator +(Point3D a, Point3D b)
        {
            return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }

        public static Point3D operator -(Point3D p, Vector3D v)
        {
            return new Point3D(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }

        public static Point3D operator -(Point3D p)
        {
            return new Point3D(-p.X, -p.Y, -p.Z);
        }

        public static Point3D operator *(Point3D p, double d)
        {
            return new Point3D(p.X * d, p.Y * d, p.Z * d);
        }

        public static Point3D operator *(double d, Point3D p)
        {
            return new Point3D(p.X * d, p.Y * d, p.Z * d);
        }

        public static Point3D operator /(Point3D p, double d)
        {
            return new Point3D(p.X / d, p.Y / d, p.Z / d);
        }

        public static bool operator ==(Point3D a, Point3D b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Point3D a, Point3D b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// The position vector of the point; implicit because device offsets computed as points
        /// are handed on as vectors (TrolleyMeasurement.GetRelativeDevicePosition).
        /// </summary>
        public static implicit operator Vector3D(Point3D p)
        {
            return new Vector3D(p.X, p.Y, p.Z);
        }

        public static explicit operator Point3D(Vector3D v)
        {
            return new Point3D(v.X, v.Y, v.Z);
        }

        #endregion

        public bool Equals(Point3D other)
        {
            return X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
        }

        public override bool Equals(object obj)
        {
            return obj is Point3D other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies by 397 and XORs in the next coordinate, so swapping X and Y
                // usually changes the hash; unchecked lets the multiply wrap.
                int hash = X.GetHashCode();
                hash = (hash * 397) ^ Y.GetHashCode();
                hash = (hash * 397) ^ Z.GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal point on every locale.
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
        }
    }
}
