/*
 * Loads an axis_element row by id through AxisRecord and sets its Type, then reads it again
 * through a new AxisRecord to show that the setter writes to the row itself.
 */
using AlneLor;
using Xunit;

namespace Tests.AlneLorDb
{
    public class AxisRecordTests
    {
        private const string ElementTable = "CREATE TABLE axis_element (_id INTEGER PRIMARY KEY, axis_id INTEGER, type INTEGER, chainage REAL, east REAL, north REAL, " +
            "direction REAL, length REAL, radius REAL, end_radius REAL, new_chainage REAL, direction_shift REAL)";

        [Fact]
        public void ANewElementTypeIsStoredInTheTypeColumn()
        {
            // The row starts with type 0, so reading back CLOTHOID can only come from the write.
            using (var db = new TestDatabase(ElementTable, "INSERT INTO axis_element VALUES (1, 0, 0, 100, 0, 0, 0, 50, 0, 0, 0, 0)"))
            {
                new AxisRecord(1, false, db.Context).Type = AxisType.CLOTHOID;
                Assert.Equal(AxisType.CLOTHOID, new AxisRecord(1, false, db.Context).Type);
            }
        }
    }
}
