using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// A sphere.
    /// </summary>
    public sealed class Sphere3D
    {
        private readonly Point3D _center;
        private readonly double _radius;

        /// <summary>
        /// Creates a sphere with the given
        /// center point and radius.
        /// </summary>
        /// <param name="center">The center point.</param>
        /// <param name="radius">The radius.</param>
        public Sphere3D(Point3D center, double radius)
        {
            _center = center;
            _radius = radius;
        }

        /// <summary>
        /// The center of this sphere.
        /// </summary>
        public Point3D Center => _center;

        /// <summary>
        /// The radius of this sphere.
        /// </summary>
        public double Radius => _radius;

        /// <summary>
        /// Is this sphere undefined?
        /// </summary>
        public bool IsUndefined => Center.IsUndefined || double.IsNaN(Radius);

        /// <summary>
        /// Gets the distance of this sphere from the surface to the given point.
        /// </summary>
        /// <param name="p">The point.</param>
        public double DistanceToSurface(Point3D p)
            => Point3D.Distance(Center, p) - Radius;

        /// <summary>
        /// Find points where the line and sphere intersects.
        /// </summary>
        /// <param name="line">The line.</param>
        public IEnumerable<Tuple<double, Point3D>> Intersect(Line3D line)
        {
            if (line is null || line.IsUndefined || IsUndefined) yield break;

            double r = Radius;
            double cx = Center.X;
            double cy = Center.Y;
            double cz = Center.Z;
            double px = line.Point.X;
            double py = line.Point.Y;
            double pz = line.Point.Z;
            double vx = line.Direction.X;
            double vy = line.Direction.Y;
            double vz = line.Direction.Z;

            // a = v <* v
            double a = vx * vx + vy * vy + vz * vz;

            // b = 2 * (p - o) <* v
            double b = 2 * (px * vx + py * vy + pz * vz - vx * cx - vy * cy - vz * cz);

            // c = (p - o) <* (p - o) - r² == 0
            double c = px * px - 2 * px * cx + cx * cx +
                       py * py - 2 * py * cy + cy * cy +
                       pz * pz - 2 * pz * cz + cz * cz -
                       r * r;

            // calculate discriminant
            double discriminant = b * b - 4 * a * c;

            // no solution exists
            if (discriminant < 0) yield break;

            double sqrtDiscriminant = Math.Sqrt(discriminant);
            // t0 ≤ t1 when a > 0. A zero direction vector makes a zero, so the t values become
            // infinite or NaN.
            double t0 = (-b - sqrtDiscriminant) / (2 * a);
            double t1 = (-b + sqrtDiscriminant) / (2 * a);

            // calculate points and return
            if (t0.Equals(t1))
            {
                yield return new Tuple<double, Point3D>(t0, line.Point + t0 * line.Direction);
            }
            else // two solutions
            {
                yield return new Tuple<double, Point3D>(t0, line.Point + t0 * line.Direction);
                yield return new Tuple<double, Point3D>(t1, line.Point + t1 * line.Direction);
            }
        }

        public override string ToString()
        {
            // Undefined center or NaN radius prints as "Undefined"; otherwise the output is radius
            // then center, in invariant culture.
            return IsUndefined
                    ? "Undefined"
                    : string.Format(NumberFormatInfo.InvariantInfo, "{0}°, {1}", Radius, Center);
        }
    }
}
