using System.Data.SQLite;
using AlneLor;
using Xunit;

namespace Tests.AlneLorDb
{
    public class SqlVorsysPointTests
    {
        // The point's update statement is hidden, so the write fails as a failing database would;
        // the manager the setter opened must be closed again.
        [Fact]
        public void AFailingSetterLeavesTheManagerClosed()
        {
            using (var db = new TestDatabase())
            {
                var point = new SqlVorsysPoint(VorsysPointType.UNKNOWN, db.Context);
                Assert.Throws<SQLiteException>(() => point.Chainage = 12.5);
                Assert.False(db.Context.DbManager.IsOpen);
            }
        }
    }
}
