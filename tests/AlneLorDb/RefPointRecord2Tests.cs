using Xunit;

namespace Tests.AlneLorDb
{
    public class RefPointRecord2Tests
    {
        // A stored GVP reference point takes a new chainage into its row and is deleted from it.
        [Fact]
        public void AStoredPointIsUpdatedAndDeleted()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE _Ref_points (ID INTEGER PRIMARY KEY, ListId INTEGER, NameLeft TEXT, ChainageLeft REAL, DeltaElevationLeft REAL, " +
                "DeltaLateralLeft REAL, DeltaLateralPoleLeft REAL, NameRight TEXT, ChainageRight REAL, DeltaElevationRight REAL, DeltaLateralRight REAL)",
                "INSERT INTO _Ref_points VALUES (3, 1, 'L1', 10, 0.1, 0.2, 0.3, 'R1', 10, 0.4, 0.5)"))
            {
                // The arguments follow the row's values with each lateral before its elevation and
                // the pole value last: 0.2 then 0.1, 0.5 then 0.4, then 0.3.
                var point = new RefPointRecord2(3, "L1", 10, 0.2, 0.1, "R1", 10, 0.5, 0.4, 0.3, false, db.Context);
                // The setter writes at once to the row with the id 3 given to the constructor.
                point.ChainageLeft = 12.5;
                Assert.Equal(12.5, db.Scalar("SELECT ChainageLeft FROM _Ref_points WHERE ID = 3"));

                point.Delete();
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM _Ref_points"));
            }
        }
    }
}
