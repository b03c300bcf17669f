using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixIms.PointMeasurements;
using AlneLor.Data.CylenixTamp.Import;
using AlneLor.Data.Provider;
using Xunit;

namespace Tests.AlneLorIms
{
    public class ImsTests : IDisposable
    {
        /// <summary>
        /// Dispose deletes this directory recursively, so every file a test creates in it goes with
        /// it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alnims-" + Guid.NewGuid().ToString("N"));

        public ImsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Pooled connections can keep the file open; clearing them first lets the directory be
            // deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A database with the one table the test names (the schema itself is hidden), and a context built
        /// without its constructor, whose equipment cache reads hidden SQL.
        /// </summary>
        private string File => Path.Combine(_dir, "ims.sqlite");

        private DatabaseContext Context(string createTable)
        {
            string file = File;
            // The table is created on a short-lived connection, which is closed before the manager
            // opens its own connection to the file.
            using (var c = new SQLiteConnection("Data Source=" + file + ";Version=3"))
            {
                c.Open();
                new SQLiteCommand(createTable, c).ExecuteNonQuery();
            }
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + file + ";Version=3");
            // GetUninitializedObject runs no constructor, so only the two fields set below are
            // populated. Anything else the records touch stays at its default value.
            var context = (DatabaseContext)FormatterServices.GetUninitializedObject(typeof(DatabaseContext));
            // If the private field is renamed, GetField returns null and SetValue throws a
            // NullReferenceException.
            typeof(DatabaseContext).GetField("dbManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, manager);
            // The decimal separator is fixed to ".", so number formatting through the context does
            // not depend on the test machine's culture.
            typeof(DatabaseContext).GetField("numberFormat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, new NumberFormatInfo { NumberDecimalSeparator = "." });
            return context;
        }

        [Fact]
        public void ImsAndTampingImportsOfANewImsProjectStopAtTheFirstHiddenSchemaStatement()
        {
            var provider = new SqLiteProvider();
            // Opening a new IMS working copy throws. The message must carry the marker checked
            // below, so an unrelated SQLite error does not pass the test.
            var e = Assert.Throws<SQLiteException>(() => provider.Open(Path.Combine(_dir, "t.sqlite"), new OpenConfiguration { ProjectType = ProjectType.GEDOIMS, WorkingCopy = true }));
            Assert.Contains("#91485", e.Message);
            // After the failed open the provider reports that it is not open.
            Assert.False(provider.IsOpen);
            // With no open project the importer has no design data to look up.
            Assert.ThrowsAny<Exception>(() => new ImportTampData(provider, provider));
            Assert.ThrowsAny<Exception>(() => new AlneLor.Data.CylenixIms.Import.ImportFromDatafactory(provider, provider));
            provider.Close(false);
        }

        /// <summary>
        /// The destination side of the IMS copy: job, measure line with its raw IMS data, a line point and a
        /// job point go in through CylenixImsDataFactory and come back through the job; the project-wide job
        /// list (GetSourceJobInfo) stops at its hidden query. Tables as the records name their columns.
        /// </summary>
        [Fact]
        public void ImsCopyStoresJobLinesAndPointsAndTheJobListStopsAtItsHiddenQuery()
        {
            DatabaseContext context = Context(
                "CREATE TABLE IMU_JOB (id INTEGER PRIMARY KEY, name TEXT, guid TEXT, referenceAlignmentId INTEGER, referenceTrackId INTEGER, " +
                "refpointListId INTEGER, splineId INTEGER, timestamp INTEGER, mineId INTEGER, status INTEGER, type INTEGER, version INTEGER, pointTypes INTEGER, source INTEGER);" +
                "CREATE TABLE IMU_MEASURELINE (id INTEGER PRIMARY KEY, jobId INTEGER, name TEXT, startChainage REAL, statisticId INTEGER, startTime INTEGER, " +
                "endTime INTEGER, trolleyId INTEGER, trolleyOrientationId INTEGER, trolleyCalibrationId INTEGER, imuId INTEGER, imuCalibrationId INTEGER, " +
                "timestamp INTEGER, status INTEGER, surveyType INTEGER, source INTEGER, rawImsData BLOB);" +
                "CREATE TABLE IMU_MEASUREPOINT (pointId INTEGER PRIMARY KEY, jobId INTEGER, lineId INTEGER, pointType INTEGER, name TEXT, code TEXT, " +
                "number INTEGER, east REAL, north REAL, elevation REAL, refEast REAL, refNorth REAL, refElevation REAL, inclination REAL, gauge REAL, " +
                "odometerRaw INTEGER, measurementId INTEGER, measurementType INTEGER, gnssMeasurementId INTEGER, adapterPosition INTEGER, trolleyId INTEGER, " +
                "trolleyOrientationId INTEGER, trolleyCalibrationId INTEGER, imuId INTEGER, imuCalibrationId INTEGER, embeddedTS INTEGER, disabled INTEGER, " +
                "chordPoint INTEGER, timestamp INTEGER)");
            var ims = new CylenixImsDataFactory(null, false, context);
            var start = new DateTime(2024, 5, 6, 10, 0, 0);

            Job job = ims.CreateJob("J1", "6b7c1f0e-guid");
            MeasureLine line = ims.CreateMeasureLine();
            line.Init(job, "L1", 1200.5, null, null, start, start.AddMinutes(20), null, null, null, null, null, start, ImuMeasLineStatus.OK,
                ImsSurveyType.AbsoluteTrackSurvey, false);
            // The byte 250 is above 127, so the round trip also checks that the BLOB keeps bytes
            // past the signed range.
            line.WriteRawImsData(new byte[] { 1, 2, 3, 250 });
            // P1 is created on the line; S1 below is created on the job with no line.
            ims.CreateMeasurePoint().Init(line, ImuPointType.Topo, "P1", "C7", 4, 100.25, 200.5, 30.125, 100.0, 200.0, 30.0, 0.01, 1.435, 5123,
                null, null, TrolleyAdapterPosition.FIX, null, null, null, null, null, 77L, true, start.AddMinutes(5));
            ims.CreateMeasurePoint().Init(job, ImuPointType.Start, "S1", "", 1, 99.0, 199.0, 29.0, 0, 0, 0, 0, 1.435, 0,
                null, null, TrolleyAdapterPosition.UNDEFINED, null, null, null, null, null, 0L, false, start);

            MeasureLine stored = Assert.Single(job.MeasureLines);
            Assert.Equal("L1", stored.Name);
            Assert.True(stored.IsComplete);
            Assert.Equal(ImsSurveyType.AbsoluteTrackSurvey, stored.SurveyType);
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, stored.ReadRawImsData());
            // Only P1 belongs to the line; the job point S1 is not listed here.
            MeasurePoint p1 = Assert.Single(stored.GetPointList());
            Assert.Equal(("P1", "C7", 4, ImuPointType.Topo), (p1.Name, p1.Code, p1.PointId, p1.PointType));
            Assert.Equal((100.25, 200.5, 30.125, 5123, 77L, true), (p1.East, p1.North, p1.Elevation, p1.OdometerRaw, p1.EmbeddedTS, p1.IsChordPoint));
            Assert.Equal(start.AddMinutes(5), p1.Timestamp);
            // points of the job alone (lineId NULL), by type as the importer asks for the start points
            Assert.Equal("S1", Assert.Single(job.GetMeasurePoints(false, ImuPointType.All)).Name);
            Assert.Equal("S1", Assert.Single(job.GetMeasurePoints(true, ImuPointType.Start)).Name);
            // true widens the result to the line's points as well, so both P1 and S1 are counted.
            Assert.Equal(2, job.GetMeasurePoints(true, ImuPointType.All).Count);

            // The job list call throws, and the marker in its message names the expected
            // statement.
            var e = Assert.Throws<SQLiteException>(() => ims.GetMeasureDataInfo(true));
            Assert.Contains("#142026", e.Message);
        }

