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
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alnims-" + Guid.NewGuid().ToString("N"));

        public ImsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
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
            using (var c = new SQLiteConnection("Data Source=" + file + ";Version=3"))
            {
                c.Open();
                new SQLiteCommand(createTable, c).ExecuteNonQuery();
            }
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + file + ";Version=3");
            var context = (DatabaseContext)FormatterServices.GetUninitializedObject(typeof(DatabaseContext));
            typeof(DatabaseContext).GetField("dbManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, manager);
            typeof(DatabaseContext).GetField("numberFormat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, new NumberFormatInfo { NumberDecimalSeparator = "." });
            return context;
        }

        [Fact]
        public void ImsAndTampingImportsOfANewImsProjectStopAtTheFirstHiddenSchemaStatement()
        {
            var provider = new SqLiteProvider();
            var e = Assert.Throws<SQLiteException>(() => provider.Open(Path.Combine(_dir, "t.sqlite"), new OpenConfiguration { ProjectType = ProjectType.GEDOIMS, WorkingCopy = true }));
            Assert.Contains("#91485", e.Message);
            Assert.False(provider.IsOpen);
            // With no open project the importer has no design data to look up.
            Assert.ThrowsAny<Exception>(() => new ImportTampData(provider, provider));
            Assert.ThrowsAny<Exception>(() => new AlneLor.Data.CylenixIms.Import.ImportFromDatafactory(provider, provider));
            provider.Close(false);
        }

        [Fact]
        public void FixPointStatusFlagsAreReadBitwiseAndRewrittenFromTheFourOptions()
        {
            DatabaseContext context = Context("CREATE TABLE Points (keyIdResultProj INTEGER, name TEXT, keyIdMeasLine INTEGER, odometerScale REAL, " +
                "deltaLateral REAL, deltaHeight REAL, imuCalibrationDate INTEGER, pointStatus INTEGER, statusFlags INTEGER)");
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

            point.ReverseMeasured = true;
            using (var s = new SQLiteConnection("Data Source=" + File + ";Version=3"))
            {
                s.Open();
                Assert.Equal(11L, new SQLiteCommand("SELECT statusFlags FROM Points WHERE rowid = 1", s).ExecuteScalar());
            }
        }

        [Fact]
        public void PointMeasurementTypeCheckAcceptsTheMeasurementKinds()
        {
            PointMeasurementTypeValidator.CheckPointMeasurementType(Enum.GetValues(typeof(ImuPointMeasurement)).Length);
        }
    }
}
