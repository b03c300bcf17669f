using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.ClearanceProfiles;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.BvgWagon3D;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Simulation;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Xunit;

namespace Tests.CoreDevices
{
    public class ClearanceTests
    {
        // A left curve of radius 100 m over 120 m, level.
        private static List<TrackDataPoint> CurvePoints()
        {
            var points = new List<TrackDataPoint>();
            for (double s = 0; s <= 120.001; s += 2)
                points.Add(new TrackDataPoint(100 * Math.Sin(s / 100), 100 - 100 * Math.Cos(s / 100), 10, 0, 1.435, Side.Left, Side.Left));
            return points;
        }

        private static LocalBSplineTrack Curve() => new LocalBSplineTrack(CurvePoints(), BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);

        // One wagon, bogie pins 10 m apart, 2 m overhang, 2 m bogies, on R = 100 m, profile
        // ±1.5 m wide. The pins sit sqrt(100² - 1²) from the centre, the body middle at
        // Rm = sqrt(100² - 1 - 5²) = 99.8699, so the inner profile edge there lies 0.1301 m inside;
        // the outer edge at a body end lies at sqrt((Rm + 1.5)² + 7²) = 101.6113, 0.1113 m outside.
        [Fact]
        public void ThrowSimulationOnACurveMatchesTheHandComputedThrow()
        {
            var wagon = new Wagon(14, new Bogie(2), 2, new Bogie(2), 2);
            var simulation = new ThrowSimulation(new WagonComposition(new[] { wagon }), Curve(), new Bounds2D(-1.5, 0, 1.5, 4));

            var throws = simulation.Simulate(50, 70, new Progress<int>(), CancellationToken.None).Evaluate(60);

            Assert.Equal(0.1301, throws[0], 3);
            Assert.Equal(0.1113, throws[1], 3);
            Assert.Equal(0, throws[2], 3);
            Assert.Equal(-1.5 - 0.1301, simulation.ExtendedBounds.MinX, 3);
        }
    
        // A straight track through a vertical sag of radius 200 m. The pins sit 1²/400 m
        // above the track (bogie chord) and the body middle 5²/400 m more, 0.065 m in all; the
        // body ends, 7 m from the middle, lie 7²/400 - 0.065 = 0.0575 m below it. The profile
        // widens by these at the top and at the bottom.
        [Fact]
        public void ThrowSimulationInASagWidensTopAndBottomByTheirOwnThrow()
        {
            var points = new List<TrackDataPoint>();
            for (double s = 0; s <= 120.001; s += 2)
                points.Add(new TrackDataPoint(s, 0, 10 + (s - 60) * (s - 60) / 400, 0, 1.435, Side.Left, Side.Left));
            var sag = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            var wagon = new Wagon(14, new Bogie(2), 2, new Bogie(2), 2);
            var simulation = new ThrowSimulation(new WagonComposition(new[] { wagon }), sag, new Bounds2D(-1.5, 0, 1.5, 4));

            var throws = simulation.Simulate(50, 70, new Progress<int>(), CancellationToken.None).Evaluate(60);

            Assert.Equal(0.065, throws[2], 1e-3);
            Assert.Equal(0.0575, throws[3], 1e-3);
            Assert.Equal(4.065, simulation.ExtendedBounds.MaxY, 1e-3);
            Assert.Equal(-0.0575, simulation.ExtendedBounds.MinY, 1e-3);
        }

        // The same curve as a track and a 3 m x 4 m profile; the BVG wagon (pins DZA 10 m,
        // bogies RiD 2 m, inner length GSL 14 m, outer KL 16 m) sweeps it at chainage 60. Left the
        // body middle reaches 0.1301 m inside; right the outer wagon's ends (8 m from the middle)
        // reach sqrt((99.8699 + 1.5)² + 8²) - 101.5 = 0.1851 m outside.
        [Fact]
        public void DynamicClearanceProfileAtAChainageWidensByTheWagonThrow()
        {
            var local = Curve();
            var track = new BSplineTrack(local, new ChainageLine(CurvePoints().Select(p => p.GetPoint()), 0, local.ReferenceSpline.Length2D()));
            var profile = StraightLinesClearanceProfile.Create("rect", new[] { new[] { -1.5, 0 }, new[] { 1.5, 0 }, new[] { 1.5, 4.0 }, new[] { -1.5, 4.0 } });

            var dynamic = BvgDynamicClearanceProfile2.CreateShort(track, 60, new BvgDynamicClearanceParameters("wagon.txt", 16, 14, 10, 2), profile);
            var offset = dynamic.GetThrow(60);

            Assert.Equal(0.1301, offset.Left, 3);
            Assert.Equal(0.1851, offset.Right, 3);
            Assert.Equal(0, offset.Top, 3);
            Assert.False(profile.IsPointInside(-1.6, 2, 60));
            Assert.True(dynamic.IsPointInside(-1.6, 2, 60));
            Assert.False(dynamic.IsPointInside(-1.7, 2, 60));
        }
    }
}
