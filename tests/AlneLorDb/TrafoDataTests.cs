using System;
using AlneLor;
using AlneLor.Data.Transformation;
using Xunit;

namespace Tests.AlneLorDb
{
    public class TrafoDataTests
    {
        [Fact]
        public void MeasurePointsAreStoredReadRenamedAndDeleted()
        {
            using (var db = new TestDatabase("CREATE TABLE TrafoMeasurePoint (id INTEGER PRIMARY KEY, jobId INTEGER, name TEXT, code TEXT, comment TEXT, " +
                "chordName TEXT, chainage REAL, globalChainage REAL, east REAL, north REAL, elevation REAL, measGauge REAL, measCant REAL, " +
                "railInclinationLeft REAL, railInclinationRight REAL, trolleyOrientation INTEGER, pointtype INTEGER, timestamp INTEGER, sortorder INTEGER)"))
            {
                var stamp = new DateTime(2024, 5, 6, 7, 8, 9);
                TrafoMeasurePoint point = new DbTrafoData(db.Context, false).CreateTrafoMeasurePoint();
                point.Init(null, "P1", "K1", "rail", "chord", 12.5, 1012.5, 100.25, 200.5, 30.125, 1.435, 0.01, 0.001, -0.002, null, RwPointType.TopoPoint, stamp);
                int id = ((IIdentifiable)point).Id;
                // A positive id shows Init inserted the row.
                Assert.True(id > 0);

                // Reading back through StoredMeasurePoint, not the created object, checks the
                // stored columns rather than the object's fields.
                StoredMeasurePoint read = StoredMeasurePoint.FindById(id, db.Context, false);
                Assert.Equal("P1", read.Name);
                Assert.Equal("chord", read.ChordName);
                Assert.Equal(1012.5, read.GlobalChainage);
                Assert.Equal(200.5, read.North);
                Assert.Equal(-0.002, read.RailInclinationRight);
                Assert.Equal(RwPointType.TopoPoint, read.PointType);
                Assert.Equal(stamp, read.Timestamp);

                // Setting Name on the read object writes through, so a fresh FindById sees the new
                // name.
                read.Name = "P2";
                Assert.Equal("P2", StoredMeasurePoint.FindById(id, db.Context, false).Name);

                read.Delete();
                // FindById gives null, not an exception, for an id that has no row.
                Assert.Null(StoredMeasurePoint.FindById(id, db.Context, false));
            }
        }
    }
}
