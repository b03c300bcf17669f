using AlneLor.Data.Common;
using Xunit;

namespace Tests.AlneLorDb
{
    public class StoredRefPointListTests
    {
        private static readonly string[] Schema =
        {
            "CREATE TABLE tblPointList (Id INTEGER PRIMARY KEY, Name TEXT, Parent INTEGER, SubPointList INTEGER, Active INTEGER, Hidden INTEGER)",
            "CREATE TABLE tblPoint (Id INTEGER PRIMARY KEY, ListId INTEGER, PointNumber INTEGER, Name TEXT, Code TEXT, Code2 TEXT, " +
            "Chainage REAL, East REAL, North REAL, Reduce REAL, Active INTEGER)"
        };

        /// <summary>
        /// Builds a stored list named "List 1" with one point. The numbers are exact in binary
        /// (10.5, 100.25, 200.5, 5.125), so the read-back can compare doubles with Equal.
        /// </summary>
        private static StoredRefPointList ListWithPoint(TestDatabase db, string pointName)
        {
            var list = new StoredRefPointList(false, db.Context);
            list.Init("List 1");
            new StoredRefPoint(false, db.Context).Init(list, pointName, "C1", "C2", 10.5, 100.25, 200.5, 5.125, true);
            return list;
        }

        // A new list and a point created in it are stored and come back with their values.
        [Fact]
        public void APointCreatedInANewListIsStoredAndReadBack()
        {
            using (var db = new TestDatabase(Schema))
            {
                StoredRefPointList list = ListWithPoint(db, "P1");
                Assert.NotEqual(0, list.Id);

                // The point was created through its own object, and the list must still show it
                // exactly once.
                RefPoint point = Assert.Single(list.Elements);
                Assert.Equal("P1", point.Name);
                Assert.Equal("C1", point.Code);
                Assert.Equal("C2", point.Code2);
                // The four numbers come back in Init's order as chainage, east, north and
                // elevation.
                Assert.Equal(new[] { 10.5, 100.25, 200.5, 5.125 }, new[] { point.Chainage, point.East, point.North, point.Elevation });
                Assert.True(point.Active);
            }
        }

        // With case matching on, a name with capitals is found as written and not in other case.
        [Fact]
        public void ContainsNameMatchingCaseFindsTheNameAsWritten()
        {
            using (var db = new TestDatabase(Schema))
            {
                StoredRefPointList list = ListWithPoint(db, "North A");
                Assert.True(list.ContainsName("North A", true));
                Assert.False(list.ContainsName("north a", true));
            }
        }
    }
}
