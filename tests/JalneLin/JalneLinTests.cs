/*
 * Exercises the alignment kernel on the band files in data/align-kernel and on a second alignment
 * written to the temp folder. The tests cover the forward and inverse transformation between
 * chainage and Cartesian points, precamber and Finland height offsets, the factory's refusals,
 * export and re-reading of band files, and conversion to a B-spline track. Every alignment is
 * built from one AlignmentFiles triple through the factory or the Alignment constructor. A test
 * therefore varies only the settings, the precamber or the files, and compares its results with
 * points given in the class summary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.IO.Import;
using Brimeto.Rw.JalneLin.Provider;
using JalneLin;
using JalneLin.IO.Export;
using TortaDex;
using Xunit;

namespace Tests.JalneLin
{
    /// <summary>
    /// The alignment in tests/data/align-kernel: straight 0–100 north from (1000, 2000), clothoid
    /// 100–160 to R 300, arc 160–260; heights 100 / 103 (PVI 130, R 2000) / 101.7; cant 0 up to 100,
    /// 120 mm on the left rail from 160.
    /// </summary>
    public class JalneLinTests
    {
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "align-kernel", name);
        }

        private static AlignmentFiles Files()
        {
            return new AlignmentFiles(Data("axis.tdt"), Data("gradient.hdt"), Data("cant.udt"));
        }

        /// <summary>
        /// Precamber defaults to null, so most tests build an alignment without it; the last
        /// factory argument, the height offsets, is null in every call here.
        /// </summary>
        private static IAlignment Create(AlignmentSettings settings, List<IPrecamberRecord> precamber = null)
        {
            return AlignmentDatafactory.CreateAlignment(Files(), settings, precamber, null);
        }

        /// <summary>
        /// Each call returns a new settings object, so a test that sets FinnlandRailHeightOffset on
        /// its own copy leaves the settings of other alignments untouched.
        /// </summary>
        private static AlignmentSettings Settings()
        {
            return new AlignmentSettings(TrackType.DBNorm, VerticalCurveType.PARABOLA);
        }

        // Straight point: (1000, 2000 + 50), height 100 + 50·3/130. Arc point and height (tangent
        // 103 − 80·0.01) as in the kernel tests; the cant lies on the left rail.
        [Theory]
        [InlineData(50.0, 1000.0, 2050.0, 101.15385, 0.0)]
        [InlineData(210.0, 1011.10343, 2209.04522, 102.2, 0.12)]
        public void FactoryAlignmentGivesCoordinatesAtChainage(double chainage, double east, double north, double height, double cant)
        {
            // Offsets 0, 0 evaluate the reference line itself; 1.5 is the base that the Finland
            // test divides cant by (0.12 / 1.5 = 0.08).
            TrafoResult r = Create(Settings()).Align2Cart(chainage, 0, 0, 1.435, 1.5);

            Assert.Equal(east, r.RefLinePoint.East, 3);
            Assert.Equal(north, r.RefLinePoint.North, 3);
            Assert.Equal(height, r.RefLinePoint.Elevation, 4);
            Assert.Equal(cant, r.RefCant, 4);
            Assert.Equal(chainage, r.Station, 6);
        }

        [Theory]
        [InlineData(50.0, 3.0)]
        [InlineData(210.0, -1.5)]
        public void Cart2AlignGivesStationAndOffsetBack(double station, double offset)
        {
            // The factory's alignment refuses Cart2Align (see FactoryRefusesUnsupportedUses), so
            // the inverse is tested on a calculator built directly from the same files; its flags
            // and empty paths are passed as they stand.
            AlignmentCalculator a = new AlignmentCalculator(true, false, false, false, false, false,
                Data("axis.tdt"), "", Data("gradient.hdt"), Data("cant.udt"), "", VerticalCurveType.PARABOLA, 100);
            AIPoint onLine = a.Align2Cart(station, 0, 0, 1.435, 1.5).RefLinePoint;
            // Bearing is in gon, and multiplying by π/200 converts it to radians; for example, 100
            // gon becomes π/2.
            double bearing = a.Bearing(station) * Math.PI / 200;
            // The point is moved offset metres at right angles to the line (east by cos, north by
            // −sin of the bearing) and 0.2 up. On the northward straight at 50 the bearing is 0,
            // so offset 3 gives (1003, 2050). Cart2Align must return the station unchanged, the
            // offset as Lateral and 0.2 as DeltaH.
            AIPoint p = new AIPoint("p", onLine.East + offset * Math.Cos(bearing), onLine.North - offset * Math.Sin(bearing), onLine.Elevation + 0.2);

            TrafoResult r = a.Cart2Align(new Measurement(p), 1.435, 1.5);

            Assert.Equal(station, r.Station, 3);
            Assert.Equal(offset, r.Lateral, 3);
            Assert.Equal(0.2, r.DeltaH, 3);
        }

        // Span centre 50, length 40, midspan 20 mm: at 60 the parabola gives 0.02 − 0.02·10²/20² = 0.015.
        [Fact]
        public void PrecamberFileRaisesHeights()
        {
            string prc = Path.GetTempFileName();
            // The precamber line holds span centre, midspan and length in that order, matching
            // PrecamberRecord(50, 0.02, 40) in the export test.
            File.WriteAllText(prc, "50.000 0.0200 40.000\n");
            IAlignment a = Create(Settings(), new PrecamberReader().Read(prc));

            double inside = a.Align2Cart(60.0, 0, 0, 1.435, 1.5).RefLinePoint.Elevation;
            // The test reads InitialTrafoResult right after the evaluation at 60 and takes it as
            // the height before precamber, so the difference isolates the parabola's rise.
            double unshifted = a.InitialTrafoResult.RefLinePoint.Elevation;
            double outside = a.Align2Cart(80.0, 0, 0, 1.435, 1.5).RefLinePoint.Elevation;

            Assert.Equal(0.015, inside - unshifted, 6);
            // 80 lies outside the span 30–70, so precamber adds nothing and the height is the
            // plain gradient 100 + 80·3/130 ≈ 101.846.
            Assert.Equal(100 + 80 * 3.0 / 130, outside, 4);
        }

        // Finland: rail height offset 0.1 scaled by cos(asin(cant / base)) = cos(asin(0.08)).
        [Fact]
        public void FinlandHeightOffsetVariantRaisesByScaledOffset()
        {
            AlignmentSettings settings = Settings();
            settings.FinnlandRailHeightOffset = 0.1;
            IAlignment finland = Create(settings);

            double raised = finland.Align2Cart(210.0, 0, 0, 1.435, 1.5).RefLinePoint.Elevation;
            double plain = Create(Settings()).Align2Cart(210.0, 0, 0, 1.435, 1.5).RefLinePoint.Elevation;

            Assert.Equal(0.1 * Math.Cos(Math.Asin(0.08)), raised - plain, 6);
        }

        [Fact]
        public void StationOutsideTheAlignmentGivesNoPoint()
        {
            // 500 lies beyond the alignment's end, and the result carries NaN coordinates instead
            // of an exception.
            TrafoResult r = Create(Settings()).Align2Cart(500.0, 0, 0, 1.435, 1.5);

            Assert.True(double.IsNaN(r.RefLinePoint.East));
        }

        [Fact]
        public void FactoryRefusesUnsupportedUses()
        {
            IAlignment a = Create(Settings());
            AlignmentSettings infinite = Settings();
            infinite.FinnlandRailHeightOffset = double.PositiveInfinity;

            // Three refusals are checked: the inverse transformation on a factory alignment, an
            // unknown track type, and an infinite Finland offset, which the factory rejects as out
            // of range.
            Assert.Throws<NotSupportedException>(() => a.Cart2Align(new Measurement(new AIPoint("p", 1000, 2050, 101)), 1.435, 1.5));
            Assert.Throws<NotSupportedException>(() => Create(new AlignmentSettings(TrackType.Unknown, VerticalCurveType.PARABOLA)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Create(infinite));
        }

        [Fact]
        public void ExportedBandFilesReadBackUnchanged()
        {
            // The unique prefix keeps runs apart; SaveAll is expected to write prefix.tdt, .hdt
            // and .udt, which are read back below.
            string prefix = Path.Combine(Path.GetTempPath(), "jalnelin_" + Guid.NewGuid().ToString("N"));
            new AlignmentExport(new Alignment(Files(), Settings())).SaveAll(prefix);
            AlignmentExport.SavePrc(prefix + ".prc", new List<IPrecamberRecord> { new Brimeto.Rw.JalneLin.Precamber.PrecamberRecord(50, 0.02, 40) });

            // Both handlers parse with the same reader methods, so any difference in counts or
            // values comes from the export and not from reading.
            AlignmentdataHandling source = new AlignmentdataHandling(), back = new AlignmentdataHandling();
            source.GetHorizontalAlignmentListFromTDT(Data("axis.tdt"));
            source.GetVerticalAlignmentListFromHDT(Data("gradient.hdt"));
            source.GetCantAlignmentListFromUDT(Data("cant.udt"));
            back.GetHorizontalAlignmentListFromTDT(prefix + ".tdt");
            back.GetVerticalAlignmentListFromHDT(prefix + ".hdt");
            back.GetCantAlignmentListFromUDT(prefix + ".udt");
            List<IPrecamberRecord> prc = new PrecamberReader().Read(prefix + ".prc");

            Assert.Equal(source.HorizontalAlignmentList.Count, back.HorizontalAlignmentList.Count);
            Assert.Equal(source.HorizontalAlignmentList[2].East, back.HorizontalAlignmentList[2].East, 3);
            Assert.Equal(source.HorizontalAlignmentList[2].Bearing, back.HorizontalAlignmentList[2].Bearing, 5);
            Assert.Equal(source.HorizontalAlignmentList[1].Element, back.HorizontalAlignmentList[1].Element);
            Assert.Equal(source.VertikalAlignmentList.Count, back.VertikalAlignmentList.Count);
            // The vertical curve of R 2000 at PVI 130 is at index 1 and reads back with a negative
            // radius.
            Assert.Equal(-2000, back.VertikalAlignmentList[1].Radius, 3);
            Assert.Equal(source.CantAlignmentList.Count, back.CantAlignmentList.Count);
            Assert.Equal(0.12, back.CantAlignmentList[2].CantLeft, 3);
            Assert.Equal(0.02, prc[0].Midspan, 4);
            Assert.Equal(40, prc[0].Length, 3);
            // SaveAll must not write a _Km.tdt file for this alignment.
            Assert.False(File.Exists(prefix + "_Km.tdt"));
        }

        [Fact]
        public void TrimNeedsBothStationsOrNeither()
        {
            AlignmentExport export = new AlignmentExport(new Alignment(Files(), Settings()));

            // One trim station given with the other NaN throws ArgumentException before anything
            // is trimmed.
            Assert.Throws<ArgumentException>(() => export.SaveHdt(Path.GetTempFileName(), 10.0, double.NaN));
        }

        // The converted track runs through the alignment's reference line points (at 210 the arc
        // point), keeps its chainage and cant, and carries the horizontal main points 100 and 160.
        [Fact]
        public void ConvertedTrackEvaluatesAtChainage()
        {
            // The three nulls are passed as they stand; gauge and base match those used for
            // Align2Cart, so the track can be compared with the kernel's points.
            Alignment converted = new Alignment(Files(), Settings()).ConvertToBSplineTrackAlignment(1.435, 1.5, null, null, null);
            Brimeto.Rw.Core.Track.BSplineTrack track = converted.GetBSplineTrack();
            Brimeto.Rw.Core.Track.ITrackInfo info = track.EvaluateAtLocalStation(210.0);

            Assert.Equal(1011.10343, info.TrackCenter.X, 3);
            Assert.Equal(2209.04522, info.TrackCenter.Y, 3);
            // The chainage line maps the track's internal station back to the global 210, showing
            // that the chainage survives conversion.
            Assert.Equal(210.0, track.ChainageLine.ConvertInternalToGlobalStation(info.InternalStation, false).Value, 3);
            // asin(−0.12 / 1.5) ≈ −0.0801 rad; the sign follows the cant lying on the left rail.
            Assert.Equal(Math.Asin(-0.12 / 1.5), info.Inclination, 4);
            // Only horizontal main points are kept, rounded to millimetres, and they must be the
            // clothoid's start and end.
            Assert.Equal(new[] { 100.0, 160.0 }, track.Metadata.MainPoints.Where(m => m.Class == Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointClass.Horizontal).Select(m => Math.Round(m.LocalChainage, 3)));
        }

        // Straight 200 at 50 gon from (5000, 3000), left arc R 500 over 150, straight 100; height 200 + 1 %.
        private static Alignment OwnAlignment()
        {
            // Each .tdt row starts with station, east, north and bearing in gon. The first
            // straight runs 200·sin(45°) ≈ 141.421 in both east and north, and the last row at 450
            // closes the alignment.
            string prefix = Path.Combine(Path.GetTempPath(), "jalnelin_" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(prefix + ".tdt", "0.000 5000.000000 3000.000000 50.000000000 0 200.000 0.000 0.000\n"
                + "200.000 5141.421356 3141.421356 50.000000000 1 150.000 -500.000 -500.000\n"
                + "350.000 5230.112592 3261.694463 30.901406829 0 100.000 0.000 0.000\n"
                + "450.000 5276.768648 3350.143388 30.901406829 9 0.000 0.000 0.000\n");
            // The heights 200 at 0 and 204.5 at 450 give the 1 % gradient: 4.5 over 450.
            File.WriteAllText(prefix + ".hdt", "0.000 200.000 999\n450.000 204.500 999\n");
            File.WriteAllText(prefix + ".udt", "0.000 -0.750 0.000 0.750 0.000 0\n450.000 -0.750 0.000 0.750 0.000 0\n");
            return new Alignment(new AlignmentFiles(prefix + ".tdt", prefix + ".hdt", prefix + ".udt"), Settings());
        }

        // The whole alignment converts: its end 200 + 150 + 100 is sampled once, not twice.
        [Fact]
        public void WholeAlignmentConvertsToTrack()
        {
            Brimeto.Rw.Core.Track.BSplineTrack track = OwnAlignment().ConvertToBSplineTrackAlignment(1.435, 1.5, null, null, null).GetBSplineTrack();
            Brimeto.Rw.Core.Track.ITrackInfo info = track.EvaluateAtLocalStation(300.0);

            // At 300 the point lies 100 m into the left arc of R 500.
            Assert.Equal(5204.61404, info.TrackCenter.X, 3);
            Assert.Equal(3218.70910, info.TrackCenter.Y, 3);
            // The local end station is exactly 450, so the closing point is present.
            Assert.Equal(450.0, track.LocalTrack.LocalEndStation, 6);
        }

        // Trimmed to 360–440 the closing straight carries radii of -100000; all four lines read back.
        [Fact]
        public void TrimmedTdtExportReadsBackWhole()
        {
            string file = Path.GetTempFileName();
            // Both trim stations are given, as SaveTdt requires; 360–440 lies entirely on the
            // closing straight.
            new AlignmentExport(OwnAlignment()).SaveTdt(file, 360, 440);
            AlignmentdataHandling back = new AlignmentdataHandling();
            back.GetHorizontalAlignmentListFromTDT(file);

            Assert.Equal(4, back.HorizontalAlignmentList.Count);
        }
    }

}
