using AlneLor;
using AlneLor.Data.Common;
using Xunit;

namespace Tests.AlneLorDb
{
    public class DbMainPointListTests
    {
        // A stored point of a bound list comes back with its name and deleted flag, from the list and by chainage.
        [Fact]
        public void AStoredPointIsReadWithItsNameAndDeletedFlag()
        {
            using (var db = new TestDatabase("CREATE TABLE lV2 (mpp_id INTEGER PRIMARY KEY, mp_id INTEGER, sp_value REAL, flags INTEGER, " +
                                             "cant_type INTEGER, name TEXT, deleted INTEGER)",
                                             "INSERT INTO lV2 VALUES (7, 3, 100.5, 1, 2, 'TS1', 1)"))
            {
                var list = new DbMainPointList(3, "L1", false, db.Context);
                MainPoint point = Assert.Single(list.MainPoints);
                Assert.Equal(new object[] { 100.5, MainPointType.CANTEND, MainPointClass.VERTICAL, "TS1", true },
                             new object[] { point.Chainage, point.Type, point.Class, point.Name, point.Deleted });
                Assert.Equal("TS1", list.GetMainPoint(100.5).Name);
            }
        }
    }
}
