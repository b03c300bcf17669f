/*
 * Checks two profiler point paths. A row read with SelectColumns and FromReader fills each
 * property from its own column, including Sequence from speed and Id from id. Setting a profiler
 * point adapter's survey point to null makes the getter return null.
 */
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class ProfilerPointTests
    {
        // A stored profiler point read through SelectColumns and FromReader, as the job and
        // mast-field lists do, gets each value from its own column.
        [Fact]
        public void AStoredPointIsReadFromItsOwnColumns()
        {
            // All compared columns hold distinct values: chainage 100.5 against chainage_ref
            // 100.4, lateral_ref 0.1 and height_ref 0.2. Swapped columns would show up in the
            // assertions.
            using (var db = new TestDatabase(
                "CREATE TABLE aprofilerpoint (id INTEGER PRIMARY KEY, km_id INTEGER, pk_id INTEGER, chainage REAL, global_chainage REAL, name TEXT, code TEXT, " +
                "east REAL, north REAL, elevation REAL, ref_east REAL, ref_north REAL, ref_elev REAL, delta_lateral REAL, delta_height REAL, dist REAL, angle_loc REAL, " +
                "inclination REAL, cant_meas REAL, gauge REAL, cant_ref REAL, dist_lowarm REAL, speed INTEGER, height_ref REAL, lateral_ref REAL, chainage_ref REAL, " +
                "timestamp INTEGER, profiler_offset_origin INTEGER, point_type INTEGER, destination INTEGER, height_position INTEGER, profiler_id INTEGER, " +
                "profiler_calibration_id INTEGER, target_id INTEGER, trolley_id INTEGER, trolley_calibration_id INTEGER, trolley_ori_id INTEGER, status_code INTEGER)",
                "INSERT INTO aprofilerpoint VALUES (7, 1, 2, 100.5, 1100.5, 'P1', 'C', 10, 20, 30, 11, 21, 31, 0.012, -0.004, 2.345, 1.25, " +
                "0.5, 0.003, 1.437, 0.002, 9.9, 42, 0.2, 0.1, 100.4, 0, 0, 0, 0, 0, 3, 4, 5, 6, 8, 9, 0)"))
            {
                var cmd = db.Context.DbManager.Open(false);
                cmd.CommandText = "SELECT " + ProfilerPoint.SelectColumns() + " FROM aprofilerpoint";
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    ProfilerPoint p = ProfilerPoint.FromReader(r, db.Context, false);
                    Assert.Equal(new[] { 2.345, 1.25, 0.012, -0.004, 1.437, 0.5, 0.003, 100.4, 0.1, 0.2 },
                        new[] { p.Distance, p.Angle, p.DeltaLateral, p.DeltaHeight, p.Gauge, p.Inclination, p.CantMeas, p.RefChainage, p.RefLateral, p.RefHeight });
                    // Sequence is read from the speed column, which holds 42 in this row.
                    Assert.Equal(42, p.Sequence);
                    // Id comes from the id column (7), not from the position of the row.
                    Assert.Equal(7, p.Id);
                }
                db.Context.DbManager.Close();
            }
        }

        // Unlinking the survey point of a profiler point also drops the point it held, so a later
        // read (or Delete) no longer reaches it.
        [Fact]
        public void AnUnlinkedSurveyPointIsNoLongerReturned()
        {
            // No statements are passed, so the database starts without tables.
            using (var db = new TestDatabase())
            {
                // The adapter wraps a new, unsaved profiler point on the same context.
                var point = new ProfilerPointAdapter(new ProfilerPoint(db.Context, false), db.Context, false);
                point.Measurepoint = new SqlVorsysPoint(AlneLor.VorsysPointType.UNKNOWN, db.Context);
                // Unlinking is done by assigning null to the same property the point was set
                // through.
                point.Measurepoint = null;
                Assert.Null(point.Measurepoint);
            }
        }
    }
}