        [Fact]
        public void FixPointStatusFlagsAreReadBitwiseAndRewrittenFromTheFourOptions()
        {
            DatabaseContext context = Context("CREATE TABLE Points (keyIdResultProj INTEGER, name TEXT, keyIdMeasLine INTEGER, odometerScale REAL, " +
                "deltaLateral REAL, deltaHeight REAL, imuCalibrationDate INTEGER, pointStatus INTEGER, statusFlags INTEGER)");
            // The row is written on a separate connection, so the flags arrive exactly as the raw
            // integer 25 = 1 + 8 + 16.
            using (var s = new SQLiteConnection("Data Source=" + File + ";Version=3"))
            {
                s.Open();
                // bits 0 and 3 set, and bit 4, which none of the four options covers
                new SQLiteCommand("INSERT INTO Points VALUES (1, 'FP1', 2, 1.0001, 0.002, -0.001, 0, 0, 25)", s).ExecuteNonQuery();
            }

            ImuFixPoint point = ImuFixPoint.LoadById(1, context, false);
            Assert.Equal("FP1", point.Name);
            Assert.True(point.AutonomousEndPoint);
            Assert.False(point.ReverseMeasured);
            Assert.False(point.CoordinatesAvailable);
            Assert.True(point.UsePointInFinalCalculation);

            // The setter writes the flags to the row at once; no save call follows.
            point.ReverseMeasured = true;
            using (var s = new SQLiteConnection("Data Source=" + File + ";Version=3"))
            {
                s.Open();
                // 11 = 1 + 2 + 8: bit 1 for ReverseMeasured is added to bits 0 and 3. Bit 4 of the
                // stored 25 is dropped, because the value is rebuilt from the four options alone.
                Assert.Equal(11L, new SQLiteCommand("SELECT statusFlags FROM Points WHERE rowid = 1", s).ExecuteScalar());
            }
        }

        [Fact]
        public void PointMeasurementTypeCheckAcceptsTheMeasurementKinds()
        {
            // The test passes when this call returns without throwing for the current number of
            // ImuPointMeasurement values.
            PointMeasurementTypeValidator.CheckPointMeasurementType(Enum.GetValues(typeof(ImuPointMeasurement)).Length);
        }
    }
}
