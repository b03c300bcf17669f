using System;
using Xunit;

namespace Tests.AlneLorDb
{
    public class StoredVerticalAlignment2Tests
    {
        [Fact]
        public void AnElementInsertedAtTheFrontMovesTheOthersUp()
        {
            using (var db = new TestDatabase("CREATE TABLE vert_align_element (id INTEGER PRIMARY KEY, vert_align_id INTEGER, position INTEGER, " +
                                             "chainage REAL, elevation REAL, radius REAL, camber REAL, rounding_type INTEGER, rounding_method INTEGER, " +
                                             "chainage_rounding_start REAL, slope_left REAL, tangent_length_left REAL, chainage_rounding_end REAL, " +
                                             "slope_right REAL, tangent_length_right REAL)"))
            {
                // Init without a position appends; these two are stored at positions 1 and 2.
                new StoredVerticalAlignment2(false, db.Context).Init(null, 100.0, 10.0, 0.0);
                new StoredVerticalAlignment2(false, db.Context).Init(null, 200.0, 11.0, 5000.0);
                // Zero-based position 0: the new element becomes the first one.
                new StoredVerticalAlignment2(false, db.Context).Init(null, 0, 50.0, 9.5, 0.0);
                // Stored positions are one-based: the front insert takes 1 and shifts the others
                // to 2 and 3, listed by id as "2,3,1".
                Assert.Equal("2,3,1", Convert.ToString(db.Scalar("SELECT group_concat(position) FROM (SELECT position FROM vert_align_element ORDER BY id)")));
            }
        }
    }
}
