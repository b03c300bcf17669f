/*
 * Checks track merging and track comparison on straight tracks from Straight, whose local stations
 * match their x coordinates when x0 is 0. TrackMerge.TryCreate must succeed before CreateTrack
 * builds the merged track for a strategy. The merged track is then probed by projection or by
 * evaluation at local stations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;
using Brimeto.Rw.Core.Track.TrackComparison;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreTrack
{
    public class MergeTests
    {
        // A straight track along +x from x0 to x1 at height 10.
        private static BSplineTrack Straight(double x0, double x1, double y = 0, double cant = 0, double gauge = 1.435)
        {
            // Points are 2 m apart, and the 1e-9 slack keeps x1 in the list despite rounding in
            // the repeated addition, so Straight(0, 100) yields 51 points.
            var points = new List<TrackDataPoint>();
            for (double x = x0; x <= x1 + 1e-9; x += 2)
                points.Add(new TrackDataPoint(x, y, 10, cant, gauge, Side.Left, Side.Left));
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            // The chainage runs from x0 to x1 over the same points, so a track built from x0 = 0
            // has its local stations equal to x.
            var chainage = new ChainageLine(points.Select(p => p.GetPoint()), x0, x1);
            return new BSplineTrack(local, chainage);
        }

        [Theory]
        [InlineData(TrackMergeStrategy.StandardSymmetric)]
        [InlineData(TrackMergeStrategy.PreferLeftTrack)]
        [InlineData(TrackMergeStrategy.PreferRightTrack)]
        public void OverlappingTracksMergeIntoOne(TrackMergeStrategy strategy)
        {
            // The tracks overlap by 6 m, from 94 to 100, so every strategy must give a merged
            // length of 194 (0 to 194).
            var first = new TrackSegment("a", Straight(0, 100));
            var second = new TrackSegment("b", Straight(94, 194));

            Assert.True(TrackMerge.TryCreate(first, second, TrackMergeSettings.Default, out TrackMerge merge));
            BSplineTrack merged = merge.CreateTrack(strategy);

            Assert.Equal(194, merged.LocalEndStation - merged.LocalBeginStation, 1);
            // The probe at x = 97 lies inside the overlap, 1 m toward +y, and its lateral of -1
            // shows that the merged centre stays on y = 0 there.
            Assert.True(merged.TryProject(false, new Point3D(97, 1, 10), true, out ITrackProjectionResult result));
            Assert.Equal(-1, result.MeasureOffsetToCenter(true, true).Lateral, 3);
        }

        // A 3 m gap is bridged from the cant and gauge of the left end to those of the right
        // start, so both ends keep their own values.
        [Fact]
        public void GapBridgeKeepsTheCantAndGaugeOfBothEnds()
        {
            var first = new TrackSegment("a", Straight(0, 100));
            var second = new TrackSegment("b", Straight(103, 203, cant: 0.02, gauge: 1.445));

            Assert.True(TrackMerge.TryCreate(first, second, TrackMergeSettings.Default, out TrackMerge merge));
            BSplineTrack merged = merge.CreateTrack(TrackMergeStrategy.StandardSymmetric);
            // Offsets 100 and 103 from the begin station land on the last point of the first track
            // and the first point of the second, at the two edges of the bridged gap. The cant
            // given to TrackDataPoint is read back as Inclination.
            ITrackInfo leftEnd = merged.EvaluateAtLocalStation(merged.LocalBeginStation + 100);
            ITrackInfo rightStart = merged.EvaluateAtLocalStation(merged.LocalBeginStation + 103);

            Assert.Equal(0, leftEnd.Inclination, 3);
            Assert.Equal(1.435, leftEnd.Gauge, 3);
            Assert.Equal(0.02, rightStart.Inclination, 3);
            Assert.Equal(1.445, rightStart.Gauge, 3);
        }

        [Fact]
        public void TrackComparedWithItselfHasNoDeltas()
        {
            BSplineTrack track = Straight(0, 100);
            ITrackInfo info = track.EvaluateAtLocalStation(40);

            // Evaluating a track at station 40 and comparing that info with the same track must
            // give the same direction and zero deltas to six decimals.
            Assert.True(TrackInfoComparison.TryCompare(info, track, true, true, out TrackInfoComparison comparison));
            Assert.True(comparison.IsSameDirection);
            Assert.Equal(0, comparison.DeltaTrackCenter.Lateral, 6);
            Assert.Equal(0, comparison.DeltaTrackCenter.Height, 6);
            Assert.Equal(0, comparison.DeltaGauge, 6);
        }

        [Fact]
        public void ParallelTrackComparesWithItsOffset()
        {
            // The second track runs along y = 0.5, and only the size of the lateral delta is
            // checked, so its sign is left open.
            Assert.True(TrackInfoComparison.TryCompare(Straight(0, 100).EvaluateAtLocalStation(40), Straight(0, 100, 0.5), true, true,
                                                       out TrackInfoComparison comparison));
            Assert.Equal(0.5, Math.Abs(comparison.DeltaTrackCenter.Lateral), 6);
        }
    }
}
