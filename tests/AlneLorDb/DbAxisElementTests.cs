/*
 * Creates axis elements through DbAxisElement.Init and reads their sequence numbers back with raw
 * SQL. Appending gives the next sequence within the element's own parent. Inserting at an occupied
 * position takes that slot and moves the elements from there on up by one. Elements created with a
 * null parent are found under fParent 0, which is what Sequences filters on.
 */
using System.Collections.Generic;
using AlneLor;
using Xunit;

namespace Tests.AlneLorDb
{
    public class DbAxisElementTests
    {
        private const string Schema =
            "CREATE TABLE GVPAxisElements (fId INTEGER PRIMARY KEY, fParent INTEGER, fSequence INTEGER, fStartChainage REAL, fEndChainage REAL, " +
            "fStartRadius REAL, fEndRadius REAL, fStartRampChainage REAL, fEndRampChainage REAL, fStartCantLeft REAL, fEndCantLeft REAL, " +
            "fStartCantRight REAL, fEndCantRight REAL, fParam REAL, fStatus INTEGER, fRampType INTEGER, fElementType INTEGER)";

        /// <summary>
        /// With no position the append overload of Init is used; otherwise the overload that takes
        /// the position first. Each element spans start to start + 10.
        /// </summary>
        private static void Add(TestDatabase db, double start, int? position = null)
        {
            var element = new DbAxisElement(false, db.Context);
            if (position == null)
                element.Init(null, start, start + 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, RampType.LINEAR, AxisType.STRAIGHTLINE, ErrorStatus.OK);
            else
                element.Init(null, position.Value, start, start + 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, RampType.LINEAR, AxisType.STRAIGHTLINE, ErrorStatus.OK);
        }

        private static List<string> Sequences(TestDatabase db)
        {
            var result = new List<string>();
            using (var command = db.Context.DbManager.Open(false))
            {
                // Rows are ordered by sequence and then by id, so duplicate sequences would show
                // up next to each other.
                command.CommandText = "SELECT fStartChainage, fSequence FROM GVPAxisElements WHERE fParent = 0 ORDER BY fSequence, fId";
                using (var r = command.ExecuteReader())
                    while (r.Read())
                        result.Add(r.GetDouble(0) + "@" + r.GetInt32(1));
            }
            // The manager is closed explicitly after the command is used.
            db.Context.DbManager.Close();
            return result;
        }

        // rows of another axis come first, so the row ids under this axis run ahead of its sequences
        [Fact]
        public void AnAppendedElementFollowsTheLargestSequenceOfItsAxis()
        {
            using (var db = new TestDatabase(Schema,
                "INSERT INTO GVPAxisElements (fParent, fSequence) VALUES (7, 1), (7, 2), (7, 3)"))
            {
                Add(db, 0);
                Add(db, 10);
                Assert.Equal(new[] { "0@1", "10@2" }, Sequences(db));
            }
        }

        [Fact]
        public void AnElementInsertedAtAnOccupiedPositionMovesTheElementThereUp()
        {
            using (var db = new TestDatabase(Schema))
            {
                Add(db, 0);
                Add(db, 10);
                // Position 0 takes sequence 1, and the elements at 1 and 2 move to 2 and 3:
                // positions count from zero, while sequences start at one.
                Add(db, 100, 0);
                Assert.Equal(new[] { "100@1", "0@2", "10@3" }, Sequences(db));
            }
        }
    }
}
