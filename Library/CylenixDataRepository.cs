/*
 * Implements CylenixData over one DatabaseContext. Create methods hand out new objects, either
 * from context.Factory or by constructing record classes with the context, and list properties
 * read whole tables into fresh lists. Every read property follows the same sequence:
 * DbManager.Open(true) yields a command, the query text is set, each reader row becomes one
 * object, the command is disposed, and DbManager.Close is called. On a failed read the manager's
 * RollBack flag is set and Close is called before the exception is rethrown. The public Get*List
 * methods only forward to these properties, and the calibration object is the one piece of state
 * built once and reused.
 */
using AlneLor;
using AlneLor.Data.Cylenix.Calibration;
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Cylenix;

/// <summary>
/// A CylenixData backed by the database in the DatabaseContext. Create methods return new objects
/// bound to that context. List getters run a fresh query on every call, so each call returns new
/// objects rather than a cached list.
/// </summary>
internal class CylenixDataRepository : CylenixData
{
    /// <summary>
    /// Every object this class creates or reads is given this same context, so they all share its
    /// DbManager and Factory.
    /// </summary>
    protected DatabaseContext context;
    /// <summary>
    /// Built once in the constructor and handed out by Calibration on every call, unlike the lists,
    /// which are rebuilt on each call.
    /// </summary>
    private CalibrationData calibration;

    public CylenixDataRepository(DatabaseContext cls)
    {
        // The context is stored before the calibration store is built, and the calibration store
        // receives the same context instance.
        this.context = cls;
        this.calibration = new DbCalibrationData(cls, false) as CalibrationData;
    }

    #region Creation methods

    /// <summary>
    /// The Factory-backed creators return whatever context.Factory builds. BackSight, setup
    /// observation, observation and the three measurement kinds are instead constructed here
    /// directly with the context.
    /// </summary>
    public override Trolley CreateTrolley()
    {
        return this.context.Factory.GetTrolley();
    }
    public override Tribrach CreateTribrach()
    {
        return this.context.Factory.GetTribrach();
    }
    public override Totalstation CreateTotalstation()
    {
        return this.context.Factory.GetTotalstation();
    }
    public override TrolleyOrientation CreateTrolleyOrientation()
    {
        return this.context.Factory.GetTrolleyOrientation();
    }
    public override BackSight CreateBackSight()
    {
        // Constructed directly with the context rather than through the Factory.
        return new BackSightRecord(this.context);
    }
    public override Target CreateTarget()
    {
        return this.context.Factory.GetTarget();
    }
    public override Profiler CreateProfiler()
    {
        return this.context.Factory.GetProfiler();
    }
    public override Weather CreateWeather()
    {
        return this.context.Factory.GetWeather();
    }
    public override CalibrationData Calibration
    {
        // Returns the instance built in the constructor, so every caller shares the same
        // calibration object.
        get { return this.calibration; }
    }
    public override SetupObservation CreateSetupObservation()
    {
        // Passes false as the second constructor argument, as do the observation,
        // profiler-measurement and GNSS-measurement creators. TotalstationMeasurement2 takes only
        // the context.
        return new BacksightObservationItem(this.context, false);
    }

    public override SingleObservation CreateObservation()
    {
        return new SingleObservationAdapter(this.context, false);
    }

    public override Imu CreateImu()
    {
        return this.context.Factory.GetImu();
    }
    public override GnssAntenna CreateGnssAntenna()
    {
        return this.context.Factory.GetGnssAntenna();
    }
    public override ProfilerMeasurement CreateProfilerMeasurement()
    {
        return new ProfilerPoint(this.context, false);
    }
    public override TotalstationProfilerMeasurement CreateTotalstationProfilerMeasurement()
    {
        return new TotalstationMeasurement2(this.context);
    }
    public override GnssMeasurement CreateGnssMeasurement()
    {
        return new StoredGnssMeasurement(this.context, false);
    }
    #endregion

    #region Fetching methods
    public override List<ProfilerMeasurement> GetProfilerMeasurementList()
    {
        // Each Get*List method forwards to the matching internal property. Each call therefore
        // opens the database, reads all matching rows and closes it again. A query failure reaches
        // the caller as the rethrown exception, after the rollback flag has been set.
        return this.ProfilerMeasurements;
    }
    public override List<TotalstationProfilerMeasurement> GetTotalstationProfilerMeasurementList()
    {
        // The underlying query keeps only rows whose tpsId is greater than zero.
        return this.TotalstationProfilerMeasurements;
    }
    public override List<GnssMeasurement> GetGnssMeasurementList()
    {
        return this.GnssMeasurements;
    }
    public override List<Coordinate> GetCoordinateList()
    {
        // Items are built by PointCoordinate.FromReader, so each element is a PointCoordinate
        // bound to this context.
        return this.Coordinates;
    }
    public override List<Weather> GetWeatherList()
    {
        return this.Weathers;
    }
    public override List<Target> GetTargetList()
    {
        return this.Targets;
    }
    public override List<Tribrach> GetTribrachList()
    {
        return this.Tribrachs;
    }
    public override List<Totalstation> GetTotalstationList()
    {
        return this.Totalstations;
    }
    #endregion

