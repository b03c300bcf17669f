using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using AlneLor;
using Xunit;

namespace Tests.AlneLorReport
{
    public class TrackSurveyTablesTests
    {
        private const string SetupTable = "CREATE TABLE TotalstationSetup (Id INTEGER PRIMARY KEY, IdJob INT, Name TEXT, Code TEXT, TimeStamp INT, " +
            "EastValue REAL, NorthValue REAL, ElevationValue REAL, Scale REAL, ScaleType INT, TachyHeight REAL, TotalStation TEXT, Weather INT, " +
            "StationType INT, Orientation REAL, ProjectionScale REAL, IsDeleted INT, Misc INT)";

        private static List<string> Tables(SQLiteCommand command)
        {
            var names = new List<string>();
            command.Parameters.Clear();
            command.CommandText = "SELECT name FROM sqlite_master WHERE type='table' ORDER BY name";
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        // The tables are created in key order, with their indexes; the main point layout puts its
        // foreign key clauses amid the column definitions (given SQL, kept as written), which SQLite
        // refuses, so creation stops at the first table of that layout, SurveyStakeoutPoint.
        [Fact]
        public void ATrackSurveyProjectGetsItsTablesUpToTheFirstMainPointTable()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:;Version=3"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    var e = Assert.Throws<SQLiteException>(() => TrackSurveySetup.CreateTrackSurveyTables(command, ProjectType.TRACKSURVEY, ProjectPlatform.Desktop, CultureInfo.InvariantCulture.NumberFormat));
                    Assert.Contains("near \"'StationActual'\"", e.Message);
                    Assert.Equal(new[] { "ResectionResidual", "ResectionStdErrors", "TableWeather", "TotalstationSetup", "sqlite_sequence", "tblJob" }, Tables(command));
                    command.CommandText = "SELECT group_concat(name) FROM pragma_table_info('tblJob')";
                    Assert.StartsWith("Id,", (string)command.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void OtherProjectsGetNoTrackSurveyTables()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:;Version=3"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    TrackSurveySetup.CreateTrackSurveyTables(command, ProjectType.GEDOREC, ProjectPlatform.Desktop, CultureInfo.InvariantCulture.NumberFormat);
                    Assert.Empty(Tables(command));
                }
            }
        }

        // The table-wide cleanup that every setup delete and a job's compaction run: a setup whose
        // job is gone is removed, one whose job stands is kept. The totalstation table carries the
        // totalstationsetup column the first cleanup statement reads.
        [Fact]
        public void ClearAllRemovesTheSetupsOfJobsThatAreGone()
        {
            using (var db = new Tests.AlneLorDb.TestDatabase(
                "CREATE TABLE tblJob (Id INTEGER PRIMARY KEY, Name TEXT)",
                "CREATE TABLE TotalstationSetup (Id INTEGER PRIMARY KEY, IdJob INT, Name TEXT)",
                "CREATE TABLE Totalstation (id INTEGER PRIMARY KEY, serial TEXT, totalstationsetup INT)",
                "INSERT INTO tblJob VALUES (1, 'J1')",
                "INSERT INTO TotalstationSetup VALUES (1, 1, 'S1'), (2, 9, 'S2')",
                "INSERT INTO Totalstation VALUES (1, 'T1', 1), (2, 'T2', 2)"))
            {
                StoredTotalstationSetup.ClearAll(db.Context);

                Assert.Equal("S1", db.Scalar("SELECT group_concat(Name) FROM TotalstationSetup"));
            }
        }

        // A new setup takes the id of the row it inserted.
        [Fact]
        public void ANewSetupTakesTheIdOfItsRow()
        {
            using (var db = new Tests.AlneLorDb.TestDatabase(SetupTable))
            {
                var setup = new StoredTotalstationSetup(db.Context);
                setup.Init("S1", null, "", "", 1, 2, 3, 1, default(AlneLor.Data.TrackSurvey.Enums.EScaleType), 0, 0, 1, null, null, default(ResectionType));

                Assert.Equal(db.Scalar("SELECT Id FROM TotalstationSetup WHERE Name = 'S1'"), (long)setup.Id);
            }
        }

        // Each setup reads its own backsights: a newer backsight of another setup is not its own.
        [Fact]
        public void ASetupReadsItsOwnBacksight()
        {
            using (var db = new Tests.AlneLorDb.TestDatabase(SetupTable,
                "CREATE TABLE cylenix_backsight (id INTEGER PRIMARY KEY, setup_id INT, typ INT, name TEXT, code TEXT, east REAL, north REAL, " +
                "elevation REAL, point_dim INT, target_id INT, property INT, epoch INT)"))
            {
                var first = new StoredTotalstationSetup(db.Context);
                first.Init("S1", null, "", "", 1, 2, 3, 1, default(AlneLor.Data.TrackSurvey.Enums.EScaleType), 0, 0, 1, null, null, default(ResectionType));
                var second = new StoredTotalstationSetup(db.Context);
                second.Init("S2", null, "", "", 1, 2, 3, 1, default(AlneLor.Data.TrackSurvey.Enums.EScaleType), 0, 0, 1, null, null, default(ResectionType));
                db.Scalar("INSERT INTO cylenix_backsight VALUES (1, " + first.Id + ", 0, 'B1', '', 10, 20, 30, 0, 0, 0, 100), " +
                    "(2, " + second.Id + ", 0, 'B2', '', 10, 20, 30, 0, 0, 0, 200)");

                Assert.Equal("B1", Assert.Single(first.GetBacksights()).Name);
            }
        }
    }
}
