using AlneLor;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class DbTargetTests
    {
        // a target read by its id keeps its stored type and prism correction; a row without type
        // reads as unknown, as in the repository's target list
        [Fact]
        public void ATargetLoadedByIdKeepsItsTypeAndPrismCorrection()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE cylenix_target (id INTEGER PRIMARY KEY, typ INTEGER, height REAL, prism_const REAL, distance_offset REAL, property INTEGER)",
                "INSERT INTO cylenix_target VALUES (1, 3, 0.1, 0.0175, 0, 1), (2, NULL, 0.1, 0.0175, 0, 0)"))
            {
                var target = new DbTarget(1, db.Context);
                Assert.Equal(TargetTypeRw.Brimeto360_BrimetoSSeries, target.TargetType);
                Assert.True(target.ActivePrismCorrection);
                Assert.Equal(TargetTypeRw.Target_Unknown, new DbTarget(2, db.Context).TargetType);
            }
        }
    }
}
