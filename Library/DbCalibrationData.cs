/*
 * Builds calibration objects backed by a database: the Create methods return new objects bound to
 * the shared DatabaseContext, and the list properties run queries and wrap each row they read. The
 * sensor result lists all go through LoadSensorRecords, which reads SensorCalibrationResult rows
 * as CalibrationData2 records; each property then wraps those records in its own result type. The
 * trolley, profiler and totalstation lists query their own tables. Every query opens a command
 * with context.DbManager.Open(true) and disposes it in a finally block. On success the manager is
 * closed afterwards; on failure RollBack is set and the manager is closed before the exception is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix.Calibration;

internal class DbCalibrationData : CalibrationData
{
    private DatabaseContext context;
    /// <summary>
    /// Set from the constructor's fromarchive argument and passed to every created or loaded object
    /// except trolley calibrations, whose constructors here take no such flag.
    /// </summary>
    protected bool includeInactive;
    public DbCalibrationData(DatabaseContext context, bool fromarchive)
    {
        this.includeInactive = fromarchive;
        this.context = context;
    }

    /// <summary>
    /// Returns a new trolley calibration bound only to the context, without the includeInactive
    /// flag.
    /// </summary>
    public override TrolleyCalibration CreateTrolleyCalibration()
    {
        return new DbTrolleyCalibration(context);
    }
    /// <summary>
    /// The profiler calibration factory returns a CalibrationLoader, the same type that
    /// ProfilerCalibrationList builds from each row.
    /// </summary>
    public override ProfilerCalibration CreateProfilerCalibration()
    {
        return new CalibrationLoader(context, includeInactive);
    }

    public override ImuCalibrationResult CreateImuCalibrationResult()
    {
        return new DbImuCalibrationResult(context, includeInactive);
    }

    public override InclinationCalibrationResult CreateInclinationCalibrationResult()
    {
        return new DbInclinationCalibration(context, includeInactive);
    }

    public override GaugeCalibrationResult CreateGaugeCalibrationResult()
    {
        return new DbGaugeCalibration(context, includeInactive);
    }

    public override ProfilerCalibrationResult CreateProfilerCalibrationResult()
    {
        return new DbProfilerCalibrationResult(context, includeInactive);
    }

    public override TotalstationCalibrationResult CreateTotalstationCalibrationResult()
    {
        return new TotalstationCalibrationWrapper(context, includeInactive);
    }

    public override TrolleyAngleRecord CreateTrolleyAngleRecord()
    {
        return new DbTrolleyAngleRecord(context, includeInactive);
    }

    /// <summary>
    /// Wraps each Inclination record in a DbInclinationCalibration; the list is presized to the
    /// record count and is empty when no rows match.
    /// </summary>
    public override List<InclinationCalibrationResult> InclinationCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Inclination);
            List<InclinationCalibrationResult> list = new List<InclinationCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new DbInclinationCalibration(result, context, includeInactive));
            }
            return list;
        }
    }

    public override List<GaugeCalibrationResult> GaugeCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Gauge);
            List<GaugeCalibrationResult> list = new List<GaugeCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new DbGaugeCalibration(result, context, includeInactive));
            }
            return list;
        }
    }

    public override List<ImuCalibrationResult> ImuCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Imu);
            List<ImuCalibrationResult> list = new List<ImuCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new DbImuCalibrationResult(result, context, includeInactive));
            }
            return list;
        }
    }

    public override List<ProfilerCalibrationResult> ProfilerCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Profiler);
            List<ProfilerCalibrationResult> list = new List<ProfilerCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new DbProfilerCalibrationResult(result, context, includeInactive));
            }
            return list;
        }
    }

    public override List<TotalstationCalibrationResult> TotalstationCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Totalstation);
            List<TotalstationCalibrationResult> list = new List<TotalstationCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new TotalstationCalibrationWrapper(result, context, includeInactive));
            }
            return list;
        }
    }

    /// <summary>
    /// Odometer results are only available as a loaded list; no single-object Create method for
    /// them appears in this class.
    /// </summary>
    public override List<OdometerCalibrationResult> OdometerCalibrationResults
    {
        get
        {
            List<CalibrationData2> results = LoadSensorRecords(SensorType.Odometer);
            List<OdometerCalibrationResult> list = new List<OdometerCalibrationResult>(results.Count);
            foreach (CalibrationData2 result in results)
            {
                list.Add(new DbOdometerCalibration(result, context, includeInactive));
            }
            return list;
        }
    }
    internal override MeasurementRecord CreateMeasurementRecord()
    {
        return new CalibrationData2(context, includeInactive);
    }
    internal override List<MeasurementRecord> GetMeasurements()
    {
        // SensorType.All removes the filter, so every row of SensorCalibrationResult is returned,
        // each converted to MeasurementRecord in a new list.
        return LoadSensorRecords(SensorType.All).ConvertAll<MeasurementRecord>(x => x);
    }
    /// <summary>
    /// Runs one query and returns the rows as CalibrationData2 records; the result is empty, not
    /// null, when no rows match.
    /// </summary>
    internal List<CalibrationData2> LoadSensorRecords(SensorType sensor)
    {
        List<CalibrationData2> result = new List<CalibrationData2>();
        DbCommand command = context.DbManager.Open(true);
        try
        {
            // "1=1" is an always-true condition, so the where clause stays valid when no sensor
            // filter is applied.
            string text = "1=1";

            string empty = text;

            if (sensor != SensorType.All)
            {
                // The enum is converted to its underlying integer; a sensor value of 3, for
                // example, gives the condition "SensorType=3".
                int num = Convert.ToInt32(sensor);
                empty = "SensorType=" + num.ToString();
            }
            // The column list comes from CalibrationData2.ioi(), and each row is handed to
            // CalibrationData2.iok, so the select list and the row reader are used as a pair.
            command.CommandText = "select " + CalibrationData2.ioi() + " from SensorCalibrationResult where " + empty;

            using (DbDataReader dbDataReader = command.ExecuteReader())
            {
                while (dbDataReader.Read())
                {
                    result.Add(CalibrationData2.iok(dbDataReader, context, includeInactive));
                }
            }
        }
        catch (Exception)
        {
            // Rollback is flagged and the manager closed here because the throw skips the Close
            // after the try block; the finally still disposes the command.
            context.DbManager.RollBack = true;

            context.DbManager.Close();
            throw;
        }
        finally
        {
            if (command != null)
            {
                command.Dispose();
            }
        }
        // Reached only when the query succeeds, so the manager is closed exactly once on either
        // path.
        context.DbManager.Close();
        return result;
    }

    public override List<TrolleyCalibration> TrolleyCalibrationList
    {
        get
        {
            List<TrolleyCalibration> list = new List<TrolleyCalibration>();

            DbCommand command = context.DbManager.Open(true);
            try
            {
                // With select *, columns are read by position (0 to 13) below, so the table's
                // column order must match those indexes.
                command.CommandText = "select * from msi_trolley_calibration";
                try
                {
                    using (DbDataReader dbDataReader = command.ExecuteReader())
                    {
                        while (dbDataReader.Read())
                        {
                            // Column 3 holds an integer mapped onto InclinationSensorType;
                            // Enum.ToObject does not check that the value is a defined member.
                            InclinationSensorType inclinationSensorType = (InclinationSensorType)Enum.ToObject(typeof(InclinationSensorType), dbDataReader.GetInt32(3));
                            // Column 2 is a 64-bit timestamp converted by TimestampConverter; the
                            // other columns are passed positionally as id, text, doubles and
                            // integers, followed by the context.
                            list.Add(new DbTrolleyCalibration(dbDataReader.GetInt32(0), dbDataReader.GetString(1), TimestampConverter.ConvertTimeStamp(dbDataReader.GetInt64(2)), inclinationSensorType, dbDataReader.GetDouble(4), dbDataReader.GetDouble(5), dbDataReader.GetDouble(6), dbDataReader.GetDouble(7), dbDataReader.GetDouble(8), dbDataReader.GetInt32(9), dbDataReader.GetInt32(10), dbDataReader.GetInt32(11), dbDataReader.GetInt32(12), dbDataReader.GetInt32(13), context));
                        }
                    }
                }
                catch (Exception)
                {
                    // The inner catch covers only executing and reading; it flags rollback and
                    // closes before rethrowing, and the outer finally disposes the command.
                    context.DbManager.RollBack = true;

                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
            context.DbManager.Close();
            return list;
        }
    }

    public override List<ProfilerCalibration> ProfilerCalibrationList
    {
        get
        {
            List<ProfilerCalibration> list = new List<ProfilerCalibration>();
            DbCommand command = context.DbManager.Open(true);

            try
            {
                command.CommandText = "select * from ProfilerCalibration";
                try
                {
                    using (DbDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Each row is turned into a profiler calibration by
                            // CalibrationLoader.ipo, which also receives the includeInactive flag.
                            list.Add(CalibrationLoader.ipo(dr, context, includeInactive));
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;

                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
            context.DbManager.Close();
            return list;
        }
    }

    /// <summary>
    /// Pairs measured and true angles by index. If the array lengths differ, nothing is created: 5
    /// measured and 4 true values give no records.
    /// </summary>
    public override void CreateAngleTableCalibration(double[] meassured, double[] truth, TrolleyCalibration trolley)
    {
        int num = meassured.Length;
        int num2 = truth.Length;
        if (num == num2)
        {
            for (int num3 = 0; num3 < meassured.Length; num3++)
            {
                // Each pair gets its own new angle record, initialised with the same trolley
                // calibration.
                CreateTrolleyAngleRecord().Init(trolley, meassured[num3], truth[num3]);
            }
        }
    }

    public override TotalstationCalibration CreateTotalstationCalibration()
    {
        // The totalstation calibration factory returns a CalibrationLoader2, the same type the
        // list below builds from each row.
        return new CalibrationLoader2(context, includeInactive);
    }

    public override List<TotalstationCalibration> TotalstationCalibrationList
    {
        get
        {
            List<TotalstationCalibration> list = new List<TotalstationCalibration>();
            DbCommand command = context.DbManager.Open(true);
            try
            {
                // Only rows with Active=1 are selected, whatever includeInactive holds; the flag
                // is still passed on to each loaded object.
                command.CommandText = "select " + CalibrationLoader2.iqn() + " from TotalstationCalibration where Active=1";
                try
                {
                    using (DbDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // CalibrationLoader2.iqm turns the current row into a calibration, and
                            // its columns come from the iqn() list in the query.
                            list.Add(CalibrationLoader2.iqm(dr, context, includeInactive));
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;

                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
            context.DbManager.Close();
            return list;
        }
    }
}
