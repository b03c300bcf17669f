/*
 * Runs in-memory checks on the quality-report data types without a database: the defaults and
 * copying of a slab-track calculation, the chainage comparers, copying of a Polish chord record,
 * the no-value marker on a blank relative chord row, and the delta cant of an ISV record. Each
 * test builds its objects from literals and asserts on their properties, so the tests share no
 * state and can run in any order.
 */
using System.Collections.Generic;
using System.Linq;
using AlneLor;
using AlneLor.Data.QualityReport;
using AlneLor.Data.QualityReport.Comparer;
using AlneLor.Data.QualityReport.Defaults;
using AlneLor.Data.QualityReport.Mem;
using Xunit;

namespace Tests.AlneLorReport
{
    public class QualityReportTests
    {
        [Fact]
        public void SlabTrackDefaultsAreSetAndCopiedIntoAnotherReport()
        {
            // The constructor that takes a name fills in every default asserted below; the
            // calculation keeps the name as given.
            var calc = new SlabTrackCylenixCalc("Slab A");
            Assert.Equal("Slab A", calc.Name);
            Assert.Equal(SlabTrackReportType.Intermediate, calc.ReportType);
            // Each array holds a minimum, a maximum and a tolerance in that order, so one
            // assertion pins all three values and their order.
            Assert.Equal(new[] { 0.6, 0.7, 0.065 }, new[] { calc.MinSleeperDistance, calc.MaxSleeperDistance, calc.ToleranceSleeperDistance });
            Assert.Equal(new[] { 0.5, 2.5, 0.2 }, new[] { calc.MinMeasPointDistance, calc.MaxMeasPointDistance, calc.ToleranceMeasPointDistance });
            Assert.Equal(1, calc.EveryNthSleeperMeasured);
            Assert.Equal(SlabTrackCalcStartType.FirstMeasuredPoint, calc.CalculationStartType);
            Assert.Equal(SignOfDifferences.MeasMinusRef, calc.SignOfDifferences);
            Assert.Equal(GaugeErrorDistributionMethod.DBStandard, calc.GaugeErrorDistribution);
            Assert.Equal("", calc.DataSource);
            Assert.Null(calc.Instrument);

            // Init(name, other) hands every setting through the long Init in its order; values
            // that share a type next to each other must land on their own properties.
            calc.ToleranceTwist = 0.004;
            // Each pair of neighbouring values differs (0.004 against 0.002, 10 against 30), so a
            // swap between them fails an assertion. The untouched default 0.065 is checked as
            // well, to show that settings left alone also carry over.
            calc.ToleranceGaugeChange = 0.002;
            calc.LengthShortVertChord = 10;
            calc.LengthLongVertChord = 30;
            calc.TolExceedTwistCount = 7;
            var copy = new SlabTrackCylenixCalc();
            // The copy takes its name from the first argument ("Slab B") and every other setting
            // from calc.
            copy.Init("Slab B", calc);
            Assert.Equal("Slab B", copy.Name);
            Assert.Equal(0.004, copy.ToleranceTwist);
            Assert.Equal(0.002, copy.ToleranceGaugeChange);
            Assert.Equal(10, copy.LengthShortVertChord);
            Assert.Equal(30, copy.LengthLongVertChord);
            Assert.Equal(0.065, copy.ToleranceSleeperDistance);
            Assert.Equal(7, copy.TolExceedTwistCount);
        }

