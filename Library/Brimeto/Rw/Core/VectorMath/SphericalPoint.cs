using System;
using System.Globalization;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Represents a point in spherical coordinates.
    /// Zenith corresponds with theta (or the rotation angle around the y-Axis), Azimuth corresponds with phi.
    /// </summary>
    public readonly struct SphericalPoint
    {
        /// <summary>
        /// An undefined spherical point. All values are NaN.
        /// </summary>
        public static readonly SphericalPoint Undefined = new SphericalPoint(double.NaN, Angle.Undefined, Angle.Undefined);

        /// <summary>
        /// Returns the length of the radial line.
        /// </summary>
        public readonly double Distance;

        /// <summary>
        /// Gets the polar angle.
        /// </summary>
        /// <returns>The polar angle.</returns>
        public readonly Angle Zenith;

        /// <summary>
        /// Gets the azimuthal angle.
        /// </summary>
        /// <returns>The azimuthal angle.</returns>
        public readonly Angle Azimuth;


        /// <summary>
        /// Gets the polar angle θ.
        /// </summary>
        /// <returns>The polar angle θ.</returns>
        public double Theta
        {
            // Theta maps to Zenith, not Azimuth, despite the order of arguments in the
            // constructor.
            get { return Zenith.Rad; }
        }

        /// <summary>
        /// Gets the azimuthal angle φ.
        /// </summary>
        /// <returns>The azimuthal angle φ.</returns>
        public double Phi
        {
            get { return Azimuth.Rad; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SphericalPoint"/> struct.
        /// </summary>
        /// <param name="distance">The distance.</param>
        /// <param name="theta">The polar angle θ.</param>
        /// <param name="phi">The azimuthal angle φ.</param>
        [Obsolete("Use SphericalPoint(double, Units.Angle, Units.Angle) instead. Be aware Theta(V) and Phi(Hz) have been switched!!!")]
        public SphericalPoint(double distance, double theta, double phi) : this(distance, Angle.FromRad(phi), Angle.FromRad(theta))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SphericalPoint"/> struct.
        /// </summary>
        /// <param name="distance">The distance.</param>
        /// <param name="V">The polar angle.</param>
        /// <param name="Hz">The azimuthal angle.</param>
        public SphericalPoint(double distance, Angle Hz, Angle V)
        {
            Distance = distance;
            // Both angles are normalized on construction, so every instance holds normalized
            // angles.
            Azimuth = Hz.Normalize();
            Zenith = V.Normalize();
        }

        /// <summary>
        /// Returns whether this spherical point is undefined or not.
        /// </summary>
        /// <returns>True if this spherical point is undefined, false if not.</returns>
        public bool IsUndefined
        {
            get
            {
                // One undefined part makes the whole point undefined, and conversion then yields
                // Point3D.Undefined.
                return double.IsNaN(Distance) || Zenith.IsUndefined || Azimuth.IsUndefined;
            }
        }

        /// <summary>
        /// Swaps the direction of the polar and azimuthal angles
        /// </summary>
        /// <remarks>
        /// This method is used to switch between first and second face coordinates (robot)
        /// </remarks>
        public SphericalPoint ChangeFace()
        {
            // Second face: the azimuth is turned by PI and the zenith negated, which points in the
            // same Cartesian direction, because sin(-θ) together with cos(φ+PI) cancels the sign
            // change.
            return new SphericalPoint(Distance, (Azimuth + Angle.PI).Normalize(), (-Zenith).Normalize());
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="SphericalPoint"/> to <see cref="Point3D"/>.
        /// </summary>
        /// <param name="sp">The spherical point.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Point3D(SphericalPoint sp)
        {
            if (sp.IsUndefined)
            {
                return Point3D.Undefined;
            }

            // Zenith is measured from the +Z axis; for example d=2, θ=PI/2, φ=0 gives (2, 0, 0).
            double x = sp.Distance * Math.Sin(sp.Zenith.Rad) * Math.Cos(sp.Azimuth.Rad);
            double y = sp.Distance * Math.Sin(sp.Zenith.Rad) * Math.Sin(sp.Azimuth.Rad);
            double z = sp.Distance * Math.Cos(sp.Zenith.Rad);
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Point3D"/> to <see cref="SphericalPoint"/>.
        /// </summary>
        /// <param name="p">The cartesian point.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator SphericalPoint(Point3D p)
        {
            if (p.IsUndefined)
            {
                return Undefined;
            }

            double r = Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z);
            // At the origin the zenith is set to 0 instead of Acos of NaN; Atan2(0, 0) likewise
            // gives an azimuth of 0.
            double theta = r > 0 ? Math.Acos(p.Z / r) : 0;
            double phi = Math.Atan2(p.Y, p.X);
            return new SphericalPoint(r, Angle.FromRad(phi), Angle.FromRad(theta));
        }

        #region ToString
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Angles are printed in radians with invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "d={0}, θ={1}, φ={2}", Distance, Zenith.Rad, Azimuth.Rad);
        }
        #endregion ToString
    }
}
