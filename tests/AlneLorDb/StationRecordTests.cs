using System;
using Xunit;

namespace Tests.AlneLorDb
{
    public class StationRecordTests
    {
        [Fact]
        public void ChangingTheSerialKeepsTheStoredRowAndItsId()
        {
            using (var db = new TestDatabase("CREATE TABLE Totalstation (id INTEGER PRIMARY KEY, serial TEXT, devicename TEXT, firmware TEXT, " +
                                             "nextservice TEXT, z REAL, h REAL, j REAL, n REAL, state INTEGER)"))
            {
                var record = new StationRecord(db.Context);
                record.Init("S1", "TS16", "1.0", "2027-01", 0.2, 0.1, 0.0003, 0.0004);
                int id = record.Id;
                // group_concat over all rows gives "S2" only if the serial change rewrote the same
                // row and did not add a second one.
                record.Serial = "S2";
                Assert.Equal(id, record.Id);
                Assert.Equal("S2", Convert.ToString(db.Scalar("SELECT group_concat(serial) FROM Totalstation")));
            }
        }
    }
}
