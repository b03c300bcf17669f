/*
 * Builds a fresh SQLite database for each test from the shared Schema statements and wraps its
 * context in a DbRecordData. Tests that need more tables add them on top. Jobs, stations, sensor
 * points, line points and result lines are then created through the MeasureData and ResultData
 * factories. Several tests read the values back through a new record built from the stored id, so
 * they check what reached the table rather than only the object that Init filled. The XML import
 * test reaches the same record layer through a MemFactory subclass whose record data is replaced
 * by the database-backed one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlneLor;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Import;
using AlneLor.Data.CylenixRec.Mem;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    /// <summary>
    /// The CylenixRec records (DbRecordData) on a SQLite file holding their tables, made in plain SQL.
    /// </summary>
    public class RecordTests
    {
        /// <summary>
        /// Column names here must match what the record classes read and write. The array is shared
        /// by every test, so a test that needs extra tables concatenates them onto a copy with
        /// Concat instead of changing it.
        /// </summary>
        private static readonly string[] Schema =
        {
            "CREATE TABLE rec_job (id INTEGER PRIMARY KEY, name TEXT, job_type INTEGER, tms INTEGER, stn_count INTEGER, job_state INTEGER, deleted INTEGER)",
            "CREATE TABLE rec_station (id INTEGER PRIMARY KEY, job_id INTEGER, nam TEXT, cod TEXT, tms TEXT, instrument_height REAL, scale_factor REAL, scale_type INTEGER, " +
                "projection_scale REAL, hz_orientation REAL, e REAL, n REAL, h REAL, raw_elevation REAL, elevation_compensation INTEGER, resec_type INTEGER, " +
                "weather_id INTEGER, MeasureLinesCount INTEGER, deleted INTEGER, ResecTypeMap INTEGER)",
            "CREATE TABLE resultline (id INTEGER PRIMARY KEY, name TEXT, sort INTEGER, source INTEGER)",
            "CREATE TABLE ResultLinePoint (CylenixId INTEGER PRIMARY KEY, Name TEXT, Code TEXT, LineName TEXT, StationName TEXT, Used INTEGER, ResultLine_Id INTEGER, " +
                "Station_Id INTEGER, InternalChainage REAL, GlobalChainage REAL, Deleted INTEGER, EdmDistance REAL, HA_Meas REAL, VA_Meas REAL, SlopeDistCalc REAL, " +
                "EastCorrection REAL, NorthCorrection REAL, ElevationCorrection REAL, Azimuth REAL, Corrected INTEGER, Line_Id INTEGER, LinePoint_Id INTEGER)",
            "CREATE TABLE result_line (id INTEGER PRIMARY KEY, line_id INTEGER, point_name TEXT, code TEXT, line_name TEXT, chainage REAL, glob_chainage REAL, " +
                "east REAL, north REAL, elevation REAL, delta_l REAL, delta_h REAL, timestamp INTEGER, point_count INTEGER)",
            "CREATE TABLE resmeasline (id INTEGER PRIMARY KEY, resid INTEGER, statid INTEGER, sort INTEGER, lineId INTEGER, name TEXT, mnc REAL, mxc REAL, mnix INTEGER, " +
                "mxi INTEGER, mnf INTEGER, mxf INTEGER, lmi INTEGER, lfl REAL, lew INTEGER, lff REAL, hmi INTEGER, hfl REAL, hew INTEGER, hff REAL)",
            "CREATE TABLE MEAU_LIST (NUM_MEAU INTEGER PRIMARY KEY, MEAU_LIST INTEGER, NAME TEXT, CODE TEXT, LINE_NAME TEXT, measureTimestamp TEXT, invalid INTEGER, " +
                "OBSER_8 REAL, OBSER_11 REAL, OBSER_10 REAL, OLD_EDM_DIST REAL, OBSER_4 REAL, CODE_POINT REAL, OLD_HOR_CIRCLE REAL, OLD_STA_POINT REAL, OLD_VERT_CIRC REAL, " +
                "LOCAL_T_2 REAL, LOCAL_T_3 REAL, T REAL, T4 REAL, LOCAL_EAST REAL, LOCAL_NORTH REAL, LOCAL_ELEVATION REAL, DELTA_LATERAL REAL, DELTA_ELEVATION REAL, " +
                "DELTA_CANT REAL, OBSER_14 REAL, OBSER_7 REAL, OBSER_9 INTEGER, NUM_PJ INTEGER, NUM_WEATHER INTEGER, NUM_DEVICE_POS INTEGER, NUM_ALIGN_2 INTEGER, " +
                "PRO_EDM_DIST INTEGER, NUM_TROOR_TABLE INTEGER, PROFILER_POINT INTEGER, NUM_ALIGN INTEGER)",
            "CREATE TABLE SensorMeasurementPoints (Id INTEGER PRIMARY KEY, Name TEXT, Code TEXT, LineName TEXT, Deleted INTEGER, EdmDist REAL, HorCircle REAL, " +
                "VertCircle REAL, Inclination REAL, Gauge REAL, TrueChainage REAL, GlobalChainage REAL, AlignmentId INTEGER, WeatherId INTEGER, TargetId INTEGER, " +
                "TrolleyId INTEGER, TrolleyOrientationId INTEGER, GaTriaId INTEGER, Timestamp TEXT)",
        };

        /// <summary>
        /// The millisecond part is nonzero, so a round trip that dropped milliseconds would fail
        /// the Date assertion on the station.
        /// </summary>
        private static readonly DateTime Time = new DateTime(2020, 1, 2, 3, 4, 5, 600);

        [Fact]
        public void JobAndStationAreStoredAndReadBack()
        {
            // Each test owns its database, and it is disposed at the end of the using block, so no
            // rows leak between tests.
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                Job job = data.MeasureData.CreateJob("J1", RecMeasDataSource.REC);
                // J2 is created second and is never given a station, so the Jobs assertion below
                // also checks that jobs are listed in creation order.
                data.MeasureData.CreateJob("J2", RecMeasDataSource.TRACK);
                // Of these Init arguments the test checks the name "S1", the timestamp as Date,
                // 0.9996 as ScaleFactor, 1.0002 as ProjectionScale and 2000.5 as North. The
                // station is bound to J1.
                data.MeasureData.CreateStation().Init(job, "S1", "C1", Time, 1.5, ResectionType.STANDARD, true, ScaleFactorType.FIXED,
                    0.9996, 1.0002, 0.25, 1000.5, 2000.5, 300.25, 300.5, null, false);

                Assert.Equal(new[] { "J1", "J2" }, data.MeasureData.Jobs.Select(j => j.JobName));
                // Index 0 resolves to J1 because jobs are listed in creation order, and Single
                // proves J1 holds exactly the one station.
                Station station = Assert.Single(data.MeasureData.GetJob(0).Stations);
                Assert.Equal("S1", station.StationName);
                Assert.Equal(Time, station.Date);
                Assert.Equal(0.9996, station.ScaleFactor);
                Assert.Equal(1.0002, station.ProjectionScale);
                Assert.Equal(2000.5, station.North);
                // This goes the other way, from the station back to its job.
                Assert.Equal("J1", data.GetJob(station).JobName);
            }
        }

        [Fact]
        public void StationCountsAndNamesAllItsMeasureLines()
        {
            // These two tables hold a station's measure lines and their names with a deleted flag.
            // They are filled with raw SQL below, not through the record layer.
            using (var db = new TestDatabase(Schema.Concat(new[]
            {
                "CREATE TABLE rec_point_measure_line (id INTEGER PRIMARY KEY, station_id INTEGER)",
                "CREATE TABLE rec_point_measure_line_dim_view (id INTEGER PRIMARY KEY, number TEXT, deleted INTEGER)",
            }).ToArray()))
            {
                var data = new DbRecordData(false, false, db.Context);
                Station station = data.MeasureData.CreateStation();
                station.Init(data.MeasureData.CreateJob("J1", RecMeasDataSource.REC), "S1", "C1", Time, 1.5, ResectionType.STANDARD, true, ScaleFactorType.FIXED,
                    0.9996, 1.0002, 0.25, 1000.5, 2000.5, 300.25, 300.5, null, false);
                // The cast exposes the database id, which is needed to link the raw rows to this
                // station.
                int id = ((AlneLor.Data.CylenixRec.Ado.DbStation)station).Id;
                // Two measure lines, ids 1 and 2, both pointing at this station.
                db.Scalar("INSERT INTO rec_point_measure_line VALUES (1, " + id + "), (2, " + id + ")");
                // Both names have deleted set to 0, so both must be counted and named.
                db.Scalar("INSERT INTO rec_point_measure_line_dim_view VALUES (1, 'L1', 0), (2, 'L2', 0)");

                // Two linked rows give a count of 2, and the names come back as L1 then L2,
                // matching the inserted ids.
                Assert.Equal(2, station.MeasureLineCount);
                Assert.Equal(new[] { "L1", "L2" }, station.MeasureLineNames);
            }
        }

        [Fact]
        public void StationIsFoundByItsNameAndUser()
        {
            // This table maps a station id to a user name, and one station may appear with several
            // users.
            using (var db = new TestDatabase(Schema.Concat(new[] { "CREATE TABLE rec_station_name_app_dim_view (station_id INTEGER, sg_user TEXT)" }).ToArray()))
            {
                var data = new DbRecordData(false, false, db.Context);
                Job job = data.MeasureData.CreateJob("J1", RecMeasDataSource.REC);
                var ids = new List<int>();
                // Two stations in the same job; their ids are collected in creation order, so
                // ids[0] is S1 and ids[1] is S2.
                foreach (string name in new[] { "S1", "S2" })
                {
                    Station station = data.MeasureData.CreateStation();
                    station.Init(job, name, "C1", Time, 1.5, ResectionType.STANDARD, true, ScaleFactorType.FIXED, 0.9996, 1.0002, 0.25, 1000.5, 2000.5, 300.25, 300.5, null, false);
                    ids.Add(((AlneLor.Data.CylenixRec.Ado.DbStation)station).Id);
                }
                // S1 is linked to the first user only, while S2 is linked to both users.
                db.Scalar("INSERT INTO rec_station_name_app_dim_view VALUES (" + ids[0] + ", 'ann'), (" + ids[1] + ", 'ann'), (" + ids[1] + ", 'bob')");

                // The name and the user must match together: S2 with the first user finds the row
                // of ids[1].
                Assert.Equal(ids[1], AlneLor.Data.CylenixRec.Ado.DbStation.FindByName("S2", "ann", db.Context).Id);
                // S1 exists, but there is no row pairing it with the second user, so the lookup
                // returns null rather than matching by name alone.
                Assert.Null(AlneLor.Data.CylenixRec.Ado.DbStation.FindByName("S1", "bob", db.Context));
            }
        }

        /// <summary>
        /// The Rec measure XML import makes its job through DbRecordData; its element names are
        /// hidden, so it finds no station and reports the file as failed.
        /// </summary>
        [Fact]
        public void XmlImportCreatesItsJobAndStopsAtTheHiddenElementNames()
        {
            string file = Path.GetTempFileName();
            // The document has a single station element.
            File.WriteAllText(file, "<Measurement><Station Name=\"S1\"/></Measurement>");
            using (var db = new TestDatabase(Schema))
            using (var import = new XmlFileImport(null))
            {
                // The factory sends the import's record data to the test database, so the created
                // job can be checked there.
                var factory = new RecFactory(db.Context);
                import.Open(file);
                // The settings name "Rec1" becomes the job's name, which is looked up at the end.
                RecImportStatistic statistic = import.Import(factory, new RecImportSettings { Name = "Rec1" });
                import.Close();
                File.Delete(file);

                Assert.False(statistic.ImportOk);
                Assert.Equal(0, statistic.ImportedStations);
                // The job exists although the import failed, so the job is created before any
                // station is read.
                Assert.True(factory.CylenixRecData.MeasureData.JobExists("Rec1"));
            }
        }

        /// <summary>
        /// The only change from MemFactory is that the protected record data field holds a
        /// DbRecordData over the given context; everything else the factory makes stays in memory.
        /// </summary>
        private sealed class RecFactory : MemFactory
        {
            public RecFactory(DatabaseContext context) { m_CylenixRecData = new DbRecordData(false, false, context); }
        }

        [Fact]
        public void SensorPointIsReadBackWithItsChainageAndInclination()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                // The cast gives access to Id and to the constructor that loads a point by id.
                var point = (AlneLor.Data.CylenixRec.Ado.DbSensorMeasurePoint)data.MeasureData.CreateSensorMeasurePoint();
                // Of these arguments, 10.5, 110.5 and 0.01 are read back as TrueChainage,
                // GlobalChainage and Inclination.
                point.Init(null, null, null, null, null, null, "P1", "C", "M1", Time, false, 4, 1, 2, 10.5, 110.5, 0.01, 1.435);

                // A new instance loads the row again, so the values below come from the table, not
                // from the object Init filled.
                var read = new AlneLor.Data.CylenixRec.Ado.DbSensorMeasurePoint(point.Id, db.Context);
                Assert.Equal(10.5, read.TrueChainage);
                Assert.Equal(110.5, read.GlobalChainage);
                Assert.Equal(0.01, read.Inclination);
            }
        }

        [Fact]
        public void SensorPointKeepsItsLineNameAfterInit()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                var point = (AlneLor.Data.CylenixRec.Ado.DbSensorMeasurePoint)data.MeasureData.CreateSensorMeasurePoint();
                point.Init(null, null, null, null, null, null, "P1", "C", "M1", Time, false, 4, 1, 2, 10.5, 110.5, 0.01, 1.435);
                // This is read from the same object, so it checks only that Init keeps the line
                // name "M1".
                Assert.Equal("M1", point.LineName);
            }
        }

        [Fact]
        public void SensorPointVerticalCircleIsUpdated()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                var point = (AlneLor.Data.CylenixRec.Ado.DbSensorMeasurePoint)data.MeasureData.CreateSensorMeasurePoint();
                point.Init(null, null, null, null, null, null, "P1", "C", "M1", Time, false, 4, 1, 2, 10.5, 110.5, 0.01, 1.435);
                // Setting the property is enough to write it, because the record loaded afresh
                // from the id below returns 1.5 with no separate save.
                point.VerCircle = 1.5;

                Assert.Equal(1.5, new AlneLor.Data.CylenixRec.Ado.DbSensorMeasurePoint(point.Id, db.Context).VerCircle);
            }
        }

        [Fact]
        public void LinePointIsStoredAndReadBack()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                var point = (DbLinePoint)data.MeasureData.CreateLineMeasurePoint();
                // The test asserts East 1000.5, North 2000.5, TrueChainage 10.5, GlobalChainage
                // 110.5 and Gauge 1.435 from these arguments, together with the name "P1".
                point.Init(null, null, null, null, null, null, null, "P1", "C", "M1", Time, false, 1000.5, 2000.5, 300.25, 10, 1.1, 1.2, 0, 0, 0,
                    10.5, 110.5, 0.01, 1.435, 1, 2, 3, 0.1, 0.2, 0.3, 0, 0, LinePointType.Normal);

                DbLinePoint read = DbLinePoint.LoadById(point.Id, db.Context, false);
                Assert.Equal("P1", read.Name);
                Assert.Equal(new[] { 1000.5, 2000.5, 10.5, 110.5, 1.435 }, new[] { read.East, read.North, read.TrueChainage, read.GlobalChainage, read.Gauge });
            }
        }

        /// <summary>
        /// The second case puts a single quote inside the job name, which the lookup must handle
        /// like any other character.
        /// </summary>
        [Theory]
        [InlineData("J1", true)]
        [InlineData("O'Neil", true)]
        [InlineData("J3", false)]
        public void JobExistsByName(string name, bool exists)
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                data.MeasureData.CreateJob("J1", RecMeasDataSource.REC);
                data.MeasureData.CreateJob("O'Neil", RecMeasDataSource.REC);
                Assert.Equal(exists, data.MeasureData.JobExists(name));
                // For an existing name, the index of the job found by name must equal that name's
                // position in Jobs. For example, the second name gives 1. This keeps name lookup,
                // index lookup and listing consistent.
                if (exists)
                    Assert.Equal(data.MeasureData.Jobs.Select(j => j.JobName).ToList().IndexOf(name), data.MeasureData.GetJobIndex(data.MeasureData.GetJob(name)));
            }
        }

        [Fact]
        public void TopoPointKeepsItsLineNameAfterInit()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                ResultLineTopoPoint point = data.ResultData.CreateResultLineTopoPoint();
                // The point's own line name "M1" is separate from the result line's name "L1", and
                // Init must keep it.
                point.Init(data.ResultData.CreateResultLine("L1", RecMeasDataSource.REC), "P1", "C", "M1", 10, 110, 1, 2, 3, 0.1, 0.2, Time);
                Assert.Equal("M1", point.LineName);
            }
        }

        [Fact]
        public void ResultLineKeepsItsPointsUntilDeleted()
        {
            using (var db = new TestDatabase(Schema))
            {
                var data = new DbRecordData(false, false, db.Context);
                ResultLine line = data.ResultData.CreateResultLine("L1", RecMeasDataSource.REC);
                data.ResultData.CreateResultLineTopoPoint().Init(line, "P1", "C", "M1", 10, 110, 1, 2, 3, 0.1, 0.2, Time);
                // This measured point lives only in memory; it feeds the result line point created
                // next.
                var measured = new MemLineMeasurePoint(null, null, null, null, null, null, "P2", "C", "M1", Time, false, 1, 2, 3, 4, 0, 0, 10, 110, 0, 1.435, LinePointType.Normal);
                // The 110 passed here is read back as the result line point's GlobalChainage.
                data.ResultData.CreateResultLinePoint().Init(line, measured, 4, 10, 110, 1, 2, 3, 0, 0, 0, 0, false, 1, false, true);

                // The line is read back by index; it is the only line, so index 0.
                ResultLine read = data.ResultData.GetResultLine(0);
                Assert.Equal("L1", read.Name);
                Assert.Equal("P1", Assert.Single(read.TopoPoints).Name);
                Assert.Equal(110, Assert.Single(read.ResultLinePoints).GlobalChainage);

                // After a successful delete, the count drops to zero and the line object the test
                // still holds no longer lists its points. Deleting therefore clears the child
                // lists as well as the stored line.
                Assert.True(data.ResultData.DeleteResultLine(0));
                Assert.Equal(0, data.ResultData.ResultLineCount);
                Assert.Empty(line.ResultLinePoints);
                Assert.Empty(line.TopoPoints);
            }
        }
    }
}
