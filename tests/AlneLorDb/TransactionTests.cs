/*
 * Tests for DbManager's nested transactions, GroupUpdate and DbUndoStack, run on a temporary
 * SQLite file with a one-column table t. Each Open is paired with a Close, and only the outermost
 * Close commits or rolls back. Values reads through a separate connection, so it sees only
 * committed rows. Conflicts come from a read or write held open on a second connection while the
 * manager's connection uses a one-second timeout; the tests check that a failed open or commit
 * leaves the manager closed, so the next transaction starts clean.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using AlneLor.Data;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.Undo.Ado;
using Xunit;

namespace Tests.AlneLorDb
{
    public class TransactionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N") + ".sqlite");
        private readonly DbManager _manager = new DbManager();

        public TransactionTests()
        {
            _manager.Connection = new SQLiteConnection("Data Source=" + _file + ";Version=3");
            // The table is created and committed through the manager itself, so every test starts
            // with an empty, committed t.
            Execute("CREATE TABLE t (v INTEGER)");
        }

        public void Dispose()
        {
            // Releases pooled connections that would otherwise keep the file open and block the
            // delete.
            SQLiteConnection.ClearAllPools();
            File.Delete(_file);
        }

        /// <summary>
        /// One Open and Close round with no outer level open, so the Close commits the statement.
        /// </summary>
        private void Execute(string sql)
        {
            using (DbCommand cmd = _manager.Open())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            _manager.Close();
        }

        /// <summary>
        /// Joins the values in insert order through its own connection. With no rows, group_concat
        /// gives NULL and Convert.ToString turns that into "".
        /// </summary>
        private string Values()
        {
            using (var c = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                c.Open();
                using (var cmd = new SQLiteCommand("SELECT group_concat(v) FROM (SELECT v FROM t ORDER BY rowid)", c))
                    return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        [Theory]
        [InlineData(false, "1,2")]
        [InlineData(true, "")]
        public void NestedOpenCommitsOrRollsBackBothLevelsAtTheOutermostClose(bool innerRollBack, string expected)
        {
            using (DbCommand outer = _manager.Open())
            {
                outer.CommandText = "INSERT INTO t VALUES (1)";
                outer.ExecuteNonQuery();
                using (DbCommand inner = _manager.Open())
                {
                    inner.CommandText = "INSERT INTO t VALUES (2)";
                    inner.ExecuteNonQuery();
                    // Setting RollBack at the inner level marks the whole transaction, so the
                    // outer level is rolled back as well.
                    _manager.RollBack = innerRollBack;
                }
                // This Close matches the inner Open; the using block only disposes the command.
                _manager.Close();
                // The inner close only counts down: nothing is committed yet.
                Assert.True(_manager.IsOpen);
                Assert.Equal("", Values());
            }
            // The outermost Close commits both rows, or rolls both back when RollBack was set, and
            // LastTransactionOk reports which one happened.
            _manager.Close();

            Assert.False(_manager.IsOpen);
            Assert.Equal(!innerRollBack, _manager.LastTransactionOk);
            Assert.Equal(expected, Values());
        }

        [Fact]
        public void EveryOpenedCommandIsGivenTheOpenTransaction()
        {
            using (DbCommand outer = _manager.Open())
            using (DbCommand inner = _manager.Open())
            {
                Assert.NotNull(outer.Transaction);
                Assert.Same(outer.Transaction, inner.Transaction);
            }
            _manager.Close();
            // Two Closes match the two Opens and bring the count back to zero.
            _manager.Close();
        }

        // A commit that fails, here while another connection still reads the file, still ends
        // the transaction and closes the connection, so the next open and close commit.
        [Fact]
        public void ACommitThatFailsStillClosesTheManager()
        {
            // A committed row 0 gives the second connection a row to read.
            Execute("INSERT INTO t VALUES (0)");
            var manager = new DbManager();
            // Default Timeout=1 makes the commit give up after one second instead of waiting on
            // the lock.
            manager.Connection = new SQLiteConnection("Data Source=" + _file + ";Version=3;Default Timeout=1");
            using (DbCommand cmd = manager.Open())
            {
                cmd.CommandText = "INSERT INTO t VALUES (1)";
                cmd.ExecuteNonQuery();
            }
            using (var reader = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                reader.Open();
                using (var read = new SQLiteCommand("SELECT v FROM t", reader))
                using (SQLiteDataReader rows = read.ExecuteReader())
                {
                    // The open reader on the other connection keeps the file busy, so committing
                    // row 1 throws.
                    Assert.ThrowsAny<DbException>(() => manager.Close());
                }
            }
            Assert.False(manager.IsOpen);

            using (DbCommand cmd = manager.Open())
            {
                cmd.CommandText = "INSERT INTO t VALUES (3)";
                cmd.ExecuteNonQuery();
            }
            manager.Close();
            // "0,3": row 1 was never committed, and row 3 was committed by the next round, so the
            // failed transaction's write does not carry over.
            Assert.Equal("0,3", Values());
        }

        // An open that fails, here on a folder not yet made, leaves the manager closed, so the
        // next open opens the connection and its command runs.
        [Fact]
        public void AnOpenThatFailsIsTriedAgainByTheNextOpen()
        {
            // This folder is not created yet, so SQLite cannot create the file inside it.
            string dir = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N"));
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + Path.Combine(dir, "p.sqlite") + ";Version=3");

            Assert.ThrowsAny<DbException>(() => manager.Open());
            Assert.False(manager.IsOpen);

            Directory.CreateDirectory(dir);
            using (DbCommand cmd = manager.Open())
            {
                cmd.CommandText = "CREATE TABLE t (v INTEGER)";
                cmd.ExecuteNonQuery();
            }
            manager.Close();
            // Clears the pool before removing the folder so no pooled connection keeps the file
            // open.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        // A read whose open fails, here while another connection writes the file, asks for a
        // rollback with no transaction open; the next transaction, a write, still commits.
        [Fact]
        public void ARollBackAskedForByAFailedOpenIsNotCarriedIntoTheNextTransaction()
        {
            using (var db = new TestDatabase("CREATE TABLE TableWeather ('Id' INTEGER, 'Misc' INTEGER)", "INSERT INTO TableWeather VALUES (1, 5)"))
            {
                string file = (string)db.Scalar("SELECT file FROM pragma_database_list WHERE name = 'main'");
                db.Context.DbManager.Connection = new SQLiteConnection("Data Source=" + file + ";Version=3;Default Timeout=1");
                var table = new TableWeather();
                using (var writer = new SQLiteConnection("Data Source=" + file + ";Version=3"))
                {
                    writer.Open();
                    // The second connection holds a write transaction, so the read's open fails
                    // within the one-second timeout.
                    using (SQLiteTransaction write = writer.BeginTransaction())
                        Assert.ThrowsAny<DbException>(() => table.ReadAllEntries(db.Context, (c, r) => r.GetInt32(0)));
                }

                // The first call after the failure is a write on the same manager.
                table.UpdateReferenceIfChanged(new Entry { Id = 5 }, null, 1, TableWeather.EColumns.Misc, db.Context.DbManager);
                // Misc in row 1 was 5. Reading DBNull shows the write was committed, not rolled
                // back by the earlier request.
                Assert.IsType<DBNull>(db.Scalar("SELECT Misc FROM TableWeather WHERE Id = 1"));
            }
        }

        /// <summary>
        /// Minimal IIdentifiable with only an Id, enough to pass to UpdateReferenceIfChanged.
        /// </summary>
        private sealed class Entry : IIdentifiable
        {
            public int Id { get; set; }
        }

        /// <summary>
        /// A provider holding a connection and manager as Open leaves them before the settings
        /// are read (the schema before that point is hidden).
        /// </summary>
        private class ConnectedProvider : SqLiteProvider
        {
            /// <summary>
            /// Sets the provider's protected fields directly so the provider and its manager share
            /// one connection.
            /// </summary>
            public ConnectedProvider(string file, string options = "")
            {
                m_Connection = new SQLiteConnection("Data Source=" + file + ";Version=3" + options);
                m_DbManager = new DbManager();
                m_DbManager.Connection = m_Connection;
            }

            /// <summary>
            /// One Open and Close round on the provider's manager. Inside a GroupUpdate it only
            /// joins the group's open transaction.
            /// </summary>
            public void Insert(int v)
            {
                using (DbCommand cmd = m_DbManager.Open())
                {
                    cmd.CommandText = "INSERT INTO t VALUES (" + v + ")";
                    cmd.ExecuteNonQuery();
                }
                m_DbManager.Close();
            }
        }

        [Fact]
        public void NestedGroupUpdatesCommitOnlyWhenTheOutermostEnds()
        {
            var provider = new ConnectedProvider(_file);
            using (new GroupUpdate(provider))
            {
                using (new GroupUpdate(provider))
                    provider.Insert(1);
                provider.Insert(2);
                // The inner group has ended and row 2 is written, but nothing is committed until
                // the outer group ends.
                Assert.Equal("", Values());
            }
            Assert.Equal("1,2", Values());
        }

        // A group whose open fails, here while another connection writes the file, is not
        // counted, so the next group opens its own transaction and commits at its end.
        [Fact]
        public void AGroupUpdateWhoseOpenFailsIsNotCounted()
        {
            var provider = new ConnectedProvider(_file, ";Default Timeout=1");
            using (var writer = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                writer.Open();
                // A write transaction held on another connection makes the group's open fail
                // within the one-second timeout.
                using (SQLiteTransaction write = writer.BeginTransaction())
                    Assert.ThrowsAny<DbException>(() => new GroupUpdate(provider));
            }

            using (new GroupUpdate(provider))
            {
                provider.Insert(1);
                // The new group holds its own transaction, so row 1 is not yet visible to Values.
                Assert.Equal("", Values());
            }
            Assert.Equal("1", Values());
        }

        // A group whose commit fails, here while another connection still reads the file, still
        // ends, so the next group opens its own transaction and commits at its end.
        [Fact]
        public void AGroupUpdateWhoseCommitFailsStillEnds()
        {
            Execute("INSERT INTO t VALUES (0)");
            var provider = new ConnectedProvider(_file, ";Default Timeout=1");
            using (var reader = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                reader.Open();
                using (var read = new SQLiteCommand("SELECT v FROM t", reader))
                using (SQLiteDataReader rows = read.ExecuteReader())
                {
                    // The group opens while the other connection only reads; its commit at Dispose
                    // then fails because that reader is still open.
                    var group = new GroupUpdate(provider);
                    provider.Insert(1);
                    Assert.ThrowsAny<DbException>(() => group.Dispose());
                }
            }

            using (new GroupUpdate(provider))
            {
                provider.Insert(2);
                // Row 1 was never committed; only the 0 written by Execute is visible while this
                // group is still open.
                Assert.Equal("0", Values());
            }
            // Row 2 is committed when this group ends, and row 1 stays lost.
            Assert.Equal("0,2", Values());
        }

        [Fact]
        public void UndoStackRunsItsStatementsNewestFirst()
        {
            var undo = new DbUndoStack(_manager);
            Execute("INSERT INTO t VALUES (5)");
            // Undo statements are pushed in order: a delete, then a parameterised update.
            undo.PushBack("DELETE FROM t WHERE v = 5");
            undo.PushBack("UPDATE t SET v = @v WHERE v = 5", new SQLiteParameter("@v", 7));
            Assert.True(undo.Undoable);

            // Undo runs the newest statement first: the update turns 5 into 7, so the delete then
            // finds no row with v = 5.
            Assert.True(undo.Undo());

            // The update ran before the delete, so the row survives as 7.
            Assert.Equal("7", Values());
            Assert.False(undo.Undoable);
            Assert.False(undo.Undo());
        }
    }
}
