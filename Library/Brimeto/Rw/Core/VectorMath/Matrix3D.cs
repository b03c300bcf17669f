using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Defines a 3x3 matrix. Mrc is the element in row r and column c.
    /// </summary>
    public readonly struct Matrix3D
    {
        public static readonly Matrix3D Identity = new Matrix3D(1, 0, 0, 0, 1, 0, 0, 0, 1);

        /// <summary>
        /// An undefined matrix. All values are NaN.
        /// </summary>
        public static readonly Matrix3D Undefined = new Matrix3D(double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN);

        public readonly double M11, M12, M13;
        public readonly double M21, M22, M23;
        public readonly double M31, M32, M33;

        public Matrix3D(double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33)
        {
            M11 = m11; M12 = m12; M13 = m13;
            M21 = m21; M22 = m22; M23 = m23;
            M31 = m31; M32 = m32; M33 = m33;
        }

        /// <summary>
        /// From a 3x3 array of rows.
        /// </summary>
        public Matrix3D(double[][] m)
            : this(m[0][0], m[0][1], m[0][2], m[1][0], m[1][1], m[1][2], m[2][0], m[2][1], m[2][2])
        {
        }

        /// <summary>
        /// The three vectors are the columns of the matrix.
        /// </summary>
        public Matrix3D(Vector3D column1, Vector3D column2, Vector3D column3)
            : this(column1.X, column2.X, column3.X, column1.Y, column2.Y, column3.Y, column1.Z, column2.Z, column3.Z)
        {
        }

        public bool IsUndefined
        {
            get
            {
                return double.IsNaN(M11) || double.IsNaN(M12) || double.IsNaN(M13)
                    || double.IsNaN(M21) || double.IsNaN(M22) || double.IsNaN(M23)
                    || double.IsNaN(M31) || double.IsNaN(M32) || double.IsNaN(M33);
            }
        }

        /// <summary>
        /// Column 1, 2 or 3.
        /// </summary>
        public Vector3D Column(int column)
        {
            switch (column)
            {
                case 1: return new Vector3D(M11, M21, M31);
                case 2: return new Vector3D(M12, M22, M32);
                case 3: return new Vector3D(M13, M23, M33);
                default: throw new ArgumentOutOfRangeException(nameof(column));
            }
        }

        public Matrix3D Transpose()
        {
            return new Matrix3D(M11, M21, M31, M12, M22, M32, M13, M23, M33);
        }

        public double Determinant()
        {
            return M11 * (M22 * M33 - M23 * M32) - M12 * (M21 * M33 - M23 * M31) + M13 * (M21 * M32 - M22 * M31);
        }

        /// <summary>
        /// Rotation by angleRad about axis (right hand rule); the axis need not be unit length.
        /// </summary>
        public static Matrix3D Rotate(Vector3D axis, double angleRad)
        {
            Vector3D k = axis.Normalize();
            double c = Math.Cos(angleRad);
            double s = Math.Sin(angleRad);
            double t = 1 - c;
            return new Matrix3D(
                t * k.X * k.X + c, t * k.X * k.Y - s * k.Z, t * k.X * k.Z + s * k.Y,
                t * k.X * k.Y + s * k.Z, t * k.Y * k.Y + c, t * k.Y * k.Z - s * k.X,
                t * k.X * k.Z - s * k.Y, t * k.Y * k.Z + s * k.X, t * k.Z * k.Z + c);
        }

        /// <summary>
        /// The shortest rotation that turns the direction of source into the direction of target.
        /// </summary>
        public static Matrix3D Rotate(Vector3D source, Vector3D target)
        {
            return new Quaternion(source.Normalize(), target.Normalize()).Rotation;
        }

        /// <summary>
        /// Rotations about the fixed axes named by the convention, applied in that order.
        /// </summary>
        public static Matrix3D RotateExtrinsic3D(RotationConvention convention, double angle1, double angle2, double angle3)
        {
            string axes = convention.ToString();
            return AxisRotation(axes[2], angle3) * AxisRotation(axes[1], angle2) * AxisRotation(axes[0], angle1);
        }

        /// <summary>
        /// Rotations about the moving axes named by the convention, applied in that order.
        /// </summary>
        public static Matrix3D RotateIntrinsic3D(RotationConvention convention, double angle1, double angle2, double angle3)
        {
            string axes = convention.ToString();
            return AxisRotation(axes[0], angle1) * AxisRotation(axes[1], angle2) * AxisRotation(axes[2], angle3);
        }

        private static Matrix3D AxisRotation(char axis, double angleRad)
        {
            switch (axis)
            {
                case 'X': return Rotate(Vector3D.XAxis, angleRad);
                case 'Y': return Rotate(Vector3D.YAxis, angleRad);
                default: return Rotate(Vector3D.ZAxis, angleRad);
            }
        }

        /// <summary>
        /// Angles [x, y, z] of this rotation written as Rx(x) * Rz(z) * Ry(y).
        /// </summary>
        public double[] EulerAnglesFromRotationMatrixXzy()
        {
            double z = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -M12)));
            double x = Math.Atan2(M32, M22);
            double y = Math.Atan2(M13, M11);
            return new[] { x, y, z };
        }

        /// <summary>
        /// Angles [x, y, z] of this rotation written as Rz(z) * Ry(y) * Rx(x).
        /// </summary>
        public double[] EulerAnglesFromRotationZyx()
        {
            double y = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -M31)));
            double x = Math.Atan2(M32, M33);
            double z = Math.Atan2(M21, M11);
            return new[] { x, y, z };
        }

        #region Operators

        public static Matrix3D operator *(Matrix3D a, Matrix3D b)
        {
            return new Matrix3D(
                a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31, a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32, a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
                a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31, a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32, a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
                a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31, a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32, a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33);
        }

        public static Point3D operator *(Matrix3D m, Point3D p)
        {
            return new Point3D(
                m.M11 * p.X + m.M12 * p.Y + m.M13 * p.Z,
                m.M21 * p.X + m.M22 * p.Y + m.M23 * p.Z,
                m.M31 * p.X + m.M32 * p.Y + m.M33 * p.Z);
        }

        public static Vector3D operator *(Matrix3D m, Vector3D v)
        {
            return new Vector3D(
                m.M11 * v.X + m.M12 * v.Y + m.M13 * v.Z,
                m.M21 * v.X + m.M22 * v.Y + m.M23 * v.Z,
                m.M31 * v.X + m.M32 * v.Y + m.M33 * v.Z);
        }

        public static Matrix3D operator *(double d, Matrix3D m)
        {
            return new Matrix3D(d * m.M11, d * m.M12, d * m.M13, d * m.M21, d * m.M22, d * m.M23, d * m.M31, d * m.M32, d * m.M33);
        }

        public static Matrix3D operator +(Matrix3D a, Matrix3D b)
        {
            return new Matrix3D(a.M11 + b.M11, a.M12 + b.M12, a.M13 + b.M13, a.M21 + b.M21, a.M22 + b.M22, a.M23 + b.M23, a.M31 + b.M31, a.M32 + b.M32, a.M33 + b.M33);
        }

        #endregion

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[[{0}, {1}, {2}], [{3}, {4}, {5}], [{6}, {7}, {8}]]", M11, M12, M13, M21, M22, M23, M31, M32, M33);
        }
    }
}
