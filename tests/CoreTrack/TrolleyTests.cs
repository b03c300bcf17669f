/*
 * Checks that trolley prism measurements project onto a straight reference track and that
 * PrismReduction turns dense prisms into track centre infos. StraightTrack has 51 points from x =
 * 0 to 100 with chainage 500 to 600, so local station s maps to global station 500 + s. Each
 * projection case places a TrolleyMeasurement at a known rail point, calls
 * TryProjectAndExtrapolate and reads the deltas from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreTrack
{
    public class TrolleyTests
    {
        private static BSplineTrack StraightTrack()
        {
            var points = Enumerable.Range(0, 51).Select(i => new TrackDataPoint(2 * i, 0, 10, 0, 1.435, Side.Left, Side.Left)).ToList();
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            return new BSplineTrack(local, new ChainageLine(points.Select(p => p.GetPoint()), 500, 600));
        }

        // A prism on the fixed (left) rail, measured 10 mm right of the design rail, pushed in chainage direction.
        [Fact]
        public void PrismMeasurementProjectsOntoStraightTrack()
        {
            BSplineTrack track = StraightTrack();
            Point3D rail = track.EvaluateAtLocalStation(30).LeftRailAtInnerEdge;
            // The prism moves 0.01 m toward -y and has a zero offset vector. The whole shift must
            // therefore show up as a lateral delta of +0.01, with height and gauge unchanged.
            var measurement = new TrolleyMeasurement(new Point3D(rail.X, rail.Y - 0.01, rail.Z), new Vector3D(0, 0, 0), 1.435, 0, Side.Left, true);

            Assert.True(measurement.TryProjectAndExtrapolate(track, out TrolleyMeasurementProjection projection));
            Assert.Equal(30, projection.ReferenceTrackInfo.LocalStation, 3);
            // Local station 30 plus the chainage start of 500 gives global station 530.
            Assert.Equal(530, projection.ReferenceTrackInfo.GlobalStation.Value, 3);
            Assert.Equal(0.01, projection.DeltaTrackCenter(true).Lateral, 4);
            Assert.Equal(0, projection.DeltaTrackCenter(true).Height, 4);
            Assert.Equal(0, projection.DeltaGauge(), 6);
        }

        // The prism sits 0.2 m ahead of, 0.05 m left of and 0.1 m above the T intersect on the fixed (left) rail.
        [Fact]
        public void PrismOffsetFromTheTIntersectIsRemoved()
        {
            BSplineTrack track = StraightTrack();
            Point3D rail = track.EvaluateAtLocalStation(30).LeftRailAtInnerEdge;
            // The offset vector's second component is -0.05 while the world y shift is +0.05, so
            // the offset is not given in world axes. Only the code's own removal of it brings the
            // point back onto the rail and makes both deltas zero.
            var measurement = new TrolleyMeasurement(new Point3D(rail.X + 0.2, rail.Y + 0.05, rail.Z + 0.1), new Vector3D(0.2, -0.05, 0.1), 1.435, 0, Side.Left, true);

            Assert.True(measurement.TryProjectAndExtrapolate(track, out TrolleyMeasurementProjection projection));
            Assert.Equal(30, projection.ReferenceTrackInfo.LocalStation, 3);
            Assert.Equal(0, projection.DeltaTrackCenter(true).Lateral, 4);
            Assert.Equal(0, projection.DeltaTrackCenter(true).Height, 4);
        }
    
        // Prisms every 0.5 m: every other one is too close for the spline and is projected onto it.
        [Fact]
        public void PrismReductionPlacesEveryPrismOnTheTrackCentre()
        {
            var prisms = Enumerable.Range(0, 41).Select(i => new TrackDataPoint(0.5 * i, 0, 10, 0, 1.435, Side.Left, Side.Left)).ToList();
            var reduction = new Brimeto.Rw.Core.Track.Prism.PrismReduction(prisms, true, new Vector2D(0.05, 0.2), true, 1.435, 1.5,
                                                                           Brimeto.Rw.Core.Track.Prism.PrismReduction.GaugeCorrectionMode.None);

            ILocalTrackInfo[] infos = reduction.GetAllTrackInfos();

            Assert.Equal(41, infos.Length);
            // Zip pairs infos and prisms by position, so the reduction must return one info per
            // prism, in input order.
            foreach (var (info, prism) in infos.Zip(prisms, (i, p) => (i, p)))
            {
                Assert.Equal(prism.Easting, info.TrackCenter.X, 6);
                // Each centre lies at y = -(1.435 / 2 - 0.05) = -0.6675 and at z = 10 - 0.2 = 9.8.
                // So the first component of the offset shortens the half-gauge shift, and the
                // second lowers the height.
                Assert.Equal(-(1.435 / 2 - 0.05), info.TrackCenter.Y, 6);
                Assert.Equal(9.8, info.TrackCenter.Z, 6);
            }
        }
    }
}
