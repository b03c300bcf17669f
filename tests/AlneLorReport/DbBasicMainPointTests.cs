using System.Data.SQLite;
using AlneLor.Data.TrackSurvey.Ado;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorReport
{
    public class DbBasicMainPointTests
    {
        // The delete fails (here: the project has no stakeout point table); the manager must not
        // stay open with its transaction.
        [Fact]
        public void AFailedDeleteLeavesNoTransactionOpen()
        {
            using (var db = new TestDatabase())
            {
                var point = new DbSurveyStakeoutPoint(db.Context);
                Assert.Throws<SQLiteException>(() => point.Delete());
                Assert.False(db.Context.DbManager.IsOpen);
            }
        }
    }
}
