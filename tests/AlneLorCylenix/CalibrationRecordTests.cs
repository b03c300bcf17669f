/*
 * Tests calibration and equipment data through a project whose equipment section is a
 * CylenixDataRepository on a TestDatabase built from Schema. The Project helper wires an
 * uninitialized Administration and the DatabaseContext to each other by reflection, then replaces
 * MemFactory's in-memory section with the repository, so records created through Calibration go to
 * those tables. Tests create records, import one project into another, or seed rows with raw SQL
 * through Project.Sql, and then check what the lists and loaders return. The last test builds a
 * context on a bare connection and expects it to fail.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Import;
using AlneLor.Data.Provider;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorCylenix
{
    /// <summary>
    /// The calibration and equipment records on project files holding the tables the tests create
    /// in plain SQL (the project schema is hidden).
    /// </summary>
    public class CalibrationRecordTests
    {
        /// <summary>
        /// One CREATE statement per table the records and the repository use. The raw INSERTs in
        /// the repository test give their values by position, so they follow the column order
        /// written here.
        /// </summary>
        private static readonly string[] Schema =
        {
            "CREATE TABLE SensorCalibrationResult (id INTEGER PRIMARY KEY, SensorType INTEGER, Timestamp INTEGER, Serial TEXT, Comment TEXT, " +
            "CalibNew REAL, CalibOld REAL, Scale REAL, ReferenceValue REAL, Gauge REAL, RefGauge REAL, CantBase REAL, MeasureDistanceSide1 REAL, " +
            "MeasureAngleSide1 REAL, InclinationSide1 REAL, MeasureDistanceSide2 REAL, MeasureAngleSide2 REAL, InclinationSide2 REAL, " +
            "TimeSide1 INTEGER, TimeSide2 INTEGER)",
            "CREATE TABLE ProfilerCalibration (id INTEGER PRIMARY KEY, Serial TEXT, Timestamp INTEGER, Calibration REAL, CalibrationResultId INTEGER)",
            "CREATE TABLE TotalstationCalibration (id INTEGER PRIMARY KEY, Serial TEXT, Timestamp INTEGER, CalibrationHorAngle REAL, " +
            "CalibrationVertAngle REAL, CalibrationResultVId INTEGER, CalibrationResultHzId INTEGER, Active INTEGER)",
            "CREATE TABLE msi_trolley_calibration (id INTEGER PRIMARY KEY, serial_number TEXT, timestamp INTEGER, inclination_sensor_type INTEGER, " +
            "inclination_calib REAL, gauge_scale REAL, gauge_calib REAL, odometer_scale REAL, odometer_tpm REAL, inclination_result_id INTEGER, " +
            "gauge_result_id INTEGER, odometer_result_id INTEGER, trolley_id INTEGER, state INTEGER)",
            "CREATE TABLE Totalstation (id INTEGER PRIMARY KEY, serial TEXT, devicename TEXT, firmware TEXT, nextservice TEXT, z REAL, h REAL, j REAL, n REAL, state INTEGER)",
            "CREATE TABLE cylenix_target (id INTEGER PRIMARY KEY, typ INTEGER, height REAL, prism_const REAL, distance_offset REAL, property INTEGER)"
        };

        /// <summary>
        /// The fixed timestamp that every record starts from. The trolley test adds a day to it for
        /// its second calibration, and the import test adds an hour for the second totalstation
        /// result.
        /// </summary>
        private static readonly DateTime Time = new DateTime(2024, 5, 6, 7, 8, 9);

        /// <summary>
        /// A project whose equipment section is the database repository; its data set is the
        /// Administration without its equipment cache (that loads through hidden SQL).
        /// </summary>
        private sealed class Project : MemFactory, IDisposable
        {
            /// <summary>
            /// Created by the field initializer, so it exists before the constructor body links it
            /// up. Dispose releases it with the project.
            /// </summary>
            public readonly TestDatabase Db = new TestDatabase(Schema);

            public Project()
            {
                // GetUninitializedObject skips Administration's constructor, so none of its own
                // setup runs. Only the context field set next is filled in.
                var data = (Administration)FormatterServices.GetUninitializedObject(typeof(Administration));
                typeof(Administration).GetField("context", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, Db.Context);
                // The data set points to the context and the context points back to it. Both links
                // are in place before the repository is built on the context.
                typeof(DatabaseContext).GetField("dataSet", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Db.Context, data);
                // Replaces the MemCylenix that the MemFactory constructor assigned, so Cylenix and
                // Calibration read and write the database tables.
                m_CylenixData = new CylenixDataRepository(Db.Context);
            }

            public CalibrationData Calibration => Cylenix.Calibration;

            /// <summary>
            /// Runs one statement outside the records, to seed rows or change a stored value. The
            /// manager is opened for the command and closed after it on each call.
            /// </summary>
            public void Sql(string sql)
            {
                DbManager manager = Db.Context.DbManager;
                using (var command = manager.Open(true)) { command.CommandText = sql; command.ExecuteNonQuery(); }
                manager.Close();
            }

            public void Dispose() => Db.Dispose();
        }

        /// <summary>
        /// The origin gets one result per sensor type and a profiler result with its calibration.
        /// It also gets two totalstation results shared by two station calibrations, one of which
        /// is then made inactive. The import must carry everything over except that inactive
        /// calibration.
        /// </summary>
        [Fact]
        public void ImportFromDatafactoryCopiesSensorResultsAndActiveCalibrationsIntoAnotherProject()
        {
            using (var origin = new Project())
            using (var target = new Project())
            {
                CalibrationData from = origin.Calibration;
                from.CreateInclinationCalibrationResult().Init("I1", Time, 0.1, 0.2, 0.3, 0.4, 0.5, 1.435, 1.436, 1.5);
                from.CreateGaugeCalibrationResult().Init("G1", Time, 1.1, 1.2, 1.3, 1.4, 1.5, 1.6, 1.7);
                // The odometer result is made directly on the origin context, not through a
                // CalibrationData create method, but it is still listed with the others.
                new DbOdometerCalibration(origin.Db.Context, false).Init("O1", Time, 2.1, 2.2);
                from.CreateImuCalibrationResult().Init("U1", "imu", Time, 3.1, 3.2, 3.3, 31, 3.4, 3.5, 3.6, 32);
                ProfilerCalibrationResult profilerResult = from.CreateProfilerCalibrationResult();
                profilerResult.Init("P1", Time, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 4.9, 4.95, 4.99);
                TotalstationCalibrationResult v = from.CreateTotalstationCalibrationResult();
                v.Init("T1", Time, 5.1, 5.2, 5.3, 5.4, 5.5, 5.6, 5.7, 5.8, 5.9, 5.91, 5.92, 5.93, 5.94);
                TotalstationCalibrationResult hz = from.CreateTotalstationCalibrationResult();
                hz.Init("T1", Time.AddHours(1), 6.1, 6.2, 6.3, 6.4, 6.5, 6.6, 6.7, 6.8, 6.9, 6.91, 6.92, 6.93, 6.94);
                from.CreateProfilerCalibration().Init("P1", Time, 0.01, profilerResult);
                from.CreateTotalstationCalibration().Init("T1", Time, 0.02, 0.03, v, hz);
                from.CreateTotalstationCalibration().Init("T2", Time, 0.04, 0.05, v, hz);
                // Marks only T2 inactive, so only T1's station calibration is expected in the
                // target.
                origin.Sql("UPDATE TotalstationCalibration SET Active=0 WHERE Serial='T2'");

                var import = new ImportFromDatafactory(origin, target);
                import.Import();

                CalibrationData to = target.Calibration;
                // Seven measurement rows: inclination, gauge, odometer, IMU and profiler results
                // give 5, and the totalstation results v and hz give 2 more.
                Assert.Equal(7, to.GetMeasurements().Count);
                Assert.True(Assert.Single(to.InclinationCalibrationResults).IsClone(Assert.Single(from.InclinationCalibrationResults)));
                Assert.True(Assert.Single(to.GaugeCalibrationResults).IsClone(Assert.Single(from.GaugeCalibrationResults)));
                Assert.True(Assert.Single(to.OdometerCalibrationResults).IsClone(Assert.Single(from.OdometerCalibrationResults)));
                Assert.True(Assert.Single(to.ImuCalibrationResults).IsClone(Assert.Single(from.ImuCalibrationResults)));
                // v and hz are each copied once, even though both station calibrations refer to
                // them.
                Assert.Equal(2, to.TotalstationCalibrationResults.Count);

                ProfilerCalibration profiler = Assert.Single(to.ProfilerCalibrationList);
                Assert.True(profiler.IsClone(Assert.Single(from.ProfilerCalibrationList)));
                Assert.True(profiler.CalibrationResult.IsClone(profilerResult));

                TotalstationCalibration station = Assert.Single(to.TotalstationCalibrationList);
                Assert.Equal("T1", station.Serial);
                Assert.True(station.CalibrationResultV.IsClone(v));
                Assert.True(station.CalibrationResultHz.IsClone(hz));
                // The third, fourth and last Init values of v (5.3, 5.4, 5.94) come back as
                // MeasureDistanceSide1, MeasureHorAngleSide1 and CantBase, so the copy keeps each
                // value in its own field.
                Assert.Equal(5.3, station.CalibrationResultV.MeasureDistanceSide1);
                Assert.Equal(5.4, station.CalibrationResultV.MeasureHorAngleSide1);
                Assert.Equal(5.94, station.CalibrationResultV.CantBase);
            }
        }

        /// <summary>
        /// The second Init differs from the first only in its timestamp (one day later) and, for
        /// the second case, in gaugeCalib. With 0.003 it reuses the stored row, which keeps the
        /// first timestamp (1 row). With 0.004 it adds a second row.
        /// </summary>
        [Theory]
        [InlineData(0.003, 1)]
        [InlineData(0.004, 2)]
        public void TrolleyCalibrationInitReusesTheStoredRowOnlyWhenAllValuesMatch(double gaugeCalib, int rows)
        {
            using (var project = new Project())
            {
                CalibrationData data = project.Calibration;
                InclinationCalibrationResult inclination = data.CreateInclinationCalibrationResult();
                inclination.Init("I1", Time, 0.1, 0.2, 0.3, 0.4, 0.5, 1.435, 1.436, 1.5);
                data.CreateTrolleyCalibration().Init(null, Time, InclinationSensorType.Murata, 0.1, 1.0, 0.003, 1.0, 100, inclination, null, null, false);

                data.CreateTrolleyCalibration().Init(null, Time.AddDays(1), InclinationSensorType.Murata, 0.1, 1.0, gaugeCalib, 1.0, 100, inclination, null, null, false);

                Assert.Equal(rows, data.TrolleyCalibrationList.Count);
                TrolleyCalibration stored = data.TrolleyCalibrationList[0];
                Assert.Equal(Time, stored.Timestamp);
                Assert.True(stored.InclinationSensorCalibrationResult.IsClone(inclination));
                // A change made through the listed calibration is seen again when the list is read
                // afterwards.
                stored.GaugeScale = 1.25;
                Assert.Equal(1.25, data.TrolleyCalibrationList[0].GaugeScale);
            }
        }

        [Fact]
        public void RepositoryListsTotalstationsAndKeepsATargetWithoutTypeAsUnknown()
        {
            using (var project = new Project())
            {
                // Values are given by position in the Schema column order: id, serial, devicename,
                // firmware, nextservice, then z, h, j, n and state.
                project.Sql("INSERT INTO Totalstation VALUES (1, 'S1', 'TS16', '1.0', '2025', 0.2, 0.1, 0.001, 0.002, 0)");
                // A NULL typ column must come back as Target_Unknown rather than failing the read.
                project.Sql("INSERT INTO cylenix_target VALUES (1, NULL, 0.1, 0.0175, 0, 0)");

                Totalstation station = Assert.Single(project.Cylenix.GetTotalstationList());
                Assert.Equal("S1", station.Serial);
                Assert.Equal(TargetTypeRw.Target_Unknown, Assert.Single(project.Cylenix.GetTargetList()).TargetType);
            }
        }

        /// <summary>
        /// On an empty in-memory SQLite database, the DatabaseContext constructor throws an
        /// SQLiteException. The test only checks that the message contains the text below.
        /// </summary>
        [Fact]
        public void ProjectContextStopsAtTheHiddenStatementOfTheEquipmentCache()
        {
            var manager = new DbManager { Connection = new SQLiteConnection("Data Source=:memory:") };
            var error = Assert.ThrowsAny<SQLiteException>(() => new DatabaseContext(manager, new NumberFormatInfo(), null));
            Assert.Contains("#99363", error.Message);
        }
    }
}
