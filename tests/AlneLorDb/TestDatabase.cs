using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor.Data.Provider;

namespace Tests.AlneLorDb
{
    /// <summary>
    /// A project file holding the tables a test creates with plain SQL (the project schema is
    /// hidden), and a DatabaseContext on it built without its constructor, whose equipment cache
    /// reads hidden SQL.
    /// </summary>
    internal sealed class TestDatabase : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N") + ".sqlite");

        public TestDatabase(params string[] schema)
        {
            using (var c = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                c.Open();
                foreach (string sql in schema)
                    new SQLiteCommand(sql, c).ExecuteNonQuery();
            }
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + _file + ";Version=3");
            Context = (DatabaseContext)FormatterServices.GetUninitializedObject(typeof(DatabaseContext));
            Set("dbManager", manager);
            Set("numberFormat", new NumberFormatInfo { NumberDecimalSeparator = "." });
        }

        public DatabaseContext Context { get; }

        /// <summary>The first value of a query, read through the context's manager.</summary>
        public object Scalar(string sql)
        {
            using (var cmd = Context.DbManager.Open(false))
            {
                cmd.CommandText = sql;
                object value = cmd.ExecuteScalar();
                Context.DbManager.Close();
                return value;
            }
        }

        private void Set(string field, object value)
        {
            typeof(DatabaseContext).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Context, value);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(_file);
        }
    }
}
