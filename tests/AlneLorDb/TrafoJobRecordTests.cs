/*
 * Tests for transformation jobs stored through DbTrafoData in temporary SQLite tables. A job is
 * created and initialised, then read back through GetTrafoJobList or through the job's own result
 * and measure point lists. Points get distinct column values and are checked to stay with their
 * owning job when another job's points are cleared or deleted. Raw row counts and owner ids are
 * read with db.Scalar to see what the table holds after each change.
 */
using System;
using System.Linq;
using AlneLor;
using AlneLor.Data.Transformation;
using AlneLor.Data.Transformation.Mem;
using Xunit;

namespace Tests.AlneLorDb
{
    public class TrafoJobRecordTests
    {
        /// <summary>
        /// Job table used by the point tests; the first test creates the same table from an inline
        /// copy of this statement.
        /// </summary>
        private const string JobTable = "CREATE TABLE Job (xOFD_ID INTEGER PRIMARY KEY, xOFD_NAME TEXT, xOFD_MEASUREMENTSPLINETRACKID INTEGER, " +
            "xOFD_REFERENCETRACKID INTEGER, xOFD_REFPOINTLISTID INTEGER, xOFD_REFPOINTSCHAINAGEID INTEGER, xOFD_RASTERWIDTH REAL, xOFD_STARTCHAINAGE REAL, " +
            "xOFD_ENDCHAINAGE REAL, xOFD_RAILHEADWIDTH REAL, xOFD_GRIDINTERPOLATIONMETHOD INTEGER, xOFD_GUID TEXT, xOFD_TIMESTAMP INTEGER, xOFD_OPTION INTEGER)";

        // The result point table in the column order TrackPoint.FromReader reads.
        private const string ResultPointTable = "CREATE TABLE trafo_result_point (id INTEGER PRIMARY KEY, trafo_job_id INTEGER, name TEXT, code TEXT, comment TEXT, " +
            "chord_name TEXT, chainage_on_axis REAL, chainage_global_kmline REAL, chainage_internal_kmline REAL, line_point_east REAL, line_point_north REAL, " +
            "line_point_elevation REAL, measured_point_east REAL, measured_point_north REAL, measured_point_elevation REAL, measured_point_left_east REAL, " +
            "measured_point_left_north REAL, measured_point_left_elevation REAL, measured_point_right_east REAL, measured_point_right_north REAL, " +
            "measured_point_right_elevation REAL, ref_point_east REAL, ref_point_north REAL, ref_point_elevation REAL, ref_point_left_east REAL, " +
            "ref_point_left_north REAL, ref_point_left_elevation REAL, ref_point_right_east REAL, ref_point_right_north REAL, ref_point_right_elevation REAL, " +
            "measured_cant REAL, measured_cant_ref REAL, meas_gauge REAL, ref_gauge REAL, gauge_extension_left REAL, gauge_extension_right REAL, " +
            "measured_lateral REAL, measured_ref_lateral REAL, measured_delta_height REAL, delta_lateral_left REAL, delta_height_left REAL, " +
            "delta_lateral_right REAL, delta_height_right REAL, delta_height_hor_align REAL, radius_hor_align REAL, hor_direction REAL, radius_vert_align REAL, " +
            "lateral_canted REAL, delta_height_canted REAL, rail_inclination_left REAL, rail_inclination_right REAL, slope_percent REAL, point_type INTEGER, " +
            "measured_height_ref_side INTEGER, measured_hor_ref_side INTEGER, timestamp INTEGER, transaction_id INTEGER)";

