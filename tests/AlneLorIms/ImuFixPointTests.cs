/*
 * Checks that a fix point initialised on a test database holding only a Points table writes its
 * values and that a fresh instance, loaded by the key Init gave it, reads the same values back.
 */
using System;
using AlneLor;
using AlneLor.Data.CylenixIms;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorIms
{
    public class ImuFixPointTests
    {
        // A new fix point is inserted with its values in their columns and loads back by its key
        [Fact]
        public void ANewFixPointIsStoredAndLoadsBackByItsKey()
        {
            // The Points table is the only schema the test database gets, so both Init and
            // LoadById run against these columns alone.
            using (var db = new TestDatabase("CREATE TABLE Points (keyIdResultProj INTEGER, name TEXT, keyIdMeasLine INTEGER, odometerScale REAL, " +
                "deltaLateral REAL, deltaHeight REAL, imuCalibrationDate INTEGER, pointStatus INTEGER, statusFlags INTEGER)"))
            {
                var point = new ImuFixPoint(db.Context, false);
                // The first argument is null and the four flags are passed as true, false, false,
                // true; the last assertion expects both AutonomousEndPoint and
                // UsePointInFinalCalculation to come back true.
                point.Init(null, "FP1", 2, true, false, false, true, 1.0001, 0.002, -0.001, DateTime.MinValue, ImuAnalysisFitMethod.SingleLineFit);

                // point.Id is read only after Init, so Init must already have written the row and
                // taken its key; loading a new instance makes the assertions check the stored
                // columns, not the object in memory.
                ImuFixPoint stored = ImuFixPoint.LoadById(point.Id, db.Context, false);
                // Five values are compared as one tuple with exact double equality, so each REAL
                // column must round-trip unchanged, e.g. 1.0001 back as 1.0001.
                Assert.Equal(("FP1", 2, 1.0001, 0.002, -0.001), (stored.Name, stored.MeasLineIndex, stored.OdometerScale, stored.DeltaLateral, stored.DeltaHeight));
                Assert.Equal(ImuAnalysisFitMethod.SingleLineFit, stored.FitMethod);
                Assert.True(stored.AutonomousEndPoint && stored.UsePointInFinalCalculation);
            }
        }
    }
}
