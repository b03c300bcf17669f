using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using Xunit;

namespace Tests.AlneLorReport
{
    public class QualityReportStoreTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alnrep-" + Guid.NewGuid().ToString("N") + ".sqlite");

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(_file);
        }

        /// <summary>
        /// A project file holding the quality-report table; the context is built without its
        /// constructor, whose equipment cache reads hidden SQL.
        /// </summary>
        private DatabaseContext Context()
        {
            using (var c = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                c.Open();
                using (var command = c.CreateCommand())
                    new TableQualityreport().CreateTable(command);
            }
            var manager = new DbManager();
            manager.Connection = new SQLiteConnection("Data Source=" + _file + ";Version=3");
            var context = (DatabaseContext)FormatterServices.GetUninitializedObject(typeof(DatabaseContext));
            typeof(DatabaseContext).GetField("dbManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, manager);
            typeof(DatabaseContext).GetField("numberFormat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, new NumberFormatInfo { NumberDecimalSeparator = "." });
            return context;
        }

        // A new electronic quality report goes to its table with a null id for the database to
        // assign; the table's own schema (given SQL: Id INTEGER NOT NULL, no key) refuses that,
        // which is where storing a report stops here.
        [Fact]
        public void ANewQualityReportStopsAtItsTablesIdColumn()
        {
            DatabaseContext context = Context();
            var e = Assert.Throws<SQLiteException>(() => new QualityReportRecord(context, "Report 1"));
            Assert.Contains("NOT NULL constraint failed: tblQualityreport.Id", e.Message);
            using (var c = new SQLiteConnection("Data Source=" + _file + ";Version=3"))
            {
                c.Open();
                Assert.Equal(0L, new SQLiteCommand("SELECT count(*) FROM " + TableQualityreport.TableNameStatic, c).ExecuteScalar());
            }
        }
    }
}
