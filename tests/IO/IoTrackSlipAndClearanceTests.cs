using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.ClearanceProfiles;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic;
using Brimeto.Rw.Core.Intervals;
using Brimeto.Rw.Core.IMU.SlipDetection;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.IO.CsvFiles.ClearanceProfiles;
using Brimeto.Rw.IO.CsvFiles.Track;
using Brimeto.Rw.IO.IMUData;
using Brimeto.Rw.IO.IMUData.Analysis;
using Brimeto.Rw.IO.Track.Factory;
using Xunit;

namespace Tests.IO
{
    public class IoTrackSlipAndClearanceTests
    {
        // A straight track along X from 0 to 100 m at lateral position y, global stations 1000..1100.
        private static BSplineTrack StraightTrack(double y)
        {
            var points = Enumerable.Range(0, 21)
                .Select(i => new TrackDataPoint(5 * i, y, 10, 0, 1.435, Side.Left, Side.Left)).ToList();
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            return new BSplineTrack(local, new ChainageLine(points.Select(p => p.GetPoint()), 1000, 1100));
        }

        private static string TempFile(string content = null)
        {
            var path = Path.Combine(Path.GetTempPath(), "io2_" + Guid.NewGuid().ToString("N") + ".csv");
            if (content != null) File.WriteAllText(path, content);
            return path;
        }

        // The distance of a neighbouring track 4 m beside the reference, rows at 25 m.
        [Fact]
        public void TrackDistanceWriterRowsOfTheNeighbourTrack()
        {
            string path = TempFile();
            using (var writer = new TrackDistanceWriter("ref", "design", "cmp", "as built", "P", path,
                       new UnitDisplayStyle(Unit.Meter, 3), new UnitDisplayStyle(Unit.Millimeter, 1), ';',
                       NumberFormatInfo.InvariantInfo, GlobalStationFormat.Default))
            {
                writer.InitializeWriter(t => t.LeftRailAtInnerEdge, t => t.TrackCenter, t => t.RightRailAtInnerEdge);
                writer.WriteTrack(StraightTrack(0), StraightTrack(4), 25);
            }
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            Assert.Contains("AS BUILD / ALIGN OVERVIEW", lines[1]);
            string[][] rows = lines.SkipWhile(l => !l.StartsWith("Local Station")).Skip(2).Select(l => l.Split(';')).ToArray();
            Assert.Equal(new[] { "1000.000", "1025.000", "1050.000", "1075.000", "1100.000" }, rows.Select(r => r[2]));
            Assert.All(rows, r => Assert.Equal(4000, Math.Abs(double.Parse(r[3], CultureInfo.InvariantCulture)), 1));
            // the facing rails are 4 m - 1.435 m apart; one reference and one compared rail column hold it
            Assert.All(rows, r => Assert.Equal(2565, Math.Abs(double.Parse(r[4] + r[5], CultureInfo.InvariantCulture)), 1));
            Assert.All(rows, r => Assert.True(r[4] == "" ^ r[5] == ""));
            Assert.Equal("25000.0", rows[1][10]);
            Assert.Equal(0, double.Parse(rows[1][9], CultureInfo.InvariantCulture), 6);
        }

        // The reference track runs the other way, from x = 100 to 0, and its height reference
        // rail changes from left to right at x = 50; seen from the measured track both sides swap.
        [Fact]
        public void CustomReferencesFromAnOppositeReferenceTrack()
        {
            var points = Enumerable.Range(0, 21)
                .Select(i => new TrackDataPoint(100 - 5 * i, 0, 10, 0, 1.435, i < 10 ? Side.Left : Side.Right, Side.Left)).ToList();
            var reference = new BSplineTrack(new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN),
                new ChainageLine(points.Select(p => p.GetPoint()), 2000, 2100));

            BSplineTrack track = BSplineTrackFactory.CreateTrackWithCustomReferences(StraightTrack(0), reference);

            ITrackInfo before = track.EvaluateAtLocalStation(25), after = track.EvaluateAtLocalStation(75);
            Assert.Equal((Side.Left, Side.Right), (before.HeightReferenceRail, before.PositionReferenceRail));
            Assert.Equal((Side.Right, Side.Right), (after.HeightReferenceRail, after.PositionReferenceRail));
        }

        // Slip analysis of an IMU recording at 100 Hz whose odometer runs evenly at 30 ticks
        // a message with the trolley not accelerating, then jumps by 3000 ticks at 3 s; inside a
        // pause region the jump is not reported.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SlipAnalysisReportsAnOdometerJump(bool paused)
        {
            var pauses = paused ? new[] { new LongInterval(2500, 3500) } : new LongInterval[0];
            SlipInfo[] slips;
            using (var reader = new IMUBinaryReader2(OdometerJumpRecording()))
            {
                Assert.Equal(100, reader.ImuFrequency);
                slips = new SlipAnalysis().Analyze(reader, pauses).ToArray();
            }

            Assert.Equal(!paused, slips.Any(s => s.Status == SlipDetectionStatus.SlipDetected && s.TimestampMs == 3000));
        }

        // The same recording with a pause region that ends between two messages, before the
        // jump.
        [Fact]
        public void SlipAnalysisReportsAJumpAfterAPauseRegion()
        {
            using (var reader = new IMUBinaryReader2(OdometerJumpRecording()))
                Assert.Contains(new SlipAnalysis().Analyze(reader, new[] { new LongInterval(500, 1505) }),
                    s => s.Status == SlipDetectionStatus.SlipDetected && s.TimestampMs == 3000);
        }

        private static MemoryStream OdometerJumpRecording()
        {
            var recording = new MemoryStream();
            var id = new byte[4];
            BigEndian.WriteInt32(id, 0, 161);
            recording.Write(id, 0, 4);
            for (int i = 0; i <= 500; i++)
            {
                var raw = new byte[ImuRawDataMessage.Size];
                BigEndian.WriteInt32(raw, 0, 10 * i);
                BigEndian.WriteInt32(raw, 4, 30 * i + (i % 2) + (i >= 300 ? 3000 : 0));
                raw[92] = 20000 >> 8; raw[93] = 20000 & 0xff; // accelerometer integral time 0.01 s
                recording.Write(raw, 0, raw.Length);
            }
            recording.Position = 0;
            return recording;
        }

        // A CSV of clearance widenings (global chainage; left; right; top; optional bottom in m)
        // on a 3 m x 4 m profile, rows out of order.
        [Fact]
        public void CsvDynamicClearanceProfileWidensTheProfile()
        {
            string path = TempFile("# widening\n1090;0.1;0.2;0.3;0.05\n1010;0.1;0.2;0.3\n");
            var inner = StraightLinesClearanceProfile.Create("rect", new[] { new[] { -1.5, 0 }, new[] { 1.5, 0 }, new[] { 1.5, 4.0 }, new[] { -1.5, 4.0 } });

            var profile = CsvDynamicClearanceReader.Load(path, inner, StraightTrack(0));
            File.Delete(path);

            DynamicClearanceOffset widening = profile.GetThrow(50);
            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.025 }, new[] { widening.Left, widening.Right, widening.Top, widening.Bottom }.Select(v => Math.Round(v, 6)));
            Assert.True(profile.IsPointInside(1.65, 2, 50));
            Assert.False(profile.IsPointInside(1.75, 2, 50));
        }
    }
}
