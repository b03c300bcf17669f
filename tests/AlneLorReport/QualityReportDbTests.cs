/*
 * Runs DbQualityReportData against test databases that hold only the tables each test needs.
 * Objects are made through the container's Create methods and initialised, then read back through
 * the container's lists, a job's record query or a direct select. The assertions fix which stored
 * value comes back in which property, and where an operation ends in a database error, which text
 * its message carries.
 */
using System;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.QualityReport;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorReport
{
    /// <summary>
    /// The quality-report container DataFactory hands out (DbQualityReportData) on a project file
    /// holding the tables its plain SQL names; the project schema itself is hidden.
    /// </summary>
    public class QualityReportDbTests
    {
        // A track master made by the container is stored and comes back through the
        // container's list; deleting it stops at its records' table, whose name is hidden.
        [Fact]
        public void ATrackMasterIsStoredAndListedUpToItsHiddenRecordTable()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE TrackMasters (Id INTEGER PRIMARY KEY, Description TEXT, DefectCode TEXT, Length INTEGER, Gradient REAL, " +
                "GradientAlarm REAL, VerticalAlarm REAL, TwistAlarm REAL, GradientSlope REAL, VerticalSlope REAL, TwistSlop REAL, Speed REAL, OffSet INTEGER)"))
            {
                var data = new DbQualityReportData(false, db.Context);
                TrackMaster master = data.CreateTrackMaster();
                // The name is passed with leading and trailing spaces and the third argument is
                // null.
                master.Init(" TM 1 ", "survey.csv", null, 10, 20, 30, 40, 1500, 2.5, 3.5, 5);

                // Assert.Single requires the list to hold exactly the one stored row.
                TrackMaster read = Assert.Single(data.TrackMasterList);
                // The spaces around the name are gone when it is read back.
                Assert.Equal("TM 1", read.Name);
                Assert.Equal("survey.csv", read.DataSource);
                // The eight numbers passed to Init come back in this order in these eight
                // properties; the integers are widened so both arrays are doubles.
                Assert.Equal(new[] { 10, 20, 30, 40, 1500, 2.5, 3.5, 5 }, new[] { read.ShortVersineLength, read.LongVersineLength,
                    read.ShortOverlappingVersineLength, read.LongOverlappingVersineLength, read.VersineOverlappingRadius,
                    read.RelativeHeightVariationBase, read.GaugeVariationBase, read.TwistBase });

                // Deleting the master ends in an SQLiteException whose message contains this tag.
                var e = Assert.Throws<SQLiteException>(() => read.Delete());
                Assert.Contains("#35683", e.Message);
            }
        }

        // A job's records are found by the job key the record writes, and cleared with the job.
        [Fact]
        public void AnIsvProRailJobReadsAndClearsItsOwnRecords()
        {
            // The 22 double columns of the record table are listed once and spliced into its
            // CREATE statement.
            const string doubles = "double_chainage, double_global_chainage, double_reference_e, double_reference_n, double_reference_el, " +
                "double_center_e, double_center_n, double_elevation, double_delta_lateral_position, double_delta_height_position, " +
                "double_reference_gauge, double_measured_gauge, double_reference_cant, double_measured_cant, double_reference_chord_horizontal, " +
                "double_measured_chord_horizontal, double_reference_chord_vertical, double_measured_chord_vertical, double_radius_horizontal, " +
                "double_radius_vertical, double_design_speed, double_twist";
            using (var db = new TestDatabase(
                "CREATE TABLE EVIIsvProRailJob (ID INTEGER PRIMARY KEY, NAME TEXT, CHORDLENGTHFWDHORIZONTAL REAL, CHORDLENGTHBWDHORIZONTAL REAL, " +
                "CHORDLENGTHFWDVERTICAL REAL, CHORDLENGTHBWDVERTICAL REAL, TWISTBASE REAL, REFERENCETRACKOBJECT INTEGER, MEASUREMENTTRACKOBJECT INTEGER, SETTINGS INTEGER)",
                "CREATE TABLE sisvpr (Id INTEGER PRIMARY KEY, ISVPRORAILJOBOBJECT INTEGER, name TEXT, code TEXT, " + doubles + ", int_side INTEGER, int_status INTEGER)"))
            {
                var data = new DbQualityReportData(false, db.Context);
                // Two jobs are made so the test can show that reading and clearing touch only one
                // job's records.
                IsvProRailJob[] jobs = { data.CreateIsvProRailJob(), data.CreateIsvProRailJob() };
                jobs[0].Init("J1");
                jobs[1].Init("J2");
                // Record i goes to job i with name P0 or P1 and chainage 100 + i. The flag i == 0
                // is true only for the first record, which the test reads back as
                // IsTransisionCurve.
                for (int i = 0; i < 2; i++)
                    data.CreateIsvProRailRecord().Init(jobs[i], "P" + i, "C", 100 + i, 0, 0, 0, 0, 0, 0, 0, 0.002, -0.001, 1.435, 1.437,
                        0, 0.003, 0, 0, 0, 0, 500, 0, 80, 0.5, i == 0, Side.LEFT);

                // Job 0 sees only P0, so GetRecords selects by the job's own key.
                IsvProRailRecord record = Assert.Single(jobs[0].GetRecords());
                Assert.Equal("P0", record.Name);
                Assert.Equal(100, record.Chainage);
                Assert.Equal(1.437, record.MeasGauge);
                Assert.True(record.IsTransisionCurve);

                // Clearing job 0 must leave job 1's record in place.
                jobs[0].ClearMeasurePoints();
                Assert.Empty(jobs[0].GetRecords());
                Assert.Single(jobs[1].GetRecords());
            }
        }

        // A travel chord made by the container is stored and comes back through the container's list.
        [Fact]
        public void ATravelChordIsStoredAndListed()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE TravelChord (Id INTEGER PRIMARY KEY, Name TEXT, DataSourceString TEXT, ReferenceTrack INTEGER, " +
                "ShortHorChordLength REAL, LongHorChordLength REAL, ShortHorChordRatio REAL, ShortHorChordRatio2 REAL, LongHorChordRatio REAL, " +
                "LongHorChordRatio2 REAL, ShortVertChordLength REAL, LongVertChordLength REAL, ShortVertChordRatio REAL, ShortVertChordRatio2 REAL, " +
                "LongVertChordRatio REAL, LongVertChordRatio2 REAL, TwistRatio REAL, TwistRatio2 REAL, SubLength REAL, Property INTEGER)"))
            {
                var data = new DbQualityReportData(false, db.Context);
                // Only a name is passed to Init.
                data.CreateTravelChord().Init("TC 1");

                TravelChord read = Assert.Single(data.TravelChordList);
                Assert.Equal("TC 1", read.Name);
                // The chord lengths 10 and 40 come back although Init got only a name.
                Assert.Equal(new[] { 10.0, 40.0 }, new[] { read.ShortHorChordLength, read.LongHorChordLength });
            }
        }

        // A stored Polish chord row selected with GetTableName and read through FromReader, as the
        // job's record list does, gets each value from its own column.
        [Fact]
        public void APolishChordRowIsReadFromItsOwnColumns()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE chords (ID INTEGER PRIMARY KEY, ChainageIndex INTEGER, SideChainage REAL, GlobalCuiDist REAL, RefGlobalCant REAL, MeasGlobalCant REAL, " +
                "RefGauge REAL, MeasGauge REAL, MeasHzVSPartLeft REAL, DesignHzVSPartLeft REAL, MeasHzVSPartRight REAL, DesignHzVSPartRight REAL, MeasVtVSPartLeft REAL, " +
                "DesignVtVSPartLeft REAL, MeasVtVSPartRight REAL, DesignVtVSPartRight REAL, MeasTwist REAL, MeasGlobalGradRemoved REAL, KMIndex INTEGER, " +
                "SideReference INTEGER, RindexWhole INTEGER, Code TEXT, Remark TEXT)",
                "INSERT INTO chords VALUES (7, 3, 100.5, 1100.5, 0.1, 0.11, 1.435, 1.437, 1.1, 2.2, 3.3, 4.4, 5.5, 6.6, 7.7, 8.8, 0.5, 0.002, 0, 2, 0, 'C', 'R')"))
            {
                // Open returns a command on the opened manager, and Close at the end of the block
                // shuts it again.
                var cmd = db.Context.DbManager.Open(false);
                // The result of GetTableName goes between SELECT and FROM, so it serves as the
                // column list that FromReader reads.
                cmd.CommandText = "SELECT " + PolishTravelChordEntry.GetTableName() + " FROM chords";
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    PolishTravelChordEntry e = PolishTravelChordEntry.FromReader(r, db.Context, false);
                    // By the inserted row: SideChainage 100.5 gives Chainage, GlobalCuiDist 1100.5
                    // gives GlobalChainage, MeasHzVSPartLeft 1.1 and MeasHzVSPartRight 3.3 give
                    // the horizontal measured values, DesignVtVSPartRight 8.8 gives
                    // VerticalVersaineRightDesign, MeasTwist 0.5 gives Twist and
                    // MeasGlobalGradRemoved 0.002 gives Gradient.
                    Assert.Equal(new[] { 100.5, 1100.5, 0.1, 0.11, 1.435, 1.437, 1.1, 3.3, 8.8, 0.5, 0.002 }, new[] { e.Chainage, e.GlobalChainage, e.RefCant,
                        e.MeasCant, e.RefGauge, e.MeasGauge, e.HorizontalVersaineLeftMeas, e.HorizontalVersaineRightMeas, e.VerticalVersaineRightDesign, e.Twist, e.Gradient });
                    Assert.Equal(new[] { "C", "R" }, new[] { e.Code, e.Label });
                    // The stored SideReference of 2 is read back as Side.RIGHT.
                    Assert.Equal(Side.RIGHT, e.HRef);
                }
                db.Context.DbManager.Close();
            }
        }

        // Where the lists' column lists are hidden (or, for Mks, empty in the code), the container
        // stops there: some lists rethrow, the Mks list swallows the refusal and is empty.
        [Fact]
        public void ListsStopAtTheirHiddenColumnLists()
        {
            // The Mks table is created with only an id and a name column.
            using (var db = new TestDatabase("CREATE TABLE Mks (id INTEGER PRIMARY KEY, name TEXT)"))
            {
                var data = new DbQualityReportData(false, db.Context);
                // The slab-track and Polish chord job lists throw, and each message carries its
                // own tag.
                Assert.Contains("#56239", Assert.ThrowsAny<Exception>(() => data.SlabTrackList).Message);
                Assert.Contains("#12726", Assert.ThrowsAny<Exception>(() => data.PolnishTravelChordJobList).Message);
                // The Mks list is empty instead of throwing.
                Assert.Empty(data.MksList);
                // Storing a new Mks through its Init still ends in an SQLiteException.
                Assert.Throws<SQLiteException>(() => data.CreateMks().Init("M1"));
            }
        }
    }
}