    #region Private get variables

    /// <summary> Returns a collection with all items with type 'TrolleyOrientation' included in 'CylenixData'. </summary>
    internal List<TrolleyOrientation> TrolleyOrientations
    {
        get
        {
            // Filled row by row. An empty table yields an empty list, not null.
            List<TrolleyOrientation> ret = new List<TrolleyOrientation>();
            // Once Open has returned, the command is matched by exactly one Close: inside the
            // catch when reading fails, or after the finally when it succeeds.
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // The constructor call below expects six integer columns in this order: an id,
                // four Side values and a ChainageOrder value.
                command.CommandText = StringTable.pao(99363);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Enum.ToObject does not check that the integer is a defined member.
                            // An unexpected stored number therefore becomes an undefined Side or
                            // ChainageOrder value instead of an error.
                            ret.Add(new DbTrolleyOrientation(reader.GetInt32(0), (Side)Enum.ToObject(typeof(Side), reader.GetInt32(1)), (Side)Enum.ToObject(typeof(Side), reader.GetInt32(2)), (Side)Enum.ToObject(typeof(Side), reader.GetInt32(3)), (Side)Enum.ToObject(typeof(Side), reader.GetInt32(4)), (ChainageOrder)Enum.ToObject(typeof(ChainageOrder), reader.GetInt32(5)), this.context));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // RollBack is set before Close, so Close runs with the flag already set. The
                    // rethrow then skips the Close after the finally, so the manager is closed
                    // only once.
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                // Disposes the command whether reading succeeded or failed. On success this
                // happens before DbManager.Close.
                command?.Dispose();
            }
            // Reached only when no exception was thrown during reading.
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Target' included in 'CylenixData'. </summary>
    internal List<Target> Targets
    {
        get
        {
            List<Target> ret = new List<Target>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // Rows come back ordered by id, so the list order follows ids.
                command.CommandText = $"SELECT * FROM {DbTarget.GetTableName()} ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Starts as Target_Unknown so that a failed read of column 1 still
                            // yields a target.
                            TargetTypeRw typeRw = TargetTypeRw.Target_Unknown;
                            try
                            {
                                // The catch covers GetInt32 throwing, for example on a NULL or
                                // non-integer column. An integer outside the enum's members is not
                                // rejected by Enum.ToObject and passes through unchanged.
                                typeRw = (TargetTypeRw)Enum.ToObject(typeof(TargetTypeRw), reader.GetInt32(1));
                            }
                            catch
                            {
                                typeRw = TargetTypeRw.Target_Unknown;
                            }
                            // Columns are read by position: 0 is the id, 1 the type, 2 to 4
                            // doubles and 5 an integer. If the table's column order changes, the
                            // values land in the wrong arguments or the typed reads throw.
                            ret.Add(new DbTarget(reader.GetInt32(0), typeRw, reader.GetDouble(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetInt32(5), this.context));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Trolley' included in 'CylenixData'. </summary>
    internal List<Trolley> Trolleys
    {
        get
        {
            List<Trolley> ret = new List<Trolley>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // The statement is assembled from two string-table pieces placed around the
                // trolley table name. TrolleyRecord.FromReader reads the columns that statement
                // produces.
                command.CommandText = StringTable.pao(99431) + TrolleyRecord.GetTableName() + StringTable.pao(99455);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // This is a plain reference cast, so a non-Trolley result throws
                            // InvalidCastException, which takes the rollback path above.
                            ret.Add((Trolley)TrolleyRecord.FromReader(reader, this.context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Tribrach' included in 'CylenixData'. </summary>
    internal List<Tribrach> Tribrachs
    {
        get
        {
            List<Tribrach> ret = new List<Tribrach>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // Assembled like the trolley query, from two string-table pieces placed around the
                // tribrach table name.
                command.CommandText = StringTable.pao(99471) + TribrachRecord.GetTableName() + StringTable.pao(99463);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row becomes a TribrachRecord bound to this context. The cast
                            // throws if the result is not a Tribrach.
                            ret.Add((Tribrach)TribrachRecord.FromReader(reader, this.context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Totalstation' included in 'CylenixData'. </summary>
    internal List<Totalstation> Totalstations
    {
        get
        {
            List<Totalstation> ret = new List<Totalstation>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = $"SELECT {StationRecord.GetTableName()} FROM Totalstation ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // StationRecord.FromReader maps each row. The cast to Totalstation
                            // throws if the result is not one, which triggers the rollback path.
                            ret.Add((Totalstation)StationRecord.FromReader(reader, this.context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Imus' included in 'CylenixData'. </summary>
    internal List<Imu> Imus
    {
        get
        {
            // 3 is only the starting capacity. A fourth row makes the list grow; the row is not
            // dropped.
            List<Imu> ret = new List<Imu>(3);
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(99488);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ImuRecord.FromReader reads the current row. Its columns come from
                            // the string-table query above.
                            ret.Add((Imu)ImuRecord.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'GnssAntenna' included in 'CylenixData'. </summary>
    internal List<GnssAntenna> GnssAntennas
    {
        get
        {
            // As with Imus, 3 is only an initial capacity, and more antenna rows are still all
            // added.
            List<GnssAntenna> ret = new List<GnssAntenna>(3);
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // The antenna table name is placed between two string-table pieces, the same way
                // the trolley and tribrach queries are built.
                command.CommandText = StringTable.pao(99565) + AntennaRecord.GetTableName() + StringTable.pao(99557);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((GnssAntenna)AntennaRecord.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'Profiler' included in 'CylenixData'. </summary>
    internal List<Profiler> Profilers
    {
        get
        {
            List<Profiler> ret = new List<Profiler>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(99573);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Built directly from nine columns: integers at 0 and 1, a string at 2
                            // and doubles at 3 to 8. Unlike most lists here, it does not go
                            // through a FromReader helper.
                            ret.Add(new ProfileRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), this.context));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'ProfilerMeasurement' included in 'CylenixData'. </summary>
    internal List<ProfilerMeasurement> ProfilerMeasurements
    {
        get
        {
            List<ProfilerMeasurement> ret = new List<ProfilerMeasurement>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // The column list comes from ProfilerPoint.SelectColumns, so the selected columns
                // are defined by the same class whose FromReader reads them.
                command.CommandText = StringTable.pao(100132) + ProfilerPoint.SelectColumns() + StringTable.pao(100156);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((ProfilerMeasurement)ProfilerPoint.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'TotalstationProfilerMeasurement' included in 'CylenixData'. </summary>
    internal List<TotalstationProfilerMeasurement> TotalstationProfilerMeasurements
    {
        get
        {
            List<TotalstationProfilerMeasurement> ret = new List<TotalstationProfilerMeasurement>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // Rows with tpsId of zero or below are skipped. For example, a row with tpsId 0 is
                // never returned, while one with tpsId 4 is.
                command.CommandText = $"SELECT * FROM {TotalstationMeasurement2.GetTableName()} WHERE tpsId > 0 ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // This FromReader takes only the reader and the context, with no third
                            // argument.
                            ret.Add((TotalstationProfilerMeasurement)TotalstationMeasurement2.FromReader(reader, context));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary> Returns a collection with all items with type 'GnssMeasurement' included in 'CylenixData'. </summary>
    internal List<GnssMeasurement> GnssMeasurements
    {
        get
        {
            List<GnssMeasurement> ret = new List<GnssMeasurement>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                // Reads every row of the GNSS measurement table in id order.
                command.CommandText = $"SELECT * FROM {StoredGnssMeasurement.GetTableName()} ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((GnssMeasurement)StoredGnssMeasurement.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }

    /// <summary>
    /// Reads every coordinate row into PointCoordinate objects. The query text must return id,
    /// name, east, north and elevation in columns 0 to 4, the order PointCoordinate.FromReader
    /// reads them.
    /// </summary>
    internal List<Coordinate> Coordinates
    {
        get
        {
            List<Coordinate> ret = new List<Coordinate>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(100216);
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((Coordinate)PointCoordinate.FromReader(reader, this.context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary>
    /// Reads the whole weather table in id order. DbWeather.FromReader is called without a third
    /// argument.
    /// </summary>
    internal List<Weather> Weathers
    {
        get
        {
            List<Weather> ret = new List<Weather>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = $"SELECT * FROM { DbWeather.GetTableName()} ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((Weather)DbWeather.FromReader(reader, context));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }

    /// <summary>
    /// Reads all rows of the table ObservationRecord names, in id order, using the same open, read,
    /// dispose and close sequence as the other lists.
    /// </summary>
    internal List<Observation> Observations
    {
        get
        {
            List<Observation> ret = new List<Observation>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = $"SELECT * FROM {ObservationRecord.GetTableName()} ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((Observation)ObservationRecord.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    /// <summary>
    /// Reads every row of the table BacksightCore names, in id order, casting each result to
    /// SetupBacksight.
    /// </summary>
    internal List<SetupBacksight> SetupBacksights
    {
        get
        {
            List<SetupBacksight> ret = new List<SetupBacksight>();
            DbCommand command = this.context.DbManager.Open(true);
            try
            {
                command.CommandText = $"SELECT * FROM {BacksightCore.GetTableName()} ORDER BY id;";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ret.Add((SetupBacksight)BacksightCore.FromReader(reader, context, false));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.context.DbManager.RollBack = true;
                    this.context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            this.context.DbManager.Close();
            return ret;
        }
    }
    #endregion
}
