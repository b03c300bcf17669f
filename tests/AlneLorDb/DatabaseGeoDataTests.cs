/*
 * Reads one cant element back through DatabaseGeoData from a single stored row, and checks that
 * its fields come from the right columns.
 */
using AlneLor.Data.Common;
using AlneLor.Data.Configuration;
using Xunit;

namespace Tests.AlneLorDb
{
    public class DatabaseGeoDataTests
    {
        // The cant element columns in the order CantRecord.FromReader reads them, then the range.
        private static readonly string[] Schema =
        {
            "CREATE TABLE CANT_ELEM (ID INTEGER PRIMARY KEY, CANT_ID INTEGER, ELEM_ID INTEGER, CHAINAGE REAL, LEFT_OFFSET REAL, LEFT_CANT REAL, " +
            "RIGHT_OFFSET REAL, RIGHT_CANT REAL, SPEED REAL, RAMP INTEGER, EXTRA INTEGER, DELETED INTEGER, START_POS REAL, END_POS REAL)",
            "INSERT INTO CANT_ELEM VALUES (1, 7, 1, 100.5, 0.75, 0.12, 0.75, 0.0, 80, 0, 0, 0, 100, 200)"
        };

        [Fact]
        public void CantElementAtAStationIsReadFromItsRow()
        {
            using (var db = new TestDatabase(Schema))
            {
                var geoData = new DatabaseGeoData(false, db.Context, new OpenConfiguration());
                // The DbCant has id 7, matching the row's CANT_ID. Station 150 lies between
                // START_POS 100 and END_POS 200.
                CantElement element = geoData.GetCantElem(new DbCant(7, "C1", 0, false, db.Context), 150);

                // Each compared column holds a distinct value, so a shifted column read fails the
                // comparison.
                Assert.Equal(new[] { 100.5, 0.75, 0.12, 80 }, new[] { element.Chainage, element.LeftOffset, element.LeftCant, element.DesignSpeed });
            }
        }
    }
}
