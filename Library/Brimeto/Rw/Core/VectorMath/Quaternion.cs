/*
 * Immutable quaternion value, built from raw components, an axis and angle, the shortest turn
 * between two vectors, or a rotation matrix. Axis, Angle and Rotation read the rotation back, and
 * the product operator with Inverse lets Rotate turn a vector as q·v·q⁻¹.
 */
using System;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a structure for a four-dimensional Quaternion.
    /// </summary>
    public readonly struct Quaternion
    {
        public static Quaternion Identity
        {
            get { return new Quaternion(1, 0, 0, 0); }
        }

        #region Public Properties

        public readonly double W;
        public readonly double X;
        public readonly double Y;
        public readonly double Z;
        #endregion

        #region Constructors

        public Quaternion(double w, double x, double y, double z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        public Quaternion(Vector3D axis, double angleRad)
        {
            axis = axis.Normalize();
            // Half the angle goes into the components: axis (0,0,2) with angle π gives W =
            // cos(π/2) ≈ 0 and Z = 1.
            var a = 0.5 * angleRad;
            double sin = Math.Sin(a);
            W = Math.Cos(a);
            X = axis.X * sin;
            Y = axis.Y * sin;
            Z = axis.Z * sin;
        }


        // from http://www.euclideanspace.com/maths/algebra/vectors/angleBetween/index.htm
        public Quaternion(Vector3D source, Vector3D target)
        {
            Vector3D rotationAxis = Vector3D.CrossProduct(source, target);
            Vector3D crossLengthVector = rotationAxis;
            var dot = Vector3D.DotProduct(source, target);

            // W = s·t + |s||t| with s×t as vector part; normalizing gives the turn by the angle
            // between the vectors about their cross product, e.g. (1,0,0) to (0,1,0) gives
            // (1,0,0,1), then (0.707,0,0,0.707).
            W = dot + Math.Sqrt(dot * dot + Vector3D.DotProduct(crossLengthVector, crossLengthVector));
            X = crossLengthVector.X;
            Y = crossLengthVector.Y;
            Z = crossLengthVector.Z;

            var squaredLength = SquaredLength();
            if (squaredLength > 0.0)
            {
                var length = Math.Sqrt(squaredLength);
                W /= length;
                X /= length;
                Y /= length;
                Z /= length;
                return;
            }

            // Zero length means the cross product vanished and dot ≤ 0. Opposite vectors get a
            // 180° turn (W = 0) about the longer of source×X and source×Y, which is perpendicular
            // to source. A zero input leaves all components zero.
            if (dot < 0.0)
            {
                Vector3D crossLengthProduct1 = Vector3D.CrossProduct(source, Vector3D.XAxis);
                Vector3D crossLengthProduct2 = Vector3D.CrossProduct(source, Vector3D.YAxis);
                crossLengthVector = crossLengthProduct1.SquaredLength() > crossLengthProduct2.SquaredLength() ? crossLengthProduct1.Normalize() : crossLengthProduct2.Normalize();
                W = 0.0;
                X = crossLengthVector.X;
                Y = crossLengthVector.Y;
                Z = crossLengthVector.Z;
            }
        }


        public Quaternion(Matrix3D rotation)
        {
            double m00 = rotation.M11;
            double m01 = rotation.M12;
            double m02 = rotation.M13;
            double m10 = rotation.M21;
            double m11 = rotation.M22;
            double m12 = rotation.M23;
            double m20 = rotation.M31;
            double m21 = rotation.M32;
            double m22 = rotation.M33;

            double sum = m00 + m11 + m22;

            // The trace picks the branch that keeps the divisor large. Identity gives sum 3, sqrt
            // 4 and W 1. A 180° turn about X has diagonal (1,−1,−1), so it takes the next branch
            // with sqrt 4 and X 1.
            if (sum > 0.0)
            {
                var sqrt = Math.Sqrt(sum + 1.0) * 2.0;
                W = 0.25 * sqrt;
                // These differences use the sign convention of Rotation, so a matrix built there
                // converts back to the same quaternion.
                X = (m21 - m12) / sqrt;
                Y = (m02 - m20) / sqrt;
                Z = (m10 - m01) / sqrt;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                var sqrt = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                W = (m21 - m12) / sqrt;
                X = 0.25 * sqrt;
                Y = (m01 + m10) / sqrt;
                Z = (m02 + m20) / sqrt;
            }
            else if (m11 > m22)
            {
                var sqrt = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                W = (m02 - m20) / sqrt;
                X = (m01 + m10) / sqrt;
                Y = 0.25 * sqrt;
                Z = (m12 + m21) / sqrt;
            }
            else
            {
                var sqrt = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                W = (m10 - m01) / sqrt;
                X = (m02 + m20) / sqrt;
                Y = (m12 + m21) / sqrt;
                Z = 0.25 * sqrt;
            }
        }
        #endregion


        #region Public Methods



        public bool IsIdentity
        {
            // Exact comparison, so values that are only numerically close to identity do not
            // count.
            get { return W.Equals(1.0) && X.Equals(0.0) && Y.Equals(0.0) && Z.Equals(0.0); }
        }

        public bool IsNormalized
        {
            get { return Math.Abs(SquaredLength() - 1.0) < 1e-10; }
        }

        public bool IsZero
        {
            // double.Epsilon is the smallest positive double, so only a zero or subnormal squared
            // length counts.
            get { return SquaredLength() <= double.Epsilon; }
        }


        public Vector3D Axis
        {
            get
            {
                Vector3D result = new Vector3D(X, Y, Z);
                var num = result.SquaredLength();

                if (num.Equals(1.0))
                {
                    return result;
                }

                // A zero vector part, as in identity, is returned unchanged rather than divided by
                // zero.
                return num > 0.0 ? result / Math.Sqrt(num) : result;
            }
        }

        public double Angle
        {
            get
            {
                double values = Math.Sqrt(X * X + Y * Y + Z * Z);
                // Atan2 uses the ratio of vector part to W, so non-unit quaternions work and the
                // result lies in 0..2π. For example, W = |v| = 0.707 gives π/2. An infinite or NaN
                // magnitude fails this test.
                if (values <= double.MaxValue)
                {
                    return Math.Atan2(values, W) * 2.0;
                }

                throw new OverflowException();
            }
        }

        public Matrix3D Rotation
        {
            get
            {
                double w = W;
                double x = X;
                double y = Y;
                double z = Z;

                // For a non-unit quaternion, every entry comes out scaled by its squared length.
                double xx = w * w + x * x - y * y - z * z;
                double xy = 2.0 * (x * y - w * z);
                double xz = 2.0 * (x * z + w * y);

                double yx = 2.0 * (x * y + w * z);
                double yy = w * w - x * x + y * y - z * z;
                double yz = 2.0 * (y * z - w * x);

                double zx = 2.0 * (x * z - w * y);
                double zy = 2.0 * (y * z + w * x);
                double zz = w * w - x * x - y * y + z * z;

                return new Matrix3D(xx, xy, xz,
                                    yx, yy, yz,
                                    zx, zy, zz);
            }
        }


        public double SquaredLength()
        {
            return W * W + X * X + Y * Y + Z * Z;
        }


        public double Length()
        {
            return Math.Sqrt(SquaredLength());
        }



        public Quaternion Normalize()
        {
            double num = SquaredLength();
            if (num.Equals(1.0))
                return this;
            if (num > 0.0)
            {
                double length = Math.Sqrt(num);
                return new Quaternion(W / length, X / length, Y / length, Z / length);
            }

            throw new DivideByZeroException("oi_SquaredLength_is_always_greater_than_0");
        }

        public Quaternion Inverse()
        {
            var num = SquaredLength();
            // For a unit quaternion this equals the conjugate.
            if (num >= 0.0)
                return new Quaternion(W / num, (-X) / num, (-Y) / num, (-Z) / num);
            throw new DivideByZeroException("oi_Division_Zero_Exception");
        }

        public Vector3D Rotate(Vector3D v)
        {
            // vPrime = (q * v) * q.Inverse()

            Quaternion qv = new Quaternion(0, v.X, v.Y, v.Z);
            // The product does not commute, so order matters. Because Inverse is used rather than
            // the conjugate, a scale on this quaternion cancels and v is not stretched.
            Quaternion vPrime = this * qv * Inverse();
            return new Vector3D(vPrime.X, vPrime.Y, vPrime.Z);
        }



        public override string ToString()
        {
            if (IsIdentity)
            {
                return "[W=1, X=0, Y=0, Z=0]";
            }

            if (IsZero)
            {
                return "[W=0, X=0, Y=0, Z=0]";
            }

            // The invariant format keeps a decimal point, and the angle is given in degrees.
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "[W={0}, X={1}, Y={2}, Z={3}, Angle={4}°]", W, X, Y, Z, Angle * 180.0 / Math.PI);
        }
        #endregion

        #region Operators

        public static Quaternion operator *(Quaternion q1, Quaternion q2)
        {
            // Hamilton product: (0,1,0,0)·(0,0,1,0) gives (0,0,0,1), and the reverse order gives
            // (0,0,0,−1).
            var w = q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z;
            var x = q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y;
            var y = q1.W * q2.Y - q1.X * q2.Z + q1.Y * q2.W + q1.Z * q2.X;
            var z = q1.W * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.W;
            return new Quaternion(w, x, y, z);
        }

        #endregion
    }
}
