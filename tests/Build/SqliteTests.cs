/*
 * Checks that System.Data.SQLite opens an in-memory database and runs a query; ExecuteScalar
 * returns SQLite's integer as a long, hence 2L.
 */
using System.Data.SQLite;
using Xunit;

namespace Tests.Build
{
    public class SqliteTests
    {
        [Fact]
        public void OpensAnInMemoryDatabase()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                using (var command = new SQLiteCommand("select 1 + 1", connection))
                    Assert.Equal(2L, command.ExecuteScalar());
            }
        }
    }
}
