/*
 * Checks that an observation row read from rohmesswertdaten, using GetTableName's text as the
 * select list and FromReader on the first row, fills Hz, V, Sd, RawHz and RawV each from its own
 * column.
 */
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class ObservationRecordTests
    {
        // A stored observation read through GetTableName and FromReader, as FindById does, gets
        // each angle and the distance from its own column, unrounded.
        [Fact]
        public void AStoredObservationIsReadFromItsOwnColumns()
        {
            // Every value in the row differs, including the raw direction (123.4512) from the
            // direction (123.4567), so reading any column into the wrong property fails the test.
            using (var db = new TestDatabase(
                "CREATE TABLE rohmesswertdaten (id INTEGER PRIMARY KEY, Setzung_FK INTEGER, ImuType INTEGER, RichtungI REAL, VertikalwinkelI REAL, " +
                "SchraegeStrecke REAL, Rohwertrichtung REAL, Rohwertvertikalwinkel REAL, SensorRichtung INTEGER, SensorLage INTEGER, Zeitstempel INTEGER, messwertstatus INTEGER)",
                "INSERT INTO rohmesswertdaten VALUES (7, 3, 2, 123.4567, 99.8765, 25.432, 123.4512, 99.8711, 1, 2, 0, 0)"))
            {
                // The command comes from the manager's Open, and the manager is closed only after
                // the reader has been disposed.
                var cmd = db.Context.DbManager.Open(false);
                cmd.CommandText = "SELECT " + ObservationRecord.GetTableName() + " FROM rohmesswertdaten";
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    ObservationRecord o = ObservationRecord.FromReader(r, db.Context, false);
                    // The values are compared exactly, so any rounding on the way in would fail
                    // the test.
                    Assert.Equal(new[] { 123.4567, 99.8765, 25.432, 123.4512, 99.8711 }, new[] { o.Hz, o.V, o.Sd, o.RawHz, o.RawV });
                }
                db.Context.DbManager.Close();
            }
        }
    }
}