        // A transformation job is created, listed with its values and option flags, and an option
        // changed on it is read back.
        [Fact]
        public void AJobIsStoredListedAndKeepsItsOptions()
        {
            using (var db = new TestDatabase("CREATE TABLE Job (xOFD_ID INTEGER PRIMARY KEY, xOFD_NAME TEXT, xOFD_MEASUREMENTSPLINETRACKID INTEGER, " +
                "xOFD_REFERENCETRACKID INTEGER, xOFD_REFPOINTLISTID INTEGER, xOFD_REFPOINTSCHAINAGEID INTEGER, xOFD_RASTERWIDTH REAL, xOFD_STARTCHAINAGE REAL, " +
                "xOFD_ENDCHAINAGE REAL, xOFD_RAILHEADWIDTH REAL, xOFD_GRIDINTERPOLATIONMETHOD INTEGER, xOFD_GUID TEXT, xOFD_TIMESTAMP INTEGER, xOFD_OPTION INTEGER)"))
            {
                var data = new DbTrafoData(db.Context, false);
                TrafoJob job = data.CreateTrafoJob();
                // The two booleans read back as UseBackEdgeToBackEdgeCalculation true and
                // UseHRefMeasData false. The table's only option column is xOFD_OPTION.
                job.Init("J1", null, null, null, null, 0.5, 100, 200, 0.07, TrafoGridInterpolationMethod.NoGrid, true, false, "g-1", new DateTime(2024, 5, 6, 7, 8, 9));

                // Assert.Single requires exactly one stored job, and the values come from that
                // fresh read.
                TrafoJob read = Assert.Single(data.GetTrafoJobList());
                Assert.Equal("J1", read.Name);
                Assert.Equal("g-1", read.Guid);
                Assert.Equal(0.5, read.RasterWidth);
                Assert.Equal(200, read.EndChainage);
                Assert.Equal(TrafoGridInterpolationMethod.NoGrid, read.GridInterpolationMethod);
                Assert.True(read.UseBackEdgeToBackEdgeCalculation);
                Assert.False(read.UseHRefMeasData);

                // Setting the flag on the read copy writes it to the database. The list is fetched
                // again, and the other flag must still be true after the change.
                read.UseHRefMeasData = true;
                read = Assert.Single(data.GetTrafoJobList());
                Assert.True(read.UseBackEdgeToBackEdgeCalculation);
                Assert.True(read.UseHRefMeasData);
            }
        }

        // Stores result point P1 of the given job, with distinct values in its columns.
        private static void StoreResultPoint(DbTrafoData data, TrafoJob owner, DateTime stamp)
        {
            // Every numeric argument is distinct, for example 1.435 and 1.436 for the two gauges,
            // so a mixed-up column reads back as a wrong value.
            data.CreateTrafoResultPoint().Init(owner, "P1", "K1", "rail", "chord", 12.5, 1012.5, 12.5, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15,
                16, 17, 18, 19, 20, 21, 0.01, 0.012, 1.435, 1.436, 0.001, 0.002, 0.03, 0.04, 0.05, 0.06, 0.07, 0.08, 0.09, 0.1, 500, 45, 8000, 0.11, 0.12,
                0.021, 0.022, 0.5, RwPointType.TopoPoint, Side.LEFT, Side.RIGHT, stamp);
        }

        // A result point stored for a job comes back in the job's result point list, only there.
        [Fact]
        public void AJobListsItsStoredResultPoints()
        {
            using (var db = new TestDatabase(JobTable, ResultPointTable))
            {
                var data = new DbTrafoData(db.Context, false);
                TrafoJob job = data.CreateTrafoJob();
                // Short Init with a name and 0.5, used when only the job row is needed.
                job.Init("J1", 0.5);
                // A second job with no points of its own; its empty list below shows the query
                // filters by job.
                TrafoJob other = data.CreateTrafoJob();
                other.Init("J2", 0.5);
                // A fixed whole-second stamp, so the round trip can be compared for exact
                // equality.
                var stamp = new DateTime(2024, 5, 6, 7, 8, 9);
                StoreResultPoint(data, job, stamp);

                TrafoResultPoint read = Assert.Single(job.TrafoResultPointList);
                Assert.Equal("P1", read.Name);
                // 1012.5 is the global km value, distinct from the chainage 12.5 passed before it,
                // so the two columns cannot be swapped unnoticed.
                Assert.Equal(1012.5, read.ChainageGlobalKmLine);
                Assert.Equal(1.436, read.RefGauge);
                Assert.Equal(0.5, read.SlopePercent);
                Assert.Equal(Side.RIGHT, read.HorRefSide);
                Assert.Equal(stamp, read.Timestamp);
                Assert.Empty(other.TrafoResultPointList);
            }
        }

