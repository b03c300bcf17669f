/*
 * Builds a 100 m track from sampled points (a 50 m straight, then a 50 m left arc) with global
 * stations starting at 1000. The tests check evaluation, projection and extrapolation on that
 * track. They also check that geometry and metadata survive the byte round trip. The remaining
 * tests carry metadata onto shifted chainages. StraightAndArc supplies the points and Track wraps
 * them in a local spline and a chainage line; every track test goes through these two helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Track.Metadata.Generic;
using Brimeto.Rw.Core.Track.Metadata.Generic.Annotations;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreTrack
{
    public class TrackTests
    {
        // 50 m straight along +x from (x0, 0), then a left arc of radius 100 (centre (x0 + 50, 100)) over 50 m.
        private static List<TrackDataPoint> StraightAndArc(double x0)
        {
            var points = new List<TrackDataPoint>();
            // The bound just above 100 keeps the sample at s = 100, so there are 51 points, one
            // every 2 m of arc length.
            for (double s = 0; s <= 100.001; s += 2)
            {
                // The arc angle is (s - 50) / 100 radians, and both branches give (x0 + 50, 0) at
                // s = 50, so the joint is continuous. At s = 100 the angle is 0.5, giving x ≈ x0 +
                // 97.94 and y ≈ 12.24.
                double x = s <= 50 ? x0 + s : x0 + 50 + 100 * Math.Sin((s - 50) / 100);
                double y = s <= 50 ? 0 : 100 - 100 * Math.Cos((s - 50) / 100);
                points.Add(new TrackDataPoint(x, y, 10, 0, 1.435, Side.Left, Side.Left));
            }
            return points;
        }

        private static BSplineTrack Track(List<TrackDataPoint> points, double beginStation, TrackMetadata metadata = null)
        {
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            // The end station is the begin plus the spline's 2D length, so global stations advance
            // one to one with local length: about 1000..1100 here.
            var chainage = new ChainageLine(points.Select(p => p.GetPoint()), beginStation, beginStation + local.ReferenceSpline.Length2D());
            return new BSplineTrack(local, chainage, metadata);
        }

        [Fact]
        public void TrackOnLineAndArcEvaluatesProjectsAndRoundTrips()
        {
            // A main point at 50 sits where the straight meets the arc. This metadata is only
            // compared after the byte round trip; no test here reads its effect on the geometry.
            var metadata = new TrackMetadata(
                new ChainageMetadataItemBase[] { new TrackMainPoint(50, TrackMainPointClass.Horizontal, TrackMainPointType.UEBEGINN), new VerticalIntersectionPoint(60, 2000, 10) },
                new IntervalMetadataItemBase[] { new VerticalTrackElement(0, 10, 0, 100, 10, 0, VerticalCurveType.Parabola) }, null);
            BSplineTrack track = Track(StraightAndArc(0), 1000, metadata);

            // Local station 20 still lies on the straight, so the centre is (20, 0) and the global
            // station is 1000 + 20.
            ITrackInfo info = track.EvaluateAtLocalStation(20);
            Assert.Equal(20, info.TrackCenter.X, 2);
            Assert.Equal(0, info.TrackCenter.Y, 2);
            Assert.Equal(1020, info.GlobalStation.Value, 1);

            // 2 m left of the arc at 25 m into it.
            double a = 0.25;
            // The point is 98 m from the arc centre (50, 100) at angle 0.25, which is 25 m of arc
            // past the joint at station 50, hence station 75. Being 2 m nearer the centre puts it
            // on the left.
            var p = new Point3D(50 + 98 * Math.Sin(a), 100 - 98 * Math.Cos(a), 10);
            Assert.True(track.TryProject(false, p, true, out ITrackProjectionResult result));
            Assert.Equal(75, result.LocalStation, 1);
            Assert.Equal(1075, result.GlobalStation.Value, 1);
            // Under these arguments the left side comes out as a negative lateral offset.
            Assert.Equal(-2, result.MeasureOffsetToCenter(true, true).Lateral, 3);

            byte[] bytes = BSplineTrack.ToBytes(track);
            // FromBytes returns the index after what it read, so equality with the length shows
            // that every byte was consumed.
            int end = BSplineTrack.FromBytes(bytes, 0, out BSplineTrack copy);
            Assert.Equal(bytes.Length, end);
            ITrackInfo again = copy.EvaluateAtLocalStation(75);
            Assert.Equal(result.TrackCenter.X, again.TrackCenter.X, 4);
            Assert.Equal(result.TrackCenter.Y, again.TrackCenter.Y, 4);
            Assert.Equal(1075, again.GlobalStation.Value, 1);
            // Assert.Equal compares the collections item by item, so this relies on the metadata
            // items having value equality.
            Assert.Equal(metadata.ChainageItems, copy.Metadata.ChainageItems);
            Assert.Equal(metadata.IntervalItems, copy.Metadata.IntervalItems);
        }

        // A track with one point annotation is written to bytes and read back.
        [Fact]
        public void TrackAnnotationsRoundTrip()
        {
            var annotations = new TrackAnnotationMetadata(new TrackAnnotation[] { new TrackPointAnnotation(40, "km 1.04", "KM") });
            BSplineTrack track = Track(StraightAndArc(0), 1000, new TrackMetadata(null, null, new GenericMetadata[] { annotations }));

            byte[] bytes = BSplineTrack.ToBytes(track);
            Assert.Equal(bytes.Length, BSplineTrack.FromBytes(bytes, 0, out BSplineTrack copy));
            Assert.Equal(annotations, Assert.Single(copy.Metadata.GenericItems));
        }

        // Metadata carried onto other chainages keeps a direction change with its value.
        [Fact]
        public void CarriedMetadataKeepsItsDirectionChange()
        {
            var metadata = new TrackMetadata(null, new IntervalMetadataItemBase[] { new HorizontalDirectionChangeElement(40, 0.01) }, null);
            // The mapping adds 1000 to every chainage, so the element starting at 40 must start at
            // 1040 while its value 0.01 stays unchanged.
            var carried = new TrackMetadata(metadata, s => s + 1000);

            var element = Assert.IsType<HorizontalDirectionChangeElement>(Assert.Single(carried.IntervalItems));
            Assert.Equal(1040, element.LocalStartChainage);
            Assert.Equal(0.01, element.DirectionChange);
        }

        // Metadata carried onto other chainages moves its image annotations with the point ones.
        [Fact]
        public void CarriedMetadataMovesItsImageAnnotations()
        {
            var annotations = new TrackAnnotationMetadata(new TrackAnnotation[] { new TrackPointAnnotation(40, "km 1.04", "KM"), new TrackImageAnnotation(60, "switch.jpg", false, "W1") });
            var carried = new TrackMetadata(new TrackMetadata(null, null, new GenericMetadata[] { annotations }), s => s + 1000);

            var moved = Assert.IsType<TrackAnnotationMetadata>(Assert.Single(carried.GenericItems));
            // Both annotation kinds are shifted (40 to 1040, 60 to 1060), and their texts and
            // flags are kept.
            Assert.Equal(new TrackAnnotation[] { new TrackPointAnnotation(1040, "km 1.04", "KM"), new TrackImageAnnotation(1060, "switch.jpg", false, "W1") }, moved.Annotations);
        }

        [Theory]
        [InlineData(-5)] // before the begin
        [InlineData(130)] // beyond the end of the arc
        public void PointBeyondTheTrackDoesNotProject(double x)
        {
            BSplineTrack track = Track(StraightAndArc(0), 1000);
            // The arc ends near (97.9, 12.2), so (130, 60) lies past the end; (-5, 0) lies before
            // station 0. Both are expected to fail to project.
            Assert.False(track.TryProject(false, new Point3D(x, x < 0 ? 0 : 60, 10), true, out _));
        }

        // Beyond the begin of the straight the track is extrapolated up to the given length only.
        [Theory]
        [InlineData(0.5, true)]
        [InlineData(3, false)]
        public void ProjectionExtrapolatesUpToTheLimit(double beyond, bool projects)
        {
            BSplineTrack track = Track(StraightAndArc(0), 1000);
            // The limit is 1.0 m, so 0.5 m before the begin still projects onto the straight's
            // extension along -x and 3 m does not.
            bool result = track.TryProjectAndExtrapolate(true, new Point3D(-beyond, 0.2, 10), true, 1.0, out ITrackProjectionResult projection);
            Assert.Equal(projects, result);
            if (projects)
                Assert.Equal(-beyond, projection.TrackCenter.X, 3);
        }
    }
}
