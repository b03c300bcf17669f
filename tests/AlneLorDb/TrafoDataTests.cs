using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor;
using AlneLor.Data.Provider;
using AlneLor.Data.Transformation;
using Xunit;

namespace Tests.AlneLorDb
{
    public class TrafoDataTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N") + ".sqlite");

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(_file);
        }

        /// <summary>
        /// The table the hidden schema would create, with the columns StoredMeasurePoint names.
        /// The context is built without its constructor, whose equipment cache reads hidden SQL.
        /// </summary>
        private DatabaseContext Context()
        {
            using (var c = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                c.Open();
                new SQLiteCommand("CREATE TABLE TrafoMeasurePoint (id INTEGER PRIMARY KEY, jobId INTEGER, name TEXT, code TEXT, comment TEXT, chordName TEXT, " +
                    "chainage REAL, globalChainage REAL, east REAL, north REAL, elevation REAL, measGauge REAL, measCant REAL, railInclinationLeft REAL, " +
                    "railInclinationRight REAL, trolleyOrientation INTEGER, pointtype INTEGER, timestamp INTEGER, sortorder INTEGER)", c).ExecuteNonQuery();
            }
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + _file + ";Version=3");
            var context = (DatabaseContext)FormatterServices.GetUninitializedObject(typeof(DatabaseContext));
            typeof(DatabaseContext).GetField("dbManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, manager);
            typeof(DatabaseContext).GetField("numberFormat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, new NumberFormatInfo { NumberDecimalSeparator = "." });
            return context;
        }

        [Fact]
        public void MeasurePointsAreStoredReadRenamedAndDeleted()
        {
            DatabaseContext context = Context();
            var stamp = new DateTime(2024, 5, 6, 7, 8, 9);
            TrafoMeasurePoint point = new DbTrafoData(context, false).CreateTrafoMeasurePoint();
            point.Init(null, "P1", "K1", "rail", "chord", 12.5, 1012.5, 100.25, 200.5, 30.125, 1.435, 0.01, 0.001, -0.002, null, RwPointType.TopoPoint, stamp);
            int id = ((IIdentifiable)point).Id;
            Assert.True(id > 0);

            StoredMeasurePoint read = StoredMeasurePoint.FindById(id, context, false);
            Assert.Equal("P1", read.Name);
            Assert.Equal("chord", read.ChordName);
            Assert.Equal(1012.5, read.GlobalChainage);
            Assert.Equal(200.5, read.North);
            Assert.Equal(-0.002, read.RailInclinationRight);
            Assert.Equal(RwPointType.TopoPoint, read.PointType);
            Assert.Equal(stamp, read.Timestamp);

            read.Name = "P2";
            Assert.Equal("P2", StoredMeasurePoint.FindById(id, context, false).Name);

            read.Delete();
            Assert.Null(StoredMeasurePoint.FindById(id, context, false));
        }
    }
}
