/*
 * Checks that a backsight record inserted through Init as enabled, then switched off through its
 * Enabled property, reads back as off when it is loaded again by id from a test database that
 * holds only the BackSight table.
 */
using System;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class BackSightRecordTests
    {
        // switching a stored backsight off is written to the column the insert and the loader use
        [Fact]
        public void ABacksightSwitchedOffAfterItsInsertIsStoredAsOff()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE BackSight (Name TEXT, Date TEXT, StationId INTEGER, TargetId INTEGER, WeatherId INTEGER, HorCircle REAL, " +
                "VertCircle REAL, EdmDist REAL, Face INTEGER, Dimension INTEGER, Enabled INTEGER, East REAL, North REAL, Elevation REAL, " +
                "LocalEast REAL, LocalNorth REAL, LocalElevation REAL, Gauge REAL, Alpha REAL)"))
            {
                var record = new BackSightRecord(db.Context);
                record.Init("B1", new DateTime(2024, 5, 6, 7, 8, 9), null, null, null, 1, 100.0, 99.5, 50.0, 3, true,
                    1000.0, 2000.0, 30.0, 0.0, 0.0, 0.0, 1.435, 0.0);
                record.Enabled = false;
                // Id 1 is the only row the fresh table holds. The load goes back to the database
                // rather than reusing the record instance, so the assertion sees the value that
                // was written.
                Assert.False(BackSightRecord.LoadById(1, db.Context, false).Enabled);
            }
        }
    }
}