        [Fact]
        public void ChainageComparersSortAscendingAndTreatNaNAsEqual()
        {
            var records = new List<TravelChordRecord>
            {
                new MemTravelChordRecord { Chainage = 30, GlobalChainage = 1 },
                new MemTravelChordRecord { Chainage = 10, GlobalChainage = 3 },
                new MemTravelChordRecord { Chainage = 20, GlobalChainage = 2 },
            };
            // This orders the records by Chainage ascending: 30, 10, 20 becomes 10, 20, 30.
            records.Sort(new TCSortByChainage());
            Assert.Equal(new double[] { 10, 20, 30 }, records.Select(r => r.Chainage));
            // GlobalChainage values 1, 3 and 2 belong to chainages 30, 10 and 20. Sorting by
            // global chainage ascending therefore puts the chainages in the order 30, 20, 10.
            records.Sort(new TCSortByGlobalChainage());
            Assert.Equal(new double[] { 30, 20, 10 }, records.Select(r => r.Chainage));

            var a = new MemMksRecord { GlobalChainage = 5 };
            var b = new MemMksRecord { GlobalChainage = 4 };
            // Compare returns exactly 1 or -1, not just any positive or negative number, and the
            // sign follows the first argument's global chainage.
            Assert.Equal(1, new MksSortByGlobalChainage().Compare(a, b));
            Assert.Equal(-1, new MksSortByGlobalChainage().Compare(b, a));
            b.GlobalChainage = double.NaN;
            // When either global chainage is NaN the comparer returns 0, so NaN compares equal to
            // any value.
            Assert.Equal(0, new MksSortByGlobalChainage().Compare(a, b));

            var s1 = new MemTravelChordRecordSpline { GlobalChainage = 2 };
            var s2 = new MemTravelChordRecordSpline { GlobalChainage = 1 };
            Assert.Equal(1, new TCRecSplineSortByGlobalChainage().Compare(s1, s2));
            // The spline comparer and its Mem counterpart use the same sign convention: the larger
            // global chainage compares as greater.
            Assert.Equal(-1, new MemTCRecSplineSortByGlobalChainage().Compare(s2, s1));
        }

        [Fact]
        public void PolishRecordCopyKeepsEveryVersineOnItsSide()
        {
            // The arguments run: chainage, global chainage, code, reference and measured cant,
            // reference and measured gauge, eight versines, twist, gradient and side. The versines
            // are 1 to 8, all distinct, so each one can be traced to its own property.
            var source = new MemPolishTravelChordRecord(100, 1100, "C", 0.1, 0.11, 1.435, 1.437,
                1, 2, 3, 4, 5, 6, 7, 8, 0.5, 0.002, Side.RIGHT);
            // The copy constructor must move each versine to the same side and kind as in the
            // source, which the next assertions check slot by slot.
            var copy = new MemPolishTravelChordRecord(source);
            Assert.Equal(new double[] { 100, 1100, 0.1, 0.11, 1.435, 1.437 },
                new[] { copy.Chainage, copy.GlobalChainage, copy.RefCant, copy.MeasCant, copy.RefGauge, copy.MeasGauge });
            Assert.Equal(new double[] { 1, 2, 3, 4 },
                new[] { copy.HorizontalVersaineLeftMeas, copy.HorizontalVersaineLeftDesign, copy.HorizontalVersaineRightMeas, copy.HorizontalVersaineRightDesign });
            Assert.Equal(new double[] { 5, 6, 7, 8 },
                new[] { copy.VerticalVersaineLeftMeas, copy.VerticalVersaineLeftDesign, copy.VerticalVersaineRightMeas, copy.VerticalVersaineRightDesign });
            Assert.Equal(new[] { 0.5, 0.002 }, new[] { copy.Twist, copy.Gradient });
            Assert.Equal("C", copy.Code);
            Assert.Equal(Side.RIGHT, copy.HRef);
        }

        [Fact]
        public void UnfilledRelativeChordRowsCarryTheNoValueMarker()
        {
            // A default-constructed row starts with an empty name, side NONE and 1e8 in every
            // numeric field checked below.
            var row = new MemRelativeTravelChordRecord();
            Assert.Equal("", row.Name);
            Assert.Equal(Side.NONE, row.HRef);
            Assert.All(new[] { row.Chainage, row.HorVersineLongChord, row.VertVersineShortChord, row.Twist, row.Slope }, v => Assert.Equal(1e8, v));
        }

        [Theory]
        [InlineData(0.105, 0.100, 0.005)]
        [InlineData(double.NaN, 0.100, 1e8)]
        [InlineData(0.105, double.NaN, 1e8)]
        public void IsvProRailDeltaCantIsMeasuredMinusReferenceOrTheNoValueMarker(double meas, double reference, double expected)
        {
            // DeltaCant is measured minus reference: 0.105 - 0.100 = 0.005. If either cant is NaN,
            // the result is the 1e8 marker, not NaN.
            var record = new MemIsvProRailRecord { MeasCant = meas, RefCant = reference };
            // Comparing to 9 decimal places absorbs the rounding error left by 0.105 - 0.100 in
            // binary floating point.
            Assert.Equal(expected, record.DeltaCant, 9);
        }
    }
}
