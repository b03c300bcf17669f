/*
 * Round-trips a slab-track point through a SQLite table defined by hand. The long Init writes the
 * record, a plain SELECT reads the row back, and FromReader rebuilds a record from that reader.
 * The table definition fixes the column order that FromReader reads. The doubles passed to Init
 * are 1 to 39 in order, and every string differs, so a column swapped between writing and reading
 * breaks an assertion.
 */
using System.Linq;
using AlneLor;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorReport
{
    public class SlabTrackPointRecordTests
    {
        // The column order that FromReader reads, with the column names the setters write.
        private const string Table = "CREATE TABLE CTPPSlab (Id INTEGER PRIMARY KEY, Src INTEGER, CorrPName TEXT, CorrPCode TEXT, CorrPType INTEGER, " +
            "CorrLength REAL, CorrkmTrack REAL, CorrPStatus INTEGER, ClassOfCorr INTEGER, MastNo TEXT, SleepNo TEXT, MeasAxisEas REAL, MeasAxisNor REAL, " +
            "MeasRHA REAL, MeasEleL_Eas REAL, MeasEleL_Nor REAL, MeasEleL REAL, MeasEleR_Eas REAL, MeasEleR_Nor REAL, MeasEleR REAL, HeightRef INTEGER, " +
            "PositionRef INTEGER, DirOfTrack REAL, DHRHA REAL, DHEleL REAL, DHAxis REAL, DHEleR REAL, RefCant REAL, MeasCant REAL, RefGauge REAL, " +
            "MeasGauge REAL, CorrPName1 TEXT, Cor1 REAL, CorrPName2 TEXT, Cor1L REAL, CorrPName3 TEXT, Cor2 REAL, CorrPName4 TEXT, Cor2L REAL, " +
            "CorrPName5 TEXT, Fars REAL, Actsl REAL, CorrPName6 TEXT, Nomgl REAL, Actgl REAL, Ciergl REAL, Cierav REAL, Ciergr REAL, Cierrv REAL, " +
            "RefAxisEas REAL, RefAxisNor REAL, RefRHA REAL, RefEleL_Eas REAL, RefEleL_Nor REAL, RefEleL REAL, RefEleR_Eas REAL, RefEleR_Nor REAL, " +
            "RefEleR REAL, Station TEXT, Undo INTEGER)";

        // A new slab-track point is inserted with each value in its column and reads back the same.
        [Fact]
        public void ANewPointIsStoredAndReadBackWithItsValues()
        {
            // The test database is created with only the CTPPSlab table and is disposed when the
            // using block ends.
            using (var db = new TestDatabase(Table))
            {
                var record = new SlabTrackPointRecord(false, db.Context);
                // The test issues no INSERT of its own, so the row the SELECT finds has to come
                // from this Init. Chainage is 100.5, global chainage 1100.5 and correction level
                // 2; the 39 remaining doubles run 1 to 39, interleaved with the strings in column
                // order.
                record.Init(null, "P1", "C1", SlabTrackPointType.SwitchStart, 100.5, 1100.5, SlabTrackPointStatus.Normal, 2, "M7", "S9",
                    1, 2, 3, 4, 5, 6, 7, 8, 9, Side.LEFT, Side.RIGHT, 10, 11, 12, 13, 14, 15, 16, 17, 18,
                    "V1", 19, "V2", 20, "H1", 21, "H2", 22, "T", 23, 24, "G", 25, 26, 27, 28, 29, 30,
                    31, 32, 33, 34, 35, 36, 37, 38, 39, "St 1");

                // The command comes from Open and is paired with the Close below. The reader is
                // disposed inside its own using block before Close runs.
                var cmd = db.Context.DbManager.Open(false);
                cmd.CommandText = "SELECT * FROM CTPPSlab";
                SlabTrackPointRecord read;
                using (var r = cmd.ExecuteReader())
                {
                    // This checks that a row exists before FromReader reads it; an empty table
                    // would fail here rather than inside FromReader.
                    Assert.True(r.Read());
                    read = SlabTrackPointRecord.FromReader(r, db.Context, false);
                }
                db.Context.DbManager.Close();

                // Matching ids show that the new record took the id of the row it inserted.
                Assert.Equal(record.Id, read.Id);
                Assert.Equal(new[] { "P1", "C1", "M7", "S9", "V1", "V2", "H1", "H2", "T", "G", "St 1" }, new[] { read.PointName, read.Code,
                    read.MastNumber, read.SleeperNumber, read.ProofPointNameVertShortWave, read.ProofPointNameVertLongWave, read.ProofPointNameHorShortWave,
                    read.ProofPointNameHorLongWave, read.ProofPointNameTwist, read.ProofPointNameGaugeChange, read.StationName });
                Assert.Equal(SlabTrackPointType.SwitchStart, read.PointType);
                Assert.Equal(SlabTrackPointStatus.Normal, read.PointStatus);
                Assert.Equal(2, read.CorrectionLevel);
                Assert.Equal(new[] { Side.LEFT, Side.RIGHT }, new[] { read.HeightRefSide, read.PositionRefSide });
                // Enumerable.Range(1, 39) appends 1 to 39 after the two chainages, giving 41
                // expected values. Each property must come back with the value given in its Init
                // slot; for example, MeasEastingAxis should be 1 and RefElevationRightRail 39.
                Assert.Equal(new[] { 100.5, 1100.5 }.Concat(Enumerable.Range(1, 39).Select(i => (double)i)), new[] { read.Chainage, read.GlobalChainage,
                    read.MeasEastingAxis, read.MeasNorthingAxis, read.MeasElevationGradient, read.MeasEastingLeftRail, read.MeasNorthingLeftRail,
                    read.MeasElevationLeftRail, read.MeasEastingRightRail, read.MeasNorthingRightRail, read.MeasElevationRightRail, read.TrackAzimuth,
                    read.DeltaHeightGradient, read.DeltaLateralLeftRail, read.DeltaLateralAxis, read.DeltaLateralRightRail, read.RefCant, read.MeasCant,
                    read.RefGauge, read.MeasGauge, read.DiffDeltaHeightGradientShortWave, read.DiffDeltaHeightGradientLongWave,
                    read.DiffDeltaLateralAxisShortWave, read.DiffDeltaLateralAxisLongWave, read.NominalTwist, read.ActualTwist, read.NominalGaugeChange,
                    read.ActualGaugeChange, read.CorrLateralLeftRail, read.CorrElevationLeftRail, read.CorrLateralRightRail, read.CorrElevationRightRail,
                    read.RefEastingAxis, read.RefNorthingAxis, read.RefElevationGradient, read.RefEastingLeftRail, read.RefNorthingLeftRail,
                    read.RefElevationLeftRail, read.RefEastingRightRail, read.RefNorthingRightRail, read.RefElevationRightRail });
            }
        }
    }
}
