/*
 * Tests the alignment kernel: reading the horizontal, gradient, cant and gauge bands into CTrasse,
 * computing points from chainage and back, the proof checks, a standard profile, the CCylenixCalc
 * facade, a free station set-up and the Toolbox angle and number helpers. Most tests build a
 * CTrasse from the four band files in the data folder through Data and Alignment. Others write
 * small bands into temporary files with TempFile, some by editing the text of the shared axis
 * file. Expected values are worked by hand from the geometry in the class summary. Tests that
 * depend on culture set the thread culture and restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using IxmeTix;
using IxmeTix.Berechnung;
using TortaDex;
using StationSetup = TortaDex.StationSetup;
using Xunit;

namespace Tests.AlignKernel
{
    /// <summary>
    /// The alignment in tests/data/align-kernel: straight 0–100 heading north from (1000, 2000),
    /// clothoid 100–160 to R = 300 (right), arc 160–260. Gradient 0/100, 130/103 (crest R 2000),
    /// 260/101.7. Cant ramps linearly from 0 at 100 to 120 mm at 160.
    /// </summary>
    public class AlignKernelTests
    {
        /// <summary>
        /// Band files are read from data/align-kernel under the test assembly's base directory, so
        /// they have to be present in the output folder.
        /// </summary>
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "align-kernel", name);
        }

        /// <summary>
        /// Passes the axis, gradient, cant and gauge bands in that order; each call gives the test
        /// its own fresh CTrasse.
        /// </summary>
        private static CTrasse Alignment()
        {
            return new CTrasse(Data("axis.tdt"), Data("gradient.hdt"), Data("cant.udt"), Data("gauge.txt"));
        }

        /// <summary>
        /// Writes the content to a new temporary file and returns its path, because the band
        /// readers take only file names.
        /// </summary>
        private static string TempFile(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return file;
        }

        // Hand-worked: straight point; clothoid x = l − l⁵/(40R²L²) = 29.998125, y = l³/(6RL) = 0.25;
        // arc point = start + R·(sin, 1 − cos)(l/R) turned by the start bearing 0.1 rad.
        // Heights: 100 + 50·3/130; crest at the PVI 103 − R·Δg²/8; tangent 103 − 80·0.01. Cant linear.
        [Theory]
        [InlineData(50.0, 1000.0, 2050.0, 101.15385, 0.0)]
        [InlineData(130.0, 1000.25, 2129.998125, 102.72648, 0.06)]
        [InlineData(210.0, 1011.10343, 2209.04522, 102.2, 0.12)]
        public void CoordinatesHeightAndCantAtChainage(double station, double east, double north, double height, double cant)
        {
            CTrasse trasse = Alignment();
            CCommon.Coo3D p = new CCommon.Coo3D();
            double t = 0, re = 0, li = 0, ue = 0, lift = 0;
            CTrasse.CALC_ISOLAGE side = CTrasse.CALC_ISOLAGE.KEINE;

            // Station 130 lies 30 into the 60 m clothoid, so y = 30³/(6·300·60) = 0.25 goes east
            // and x = 30 − 0.001875 goes north from (1000, 2100); the grades are 3/130 and
            // −1.3/130, so Δg ≈ 0.03308 and the crest lies 2000·Δg²/8 ≈ 0.27352 below 103; the
            // cant is 0.12·30/60 = 0.06.
            Assert.Equal(RETURNCODE.OK, trasse.berechnePunkt(station, 0, 0, p, ref t));
            Assert.Equal(RETURNCODE.OK, trasse.ErmittleUe(station, ref re, ref li, ref ue, ref lift, ref side));
            // The arc's start bearing of 0.1 rad is the clothoid's end tangent angle, 60/(2·300).
            Assert.Equal(east, p.dEast, 3);
            Assert.Equal(north, p.dNorth, 3);
            // At 210 the height is on the tangent because the vertical curve reaches only
            // 2000·0.03308/2 ≈ 33 m past the intersection point at 130.
            Assert.Equal(height, p.dHeight, 4);
            Assert.Equal(cant, ue, 4);
        }

        [Theory]
        [InlineData(50.0, 3.0)]
        [InlineData(130.0, -1.5)]
        [InlineData(210.0, 2.0)]
        public void PointBackToChainageAndOffset(double station, double offset)
        {
            CTrasse trasse = Alignment();
            CCommon.Coo3D p = new CCommon.Coo3D();
            double t = 0, backStation = double.NaN, backOffset = double.NaN;

            // The start values are NaN, so an output that umformung leaves unset fails the
            // assertion instead of passing by chance.
            Assert.Equal(RETURNCODE.OK, trasse.berechnePunkt(station, offset, p, ref t));
            Assert.Equal(RETURNCODE.OK, trasse.umformung(p, ref backStation, ref backOffset));
            Assert.Equal(station, backStation, 3);
            Assert.Equal(offset, backOffset, 3);
        }

        [Fact]
        public void CompoundKoreaTransitionKeepsItsType()
        {
            // a Korean cubic parabola (15) between R 1000 and R 500 is computed as a clothoid; the
            // element must keep its type so that a second call gives the same point
            CTrasse trasse = new CTrasse();
            // The second row is the type 15 element that runs from 100 to 160 between the radii
            // named above, so station 130 lies in its middle.
            trasse.lesenKurvenband(TempFile("0 1000 2000 0 0 100 0 0\n100 1000 2100 0 15 60 1000 500\n160 0 0 0 9 0 0 0\n"));
            CCommon.Coo3D first = new CCommon.Coo3D(), second = new CCommon.Coo3D();
            double t = 0;

            // The same point is computed twice; if the first call changed the element's type, the
            // second call would take another path, so both the type and the agreement to 9
            // decimals are checked.
            trasse.berechnePunkt(130.0, first, ref t);
            trasse.berechnePunkt(130.0, second, ref t);

            Assert.Equal(15, trasse.K[1].art);
            Assert.Equal(first.dNorth, second.dNorth, 9);
            Assert.Equal(first.dEast, second.dEast, 9);
        }

        [Fact]
        public void ProofAxisReportsKilometreJump()
        {
            // the clothoid ends at 160, the arc is given from 160.5: a jump of 0.5
            string axis = TempFile(File.ReadAllText(Data("axis.tdt")).Replace("160.000 1001.998572", "160.500 1001.998572"));
            // Only the station of the arc's start row changes and its coordinates stay, so the
            // geometry is continuous while the chainage jumps by 0.5 at 160.5.
            CTrasse trasse = new CTrasse(axis);
            CCylenixCheckRoute check = new CCylenixCheckRoute(trasse, trasse);
            List<KilometerBranchParameters> jumps = null;
            // The result arrives only through this event; if the event is never raised, jumps
            // stays null and Find throws instead of an assertion failing.
            check.GotKilometerBranches += found => jumps = found;

            check.CheckForKilometerBranch(trasse, trasse);

            KilometerBranchParameters jump = jumps.Find(j => j.GeometryElement == CProofAxis.GeometryElement.Axis);
            Assert.NotNull(jump);
            Assert.Equal(160.5, jump.Station, 6);
            Assert.Equal(0.5, jump.Length, 6);
        }

        [Fact]
        public void ProofAxisRootTestUsesTheGivenMinimalElementLength()
        {
            // gradient and cant begin at the axis start; no handler is subscribed; with a minimal
            // element length of 70 the 60 m clothoid at 100 is short
            CTrasse trasse = Alignment();
            CCylenixCheckRoute check = new CCylenixCheckRoute(trasse, trasse);

            // The last argument is the minimal element length: the clothoid is 60 m, below 70, so
            // it must be listed at its start station 100.
            check.RootTest(trasse, trasse, 0.0005, 1.5708E-06, 70.0);

            Assert.Contains(check.ListOfShortElements, e => e.GeometryElement == CProofAxis.GeometryElement.Axis && Math.Abs(e.Station - 100.0) < 1e-6);
        }

        [Fact]
        public void ProofAxisGivenOnlyItsTolerancesStillReportsAZeroLengthElement()
        {
            // a straight of length 0 at 100, before the clothoid
            string axis = TempFile(File.ReadAllText(Data("axis.tdt")).Replace("100.000 1000.000000 2100.000000",
                "100.000 1000.000000 2100.000000 0.000000000 0 0.000 0.000 0.000\n100.000 1000.000000 2100.000000"));
            CTrasse trasse = new CTrasse(axis);
            // This constructor receives the two tolerances but no minimal element length; the
            // inserted zero-length straight follows the first row, so it must appear as element
            // index 1.
            CProofAxis check = new CProofAxis(false, false, false, false, false, trasse, trasse, 0.0005, 1.5708E-06);

            check.RootTest();

            Assert.Contains(check.ListOfShortElements, e => e.GeometryElement == CProofAxis.GeometryElement.Axis && e.Element == 1);
        }

        [Fact]
        public void ProofAxisRootTestRejectsAGaugeExpansionBandThatStartsAfterTheAxis()
        {
            // the axis starts at 0, the gauge expansion band only at 50
            CTrasse trasse = new CTrasse(Data("axis.tdt"), Data("gradient.hdt"), Data("cant.udt"), TempFile("50.000 0.000 0.000\n260.000 0.000 0.000\n"));
            // Here the gauge band covers 50 to 260 while the axis starts at 0, so RootTest must
            // throw; the code is compared as a string.
            CCylenixCheckRoute check = new CCylenixCheckRoute(trasse, trasse);

            ProofeAxisException error = Assert.Throws<ProofeAxisException>(() => check.RootTest(trasse, trasse));

            Assert.Equal("200808002", error.Code);
        }

        [Fact]
        public void CantMainPointsWithAClosingTypeSevenEntry()
        {
            CTrasse trasse = new CTrasse();
            // Each row has six fields and the last row ends in 7; the start and end of the cant
            // ramp, at 100 and 160, must still be reported as main points.
            trasse.lesenUeberhoehung(TempFile("0 -0.75 0 0.75 0 0\n100 -0.75 0 0.75 0 0\n160 -0.75 0.12 0.75 0 0\n260 -0.75 0.12 0.75 0 7\n"));

            List<CTrasse.ELEMENT_HPTPKT> points = trasse.getListOfUeHauptpunkte();

            Assert.Contains(points, m => Math.Abs(m.station - 100.0) < 1e-6);
            Assert.Contains(points, m => Math.Abs(m.station - 160.0) < 1e-6);
        }

        [Theory]
        [InlineData(4.0, 0.0, 1.0, 0.0)]
        [InlineData(10.0 + 2.5 * Math.PI, 0.1, 0.0, 5.1)]
        public void StandardProfilePointAtDevelopedLength(double abwicklung, double ueber, double dy, double dz)
        {
            // floor from (5, 0) to (-5, 0), then a half circle R 5 around (0, 0) over the crown
            CProfil.CSollProfilverzeichnis.CRegelprofil profil = new CProfil.CSollProfilverzeichnis.CRegelprofil();
            // The floor is 10 long; a developed length of 4 lies on it, 4 along from (5, 0), which
            // gives y = 1 and z = 0.
            var floor = new CProfil.CSollProfilverzeichnis.CRegelprofil.CElementProfil { art = 0 };
            floor.p1.dEast = 5; floor.p2.dEast = -5;
            // The vault spans an angle of π at radius 5, a length of 5π; 10 + 2.5π is halfway
            // along it, at angle 2π, which is the crown 5 above the centre, and ueber 0.1 moves
            // the point outward to z = 5.1.
            var vault = new CProfil.CSollProfilverzeichnis.CRegelprofil.CElementProfil
            {
                art = 1, dRadius = 5, dRiwiStart = 1.5 * Math.PI, dRiwiEnde = 2.5 * Math.PI
            };
            profil.LeseRegelProfil(new List<CProfil.CSollProfilverzeichnis.CRegelprofil.CElementProfil> { floor, vault });
            double y = double.NaN, z = double.NaN;

            Assert.Equal(RETURNCODE.OK, profil.BerechnePunkt(abwicklung, ueber, ref y, ref z));
            Assert.Equal(dy, y, 6);
            Assert.Equal(dz, z, 6);
        }

        [Fact]
        public void CylenixCalcTransformAndMainPoints()
        {
            // Uses the same three band files as Alignment, an empty name in the second file slot
            // and no direction preference; at 210 the reference point and the cant must match the
            // 210 row of the first theory.
            CCylenixCalc calc = new CCylenixCalc(false, false, false, false, false, false,
                Data("axis.tdt"), "", Data("gradient.hdt"), Data("cant.udt"),
                CTrasse.Direction.DONT_CARE, CTrasse.Direction.DONT_CARE);

            TrafoRecord record = calc.Transform(210.0, 1.435, 1.5);
            MainPointList mainPoints = calc.GetMainPoints(CCylenixCalc.ALIGNMENT_TYPE.HORIZONTAL);

            Assert.Equal(210.0, record.Station, 6);
            Assert.Equal(0.12, record.RefCant, 4);
            Assert.Equal(1011.10343, record.RefLinePoint.East, 3);
            Assert.Equal(2209.04522, record.RefLinePoint.North, 3);
            Assert.Contains(mainPoints, m => Math.Abs(m.station - 100.0) < 1e-6);
            Assert.Contains(mainPoints, m => Math.Abs(m.station - 160.0) < 1e-6);
        }

        [Fact]
        public void FreeStationFromObservations()
        {
            // station (1000, 2000, 100), instrument height 1.5, orientation unknown 0.3 rad
            double e0 = 1000, n0 = 2000, h0 = 100, hi = 1.5, orientation = 0.3;
            var targets = new[] { new StationSetup.Point("1", 1040, 2030, 102), new StationSetup.Point("2", 970, 2045, 99),
                                  new StationSetup.Point("3", 1010, 1950, 101) };
            StationSetup.MeasurementList list = new StationSetup.MeasurementList();
            foreach (var target in targets)
            {
                // The observations are simulated from the known station; heights are measured from
                // the instrument axis at h0 + hi. For target 1, de = 40 and dn = 30, so hz =
                // atan2(40, 30) − 0.3 ≈ 0.6273 and hd = 50.
                double de = target.East - e0, dn = target.North - n0, dh = target.Elevation - (h0 + hi);
                double hz = Math.Atan2(de, dn) - orientation;
                // The horizontal direction is wrapped into 0…2π, so a target whose bearing is
                // smaller than the orientation still gets a positive reading.
                if (hz < 0) hz += 2 * Math.PI;
                double hd = Math.Sqrt(de * de + dn * dn);
                var obs = new StationSetup.Observation(target.PointNo, hz, Math.Atan2(hd, dh), Math.Sqrt(hd * hd + dh * dh), 0);
                list.Add(new StationSetup.Measurement(obs, target, true, true, true));
            }

            // A Helmert fit without scale over the three simulated targets must recover the
            // station; the height is checked only to 2 decimals.
            StationSetup.StationResult result = StationSetup.Calculation.CalculateStation("S", list, hi, 0.0,
                StationSetup.StationingMode.HELMERT_WITHOUT_SCALE, new StationSetup.StationingParameters());

            Assert.Equal(e0, result.StationPoint.East, 3);
            Assert.Equal(n0, result.StationPoint.North, 3);
            Assert.Equal(h0, result.StationPoint.Elevation, 2);
        }

        [Theory]
        [InlineData("de-DE", "1.5", "1,5")]
        [InlineData("en-US", "1,5", "1.5")]
        public void DecimalSeparatorFollowsCulture(string culture, string input, string expected)
        {
            // The culture is set on the current thread and restored in finally, so later tests on
            // the same thread keep their culture.
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                // The separator in the input is replaced by the one of the current culture: under
                // de-DE, "1.5" becomes "1,5".
                Assert.Equal(expected, Toolbox.CConvert.ConvToDecSep(input));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        [Theory]
        [InlineData(-10.0, Toolbox.AngleFormat.gon, 390.0)]
        [InlineData(370.0, Toolbox.AngleFormat.deg, 10.0)]
        [InlineData(100.0, Toolbox.AngleFormat.gon, 100.0)]
        public void CheckAngleWrapsOneTurn(double angle, Toolbox.AngleFormat format, double expected)
        {
            // The angle is brought into one turn: −10 gon gives 390, 370° gives 10, and 100 gon,
            // already inside the range, stays.
            Assert.Equal(expected, Toolbox.CConvert.CheckAngle(angle, format), 9);
        }

        [Fact]
        public void AngleConversionsAgree()
        {
            // A right angle is 90° or 100 gon; 200 gon is half a turn, which is π rad or 180°.
            Assert.Equal(100.0, Toolbox.CConvert.AngleConversion.DegToGrd(90.0), 9);
            Assert.Equal(Math.PI, Toolbox.CConvert.AngleConversion.GrdToRad(200.0), 12);
            Assert.Equal(180.0, Toolbox.CConvert.AngleConversion.RadToDeg(Math.PI), 9);
        }

        [Theory]
        [InlineData(0.00001, ".", 0.0)]
        [InlineData(12.5, ",", 12.0)]
        [InlineData(2.99999999999, ".", 2.0)]
        public void PreDecimalSplitsAtTheGivenSeparator(double value, string separator, double expected)
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The culture is fixed to en-US so the outcome does not depend on the culture of
                // the machine running the tests.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // The integer part is cut off, not rounded: 2.99999999999 gives 2 and 0.00001
                // gives 0.
                Assert.Equal(expected, Toolbox.CMathFunc.GetPreDecimal(value, separator));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        [Theory]
        [InlineData(3.05, ".", 0.05)]
        [InlineData(3.5, ".", 0.5)]
        [InlineData(12.007, ",", 0.007)]
        public void DecimalPlacesKeepTheLeadingZeros(double value, string separator, double expected)
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // Leading zeros of the fraction are kept: 3.05 gives 0.05, not 0.5, and 12.007
                // with a comma separator still gives 0.007.
                Assert.Equal(expected, Toolbox.CMathFunc.DecimalPlaces(value, separator), 12);
                if (separator == ".")
                {
                    // The overload without a separator is checked only on the rows that use a
                    // point as separator.
                    Assert.Equal(expected, Toolbox.CMathFunc.DecimalPlaces(value), 12);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        /// <summary>
        /// Each row holds a band letter, the file content, or null for a file that does not exist,
        /// and the return code the reader must give.
        /// </summary>
        public static IEnumerable<object[]> MalformedBands()
        {
            // horizontal: 7 fields instead of 8
            yield return new object[] { "K", "0 1000 2000 0 0 100 0\n100 1000 2100 0 9 0 0 0\n", RETURNCODE.ABORT };
            // horizontal: the station after a station jump lies before the one before it
            yield return new object[] { "K", "0 1000 2000 0 0 100 0 0\n100 1000 2100 0 7 0 0 0\n50 1000 2100 0 0 50 0 0\n100 1000 2150 0 9 0 0 0\n", RETURNCODE.EXCESS_LENGTH_OF_AXIS };
            // gradient: no line with 3 fields
            yield return new object[] { "H", "0 100\n100 101\n", RETURNCODE.ABORT };
            // cant: 5 fields instead of 6
            yield return new object[] { "U", "0 -0.75 0 0.75 0 0\n100 -0.75 0.1 0.75\n", RETURNCODE.ABORT };
            // gauge: no usable line
            yield return new object[] { "A", "# comment\n0 0\n", RETURNCODE.ABORT };
            // missing file
            yield return new object[] { "A", null, RETURNCODE.FILE_NOT_FOUND };
        }

        [Theory]
        [MemberData(nameof(MalformedBands))]
        public void BandReadersReturnErrorCodes(string band, string content, RETURNCODE expected)
        {
            // A null content becomes a fresh GUID name in the temp folder, a path that does not
            // exist, for the FILE_NOT_FOUND row.
            string file = content == null ? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt") : TempFile(content);
            CTrasse trasse = new CTrasse();

            // Any letter other than K, H or U goes to the gauge reader.
            RETURNCODE rc = band == "K" ? trasse.lesenKurvenband(file)
                          : band == "H" ? trasse.lesenHoehenband(file)
                          : band == "U" ? trasse.lesenUeberhoehung(file)
                          : trasse.lesenAufweitungsband(file);

            Assert.Equal(expected, rc);
        }
    }
}