        // Clearing a job's result points removes its stored points and keeps those of other jobs.
        [Fact]
        public void ClearingResultPointsRemovesOnlyTheJobsPoints()
        {
            using (var db = new TestDatabase(JobTable, ResultPointTable))
            {
                var data = new DbTrafoData(db.Context, false);
                TrafoJob job = data.CreateTrafoJob();
                job.Init("J1", 0.5);
                TrafoJob other = data.CreateTrafoJob();
                other.Init("J2", 0.5);
                // Each job gets one identical point, so only the owner id tells the two rows
                // apart.
                foreach (TrafoJob owner in new[] { job, other })
                    StoreResultPoint(data, owner, new DateTime(2024, 5, 6, 7, 8, 9));

                // Clearing must leave exactly one row, and that row must belong to the other job.
                job.ClearResultPoints();
                Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM trafo_result_point"));
                Assert.Equal((long)((IIdentifiable)other).Id, db.Scalar("SELECT trafo_job_id FROM trafo_result_point"));
            }
        }

        // A job lists its stored measure points, deletes those of a result point's time and type,
        // and takes the rest with it when deleted; another job's point stays.
        [Fact]
        public void AJobListsDeletesAndClearsItsMeasurePoints()
        {
            // Adds the measure point table beside the job and result point tables.
            using (var db = new TestDatabase(JobTable, ResultPointTable, "CREATE TABLE TrafoMeasurePoint (id INTEGER PRIMARY KEY, jobId INTEGER, name TEXT, " +
                "code TEXT, comment TEXT, chordName TEXT, chainage REAL, globalChainage REAL, east REAL, north REAL, elevation REAL, measGauge REAL, measCant REAL, " +
                "railInclinationLeft REAL, railInclinationRight REAL, trolleyOrientation INTEGER, pointtype INTEGER, timestamp INTEGER, sortorder INTEGER)"))
            {
                var data = new DbTrafoData(db.Context, false);
                TrafoJob job = data.CreateTrafoJob();
                job.Init("J1", 0.5);
                TrafoJob other = data.CreateTrafoJob();
                other.Init("J2", 0.5);
                var stamp = new DateTime(2024, 5, 6, 7, 8, 9);
                // P1 and P2 belong to the job, P2 one second after P1. P3 belongs to the other job
                // and shares P1's stamp and type, so deleting by time and type must also match the
                // owner.
                data.CreateTrafoMeasurePoint().Init(job, "P1", "K1", "rail", "chord", 12.5, 1012.5, 100.25, 200.5, 30.125, 1.435, 0.01, 0.001, -0.002, null, RwPointType.TopoPoint, stamp);
                data.CreateTrafoMeasurePoint().Init(job, "P2", "K1", "rail", "chord", 13.5, 1013.5, 101.25, 201.5, 30.125, 1.435, 0.01, 0.001, -0.002, null, RwPointType.TopoPoint, stamp.AddSeconds(1));
                data.CreateTrafoMeasurePoint().Init(other, "P3", "K1", "rail", "chord", 12.5, 1012.5, 100.25, 200.5, 30.125, 1.435, 0.01, 0.001, -0.002, null, RwPointType.TopoPoint, stamp);

                // The points come back in the order they were stored.
                Assert.Equal(new[] { "P1", "P2" }, job.TrafoMeasurePointList.Select(p => p.Name));
                // The result point carries only a timestamp and a type. Deleting by it removes P1,
                // keeps P2 because its time differs, and leaves P3 because it belongs to the other
                // job.
                job.DeleteMeasurePoint(new MemTrafoResultPoint { Timestamp = stamp, PointType = RwPointType.TopoPoint });
                Assert.Equal("P2", Assert.Single(job.TrafoMeasurePointList).Name);
                // Deleting the job removes its remaining point P2. The other job's P3 remains as
                // the only row.
                job.Delete();
                Assert.Equal("P3", db.Scalar("SELECT name FROM TrafoMeasurePoint"));
                Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM TrafoMeasurePoint"));
            }
        }
    }
}
