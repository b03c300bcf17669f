/*
 * Calls TableWeather's table helpers directly against SQLite. One test creates the table twice on
 * the same command and counts its columns. The other sets a reference column to null and checks
 * the stored value.
 */
using System.Data.SQLite;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using Xunit;

namespace Tests.AlneLorDb
{
    public class EnumClassBaseTests
    {
        /// <summary>
        /// This is the smallest IIdentifiable possible; it stands for the previously referenced
        /// value, carrying only an id.
        /// </summary>
        private sealed class Entry : IIdentifiable
        {
            public int Id { get; set; }
        }

        // A project is opened again: its tables exist already. (Which columns they lack is looked up
        // with hidden SQL, so that part stops at the stand-in.)
        [Fact]
        public void CreatingATableThatExistsAlreadyKeepsIt()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:;Version=3"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    new TableWeather().CreateTable(command);
                    new TableWeather().CreateTable(command);
                    command.CommandText = "SELECT count(*) FROM pragma_table_info('TableWeather')";
                    Assert.Equal(9L, command.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void AReferenceSetToNullIsClearedInTheDatabase()
        {
            using (var db = new TestDatabase("CREATE TABLE TableWeather ('Id' INTEGER, 'Misc' INTEGER)", "INSERT INTO TableWeather VALUES (1, 5)"))
            {
                // The old reference has id 5 and the new one is null; row 1's Misc column must
                // become NULL, and the call returns null.
                var result = new TableWeather().UpdateReferenceIfChanged(new Entry { Id = 5 }, null, 1, TableWeather.EColumns.Misc, db.Context.DbManager);
                Assert.Null(result);
                Assert.IsType<System.DBNull>(db.Scalar("SELECT Misc FROM TableWeather WHERE Id = 1"));
            }
        }
    }
}
