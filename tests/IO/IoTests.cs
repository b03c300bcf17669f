/*
 * Exercises the IO readers and writers with small hand-built inputs: a trolley log, Rec job
 * records, the internal track data file reached through reflection, track CSV export and
 * re-import, scan sections, reference points, MX9 trajectories, PTS scan points, and an IMU
 * recording merged with trolley gauge readings. Most tests write to a file or memory stream, read
 * it back with the matching reader and compare the results. The bad-input theories expect each
 * reader to throw a specific exception type. StraightTrack and WriteTrackCsv are shared, so the
 * export and factory tests see the same 100 m straight with global stations 1000..1100.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.IO.BinaryStreams.Sections;
using Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles;
using Brimeto.Rw.IO.CsvFiles.PosPac;
using Brimeto.Rw.IO.CsvFiles.PtsScanPoints;
using Brimeto.Rw.IO.CsvFiles.ReferencePoints;
using Brimeto.Rw.IO.CsvFiles.Track;
using Brimeto.Rw.IO.CylenixRecTrackData;
using Brimeto.Rw.IO.IMUData.Merge;
using Brimeto.Rw.IO.Track;
using Brimeto.Rw.IO.Track.Factory;
using Brimeto.Rw.IO.Trolley;
using Xunit;

namespace Tests.IO
{
    public class IoTests
    {
        /// <summary>
        /// The 4 decimals show up in the exported station columns as values like 0.0000.
        /// </summary>
        private static readonly UnitDisplayStyle Metre = new UnitDisplayStyle(Unit.Meter, 4);
        private static readonly UnitDisplayStyle Millimetre = new UnitDisplayStyle(Unit.Millimeter, 2);

        // A straight track along X from 0 to 100 m, global stations 1000..1100.
        private static BSplineTrack StraightTrack()
        {
            // 21 points, 5 m apart from x = 0 to 100. TrackTrackFromCompleteTrackFile reads back
            // the 0.02 and 1.435 as the inclination and gauge.
            var points = Enumerable.Range(0, 21)
                .Select(i => new TrackDataPoint(5 * i, 0, 10, 0.02, 1.435, Side.Left, Side.Left)).ToList();
            var local = new LocalBSplineTrack(points, BSplineTrackSource.GenericCsvImport, 1.435, 1.5, 0, double.NaN);
            // The chainage runs from 1000 to 1100 over 100 m, so each global station is 1000 plus
            // the local station.
            return new BSplineTrack(local, new ChainageLine(points.Select(p => p.GetPoint()), 1000, 1100));
        }

        private static string TempFile(string content = null)
        {
            // A GUID name keeps temp files from colliding. Without content only the path is
            // returned, for a writer to create later; File.Delete on a missing path does not
            // throw, so the finally blocks stay harmless.
            var path = Path.Combine(Path.GetTempPath(), "io_" + Guid.NewGuid().ToString("N") + ".csv");
            if (content != null) File.WriteAllText(path, content);
            return path;
        }

        // ---- trolley log ----

        // type;time[us];odometer;... : two synchronization points, a scanner stop/start pair and
        // measurements that drive back from 3 m to 2.5 m before going on.
        private const string TrolleyLog =
            "1;1000000;0;P1\n" +
            "0;2000000;1;0.01;1.435\n" +
            "3;2500000\n" +
            "0;3000000;2;0.01;1.436\n" +
            "0;4000000;3;0.01;1.437\n" +
            "0;5000000;2.5;0.01;1.437\n" +
            "0;6000000;2;0.01;1.436\n" +
            "2;6500000\n" +
            "0;7000000;4;0.01;1.435\n" +
            "0;8000000;5;0.01;1.435\n" +
            "1;9000000;6;P2\n";

        [Fact]
        public void TrolleyLogRemoveReverseDriveSaveAndReadBack()
        {
            string path = TempFile(TrolleyLog), saved = TempFile();
            try
            {
                var data = new TrolleyData(path);
                Assert.Equal(ScanningMode.Absolute, data.ScanningMode);
                // Each of the 11 log lines becomes one item.
                Assert.Equal(11, data.Count);
                // The stop item at 2500000 and the start item at 6500000 make up the single off
                // interval.
                Assert.Equal(new[] { 2500000L, 6500000L }, data.EnumerateScannerOffIntervals().Select(i => new[] { i.Low, i.High }).Single());
                // After odometer 3 the readings 2.5 and 2 drive back, so two are removed. The
                // earlier reading at 2 is kept, which leaves 11 - 2 = 9 items.
                Assert.Equal(2, data.RemoveReverseDriveMeasurements());
                data.Save(saved);

                var back = new TrolleyData(saved);
                Assert.Equal(9, back.Count);
                // Comparing item lists needs value equality on the items.
                Assert.Equal(data.Items, back.Items);
                Assert.DoesNotContain(back.Items.OfType<Brimeto.Rw.IO.Trolley.Items.TrolleyMeasurement>(), m => m.Odometer == 2.5);
            }
            finally
            {
                File.Delete(path);
                File.Delete(saved);
            }
        }

        [Theory]
        [InlineData("0;1000000;x;0.01;1.435\n")] // malformed number
        [InlineData("5;1000000;1\n")] // unknown item type
        [InlineData("0;1000000;1;0.01;0\n")] // gauge must be positive
        public void TrolleyLogBadLineIsRefused(string line)
        {
            // Each case is a one-line file, so the failure comes from that line alone.
            string path = TempFile(line);
            try
            {
                Assert.Throws<InvalidDataException>(() => new TrolleyData(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // ---- Rec job file ----

        private const string Setup = "0;L1;TS1;100;200;50;1.6;12.5;0.0003;1;0;1\n";
        private const string Trolley = "10;0;1.5;L1;0.1;0.2;0.25;0.12;0.75;0.8\n";
        private const string Reference = "2;RP1;C;110;210;51;0.0003;50;100;14.2;1\n";
        /// <summary>
        /// Invariant culture keeps the x coordinate written with a point as the decimal separator.
        /// The default adapter code "2" is expected to read as PrismAdapter.Center.
        /// </summary>
        private static string Observation(string line, string point, double x, string adapter = "2") =>
            string.Format(CultureInfo.InvariantCulture, "3;{0};{1};T;{2};205;50.5;0.0003;20;100;10;0.5;0.01;0.02;{3};0;1\n", line, point, x, adapter);

        [Fact]
        public void RecJobFileLinesAndObservations()
        {
            // Line A gets three observations, a type-7 record is expected to be passed over, and
            // line B gets only one.
            string text = Setup + Trolley + Reference + Observation("A", "1", 101) + Observation("A", "2", 102) +
                          Observation("A", "3", 103) + "7;ignored\n" + Observation("B", "4", 104);
            CylenixRecJobFile job = CylenixRecJobFileReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));

            Assert.Equal(new Point3D(110, 210, 51), job.ReferencePoints["RP1"].PrismCenter);
            // line B has a single observation and forms no line
            CylenixRecLine line = Assert.Single(job.Lines);
            Assert.Equal("A", line.Name);
            Assert.Equal(new[] { "1", "2", "3" }, line.Observations.Select(o => o.Point.PtNo));
            PointObservation first = line.Observations[0];
            Assert.Equal(PrismAdapter.Center, first.PrismAdapter);
            Assert.Equal(Side.Left, first.PrismASide);
            Assert.Equal(Side.Right, first.PrismBSide);
            Assert.Equal(Math.PI / 10, first.Point.HorizontalDirection, 12);
            // The observation is linked to the setup record that precedes it, so it takes that
            // station position.
            Assert.Equal(new Point3D(100, 200, 50), first.Point.Setup.Position);

            var stations = new List<Point3D>();
            // The job has a single setup, so within the 0.01 tolerance exactly one station point
            // results.
            job.GatherDistinctTotalStationPoints(stations, 0.01);
            Assert.Equal(new[] { new Point3D(100, 200, 50) }, stations);
        }

        [Theory]
        [InlineData("x;1;2\n", typeof(InvalidDataException))] // record type not a number
        [InlineData("3;A;1;T;1;2;3;0;0;0;0;0;0;0;9;0;1\n", typeof(InvalidDataException))] // unknown prism adapter
        [InlineData("3;A;1;T;1;2;3;0;0;0;0;0;0;0;2;0;1\n" + "0;L2;TS2;0;0;0;0;0;0;0;0;0\n" + "3;A;2;T;1;2;3;0;0;0;0;0;0;0;2;0;1\n", typeof(NotSupportedException))] // line code again after a new setup
        public void RecJobFileBadRecordIsRefused(string records, Type exception)
        {
            // A valid setup and trolley record come first, so the error must come from the records
            // under test. In the third case line A reappears after a second setup.
            var text = Setup + Trolley + records;
            Assert.Throws(exception, () => CylenixRecJobFileReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(text))));
        }

        // ---- track data file (internal class) ----

        private static readonly Type TrackDataFile = typeof(RecTrackData).Assembly.GetType("TrackDataFile", true);

        private static RecTrackData ReadTrackData(byte[] bytes)
        {
            // The true argument allows the non-public constructor of the internal reader type.
            object reader = Activator.CreateInstance(TrackDataFile, true);
            try
            {
                return (RecTrackData)TrackDataFile.GetMethod("ReadTrackData", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(reader, new object[] { new MemoryStream(bytes) });
            }
            catch (TargetInvocationException e)
            {
                // The inner exception is rethrown so that the theories see the reader's own
                // exception type rather than the reflection wrapper.
                throw e.InnerException;
            }
        }

        [Fact]
        public void TrackDataFileWriteAndRead()
        {
            var data = new RecTrackData { Name = "Track 1", ReferenceGauge = 1.435, CantBase = 1.5 };
            data.Data.Add(new RecTrackDataRow("12", "B", 10, 20, 3, 1.436, -0.01, 120.5, Side.Right, Side.Left));
            // The rows go in as 12 then 11, but read back as 11 then 12.
            data.Data.Add(new RecTrackDataRow("11", "A", 1, 2, 3, 1.435, 0.02, 100.25, Side.Left, Side.Right));
            var stream = new MemoryStream();
            // WriteTrackData is static, so it is invoked with a null target.
            TrackDataFile.GetMethod("WriteTrackData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { stream, data });

            RecTrackData back = ReadTrackData(stream.ToArray());
            Assert.Equal("Track 1", back.Name);
            Assert.Equal(1.5, back.CantBase);
            Assert.Equal(new[] { "11", "12" }, back.Data.Select(r => r.PointNumber));
            // Row 11 was built with Side.Right as its last argument, and that side is read back as
            // PositionReferenceRail.
            Assert.Equal(Side.Right, back.Data[0].PositionReferenceRail);
            Assert.Equal(0.02, back.Data[0].InclinationCcw);
        }

        /// <summary>
        /// The cases are: format version 2.0; a missing ReferenceGauge; a data row of nine fields
        /// instead of ten; an unknown header key.
        /// </summary>
        [Theory]
        [InlineData("[Header]\nFormatVersion: 2.0\nReferenceGauge: 1.435\nCantBase: 1.5\n[TrackData]\n1;A;0;0;0;1.435;0;0;Left;Left\n2;A;1;0;0;1.435;0;1;Left;Left\n", typeof(NotSupportedException))]
        [InlineData("[Header]\nFormatVersion: 1.1\nCantBase: 1.5\n[TrackData]\n1;A;0;0;0;1.435;0;0;Left;Left\n2;A;1;0;0;1.435;0;1;Left;Left\n", typeof(InvalidDataException))]
        [InlineData("[Header]\nFormatVersion: 1.1\nReferenceGauge: 1.435\nCantBase: 1.5\n[TrackData]\n1;A;0;0;0;1.435;0;0;Left\n", typeof(InvalidDataException))]
        [InlineData("[Header]\nColour: red\n", typeof(InvalidDataException))]
        public void TrackDataFileBadContentIsRefused(string text, Type exception)
        {
            Assert.Throws(exception, () => ReadTrackData(Encoding.UTF8.GetBytes(text)));
        }

        // ---- exports and binary sections ----

        private static string WriteTrackCsv(BSplineTrack track, double step)
        {
            var provider = new TrackCoordinateProvider(t => t.LeftRailAtInnerEdge, t => t.TrackCenter, t => t.RightRailAtInnerEdge);
            var stream = new MemoryStream();
            using (var writer = new TrackWriter(provider, stream, DistanceUnitSystem.Metric, Metre, Millimetre, ";",
                       NumberFormatInfo.InvariantInfo, GlobalStationFormat.Default))
            {
                writer.WriteTrack(track, step, false);
            }
            // ToArray still works after disposal has closed the MemoryStream.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        [Fact]
        public void TrackWriterRowsAtTheStep()
        {
            // Splitting on both line endings accepts either newline style.
            string[] lines = WriteTrackCsv(StraightTrack(), 25).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // A leading byte order mark may precede the format line, so it is trimmed first.
            Assert.StartsWith(";Format:Metric;DecimalPoint:.", lines[0].TrimStart('\uFEFF'));
            // The first two lines are headers; the rest are data rows.
            string[][] rows = lines.Skip(2).Select(l => l.Split(';')).ToArray();
            // A 25 m step over 100 m gives five rows, at 0, 25, 50, 75 and 100.
            Assert.Equal(new[] { "0.0000", "25.0000", "50.0000", "75.0000", "100.0000" }, rows.Select(r => r[5]));
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, rows.Select(r => r[0]));
            // Row 2 is local station 50, so its global station is 1000 + 50.
            Assert.Equal("1050.0000", rows[2][13]);
            // The 1.435 m gauge appears as 1435 in the millimetre column.
            Assert.Equal(1435.0, double.Parse(rows[2][12], CultureInfo.InvariantCulture), 3);
        }

        [Fact]
        public void TrackWriterLocalStationColumn()
        {
            string[] lines = WriteTrackCsv(StraightTrack(), 25).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[][] rows = lines.Skip(2).Select(l => l.Split(';')).ToArray();
            Assert.Equal(new[] { "0.0000", "25.0000", "50.0000", "75.0000", "100.0000" }, rows.Select(r => r[14]));
        }

        [Fact]
        public void ScanSectionRoundTrip()
        {
            var track = StraightTrack();
            var points = new[] { new ScanSectionPoint(-1.5f, 0.2f, 0.01f, 0x1200), new ScanSectionPoint(2.25f, 4f, -0.02f, 0xff00) };
            var stream = new MemoryStream();
            // The section is built on the same track, which also serves as its only side track.
            using (var writer = new ScanSectionWriter(stream, new ScanSection("tunnel", track, 42.5, 0.05, new[] { track })))
            {
                // Disposing the writer closes the section before the bytes are taken.
                foreach (var p in points) writer.Write(p);
            }
            byte[] bytes = stream.ToArray();

            // The header alone is enough to give the point count.
            ScanSectionHeader header = ScanSectionReader.ReadHeaderOnly(new MemoryStream(bytes));
            Assert.Equal(2, header.PointCount);
            ScanSection back = ScanSectionReader.Read(new MemoryStream(bytes), null, CancellationToken.None);
            Assert.Equal("tunnel", back.Analysis3DName);
            Assert.Equal(42.5, back.LocalChainage);
            Assert.Equal(0.05, back.HalfSectionThickness);
            Assert.Single(back.SideTracks);
            Assert.Equal(100, back.Track.LocalEndStation, 6);
            // The points must compare equal field by field after the float round trip.
            Assert.Equal(points, back.Points);
        }

        [Fact]
        public void ReferencePointsReaderAndRepeatedId()
        {
            var text = "# reference points\nA1;100.5;200.25;10\nA2;101;201;11;code\n";
            // The comment line is skipped, and a fifth field such as "code" is allowed.
            var points = ReferencePointsReader.ReadReferencePoints(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            Assert.Equal(new Point3D(100.5, 200.25, 10), points["A1"]);
            Assert.Equal(2, points.Count);
            // Repeating the id A1 makes the whole read fail.
            Assert.Throws<InvalidDataException>(() =>
                ReferencePointsReader.ReadReferencePoints(new MemoryStream(Encoding.UTF8.GetBytes(text + "A1;1;2;3\n"))));
        }

        [Fact]
        public void Mx9TrajectoryLongitudeIsEastingAndLatitudeNorthing()
        {
            // header, then time, eleven unused fields, heading, latitude, longitude, height
            var text = "header\n100\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t90\t47.5\t11.25\t500\n";
            var item = new Mx9TrajectoryReader(new MemoryStream(Encoding.UTF8.GetBytes(text))).ReadItems(0.1).Single();
            // Longitude 11.25 becomes X and latitude 47.5 becomes Y; the height stays as Z.
            Assert.Equal(new Point3D(11.25, 47.5, 500), item.Point);
        }

        [Fact]
        public void PtsRoundTripWithCoordinatesInTheThousands()
        {
            var stream = new MemoryStream();
            using (var writer = new PtsWriter(stream, 1))
            {
                // The large coordinates check that the digits survive writing and reading.
                writer.WriteScanPoint(512345.678, 5412345.123, 101.5, 0.75f);
            }
            ScanPoint3D point = new PtsReader(new MemoryStream(stream.ToArray())).EnumerateAllScanPoints().Single();
            Assert.Equal(new Point3D(512345.678, 5412345.123, 101.5), point.Point);
            Assert.Equal(0.75, point.Intensity, 4);
        }

        // ---- track factories and IMU gauge merge ----

        [Fact]
        public void TrackFromCompleteTrackFile()
        {
            string csv = WriteTrackCsv(StraightTrack(), 5);
            // The 5 m export is read back in as a complete track.
            BSplineTrack track = BSplineTrackFactory.CreateTrackFromCompleteTrack(
                new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(csv))), 0.5, DistanceUnitSystem.Metric, 1.435, 1.5);

            Assert.Equal(1000, track.EvaluateAtInternalStation(track.InternalBeginStation).GlobalStation.Value, 3);
            Assert.Equal(100, track.LocalEndStation - track.LocalBeginStation, 3);
            ITrackInfo middle = track.EvaluateAtLocalStation(50);
            Assert.Equal(50, middle.TrackCenter.X, 3);
            // Gauge and inclination survive the export and re-import through the CSV columns.
            Assert.Equal(1.435, middle.Gauge, 4);
            Assert.Equal(0.02, middle.Inclination, 4);
        }

        [Fact]
        public void TimeDependentGaugeMerge()
        {
            // IMU: no header parts, the begin-of-data id, then a message every 10 ms with the
            // odometer counting 1 per ms; the trolley clock runs 500 ms ahead and its gauge grows
            // 1 per 10 ms. A trigger at 295 ms shows as a change of the last trigger time.
            var source = new MemoryStream();
            var id = new byte[4];
            // The 4-byte big-endian id 161 opens the recording, before any messages.
            BigEndian.WriteInt32(id, 0, 161);
            source.Write(id, 0, 4);
            // This yields 101 messages, at t = 0, 10, … 1000 ms.
            for (int t = 0; t <= 1000; t += 10)
            {
                var raw = new byte[ImuRawDataMessage.Size];
                BigEndian.WriteInt32(raw, 0, t);
                BigEndian.WriteInt32(raw, 4, t);
                // The last trigger time changes from 0 to 295 at t = 310, which marks one trigger.
                BigEndian.WriteInt32(raw, 12, t > 300 ? 295 : 0);
                source.Write(raw, 0, raw.Length);
            }
            var gauges = Enumerable.Range(0, 11).Select(i => new TrolleyGaugeOdometer(100 * i, 1400 + 10 * i, 500 + 100 * i)).ToArray();
            // Trolley time 500 is paired with IMU time 0 and trolley time 1500 with IMU time 1000,
            // a 500 ms offset.
            var sync = new[]
            {
                new TrolleyIMUSyncPoint(MeasurementPointType.SyncNorth, 500, 0, 0, 0),
                new TrolleyIMUSyncPoint(MeasurementPointType.SyncSouth, 1500, 1000, 1000, 1000)
            };

            byte[] merged = TimeDependentGaugeMerger.Merge(source.ToArray(), gauges, sync, out IMUTriggerSignal[] triggers);

            // The merged recording keeps the source's length, so the gauges are written into the
            // existing messages.
            Assert.Equal(source.Length, merged.Length);
            // Skipping the 4-byte id and 25 messages reaches the message at t = 250.
            var m = new ImuRawDataMessage(merged.Skip(4 + 25 * ImuRawDataMessage.Size).Take(ImuRawDataMessage.Size).ToArray());
            Assert.Equal(250, m.TimestampMs);
            // IMU 250 ms is trolley 750 ms. That falls between the readings at 700 (1420) and 800
            // (1430), giving 1425.
            Assert.Equal(1425, m.GaugeRaw);
            IMUTriggerSignal trigger = Assert.Single(triggers);
            Assert.Equal(295, trigger.TriggerTimestampMs);
            // The odometer counts 1 per ms, so at the 295 ms trigger it reads 295.
            Assert.Equal(295, trigger.OdometerRaw);
        }

        [Fact]
        public void ImuRecordingWithUnknownHeaderPartIsRefused()
        {
            var bytes = new byte[8];
            // A first header value of 3 is an unknown header part, so the merge must refuse the
            // recording before reading the empty gauge and sync arrays.
            BigEndian.WriteInt32(bytes, 0, 3);
            Assert.Throws<InvalidDataException>(() => TimeDependentGaugeMerger.Merge(bytes, new TrolleyGaugeOdometer[2], new TrolleyIMUSyncPoint[2], out _));
        }
    }
}
