/*
 * Tests for survey jobs and mast fields stored through SqliteVorsysData in a temporary SQLite
 * file. Each test creates only the tables it needs with TestDatabase. It writes records through
 * CreateJob, CreateMastField and Init, then reads them back through the job's own lists and
 * lookups, with db.Scalar for the raw rows. Some tests expect an SQLiteException partway through
 * an operation, then check that the DbManager is closed and that earlier writes were rolled back.
 * The last tests use no stored rows: grid interpolation goes through the JobWithPoints subclass,
 * and the increasing-distance filter gets in-memory points.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Vorsys;
using AlneLor.Data.Vorsys.IO;
using AlneLor.Data.Vorsys.Mem;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class VorsysRecordTests
    {
        /// <summary>
        /// Job table used by most tests. ajobid is an INTEGER PRIMARY KEY, so SQLite gives the
        /// first job in an empty table id 1 and the next id 2; later tests write those ids into
        /// other tables by hand.
        /// </summary>
        private const string JobTable = "CREATE TABLE ametasurvey (ajobid INTEGER PRIMARY KEY, ajobname TEXT, ajobguid TEXT, abreakevalgeneratingtype INTEGER, " +
            "aalignmentid INTEGER, areftrackid INTEGER, ameassplineid INTEGER, aishidden INTEGER)";

        /// <summary>
        /// Mast field table. ametasurveyid links a field to its job, and ameasaid and ameasbid hold
        /// the ids of its two masts, which the lookups by mast name and by id follow.
        /// </summary>
        private const string FieldTable = "CREATE TABLE ajoinmeas (ajoinmeasid INTEGER PRIMARY KEY, ametasurveyid INTEGER, aname TEXT, aguid TEXT, " +
            "areftrackid INTEGER, ameasaid INTEGER, ameasbid INTEGER, adistance REAL, aazimuth REAL, ascale REAL, ainitgap REAL, aendgap REAL, " +
            "agridwidth REAL, ainverted INTEGER, alength REAL, aorientation REAL, ahzanglecorr REAL, avanglecorr REAL, ahcorr REAL, atribrachid INTEGER, " +
            "aprismtrolleyid INTEGER, atachytrolleyid INTEGER, aprismtrolleyoriid INTEGER, atachycalibid INTEGER, aprismcalibid INTEGER, " +
            "abacksightid INTEGER, aerrorstatus INTEGER, astarteast REAL, astartnorth REAL, astartelevation REAL, astartchainage REAL, " +
            "astartglobalchainage REAL, aendeast REAL, aendnorth REAL, aendelevation REAL, aendchainage REAL, aendglobalchainage REAL, aisadded INTEGER)";

        // The copy writes each job and mast field into the destination and reads them back
        // through the job; listing the source jobs stops at the hidden job query.
        [Fact]
        public void JobAndMastFieldAreStoredAndReadBackUntilTheHiddenJobList()
        {
            using (var db = new TestDatabase(JobTable, FieldTable))
            {
                var vorsys = new SqliteVorsysData(db.Context);
                // The job row must exist before the field, because Init is given the job object
                // and links the new field row to it.
                Job job = vorsys.CreateJob("North", "job-guid", false);
                MastField field = vorsys.CreateMastField();
                // Each argument gets a distinct value, so a swapped column shows up as a wrong
                // value below. EndPoint.East reads back as 160 and GlobalChainage as 1070, which
                // are the second and last constructor arguments of the end point.
                field.Init(job, "M1-M2", "field-guid", null, null, new GlobalChainagePoint("", 100, 200, 30, 10, 1010),
                    new GlobalChainagePoint("", 160, 200, 31, 70, 1070), 5, 0.5, 0.7, 123.4, true, 60, 1.0001, 0.002, 0.003, 0.004,
                    null, null, null, null, null, null, null);

                // Single() requires exactly one field linked to the job, and the values come from
                // the job's query rather than from the object Init filled in.
                MastField read = job.MastFields.Single();
                Assert.Equal("M1-M2", read.Name);
                Assert.Equal("field-guid", read.Guid);
                Assert.True(read.Inverted);
                Assert.Equal(0.7, read.EndGap);
                Assert.Equal(1.0001, read.ObservationScale);
                Assert.Equal(0.004, read.VAngleCorr);
                Assert.Equal(1070, read.EndPoint.GlobalChainage);
                Assert.Equal(160, read.EndPoint.East);

                // Jobs is read inside a lambda so the exception comes from the property getter
                // itself. Checking the message for this text makes the test fail if some other
                // SQLite error is thrown instead.
                var e = Assert.Throws<SQLiteException>(() => vorsys.Jobs);
                Assert.Contains("#21701", e.Message);
            }
        }

        // A field is found by the names of its masts, or by its id, through the mast ids it holds.
        [Fact]
        public void MastFieldIsFoundByTheNamesOfItsMasts()
        {
            // Adds the mast table ameas so the name lookups can match mast names to the mast ids
            // the field holds.
            using (var db = new TestDatabase(JobTable, FieldTable, "CREATE TABLE ameas (ameasid INTEGER PRIMARY KEY, ametasurveyid INTEGER, aname TEXT)"))
            {
                var vorsys = new SqliteVorsysData(db.Context);
                Job job = vorsys.CreateJob("North", "job-guid", false);
                vorsys.CreateMastField().Init(job, "M1-M2", "field-guid", null, null, new GlobalChainagePoint("", 100, 200, 30, 10, 1010),
                    new GlobalChainagePoint("", 160, 200, 31, 70, 1070), 5, 0.5, 0.7, 123.4, true, 60, 1.0001, 0.002, 0.003, 0.004,
                    null, null, null, null, null, null, null);
                // Two masts with ids 1 and 2, both in job 1, the first job row. Scalar is only
                // used here to run the statement.
                db.Scalar("INSERT INTO ameas VALUES (1, 1, 'M1'), (2, 1, 'M2')");
                // Init was given null masts, so the link is written directly in SQL. No WHERE
                // clause is needed because the table holds only this one field.
                db.Scalar("UPDATE ajoinmeas SET ameasaid = 1, ameasbid = 2");

                Assert.Equal("M1-M2", job.GetMastField("M1", "M2").Name);
                // A single name also finds the field; here it is the second mast's name, so the
                // lookup is not limited to the first mast.
                Assert.Equal("M1-M2", job.GetMastField("M2").Name);
                // The literal is 1d so the double overload is chosen rather than a string one.
                Assert.Equal("M1-M2", job.GetMastField(1d).Name);
            }
        }

        // A job delete that fails part way, here at the hidden mast query after the mast field
        // is deleted, rolls back and closes the manager, so the field is still there.
        [Fact]
        public void AJobDeleteThatFailsRollsBackAndClosesTheManager()
        {
            using (var db = new TestDatabase(JobTable, FieldTable))
            {
                var vorsys = new SqliteVorsysData(db.Context);
                Job job = vorsys.CreateJob("North", "job-guid", false);
                vorsys.CreateMastField().Init(job, "M1-M2", "field-guid", null, null, new GlobalChainagePoint("", 100, 200, 30, 10, 1010),
                    new GlobalChainagePoint("", 160, 200, 31, 70, 1070), 5, 0.5, 0.7, 123.4, true, 60, 1.0001, 0.002, 0.003, 0.004,
                    null, null, null, null, null, null, null);

                // Delete fails partway through, after the field row has been removed inside the
                // transaction.
                Assert.Throws<SQLiteException>(() => vorsys.Delete(job));

                // IsOpen is false, so the manager's open count is back to zero after the
                // exception, and the next call starts a fresh connection and transaction.
                Assert.False(db.Context.DbManager.IsOpen);
                // The field is read again with a new query after the failure. Finding it shows the
                // removal of its row was rolled back, not committed.
                Assert.Equal("M1-M2", job.MastFields.Single().Name);

                // The same failure through Job.Delete must leave the same state. Running it after
                // the first failure also shows the manager can be used again.
                Assert.Throws<SQLiteException>(() => job.Delete());

                Assert.False(db.Context.DbManager.IsOpen);
                Assert.Equal("M1-M2", job.MastFields.Single().Name);
            }
        }

        [Fact]
        public void RenamedJobIsRenamedInItsOwnRow()
        {
            using (var db = new TestDatabase(JobTable))
            {
                // The cast to SqliteJob gives access to Id, which LoadById needs.
                var job = (SqliteJob)new SqliteVorsysData(db.Context).CreateJob("Old");
                job.Name = " New ";
                // LoadById reads the row again by id, so the check sees the stored name; " New "
                // comes back trimmed as "New".
                Assert.Equal("New", SqliteJob.LoadById(job.Id, db.Context, false).Name);
            }
        }

        // The mast-field writer puts the header, the name and one line per alignment line.
        [Fact]
        public void MastFieldIsWrittenWithItsAlignmentLines()
        {
            // No tables are created: the writer's output goes to a text file, and the context is
            // only needed to create the field object.
            using (var db = new TestDatabase())
            {
                MastField field = new SqliteVorsysData(db.Context).CreateMastField();
                field.Name = "M1-M2";
                var lines = new AlignmentLineList(4);
                // A single line from (0,0,0) to (3,4,0). Its own ToString is the expected last
                // file line, so the test does not depend on the line format.
                var line = new AlignmentLine(new AlignmentPoint(0, 0, 0), new AlignmentPoint(3, 4, 0));
                lines.AddLast(line);
                field.AlignmentLinesList = lines;
                // A random file name in the temp folder keeps concurrent runs from sharing a file.
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                MastfieldWriter.Write(file, field);

                // The file must hold exactly these lines in this order: two fixed marker lines
                // around the name, then one ToString line for each alignment line.
                Assert.Equal(new[] { "MASTFIELD MASTFIELD", "M1-M2", "LINES", line.ToString() }, File.ReadAllLines(file));
                File.Delete(file);
            }
        }

        // A job whose measured points and masts are given, so the grid is made from them alone.
        private sealed class JobWithPoints : SqliteJob
        {
            /// <summary>
            /// Points supplied by the test, returned by MeasPoints in place of a database read.
            /// </summary>
            private readonly List<VorsysPoint> _points;

            public JobWithPoints(int id, List<VorsysPoint> points, DatabaseContext context) : base(id, "Job", "", 0, 0, false, context)
            {
                _points = points;
            }

            public override List<VorsysPoint> MeasPoints => _points;
            /// <summary>
            /// A new empty list on every call, so no mast takes part in making the grid.
            /// </summary>
            public override List<Mast> Masts => new List<Mast>();
        }

        // Between points with cant deltas 2 and 6, the grid point halfway keeps the sign: 4.
        [Fact]
        public void GridPointBetweenTwoPointsInterpolatesTheirCantDelta()
        {
            using (var db = new TestDatabase())
            {
                // Two LINE points 4 apart in chainage, at 10 and 14, with cant deltas 2 and 6.
                var points = new List<VorsysPoint>
                {
                    new MemVorsysPoint { PointType = VorsysPointType.LINE, Chainage = 10, DeltaCant = 2 },
                    new MemVorsysPoint { PointType = VorsysPointType.LINE, Chainage = 14, DeltaCant = 6 },
                };

                // Single() requires GenerateFitToGridPointList(4) to give exactly one grid point
                // for these two input points.
                VorsysPoint grid = new JobWithPoints(1, points, db.Context).GenerateFitToGridPointList(4).Single();

                Assert.Equal(12, grid.Chainage);
                // At chainage 12 the fraction is (12 − 10) / (14 − 10) = 0.5, so the delta is 2 +
                // 0.5 × (6 − 2) = 4. The comparison allows 9 decimal places of rounding.
                Assert.Equal(4, grid.DeltaCant, 9);
            }
        }

        // A field appended to another job moves there with its profiler points.
        [Fact]
        public void AppendedMastFieldJoinsTheJobWithItsProfilerPoints()
        {
            // Adds the profiler point table so the move can be checked to carry the field's
            // profiler point along.
            using (var db = new TestDatabase(JobTable, FieldTable, "CREATE TABLE aprofilerpoint (aprofilerpointid INTEGER PRIMARY KEY, ametasurveyid INTEGER, ajoinmeasid INTEGER)"))
            {
                var vorsys = new SqliteVorsysData(db.Context);
                Job source = vorsys.CreateJob("North", "job-guid", false);
                // The second job row, id 2. The cast exposes Id for the SQL check at the end.
                var target = (SqliteJob)vorsys.CreateJob("South", "job-guid-2", false);
                MastField field = vorsys.CreateMastField();
                field.Init(source, "M1-M2", "field-guid", null, null, new GlobalChainagePoint("", 100, 200, 30, 10, 1010),
                    new GlobalChainagePoint("", 160, 200, 31, 70, 1070), 5, 0.5, 0.7, 123.4, true, 60, 1.0001, 0.002, 0.003, 0.004,
                    null, null, null, null, null, null, null);
                // Profiler point 1 is tied to the source job and to the field. The casts reach
                // each Id through IIdentifiable.
                db.Scalar("INSERT INTO aprofilerpoint VALUES (1, " + ((IIdentifiable)source).Id + ", " + ((IIdentifiable)field).Id + ")");

                // AppendMastField runs on a JobWithPoints built with the target's id, so it acts
                // on the target's rows even though it is a different object. The empty point list
                // keeps point reads away from the database.
                new JobWithPoints(target.Id, new List<VorsysPoint>(), db.Context).AppendMastField(field);

                Assert.Equal("M1-M2", target.MastFields.Single().Name);
                Assert.Empty(source.MastFields);
                // The cast to long is needed because ExecuteScalar returns SQLite INTEGER values
                // as Int64.
                Assert.Equal((long)target.Id, db.Scalar("SELECT ametasurveyid FROM aprofilerpoint"));
            }
        }

        /// <summary>
        /// A point is kept only if its distance is strictly greater than every later one. For 5, 8,
        /// 3, 8, 6: 5 and 3 have a larger value after them, the first 8 has an equal 8 later, so
        /// only the second 8 and 6 stay. Ascending input keeps only the last point, and descending
        /// input keeps all of them.
        /// </summary>
        [Theory]
        [InlineData(new[] { 5d, 8, 3, 8, 6 }, new[] { 8d, 6 })]
        [InlineData(new[] { 1d, 2, 3 }, new[] { 3d })]
        [InlineData(new[] { 3d, 2, 1 }, new[] { 3d, 2, 1 })]
        public void IncreasingDistanceFilterKeepsTachymeterPointsFartherThanAllLaterOnes(double[] distances, double[] kept)
        {
            var points = distances.Select(d => (VorsysPoint)new MemVorsysPoint { PointType = VorsysPointType.TACHYMETER, Distance = d }).ToList();
            var line = new MemVorsysPoint { PointType = VorsysPointType.LINE, Distance = 0 };
            // A LINE point with distance 0 is inserted at index 1, among the tachymeter points; it
            // must come through whatever its distance.
            points.Insert(1, line);

            List<VorsysPoint> result = new IncreasingDistancePointFilter().Filter(points);

            // Only the tachymeter points are compared, in their output order.
            Assert.Equal(kept, result.Where(p => p.PointType == VorsysPointType.TACHYMETER).Select(p => p.Distance));
            Assert.Contains(line, result);
        }
    }
}
