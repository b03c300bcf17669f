using System;
using Xunit;

namespace Tests.AlneLorDb
{
    public class RailLayoutTests
    {
        private const string Plans = "CREATE TABLE _Layout_plans (ID INTEGER PRIMARY KEY, Name TEXT, Enabled INTEGER, LeftAxisId INTEGER, " +
            "LeftHAlignmentId INTEGER, RightAxisId INTEGER, RightHAlignmentId INTEGER, RefPointsId INTEGER)";

        // A plan without children is inserted, renamed and deleted in the plans table.
        [Fact]
        public void APlanIsStoredRenamedAndDeleted()
        {
            using (var db = new TestDatabase(Plans))
            {
                // The false argument is passed as it stands; nothing here depends on its meaning.
                var plan = new RailLayout(false, db.Context);
                plan.Init("Plan A", false);
                // A nonzero Id shows Init has already inserted the row.
                Assert.NotEqual(0, plan.Id);
                // Setting Name writes through to the row; no save call follows.
                plan.Name = "Plan B";
                Assert.Equal("Plan B", db.Scalar("SELECT Name FROM _Layout_plans WHERE ID = " + plan.Id));

                plan.Delete();
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM _Layout_plans"));
            }
        }
    }
}
