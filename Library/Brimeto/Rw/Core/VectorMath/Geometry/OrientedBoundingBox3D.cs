using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// An oriented 3D box. All box edges are pair-wise orthogonal to each other. So strictly this
    /// is not just a "box" but instead a "cuboid" (see: https://en.wikipedia.org/wiki/Cuboid)
    /// </summary>
    public class OrientedBoundingBox3D
    {
        private readonly Vector3D axis1;
        private readonly Vector3D axis2;
        private readonly Vector3D axis3;
        private readonly Point3D origin;

        /// <summary>
        /// Create a new OBB from a given point set
        /// </summary>
        /// <param name="axis1">Initial orientation for the curve axis</param>
        /// <param name="points">A set of points</param>
        public OrientedBoundingBox3D(Vector3D axis1, IEnumerable<Point3D> points)
            : this(axis1, points, false)
        {
        }

        /// <summary>
        /// Create a new OBB from a given point set
        /// </summary>
        /// <param name="axis1">Initial orientation for the curve axis</param>
        /// <param name="points">A set of points</param>
        /// <param name="throwOnEmptyDimension"> if true ArgumentException will be thrown if OBB does not contain volume</param>
        public OrientedBoundingBox3D(Vector3D axis1, IEnumerable<Point3D> points, bool throwOnEmptyDimension)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            // The first axis keeps the direction of axis1, and the other two are built
            // perpendicular to it, so the box is aligned with the given direction rather than with
            // the world axes.
            ComputeAxes(axis1, out var u, out var v, out var w);

            // Solving against the basis u, v, w gives each point's coordinates along those three
            // unit axes, so the box extent can be found with plain per-axis minimum and maximum
            // values.
            var svd = new SVD(u, v, w);

            var P0 = double.NaN;
            var Q0 = double.NaN;
            var R0 = double.NaN;
            var P1 = double.NaN;
            var Q1 = double.NaN;
            var R1 = double.NaN;
            var first = true;

            // The points are read only once. A lazy sequence from GenerateClippingCoordinates is
            // evaluated here, which means the track is evaluated during construction.
            foreach (var point in points)
            {
                var result = svd.Solve(point.ToArray());

                // The first point sets both the minimum and the maximum on each axis. Because of
                // this, MakeMin can treat the two bounds as already ordered.
                if (first)
                {
                    P0 = P1 = result[0];
                    Q0 = Q1 = result[1];
                    R0 = R1 = result[2];
                    first = false;
                }
                else
                {
                    MakeMin(result[0], ref P0, ref P1);
                    MakeMin(result[1], ref Q0, ref Q1);
                    MakeMin(result[2], ref R0, ref R1);
                }
            }

            // This is still true only when the sequence produced no points.
            if (first)
            {
                throw new ArgumentException("points may not be empty, there is no way to solve an OBB from no data");
            }

            var deltaP = P1 - P0;
            var deltaQ = Q1 - Q0;
            var deltaR = R1 - R0;

            // A box that is flat on any axis has zero volume. The threshold applies to the extent
            // along each unit axis, so with points that differ only in one coordinate, two of the
            // deltas are 0 and the check throws.
            if (throwOnEmptyDimension)
            {
                if (deltaP <= 1e-10 || deltaQ <= 1e-10 || deltaR <= 1e-10)
                {
                    throw new ArgumentException("OBB expected to enclose a volume");
                }
            }

            // The matrix has u, v and w as its columns, so it maps the minimum corner (P0, Q0, R0)
            // from box coordinates back to world coordinates. The origin is therefore a corner of
            // the box, not its centre.
            origin = new Matrix3D(u.X, v.X, w.X, u.Y, v.Y, w.Y, u.Z, v.Z, w.Z) *
                     new Point3D(P0, Q0, R0);
            // Each axis is stored with a length equal to the box extent. For example, if P runs
            // from 2 to 5, Axis1 is 3 * u. Volume, Centroid and the radii all depend on these
            // lengths.
            this.axis1 = deltaP * u;
            this.axis2 = deltaQ * v;
            this.axis3 = deltaR * w;
        }

        /// <summary>
        /// Create a new OBB with a given corner and axes
        /// </summary>
        /// <param name="origin"> box corner</param>
        /// <param name="axis1">the first direction inside the box with defined length </param>
        /// <param name="axis2">the second direction inside the box with defined length </param>
        /// <param name="axis3">the third direction inside the box with defined length </param>
        public OrientedBoundingBox3D(Point3D origin, Vector3D axis1, Vector3D axis2, Vector3D axis3)
        {
            // The axes are stored as given, with no orthogonality check. The radius and overlap
            // properties assume that they are orthogonal.
            this.origin = origin;
            this.axis1 = axis1;
            this.axis2 = axis2;
            this.axis3 = axis3;
        }

        /// <summary>
        /// Gets OBB origin.
        /// </summary>
        /// <returns>OBB origin point.</returns>
        public Point3D Origin => origin;

        /// <summary>
        /// Gets the first direction inside the box.
        /// </summary>
        /// <returns>Vector 1.</returns>
        public Vector3D Axis1 => axis1;

        /// <summary>
        /// Gets the second direction inside the box.
        /// </summary>
        /// <returns>Vector 2.</returns>
        public Vector3D Axis2 => axis2;

        /// <summary>
        /// Gets the third direction inside the box.
        /// </summary>
        /// <returns>Vector 3.</returns>
        public Vector3D Axis3 => axis3;

        /// <summary>
        /// Gets OBB volume.
        /// </summary>
        /// <returns>OBB volume.</returns>
        public double Volume => Axis1.Length() * Axis2.Length() * Axis3.Length();

        /// <summary>
        /// Gets OBB centroid.
        /// </summary>
        /// <returns>OBB centroid point.</returns>
        public Point3D Centroid => Origin + (0.5 * Axis1) + (0.5 * Axis2) + (0.5 * Axis3);

        /// <summary>
        /// Gets the radius of one of the spheres that is inscribed by the OBB.<br />
        /// This means that all points p with dist(center,p) &lt; InscribedCircleRadius lie inside the OBB.
        /// </summary>
        public double InscribedCircleRadius => 0.5 * Math.Min(Math.Min(Axis1.Length(), Axis2.Length()), Axis3.Length());

        /// <summary>
        /// Gets the radius of the sphere that the OBB is inscribed into.<br />
        /// This means that for all points p of the OBB it holds that dist(center,p) &lt; CircumCircleRadius
        /// </summary>
        public double CircumCircleRadius => Point3D.Distance(Centroid, Origin); // longest half diagonal

        /// <summary>
        /// Determine whether two OBBs intersect or not.
        /// </summary>
        /// <param name="other">Other OBB.</param>
        /// <returns>True if OBBs intersect.</returns>
        public bool Intersects(OrientedBoundingBox3D other)
        {
            if (other == null)
            {
                return false;
            }

            var centerA = Centroid;
            var centerB = other.Centroid;
            var d = Point3D.SquaredDistance(centerA, centerB);

            // Boxes that share a centre always overlap.
            if (d <= 0)
            {
                return true;
            }

            // If the bounding spheres are apart, the boxes cannot touch. The squared values are
            // compared so that no square root is needed.
            var sum = CircumCircleRadius + other.CircumCircleRadius;

            if (sum * sum < d)
            {
                return false;
            }

            // If the inscribed spheres overlap, the boxes must overlap as well. Only the cases
            // between these two sphere tests reach the axis tests.
            sum = InscribedCircleRadius + other.InscribedCircleRadius;

            if (d <= sum * sum)
            {
                return true;
            }

            //Compute difference vector
            var t = new Vector3D(centerA, centerB);

            // Test if t lies in all principal axes of box
            if (ObtuseTest(Axis1, t, this, other) ||
                ObtuseTest(Axis2, t, this, other) ||
                ObtuseTest(Axis3, t, this, other))
            {
                return false;
            }

            if (ObtuseTest(other.Axis1, t, this, other) ||
                ObtuseTest(other.Axis2, t, this, other) ||
                ObtuseTest(other.Axis3, t, this, other))
            {
                return false;
            }

            // Test remaining 9 separating planes

            if (ObtuseTest(Vector3D.CrossProduct(Axis1, other.Axis1), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis1, other.Axis2), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis1, other.Axis3), t, this, other))
            {
                return false;
            }

            if (ObtuseTest(Vector3D.CrossProduct(Axis2, other.Axis1), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis2, other.Axis2), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis2, other.Axis3), t, this, other))
            {
                return false;
            }

            if (ObtuseTest(Vector3D.CrossProduct(Axis3, other.Axis1), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis3, other.Axis2), t, this, other) ||
                ObtuseTest(Vector3D.CrossProduct(Axis3, other.Axis3), t, this, other))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This returns true when a is a separating axis. That happens when the projected distance
        /// between centres is greater than the sum of both boxes' half extents projected onto a.
        /// When a is a zero vector, which a cross product of parallel axes gives, both sides are 0,
        /// so it never separates.
        /// </summary>
        private static bool ObtuseTest(Vector3D a, Vector3D b, OrientedBoundingBox3D c, OrientedBoundingBox3D d)
        {
            return Math.Abs(Vector3D.DotProduct(b, a)) >
                   Math.Abs(Vector3D.DotProduct(0.5 * c.Axis1, a)) + Math.Abs(Vector3D.DotProduct(0.5 * c.Axis2, a)) +
                   Math.Abs(Vector3D.DotProduct(0.5 * c.Axis3, a)) + Math.Abs(Vector3D.DotProduct(0.5 * d.Axis1, a)) +
                   Math.Abs(Vector3D.DotProduct(0.5 * d.Axis2, a)) + Math.Abs(Vector3D.DotProduct(0.5 * d.Axis3, a));
        }

        /// <summary>
        /// Returns a string describing this OBB.
        /// </summary>
        /// <returns>The string representation of this object.</returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "OBB (Center: {0} Volume: {1:0.00}) with Axes (L: {2} L: {3} H: {4})",
                Origin, Volume, Axis1, Axis2, Axis3);
        }


        /// <summary>
        /// orth2 is axis1 crossed with -Z, which makes it horizontal whenever axis1 is not
        /// vertical. orth3 is perpendicular to both of them.
        /// </summary>
        private static void ComputeAxes(Vector3D axis1, out Vector3D orth1, out Vector3D orth2, out Vector3D orth3)
        {
            // If parameter axis1 is the Z-axis then the cross() operation fails, so use a
            // different arbitrary axis that is not parallel to it.

            Vector3D temp = Vector3D.CrossProduct(axis1, -Vector3D.ZAxis);

            // When axis1 is parallel to Z, the cross product is close to zero. In that case Y is
            // used instead.
            if (temp.SquaredLength() <= 1e-10)
            {
                temp = Vector3D.CrossProduct(axis1, Vector3D.YAxis);
            }

            var perpendicular = Vector3D.CrossProduct(axis1, temp);

            orth1 = axis1.Normalize();
            orth2 = temp.Normalize();
            orth3 = perpendicular.Normalize();
        }

        /// <summary>
        /// This widens the range [v0, v1] so that it includes value. The early return is valid
        /// because v0 &lt;= v1 always holds after the first point.
        /// </summary>
        private static void MakeMin(double value, ref double v0, ref double v1)
        {
            if (value < v0)
            {
                v0 = value;
                return;
            }

            if (value > v1)
            {
                v1 = value;
            }
        }

        /// <summary>
        /// Create swept volume OrientedBoundingBox of all view matrices between start and end knot values.
        /// </summary>
        public static OrientedBoundingBox3D Create(BSplineTrack track, double[] parametricKnotValues, Bounds2D bounds)
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            if (parametricKnotValues == null)
            {
                throw new ArgumentNullException("lknots");
            }

            var n = parametricKnotValues.Length;

            // At least two knots are needed, so that a start and an end exist to define the
            // orientation.
            if (n < 2)
            {
                throw new ArgumentException("insufficient amount of knots" + n);
            }

            var start = track.LocalTrack.EvaluateAtParametric(parametricKnotValues[0]);
            var end = track.LocalTrack.EvaluateAtParametric(parametricKnotValues[n - 1]);

            // The box is oriented from the centre of the first knot to the centre of the last
            // knot, but every knot adds points to the box, so curved track between them is still
            // enclosed.
            var axis1 = new Vector3D(start.TrackCenter, end.TrackCenter);

            // in any case use all given knots to calculate a tight fit OBB
            var subset = GenerateClippingCoordinates(track, parametricKnotValues, bounds);

            return new OrientedBoundingBox3D(axis1, subset);
        }

        /// <summary>
        /// Create swept volume OrientedBoundingBox of all view matrices between start and end knot values.
        /// </summary>
        public static OrientedBoundingBox3D Create(BSplineTrack track,
                                                   ILocalTrackInfo from, ILocalTrackInfo to,
                                                   Bounds2D bounds)
        {
            // Any of the three arguments being null is reported under the name "track".
            if (track == null || from == null || to == null)
            {
                throw new ArgumentNullException("track");
            }

            var axis1 = new Vector3D(from.TrackCenter, to.TrackCenter);

            // The knots between the two locations come from the track's linearization with
            // inclination taken into account, so the sweep follows the curve and not only its
            // endpoints.
            var parametricKnotValues = track.LocalTrack.ComputeLinearizedKnotValues(
                LinearizationMode.ConsiderInclination,
                from.ParametricSplineLocation,
                to.ParametricSplineLocation);

            // in any case use all given knots to calculate a tight fit OBB
            var subset = GenerateClippingCoordinates(track, parametricKnotValues, bounds);

            return new OrientedBoundingBox3D(axis1, subset);
        }

        /// <summary>
        /// Create swept volume OrientedBoundingBox of all view matrices between start and end knot values.
        /// </summary>
        public static OrientedBoundingBox3D Create(BSplineTrack track,
                                                   double tStart, double tEnd,
                                                   Bounds2D bounds)
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            var from = track.LocalTrack.EvaluateAtParametric(tStart);
            var to = track.LocalTrack.EvaluateAtParametric(tEnd);

            // The parameters are evaluated to track locations first, so this overload behaves the
            // same as the overload that takes two locations.
            return Create(track, from, to, bounds);
        }

        /// <summary>
        ///     Generate the array of  all clipping coordinates for the range of track knot values
        ///     within the passed in bounds.
        /// </summary>
        private static IEnumerable<Point3D> GenerateClippingCoordinates(BSplineTrack track, IEnumerable<double> lknots, Bounds2D bounds)
        {
            // Each knot contributes four points, so n knots give 4n points to the box constructor.
            foreach (var lknot in lknots)
            {
                var info = track.LocalTrack.EvaluateAtParametric(lknot);
                foreach (var point in GetFrustumCenterPoints(info, bounds))
                {
                    yield return point;
                }
            }
        }

        /// <summary>
        ///     Computes the clipping coordinates for the camera along its from and to points.
        /// </summary>
        private static IEnumerable<Point3D> GetFrustumCenterPoints(ILocalTrackInfo trackInfo, Bounds2D bounds)
        {
            var lane = trackInfo.TrackCenter;
            var right = trackInfo.DirectionRight;
            var upwards = trackInfo.DirectionUpwards;

            // The four corners of the cross-section rectangle are placed in the plane spanned by
            // the right and up directions at the track centre. For example, MinX = -2 and MaxX = 2
            // put points 2 units to either side of the centre.
            yield return lane + (bounds.MinX * right) + (bounds.MinY * upwards);
            yield return lane + (bounds.MinX * right) + (bounds.MaxY * upwards);
            yield return lane + (bounds.MaxX * right) + (bounds.MinY * upwards);
            yield return lane + (bounds.MaxX * right) + (bounds.MaxY * upwards);
        }
    }
}
