/*
 * Builds a clearance profile whose outline changes along a track, using a callback that returns
 * outline vertices: called with two nulls it yields the static outline, called with a track and
 * track info it yields the outline at that station. Create samples the callback at chainages
 * spaced 0.25 apart or aligned to horizontal element boundaries, while CreateSimple uses a single
 * outline for the whole track. Both feed a LinearVerticesInterpolation that point tests,
 * distances, dynamic segments and throw query by local chainage. Points, the inner straight-line
 * profile and the throw reference come from the static outline, while Bounds comes from the
 * sampled outlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.CustomFunction {
    public class CustomFunctionClearanceProfile : IDynamicClearanceProfile, IClearanceProfile {
        /// <summary>
        /// Longitudinal spacing, in chainage units, between sampled outlines.
        /// </summary>
        public const double InterpolationStepSize = 0.25;
        /// <summary>
        /// Bounds of the static outline; GetThrow measures how far an interpolated outline reaches
        /// past it.
        /// </summary>
        private readonly Bounds2D profileBounds;
        private readonly LinearVerticesInterpolation interpolation;
        private readonly IClearanceProfile innerClearanceProfile;
        private readonly double[][] points;
        /// <summary>
        /// Bounds of the sampled outlines, exposed as Bounds and used for the quick rejection in
        /// IsPointInside and for the oriented box.
        /// </summary>
        private readonly Bounds2D bounds;
        private readonly string filename;
        private readonly string name;
        private readonly int totalWindingNumber;

        /// <summary>
        /// Evaluates the callback once for the static outline and once for the given track info,
        /// and stores that second outline at both track ends so interpolation returns it at every
        /// chainage.
        /// </summary>
        public static CustomFunctionClearanceProfile CreateSimple(string filename, string name, Func<BSplineTrack, ITrackInfo, Point2D[]> function, BSplineTrack track, ITrackInfo trackInfo) {
            if (track == null) {
                throw new ArgumentNullException();
            }
            if (trackInfo == null) {
                throw new ArgumentNullException();
            }
            if (function == null) {
                throw new ArgumentNullException();
            }
            // The callback must accept null arguments and then return the static outline.
            var points = function(null, null);
            var bounds = new Bounds2D(points);
            var initial = function(track, trackInfo);
            var rangeBounds = new Bounds2D(initial);
            var localChainages =
                new[] {
                    track.LocalTrack.LocalBeginStation,
                    track.LocalTrack.LocalEndStation
                };
            var vertices =
                new[] {
                    initial,
                    initial
                };
            var function1 = new LinearVerticesInterpolation(localChainages, vertices);

            return new CustomFunctionClearanceProfile(points, function1, bounds, rangeBounds, filename, name);
        }

        /// <summary>
        /// Samples the callback at every computed chainage and returns null as soon as cancellation
        /// is seen before a sample. Progress reports 100 * i / n, so with 5 samples it reports 0,
        /// 20, 40, 60, 80 and never 100.
        /// </summary>
        public static CustomFunctionClearanceProfile Create(string filename, string name, Func<BSplineTrack, ITrackInfo, Point2D[]> function, BSplineTrack track, IProgress<int> progressCallback, CancellationToken ct) {
            if (track == null) {
                throw new ArgumentNullException();
            }
            if (progressCallback == null) {
                throw new ArgumentNullException();
            }
            var points = function(null, null);
            var hasTrackElements = track.Metadata.HorizontalElements.Any();
            // With horizontal elements the samples sit 0.0005 inside each element's ends; without
            // them they are spread evenly over the track.
            var localChainages = hasTrackElements ? ComputeLongitudinalFromTrackElements(track) : ComputeLongitudinalConstant(track);
            var chainageCount = localChainages.Length;
            var vertices = new Point2D[chainageCount][];
            // Seeding with the first static vertex means the box starts from real data, so the
            // static outline needs at least one vertex.
            var bounds = ComputeBounds(points[0], points[0], points);
            var rangeBounds = new Bounds2D(bounds.MinX, bounds.MinY, bounds.MaxX, bounds.MaxY);
            int i;
            for (i = 0; i < chainageCount; ++i) {
                if (ct.IsCancellationRequested) {
                    return null;
                }
                var trackInfo = track.EvaluateAtLocalStation(localChainages[i]);
                vertices[i] = function(track, trackInfo);
                // rangeBounds grows to enclose the static outline and every sampled outline.
                rangeBounds = ComputeBounds(rangeBounds.Min, rangeBounds.Max, vertices[i]);
                progressCallback.Report(100 * i / chainageCount);
            }
            var function1 = new LinearVerticesInterpolation(localChainages, vertices);

            return new CustomFunctionClearanceProfile(points, function1, bounds, rangeBounds, filename, name);
        }

        /// <summary>
        /// Example: a length of 1.1 gives Ceiling(4.4) + 1 = 6 samples with step 0.22, covering
        /// begin to end inclusive.
        /// </summary>
        private static double[] ComputeLongitudinalConstant(BSplineTrack track) {
            var beginChainage = track.LocalBeginStation;
            var endChainage = track.LocalEndStation;
            var length = endChainage - beginChainage;
            var count = (int)Math.Ceiling(length / InterpolationStepSize) + 1;
            var step = length / (count - 1);
            var result = new double[count];
            int i;
            for (i = 0; i < count; ++i) {
                result[i] = beginChainage + i * step;
            }
            return result;
        }

        /// <summary>
        /// Walks the horizontal elements in order from the track begin, keeping last as the most
        /// recent chainage written, and finishes with the exact track end when elements stop short
        /// of it.
        /// </summary>
        private static double[] ComputeLongitudinalFromTrackElements(BSplineTrack track) {
            var startTolerance = 0.001 / 2;
            var endTolerance = 0.001 / 2;
            var beginChainage = track.LocalBeginStation;
            var endChainage = track.LocalEndStation;
            var result = new List<double>((int)((endChainage - beginChainage) / InterpolationStepSize));
            var last = beginChainage;
            result.Add(last);
            foreach (HorizontalTrackElement trackElement in track.Metadata.HorizontalElements) {
                // Skips elements no longer than 0.002 (twice both tolerances) and elements ending
                // before the last written chainage.
                if (trackElement.Length <= (startTolerance + endTolerance) * 2 || trackElement.LocalEndChainage < last) {
                    continue;
                }
                // Elements starting at or after the track end close the walk.
                if (trackElement.LocalStartChainage >= endChainage) {
                    break;
                }
                var startChainage = trackElement.LocalStartChainage + startTolerance;
                var endChainage1 = Math.Min(trackElement.LocalEndChainage - endTolerance, endChainage);
                // When there is a gap before the element, its first sample goes 0.0005 after its
                // start.
                if (last < trackElement.LocalStartChainage) {
                    result.Add(startChainage);
                    last = startChainage;
                }
                last = WriteChainages(result, last, endChainage1);
                // The element end becomes a new sample if it lies more than 0.001 past the last
                // step; otherwise it replaces that step, e.g. last 10.9990 and end 10.9995 leave
                // only 10.9995.
                if (endChainage1 - last > endTolerance * 2) {
                    result.Add(endChainage1);
                }
                else {
                    result[result.Count - 1] = endChainage1;
                }
                last = endChainage1;
            }
            // The remainder after the last element gets 0.25 steps below end minus 0.001, then the
            // exact track end is appended.
            if (last < endChainage) {
                WriteChainages(result, last, endChainage - endTolerance * 2);
                result.Add(endChainage);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Appends 0.25 steps that stay strictly below stop and returns the last value written, or
        /// the incoming last when none fit.
        /// </summary>
        private static double WriteChainages(List<double> result, double last, double stop) {
            while (last + InterpolationStepSize < stop) {
                last += InterpolationStepSize;
                result.Add(last);
            }
            return last;
        }

        /// <summary>
        /// Grows the box spanned by min and max until it encloses every point.
        /// </summary>
        private static Bounds2D ComputeBounds(Point2D min, Point2D max, Point2D[] points) {
            double minX = min.X;
            double minY = min.Y;
            double maxX = max.X;
            double maxY = max.Y;
            foreach (Point2D point in points) {
                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);
            }

            return new Bounds2D(minX, minY, maxX, maxY);
        }

        private CustomFunctionClearanceProfile(
            Point2D[] points,
            LinearVerticesInterpolation function,
            Bounds2D rangeBounds,
            Bounds2D bounds,
            string filename,
            string name) {
            this.interpolation = function ?? throw new ArgumentNullException();
            // Each static vertex becomes a coordinate array; Points and Linearized return this
            // same array.
            this.points = points.Select(p => p.ToArray()).ToArray();
            this.profileBounds = rangeBounds;
            this.bounds = bounds;
            this.filename = filename;
            this.name = name;
            // The inner profile and the total winding number are computed from the static outline,
            // not from interpolated ones.
            this.innerClearanceProfile = StraightLinesClearanceProfile.Create(filename, this.Points);
            this.totalWindingNumber = ClearanceProfileBase.ComputeOriginWindingNumber(this.Points);
        }

        public IClearanceProfile InnerClearanceProfile => this.innerClearanceProfile;

        public double[][] Points => this.points;

        public double[][] Linearized => this.Points;

        public Bounds2D Bounds => this.bounds;

        public string Filename => this.filename;

        public string Name => this.name;

        public int TotalWindingNumber => this.totalWindingNumber;

        /// <summary>
        /// Rejects points outside Bounds first, then treats a nonzero winding number around the
        /// outline interpolated at the chainage as inside.
        /// </summary>
        public bool IsPointInside(double x, double y, double localChainage) {
            Bounds2D bounds = this.Bounds;
            if (bounds.DoesNotContain(x, y)) {
                return false;
            }
            double[][] vertices = this.interpolation.InterpolateVertices(localChainage);
            return ClearanceProfileBase.ComputeWindingNumber(x, y, vertices) != 0;
        }

        public OrientedBoundingBox3D ComputeOientedBoundingBoxAlongTrack(
            BSplineTrack track,
            ILocalTrackInfo from,
            ILocalTrackInfo to,
            double tolerance) {
            if (tolerance < 0.0) {
                throw new ArgumentOutOfRangeException("Tolerance must not be negative, but is " + tolerance.ToString() + '.');
            }
            // The box is built from Bounds widened by the tolerance.
            Bounds2D bounds = this.Bounds.GetExtended(tolerance);
            return OrientedBoundingBox3D.Create(track, from, to, bounds);
        }

        /// <summary>
        /// Returns the distance to the nearest segment of the interpolated outline; the segment
        /// index is discarded.
        /// </summary>
        public double ComputeDistanceToProfile(double x, double y, double localChainage) {
            double[][] vertices = this.interpolation.InterpolateVertices(localChainage);
            int num;
            return ClearanceProfileBase.FindNearestSegmentDistance(x, y, vertices, out num);
        }

        public IEnumerable<ISegment2D> GetStaticSegments() {
            return GetSegments(this.Points);
        }

        public double[][] GetLinearizedProfileForRendering(double localChainage) {
            return this.interpolation.InterpolateVertices(localChainage);
        }

        public IEnumerable<ISegment2D> GetDynamicSegments(double localChainage) {
            return GetSegments(this.interpolation.InterpolateVertices(localChainage));
        }

        /// <summary>
        /// Closes the polygon by pairing the last vertex with the first and skips zero-length
        /// segments such as repeated vertices.
        /// </summary>
        private static IEnumerable<ISegment2D> GetSegments(double[][] vertices) {
            int num = vertices.Length;
            for (int index = 0; index < num; ++index) {
                var point1 = new Point2D(vertices[index]);
                var point2 = new Point2D(vertices[(index + 1) % num]);
                if (!(point1.SquaredDistance(point2) > 0.0))
                    continue;
                yield return new LineSegment2D(point1, point2);
            }
        }

        /// <summary>
        /// Throw is how far the interpolated outline reaches past the static outline's bounds to
        /// the left, right and top, each clamped at 0, with bottom fixed at 0. Example: static MinX
        /// -1.6 and interpolated MinX -1.7 give left 0.1.
        /// </summary>
        public DynamicClearanceOffset GetThrow(double localChainage) {
            Bounds2D profileBounds = this.profileBounds;
            Point2D[] numArray = this.interpolation.InterpolatePoints(localChainage);
            Bounds2D bounds2D1 = ComputeBounds(numArray[0], numArray[0], numArray);
            Bounds2D bounds2D2 = bounds2D1;
            double left = Math.Max(0.0, profileBounds.MinX - bounds2D2.MinX);
            double right = Math.Max(0.0, bounds2D2.MaxX - profileBounds.MaxX);
            double top = Math.Max(0.0, bounds2D2.MaxY - profileBounds.MaxY);
            return new DynamicClearanceOffset(localChainage, left, right, top, 0.0);
        }

        public override string ToString() {
            return this.Name;
        }
    }
}
