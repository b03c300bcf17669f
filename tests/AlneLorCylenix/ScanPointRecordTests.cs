/*
 * Stores a ScanPointRecord through Init against an in-memory ScanPoint table, then loads a second
 * record by the first one's id and compares every value Init was given.
 */
using AlneLor.Data.CylenixRec;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class ScanPointRecordTests
    {
        // A new scan point is inserted with its values in their columns and loads back by its id
        [Fact]
        public void ANewScanPointIsStoredAndLoadsBackByItsId()
        {
            // PointID is the INTEGER PRIMARY KEY, so SQLite assigns it on insert, and that key is
            // what the record is reloaded by.
            using (var db = new TestDatabase("CREATE TABLE ScanPoint (Name TEXT, East REAL, North REAL, EDMDist REAL, Elevation REAL, HorCircle REAL, " +
                "VertCircle REAL, LocalEast REAL, LocalNorth REAL, LocalElevation REAL, DeltaLateral REAL, DeltaElevation REAL, DeltaCant REAL, " +
                "PointID INTEGER PRIMARY KEY, SurveyControl_ScanID INTEGER, Height REAL, PrismConst REAL, PrismConstType INTEGER, SJGMode INTEGER)"))
            {
                var point = new ScanPointRecord(db.Context);
                point.Init(null, "S1", 1000.5, 2000.25, 250.125, 12.5, 1.25, 1.5);
                // Init alone inserts the row; no separate save call precedes this check.
                Assert.True(point.IsPersisted);

                var stored = new ScanPointRecord(point.Id, db.Context);
                Assert.Equal(("S1", 1000.5, 2000.25, 250.125, 12.5, 1.25, 1.5),
                    (stored.Name, stored.East, stored.North, stored.Elevation, stored.EdmDist, stored.HorCircle, stored.VerCircle));
            }
        }
    }
}
