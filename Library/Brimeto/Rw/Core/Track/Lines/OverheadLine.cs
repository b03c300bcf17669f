/*
 * Models an overhead contact wire as a B-spline through node points, plus a list of named points
 * such as poles and intervals placed on it. Pole positions are projected onto the spline, and the
 * projection helper is built lazily and dropped whenever the spline is replaced. Track queries
 * project track positions onto the wire to get stagger and height, or a wire point midway between
 * two points along a track. Static helpers extend a line with new nodes and poles, or join two
 * lines whose ends lie within a distance limit, resampling both splines and renumbering clashing
 * point numbers.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Collections;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.VectorMath;

#endregion

namespace Brimeto.Rw.Core.Track.Lines
{
    public class OverheadLine : ILine
    {
        public const double SplineMinPointDistance = 1.0;
        /// <summary>
        /// End distances at or above this value make TestVectorTowardsPoint return DontMerge.
        /// </summary>
        public const double MaximumGapOverlapLength = 10.0;

        private BSplineProjection projection;
        private BSpline spline;
        private string lineNumber;
        private string referenceTrackName;

        /// <summary>
        /// The collection instance never changes, so ExtendLine adds to the same collection that
        /// observers of Points already hold.
        /// </summary>
        private readonly ObservableCollection<OverheadLinePoint> points;

        /// <summary>
        /// The spline must be set first, because GetLinePoints projects poles through Projection,
        /// which is built from Line. The collection constructor enumerates the lazy sequence at
        /// once, so the poles are projected here and named P1, P2 and so on in input order.
        /// </summary>
        public OverheadLine(IEnumerable<Point3D> nodes, IEnumerable<Point3D> poles, string trackName)
        {
            Line = new BSpline(nodes, SplineMinPointDistance);

            points = new ObservableCollection<OverheadLinePoint>(GetLinePoints(poles, Projection));
            ReferenceTrackName = trackName;
        }

        public OverheadLine(IEnumerable<Point3D> nodes, IEnumerable<OverheadLinePoint> points, string trackName)
        {
            Line = new BSpline(nodes, SplineMinPointDistance);
            this.points = new ObservableCollection<OverheadLinePoint>(points);
            ReferenceTrackName = trackName;
        }

        public OverheadLine(BSpline spline, IEnumerable<OverheadLinePoint> points, string trackName)
        {
            Line = spline;
            this.points = new ObservableCollection<OverheadLinePoint>(points);
            ReferenceTrackName = trackName;
        }

        public string LineNumber {
            get => lineNumber;
            set => lineNumber = value;
        }

        public string ReferenceTrackName {
            get => referenceTrackName;
            set => referenceTrackName = value;
        }

        public BSpline Line {
            get => spline;
            // Clearing the cached projection makes the next Projection call build one for the new
            // spline. Without this, ExtendLine would project new poles onto the old wire.
            private set {
                spline = value;
                projection = null;
            }
        }

        public BSplineProjection Projection => projection ?? (projection = BSplineProjection.CreateProjection(Line, true));

        public double Length => Line?.Length() ?? 0;

        public ObservableCollection<OverheadLinePoint> Points => points;

        /// <summary>
        /// Projects the track centre onto the wire and computes the 3D offset in the frame given by
        /// the track inclination. Only the lateral part (stagger) and the height are kept. Returns
        /// false for null track info or an invalid projection.
        /// </summary>
        public bool TryGetHeightAndStagger(ILocalTrackInfo trackInfo, out CoordinateOffset offset)
        {
            offset = default(CoordinateOffset);
            if (trackInfo == null) {
                return false;
            }

            var projectionResult = Projection.Project(trackInfo.TrackCenter);
            if (!projectionResult.IsValid()) return false;

            var offsetRaw = default(CoordinateOffset3D);
            offsetRaw = projectionResult.CalculateCoordinateOffset(trackInfo.Inclination);
            offset = new CoordinateOffset(offsetRaw.Lateral, offsetRaw.Height);

            return true;
        }

        /// <summary>
        /// Projects both points onto the track and averages their local stations, for example 120
        /// and 180 give 150. The track centre at that station is then projected onto the wire, so
        /// the result lies on the wire and not on the track.
        /// </summary>
        public bool TryGetMidPoint(OverheadLinePoint p1, OverheadLinePoint p2, BSplineTrack track, out Point3D midPoint)
        {
            midPoint = default(Point3D);
            if (track == null) {
                return false;
            }

            if (!track.TryProject(true, p1.Coordinate, true, out var track1Proj)) return false;

            if (!track.TryProject(true, p2.Coordinate, true, out var track2Proj)) return false;

            double localStation = 0.5 * track1Proj.LocalStation + 0.5 * track2Proj.LocalStation;

            var info = track.EvaluateAtLocalStation(localStation);
            var projectionResult = Projection.Project(info.TrackCenter);

            if (!projectionResult.IsValid()) return false;

            midPoint = projectionResult.PointOnSpline;

            return true;
        }

        /// <summary>
        /// Builds a new spline from samples taken every 1 unit in reverse order. The point list is
        /// copied as it is, with the same point objects in the same order.
        /// </summary>
        public OverheadLine RevertDirection()
        {
            var l = new BSpline(PointsDefinition(1).Reverse(), SplineMinPointDistance);
            var p = Points.ToList();
            return new OverheadLine(l, p, ReferenceTrackName);
        }

        /// <summary>
        /// Samples at stations 0, minDistance, 2·minDistance and so on while below the length, then
        /// always adds the end point. For example, length 2.5 with step 1 gives 0, 1, 2 and 2.5;
        /// length 0 gives only the point at 0.
        /// </summary>
        private IEnumerable<Point3D> PointsDefinition(double minDistance)
        {
            double splineLength = Line.Length();
            for (double station = 0; station < splineLength; station += minDistance) {
                yield return Line.EvaluateAtStation(station, 0, splineLength);
            }

            yield return Line.EvaluateAtStation(splineLength, 0, splineLength);
        }

        /// <summary>
        /// Changes the given line and both lists in place. rawNodes needs at least one element,
        /// because its first and last items are read. The line's direction is taken from parameter
        /// 0 to 0.1, and the new nodes' direction from the first to the last raw node.
        /// </summary>
        public static OverheadLine ExtendLine(OverheadLine line, List<Point3D> rawNodes, List<Point3D> poles)
        {
            if (line == null) throw new InvalidOperationException(StringConstants.OverheadLineIsNullOrEmpty);
            if (rawNodes == null) throw new InvalidOperationException(StringConstants.OverheadLineIsNullOrEmpty);
            if (poles == null) throw new InvalidOperationException(StringConstants.OverheadLineIsNullOrEmpty);

            var t1 = new Vector3D(line.Line.EvaluateAtParametric(0), line.Line.EvaluateAtParametric(0.1));
            var t2 = new Vector3D(rawNodes[0], rawNodes[rawNodes.Count - 1]);

            var direction = Direction.Ascending;
            // If the two directions are more than 90° apart, the new nodes and poles are reversed
            // and placed before the existing samples. Otherwise they are appended after them.
            if (t1.Angle(t2) > Math.PI / 2) {
                direction = Direction.Descending;
                rawNodes.Reverse();
                poles.Reverse();
            }

            // The existing wire is resampled densely, every 0.001 units, so the rebuilt spline
            // keeps its shape.
            var newNodes = new List<Point3D>(line.PointsDefinition(0.001));
            if (direction == Direction.Ascending)
                newNodes.AddRange(rawNodes);
            else
                newNodes.InsertRange(0, rawNodes);

            line.Line = new BSpline(newNodes, SplineMinPointDistance);

            // New poles continue the numbering after the existing poles. For example, 4 existing
            // poles make the new ones P5, P6 and so on.
            int numberOfPoles = line.Points.Count(p => p.Type == OverheadLinePointType.Pole);

            foreach (var linePoint in GetLinePoints(poles, line.Projection, numberOfPoles)) {
                line.Points.Add(linePoint);
            }

            return line;
        }

        /// <summary>
        /// Tests both orders. A result for line1 that compares above DontMerge makes line1 lead the
        /// join; otherwise line2 leads, using its own result.
        /// </summary>
        public static bool TryMergeLines(OverheadLine line1, OverheadLine line2, out OverheadLine mergedLine)
        {
            mergedLine = null;
            if (line1 == null) return false;
            if (line2 == null) return false;

            var r1 = ShouldMerge(line1.Line, line2.Line);
            var r2 = ShouldMerge(line2.Line, line1.Line);

            if (r1 == MergeChoice.DontMerge && r2 == MergeChoice.DontMerge) return false;
            if (r1 > MergeChoice.DontMerge) {
                mergedLine = JoinLines(line1, line2, r1);
                return true;
            }

            mergedLine = JoinLines(line2, line1, r2);
            return true;
        }

        public static bool CanBeMerged(OverheadLine line1, OverheadLine line2)
        {
            if (line1 == null) return false;
            if (line2 == null) return false;

            var r1 = ShouldMerge(line1.Line, line2.Line);
            if (r1 != MergeChoice.DontMerge) return true;

            var r2 = ShouldMerge(line2.Line, line1.Line);

            return r2 != MergeChoice.DontMerge;
        }

        /// <summary>
        /// Picks the order and direction, builds the joined node list, renumbers points and
        /// resamples into a new spline. The reference track name comes from the line1 argument.
        /// </summary>
        private static OverheadLine JoinLines(OverheadLine line1, OverheadLine line2, MergeChoice join)
        {
            if (join == MergeChoice.DontMerge) return null;

            var (match, other) = GetMatchOtherLines(line1, line2);

            var newBSpline = BSpline(match, other, join);
            var newPoints = NewPoints(match, other);

            return new OverheadLine(new BSpline(newBSpline, SplineMinPointDistance), newPoints, line1.ReferenceTrackName);
        }

        /// <summary>
        /// If the chords from start to end differ by more than 90°, line2 is replaced by a reversed
        /// copy, and the original is left unchanged. The line whose end lies closer to the other's
        /// start goes first; on a tie, line1 goes first.
        /// </summary>
        private static (OverheadLine, OverheadLine) GetMatchOtherLines(OverheadLine line1, OverheadLine line2)
        {
            var line1Start = line1.Line.EvaluateAtParametric(0);
            var line1End = line1.Line.EvaluateAtParametric(1);
            var t1 = new Vector3D(line1Start, line1End);

            var line2Start = line2.Line.EvaluateAtParametric(0);
            var line2End = line2.Line.EvaluateAtParametric(1);
            var t2 = new Vector3D(line2Start, line2End);

            var otherLine = line2;
            if (t1.Angle(t2) > Math.PI / 2)
                otherLine = line2.RevertDirection();

            var distStartEnd = new Vector3D(line1.Line.EvaluateAtParametric(1), otherLine.Line.EvaluateAtParametric(0)).Length();
            var distEndStart = new Vector3D(otherLine.Line.EvaluateAtParametric(1), line1.Line.EvaluateAtParametric(0)).Length();

            if (distStartEnd <= distEndStart)
                return (line1, otherLine);

            return (otherLine, line1);
        }

        /// <summary>
        /// For a gap, both samplings are simply joined. For an overlap, a sample of the second line
        /// is kept only if it lies ahead of the first line's end along that line's chord. For
        /// example, with a chord from x=0 to x=100, a sample at x=95 is dropped and one at x=101 is
        /// kept.
        /// </summary>
        private static IEnumerable<Point3D> BSpline(OverheadLine first, OverheadLine second, MergeChoice join)
        {
            if (join == MergeChoice.Tail2Gap2Head)
                return first.PointsDefinition(1).Concat(second.PointsDefinition(1)).ToList();

            var firstPoint = first.Line.EvaluateAtParametric(0);
            var lastPoint = first.Line.EvaluateAtParametric(1);

            var v1 = new Vector3D(firstPoint, lastPoint);

            return first.PointsDefinition(1).Concat(second.PointsDefinition(1).Where(p => {
                var v2 = new Vector3D(lastPoint, p);
                return v2.DotProduct(v1) > 0;
            })).ToList();
        }

        /// <summary>
        /// Keeps the points of the first line, then appends those of the second. A second-line
        /// number that already appears, including among points added earlier in this loop, is
        /// renamed. Pole and interval counts of the first line serve as renumbering offsets.
        /// </summary>
        private static List<OverheadLinePoint> NewPoints(OverheadLine first, OverheadLine second)
        {
            var newPoints = new List<OverheadLinePoint>(first.Points);
            int posIndex = first.Points.Count(p => p.Type == OverheadLinePointType.Pole);
            int intIndex = first.Points.Count(p => p.Type == OverheadLinePointType.Interval);

            foreach (var bPoint in second.Points) {
                if (newPoints.Select(p => p.PointNumber).Contains(bPoint.PointNumber)) {
                    string newPointNumber;
                    if (bPoint.Type == OverheadLinePointType.Pole)
                        newPointNumber = GetNewPoleNumber(bPoint, ref posIndex, "P");
                    else if (bPoint.Type == OverheadLinePointType.Interval)
                        newPointNumber = GetNewPoleNumber(bPoint, ref intIndex, "H");
                    else
                        newPointNumber = bPoint.PointNumber + "_E";

                    newPoints.Add(new OverheadLinePoint(newPointNumber, bPoint.Type, bPoint.Coordinate));
                }
                else
                    newPoints.Add(bPoint);
            }

            return newPoints;
        }

        /// <summary>
        /// Parses the number after the first character and adds the offset; for example, "P3" with
        /// 5 existing poles becomes "P8", and the offset stays the same. If the text is not
        /// numeric, the result is the prefix plus the offset, and the offset is then incremented.
        /// </summary>
        private static string GetNewPoleNumber(OverheadLinePoint bPoint, ref int index, string prefix)
        {
            string newPointNumber;
            if (int.TryParse(bPoint.PointNumber.Substring(1), NumberStyles.Any, CultureInfo.InvariantCulture, out var outputBPoint))
                newPointNumber = prefix + (outputBPoint + index);
            else {
                newPointNumber = prefix + index;
                index++;
            }

            return newPointNumber;
        }

        /// <summary>
        /// d is the tangent at parameter 1, and the tangent at parameter 0 is negated so it points
        /// outward from the start. Three cases are tried in order: this end toward the other's
        /// start, this start toward the other's start, and this end toward the other's end. The
        /// first result that is not DontMerge is returned.
        /// </summary>
        private static MergeChoice ShouldMerge(BSpline line, BSpline other)
        {
            var f = line.EvaluateAtParametric(1, out var d);
            var l = line.EvaluateAtParametric(0, out var startDirection);
            startDirection = -startDirection;
            if (TestVectorTowardsPoint(f, other.EvaluateAtParametric(0), d) != MergeChoice.DontMerge) return TestVectorTowardsPoint(f, other.EvaluateAtParametric(0), d);
            if (TestVectorTowardsPoint(l, other.EvaluateAtParametric(0), startDirection) != MergeChoice.DontMerge) return TestVectorTowardsPoint(l, other.EvaluateAtParametric(0), startDirection);

            return TestVectorTowardsPoint(f, other.EvaluateAtParametric(1), d);
        }

        /// <summary>
        /// Distance 10 or more gives DontMerge, and distance 0 gives an overlap whatever the
        /// direction. Otherwise the normalized dot product of the gap vector with the direction
        /// decides: above 0.707 gives a gap join, below -0.5 gives an overlap, and values in
        /// between give DontMerge.
        /// </summary>
        private static MergeChoice TestVectorTowardsPoint(Point3D from, Point3D to, Vector3D direction)
        {
            var distance = Point3D.Distance(from, to);
            if (distance >= MaximumGapOverlapLength) return MergeChoice.DontMerge;
            if (distance <= 0) return MergeChoice.Tail2Overlap2Head;

            if (Vector3D.DotProductNormalized(new Vector3D(from, to), direction) > 0.707) return MergeChoice.Tail2Gap2Head;
            if (Vector3D.DotProductNormalized(new Vector3D(from, to), direction) < -0.5) return MergeChoice.Tail2Overlap2Head;

            return MergeChoice.DontMerge;
        }

        /// <summary>
        /// Lazy: each pole is snapped to its projected point on the spline and named "P" plus
        /// (prefixIndex + 1), then the next number, and so on.
        /// </summary>
        private static IEnumerable<OverheadLinePoint> GetLinePoints(IEnumerable<Point3D> poles, BSplineProjection projection, int prefixIndex = 0)
        {
            int countPoles = 1;
            foreach (var pole in poles) {
                var projectionResult = projection.Project(pole);
                yield return new OverheadLinePoint("P" + (countPoles + prefixIndex), OverheadLinePointType.Pole, projectionResult.PointOnSpline);
                countPoles++;
            }
        }
    }
}
