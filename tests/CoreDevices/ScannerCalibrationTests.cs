/*
 * Checks that a scanner calibration recovers a known turn of the scanner about its vertical axis
 * from reference spheres and their measured positions, and that too few or unevenly measured
 * reference points are refused. Helpers build a straight level track and a one-scanner geometry.
 * Each test feeds reference and measured points through AddMeasurementPoint, keyed by run and
 * point name, then calls TryCalibrate and reads Status, Rotation, the errors and the calibrated
 * geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.Devices.Scanners.Calibration;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreDevices
{
    public class ScannerCalibrationTests
    {
        /// <summary>
        /// 51 points 2 m apart along +x cover 0 to 100 m, and the chainage line runs over the same
        /// points from 0 to 100.
        /// </summary>
        private static BSplineTrack Straight()
        {
            var points = Enumerable.Range(0, 51).Select(i => new TrackDataPoint(2.0 * i, 0, 10, 0, 1.435, Side.Left, Side.Left)).ToList();
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            return new BSplineTrack(local, new ChainageLine(points.Select(p => p.GetPoint()), 0, 100));
        }

        private static ScanGeometry Geometry()
        {
            // The 0.7 and 0.5 set here match the offsets the tests use to place the scanner right
            // of and above the left rail's inner edge.
            var device = new ScanGeometryDevice { DeviceId = 0, ScannerType = ScannerType.BrimetoGX50, ScannerDq = 0.7, ScannerDh = 0.5 };
            return new ScanGeometry(new[] { device }) { TowerPositionOnTrolley = ScanGeometry.TowerPosition.Center };
        }

        // Reference spheres in the scan plane at stations 40..55 of a straight level track
        // (+x); the scanner, 0.7 m right of the left rail's inner edge and 0.5 m up, sees each of
        // them turned by -0.01 rad about its vertical axis (right, forward, up frame). Two
        // measurements per sphere; the calibration finds the 0.01 rad turn back.
        [Fact]
        public void ScannerCalibrationRecoversAKnownTurn()
        {
            var track = Straight();
            var geometry = Geometry();
            // right × forward = (0, -1, 0) × (1, 0, 0) = (0, 0, 1) = up, so the three vectors form
            // a right-handed frame for a track running along +x.
            var right = new Vector3D(0, -1, 0);
            var forward = new Vector3D(1, 0, 0);
            var up = new Vector3D(0, 0, 1);
            var turn = Matrix3D.Rotate(up, 0.01);
            var calibration = new ScannerCalibration(geometry, 0);
            // Components are given as (right, forward, up); forward is 0 throughout, so every
            // sphere lies in the scan plane.
            var relatives = new[] { new Vector3D(-2, 0, 1), new Vector3D(3, 0, 2), new Vector3D(0.5, 0, 4), new Vector3D(-1, 0, -0.4) };
            for (int i = 0; i < relatives.Length; i++)
            {
                // This gives stations 40, 45, 50 and 55.
                double station = 40 + 5 * i;
                var scanner = track.LocalTrack.EvaluateAtLocalStation(station).LeftRailAtInnerEdge + 0.7 * right + 0.5 * up;
                var r = relatives[i];
                var reference = scanner + r.X * right + r.Y * forward + r.Z * up;
                // Turning by turnᵀ shows each sphere turned by -0.01 rad, so the calibration must
                // find turn itself to map measured back onto reference.
                var m = turn.Transpose() * r;
                var measured = scanner + m.X * right + m.Y * forward + m.Z * up;
                // Each sphere goes in once per run, so both runs hold the same four point names.
                foreach (var run in new[] { "A", "B" })
                    calibration.AddMeasurementPoint(run, "P" + i, reference, track, geometry, measured);
            }

            Assert.True(calibration.TryCalibrate());

            Assert.Equal(ScannerCalibrationResult.Valid, calibration.Status);
            // M12 and M21 are ∓sin 0.01 ≈ ∓0.0099998.
            Assert.Equal(turn.M12, calibration.Rotation.M12, 6);
            Assert.Equal(turn.M21, calibration.Rotation.M21, 6);
            Assert.Equal(1, calibration.Rotation.M33, 6);
            // Before calibration the sphere at (3, 0, 2) is off by about 3·sin 0.01 ≈ 0.03 m in
            // the forward direction. After calibration the exact data leaves almost no error.
            Assert.True(calibration.ErrorBefore.Length() > 0.005);
            Assert.True(calibration.ErrorAfter.Length() < 1e-6);
            // The calibrated geometry is a separate object: its device carries the 0.01 rad turn,
            // while the geometry passed in stays uncalibrated.
            var device = calibration.CalibratedScanGeometry[0];
            Assert.True(device.IsCalibrated());
            Assert.Equal(0.01, device.ScannerCalibrationZ, 6);
            Assert.False(geometry[0].IsCalibrated());
        }

        // The same spheres, but every measured point also sits 3 cm right and 2 cm up of where
        // the turn alone puts it: the fitted rotation still is the 0.01 rad turn.
        [Fact]
        public void ScannerCalibrationRecoversTheTurnOfShiftedMeasurements()
        {
            var track = Straight();
            var geometry = Geometry();
            var right = new Vector3D(0, -1, 0);
            var up = new Vector3D(0, 0, 1);
            var turn = Matrix3D.Rotate(up, 0.01);
            var calibration = new ScannerCalibration(geometry, 0);
            var relatives = new[] { new Vector3D(-2, 0, 1), new Vector3D(3, 0, 2), new Vector3D(0.5, 0, 4), new Vector3D(-1, 0, -0.4) };
            for (int i = 0; i < relatives.Length; i++)
            {
                var scanner = track.LocalTrack.EvaluateAtLocalStation(40 + 5 * i).LeftRailAtInnerEdge + 0.7 * right + 0.5 * up;
                var r = relatives[i];
                var m = turn.Transpose() * r;
                // The extra 0.03 right and 0.02 up are a constant shift in the scanner frame; the
                // rotation asserts below show it does not change the fitted turn.
                var measured = scanner + (m.X + 0.03) * right + m.Y * new Vector3D(1, 0, 0) + (m.Z + 0.02) * up;
                foreach (var run in new[] { "A", "B" })
                    calibration.AddMeasurementPoint(run, "P" + i, scanner + r.X * right + r.Z * up, track, geometry, measured);
            }

            Assert.True(calibration.TryCalibrate());

            Assert.Equal(turn.M12, calibration.Rotation.M12, 6);
            Assert.Equal(turn.M21, calibration.Rotation.M21, 6);
            Assert.Equal(1, calibration.Rotation.M33, 6);
        }

        [Fact]
        public void TooFewOrUnevenlyMeasuredReferencePointsAreRefused()
        {
            var track = Straight();
            var geometry = Geometry();
            var calibration = new ScannerCalibration(geometry, 0);
            // Measured equals reference here, so only the number of points per run decides the
            // outcome.
            var reference = new Point3D(50, -2, 12);
            calibration.AddMeasurementPoint("A", "P0", reference, track, geometry, reference);
            calibration.AddMeasurementPoint("A", "P1", new Point3D(51, 2, 12), track, geometry, new Point3D(51, 2, 12));
            // Two points in a single run are too few.
            Assert.False(calibration.TryCalibrate());
            Assert.Equal(ScannerCalibrationResult.NotEnoughReferencePoints, calibration.Status);

            // P2 now appears in runs A and B while P0 and P1 appear only in A, so the runs hold
            // uneven counts.
            calibration.AddMeasurementPoint("A", "P2", new Point3D(52, 0, 14), track, geometry, new Point3D(52, 0, 14));
            calibration.AddMeasurementPoint("B", "P2", new Point3D(52, 0, 14), track, geometry, new Point3D(52, 0, 14));
            Assert.False(calibration.TryCalibrate());
            Assert.Equal(ScannerCalibrationResult.HeteregenousReferencePointCount, calibration.Status);
            // After a refusal the calibrated geometry is the very instance passed in.
            Assert.Same(geometry, calibration.CalibratedScanGeometry);
            // The second constructor argument 3 is refused for a geometry that holds one device.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ScannerCalibration(geometry, 3));
        }
    }
}
