using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreImu
{
    public class ImuProcessingTests
    {
        private const double Rate = 20;      // samples per second
        private const double Speed = 1.0;    // m/s
        private const double Duration = 10;  // s
        private const double RawPerMeter = 2984.16;

        private static List<TrolleyIMUDataPoint> StraightRun(double yaw)
        {
            var data = new List<TrolleyIMUDataPoint>();
            for (int i = 0; i <= Duration * Rate; i++)
            {
                double t = i / Rate;
                data.Add(new TrolleyIMUDataPoint(t, Speed * t, Speed * t, 1.435, 0, 0, yaw));
            }
            return data;
        }

        private static IMUPointInfo Point(string no, MeasurementPointType type, double seconds, double meters)
        {
            return new IMUPointInfo(no, type, (int)Math.Round(seconds * 1000), "", (int)Math.Round(meters * RawPerMeter), 0);
        }

        // Ten metres straight at 1 m/s, heading 0.3 rad, between two reference points 10.05 m
        // apart in another direction. The aligner rotates and scales until the residuals at both
        // reference points add up to at most 0.1 mm; a straight run integrates exactly, so every
        // point lies on the line between them within that.
        [Fact]
        public void StraightRunBetweenTwoReferencePointsLiesOnTheirLine()
        {
            var data = StraightRun(0.3);
            var line = new IMUMeasurementLineInfo(new List<IMUPointInfo> { Point("A", MeasurementPointType.StartPoint, 0, 0), Point("B", MeasurementPointType.StopPoint, Duration, Duration * Speed) }, (LevelingData)null, null);
            var a = new Point3D(1000, 2000, 300);
            var b = new Point3D(1006.03, 2008.04, 300);
            var refs = new List<IMUReferencePointInfo>
            {
                new IMUReferencePointInfo(new CoordinateOffset3D(0, 0, 0), a, 0),
                new IMUReferencePointInfo(new CoordinateOffset3D(0, 0, 0), b, (int)(Duration * 1000)),
            };
            var tasks = new ProcessingTaskList { CallibrateRollPitch = true };

            var processor = new IMUDataProcessor(data, new[] { line }, refs, tasks, 1.435, 1.5);

            const double tolerance = 1e-4;
            var ab = new Vector3D(a, b).Normalize();
            foreach (var p in processor.Data)
            {
                var ap = new Vector3D(a, p.Position);
                Assert.InRange((ap - Vector3D.DotProduct(ap, ab) * ab).Length(), 0, tolerance);
            }
            Assert.InRange(Point3D.Distance(a, processor.Data[0].Position), 0, tolerance);
            Assert.InRange(Point3D.Distance(b, processor.Data.Last().Position), 0, tolerance);
            Assert.Equal(Point3D.Distance(a, b), processor.IMUTrack.LocalEndStation - processor.IMUTrack.LocalBeginStation, 3);
        }

        // A pause from 4 s to 6 s. imuGap: the IMU odometer creeps on while the pause points show
        // the trolley standing (the creep is taken out). markerGap: the IMU record stops during
        // the pause (a time jump) while the pause points show the trolley moved (the gap is bridged
        // with points every 0.01 m). Either way the odometer runs on without a step.
        [Theory]
        [InlineData(0.5, 0.0, 10.0)]
        [InlineData(0.0, 0.5, 10.5)]
        [InlineData(0.0, 0.05, 10.05)]
        public void APauseTakesTheDistanceOfItsPausePoints(double imuGap, double markerGap, double expectedLength)
        {
            var data = new List<TrolleyIMUDataPoint>();
            for (int i = 0; i <= 12 * Rate; i++)
            {
                double t = i / Rate;
                double odometer = t <= 4 ? t : t < 6 ? 4 + imuGap * (t - 4) / 2 : t - 2 + imuGap;
                if (markerGap > 0 && t > 4 && t < 6)
                    continue;
                data.Add(new TrolleyIMUDataPoint(t, odometer, odometer, 1.435, 0, 0, 0.3));
            }
            var points = new List<IMUPointInfo>
            {
                Point("S", MeasurementPointType.StartPoint, 0, 0),
                Point("P1", MeasurementPointType.MeasurementPauseStart, 4, 4),
                Point("P2", MeasurementPointType.MeasurementPauseEnd, 6, 4 + markerGap),
                Point("E", MeasurementPointType.StopPoint, 12, 10 + markerGap),
            };
            var line = new IMUMeasurementLineInfo(points, (LevelingData)null, null);
            var tasks = new ProcessingTaskList { CallibrateRollPitch = true, RotateTrajectory = true, ScaleOdometer = true };

            var processor = new IMUDataProcessor(data, new[] { line }, new List<IMUReferencePointInfo>(), tasks, 1.435, 1.5);

            var odometers = processor.Data.Select(p => p.UnmodifiedOdometer).ToArray();
            // The pause points carry whole raw odometer ticks.
            Assert.InRange(odometers.Last(), expectedLength - 1 / RawPerMeter, expectedLength + 1 / RawPerMeter);
            for (int i = 1; i < odometers.Length; i++)
                Assert.InRange(odometers[i] - odometers[i - 1], 0, Speed / Rate + 1e-9);
        }
    
        // The odometer rises to 10 m, drops back to 9.8 m and rises on: the track refuses the
        // reversal, though every value stays above the first one.
        [Fact]
        public void ImuTrackRefusesAnOdometerThatTurnsBack()
        {
            var odometers = Enumerable.Range(0, 41).Select(i => i == 21 ? 9.8 : i * 0.5);
            var data = odometers.Select((o, i) => new TrolleyIMUDataPoint(i * 0.5, o, o, 1.435, 0, 0, 0, new Point3D(o, 0, 0))).ToList();

            Assert.Throws<ArgumentException>(() => IMUTrack.Create(data, 0.5, 1.435, 1.5));
        }

        // The preparation for the scan workflow calibrates roll and pitch and refuses lines
        // without a valid calibration.
        [Fact]
        public void PreparingWithoutCalibrationIsRefused()
        {
            var line = new IMUMeasurementLineInfo(new List<IMUPointInfo> { Point("A", MeasurementPointType.StartPoint, 0, 0), Point("B", MeasurementPointType.StopPoint, Duration, Duration * Speed) }, (LevelingData)null, null);

            var error = Assert.Throws<ArgumentException>(() => IMUProcessorData.Prepare(1.435, 1.5, line, StraightRun(0.3), new Progress<int>(), System.Threading.CancellationToken.None));
            Assert.Equal("The calibration file must be valid.", error.Message);
        }
    }
}
