/*
 * Answers clearance queries for one local chainage against the profile outline interpolated for
 * that chainage. Inside tests use a winding number, and distances use the nearest segment. The
 * combined Bounds serves both as a quick rejection and as the extent of the bounding box, so it
 * must enclose every simulated vertex. The throw compares the box of the interpolated points with
 * the static profile's own bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic
{
    /// <summary>
    /// A static clearance profile together with its vertices simulated along the track: the
    /// vertices at a local chainage are interpolated between the simulated chainages, and the
    /// throw is how far they reach beyond the static profile's bounds.
    /// </summary>
    public abstract class DynamicClearanceProfileBase2 : IDynamicClearanceProfile
    {
        private readonly IClearanceProfile clearanceProfile;
        private readonly LinearVerticesInterpolation interpolation;
        private readonly Bounds2D bounds;
        private readonly string filename;
        private readonly string name;

        /// <param name="clearanceProfile">The static profile.</param>
        /// <param name="interpolation">Its vertices (same order) per simulated local chainage.</param>
        /// <param name="bounds">Bounds of the static profile and of all simulated vertices.</param>
        protected DynamicClearanceProfileBase2(IClearanceProfile clearanceProfile, LinearVerticesInterpolation interpolation, Bounds2D bounds, string filename, string name)
        {
            this.clearanceProfile = clearanceProfile ?? throw new ArgumentNullException(nameof(clearanceProfile));
            this.interpolation = interpolation ?? throw new ArgumentNullException(nameof(interpolation));
            this.bounds = bounds;
            this.filename = filename;
            this.name = name;
        }

        public IClearanceProfile InnerClearanceProfile => clearanceProfile;
        public double[][] Points => clearanceProfile.Points;
        public double[][] Linearized => clearanceProfile.Linearized;
        public Bounds2D Bounds => bounds;
        public string Filename => filename;
        public string Name => name;
        public int TotalWindingNumber => clearanceProfile.TotalWindingNumber;

        public bool IsPointInside(double x, double y, double localChainage)
        {
            // Bounds covers the static profile and all simulated vertices, so a point outside it
            // is outside at every chainage and skips the interpolation.
            if (Bounds.DoesNotContain(x, y))
                return false;
            // Any nonzero winding number counts as inside, whichever way the vertices run.
            return ClearanceProfileBase.ComputeWindingNumber(x, y, interpolation.InterpolateVertices(localChainage)) != 0;
        }

        public OrientedBoundingBox3D ComputeOientedBoundingBoxAlongTrack(BSplineTrack track, ILocalTrackInfo from, ILocalTrackInfo to, double tolerance)
        {
            if (tolerance < 0.0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance.ToString());
            // Uses the combined Bounds, not the static profile's, so the box also holds the
            // simulated vertices.
            return OrientedBoundingBox3D.Create(track, from, to, Bounds.GetExtended(tolerance));
        }

        public double ComputeDistanceToProfile(double x, double y, double localChainage)
        {
            // The nearest segment itself is discarded; only its distance from the interpolated
            // outline is returned.
            return ClearanceProfileBase.FindNearestSegmentDistance(x, y, interpolation.InterpolateVertices(localChainage), out _);
        }

        public IEnumerable<ISegment2D> GetStaticSegments() => clearanceProfile.GetStaticSegments();

        public double[][] GetLinearizedProfileForRendering(double localChainage) => interpolation.InterpolateVertices(localChainage);

        public IEnumerable<ISegment2D> GetDynamicSegments(double localChainage)
        {
            var vertices = interpolation.InterpolateVertices(localChainage);
            int n = vertices.Length;
            for (int i = 0; i < n; i++)
            {
                var p1 = new Point2D(vertices[i]);
                // The modulo closes the outline by joining the last vertex to the first, so n
                // vertices give at most n segments.
                var p2 = new Point2D(vertices[(i + 1) % n]);
                // Coincident consecutive vertices would make zero-length segments; they are
                // skipped, so fewer than n segments may be yielded.
                if (p1.SquaredDistance(p2) > 0.0)
                    yield return new LineSegment2D(p1, p2);
            }
        }

        public DynamicClearanceOffset GetThrow(double localChainage)
        {
            var profileBounds = clearanceProfile.Bounds;
            var simulated = new Bounds2D(interpolation.InterpolatePoints(localChainage));
            // Each side is how far the simulated box reaches past the static box, clamped at 0, in
            // the order min-X, max-X, max-Y, min-Y. For example, a static MaxX of 1.6 and a
            // simulated MaxX of 1.75 give 0.15 on that side, while a simulated MinX of -1.5
            // against a static -1.6 gives 0.
            return new DynamicClearanceOffset(localChainage,
                Math.Max(0.0, profileBounds.MinX - simulated.MinX),
                Math.Max(0.0, simulated.MaxX - profileBounds.MaxX),
                Math.Max(0.0, simulated.MaxY - profileBounds.MaxY),
                Math.Max(0.0, profileBounds.MinY - simulated.MinY));
        }

        public override string ToString() => Name;
    }
}
