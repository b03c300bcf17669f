using System;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Helper;
using AlneLor.Data.Vorsys;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// The measurement data
/// of a single vorsys point
/// </summary>
internal class SqlVorsysPoint : VorsysPoint, IIdentifiable
{
    /// <summary>
    /// The chainage of the point
    /// </summary>
    protected double ChainageValue;

    /// <summary>
    /// The global chainage of the point
    /// </summary>
    protected double GlobalChainageValue;

    /// <summary>
    /// The delta elevation
    /// </summary>
    protected double DeltaElevationValue;

    /// <summary>
    /// The delta cant
    /// </summary>
    protected double DeltaCantValue;

    /// <summary>
    /// The gauge
    /// </summary>
    protected double GaugeValue;

    /// <summary>
    /// Stores line azimuth
    /// </summary>
    protected double LineAzimuthValue;

    /// <summary>
    /// The Code of the point
    /// </summary>
    protected String CodeValue;

    /// <summary>
    /// The horizontal circle
    /// </summary>
    protected double HorizontalCircleValue;

    /// <summary>
    /// The vertical circle
    /// </summary>
    protected double VerticalCircleValue;

    /// <summary>
    /// The distance to the target in m
    /// </summary>
    protected double DistanceValue;

    /// <summary>
    /// The alpha
    /// </summary>
    protected double AlphaValue;

    /// <summary>
    /// The cant
    /// </summary>
    protected double CantValue;

    /// <summary>
    /// The elevation corrected using the cant correction
    /// </summary>
    protected double ElevationCorrectedValue;

    /// <summary>
    /// The delta lateral
    /// </summary>
    protected double DeltaLateralValue;

    /// <summary>
    /// The date
    /// </summary>
    protected DateTime DateValue;

    /// <summary>
    /// Used internally
    /// </summary>
    private int m_internalValuesField;

    /// <summary>
    /// Used internally
    /// </summary>
    private int m_calibrationId;

    /// <summary>
    /// The calibration
    /// </summary>
    private TrolleyCalibration m_trolleyCalibration;

    /// <summary>
    /// The name off this point
    /// </summary>
    protected String NameValue;

    /// <summary>
    /// The easting value
    /// </summary>
    protected double EastValue;

    /// <summary>
    /// The northing
    /// </summary>
    protected double NorthValue;

    /// <summary>
    /// The elevation
    /// </summary>
    protected double ElevationValue;

    /// <summary>
    /// The id of the row in the db table
    /// </summary>
    protected int RowId;

    /// <summary>
    /// The id of the job
    /// </summary>
    protected int JobId;

    /// <summary>
    /// The id of the mastfield
    /// </summary>
    protected int MastFieldId;

    /// <summary>
    /// The id of the target (prism)
    /// </summary>
    protected int TargetId;

    /// <summary>
    /// The id of the trolley orientation
    /// </summary>
    protected int TrolleyOrientationId;

    /// <summary>
    /// The orientation
    /// </summary>
    protected TrolleyOrientation TrolleyOrientationValue;

    /// <summary>
    /// The target (prism)
    /// </summary>
    protected Target TargetValue;

    /// <summary>
    /// The point type
    /// </summary>
    protected VorsysPointType PointTypeValue;

    /// <summary>
    /// The point status
    /// </summary>
    protected VorsysPointStatus PointStatusValue;

    /// <summary>
    /// The mastfield
    /// </summary>
    protected String MastfieldNameValue;

    /// <summary>
    /// The base point flag
    /// Changes to the internalvaluesfield
    /// </summary>
    private bool m_isBasePoint;

    /// <summary>
    /// The name of the db table
    /// </summary>
    protected String TableName;

    /// <summary>
    /// The database context used
    /// </summary>
    private DatabaseContext m_dbObj;

    /// <summary>
    /// Initializes member variables and stuff
    /// </summary>
    /// <param name="id">The id in the table</param>
    /// <param name="jobId">The job id</param>
    /// <param name="mastFieldId">The mastfield id</param>
    /// <param name="name">Name</param>
    /// <param name="mastfieldName">Mastfield</param>
    /// <param name="chainage">Chainage</param>
    /// <param name="globalChainage">GlobalChainage</param>
    /// <param name="code">Code</param>
    /// <param name="gauge">Gauge</param>
    /// <param name="deltaLateral">DeltaLat</param>
    /// <param name="deltaElevation">DeltaElevation</param>
    /// <param name="deltaCant">DeltaCant</param>
    /// <param name="horizontalCircle">HCircle</param>
    /// <param name="verticalCircle">VCircle</param>
    /// <param name="distance">Distance</param>
    /// <param name="alpha">Alpha</param>
    /// <param name="east">East</param>
    /// <param name="north">North</param>
    /// <param name="elevation">Elevation</param>
    /// <param name="cant">Cant</param>
    /// <param name="elevationCorrected">Elevation corrected</param>
    /// <param name="lineAzimuth">Line azimuth</param>
    /// <param name="date">Date</param>
    /// <param name="trolleyOrientationId">TrolleyOrientation Id</param>
    /// <param name="calibrationId">Calibration Id</param>
    /// <param name="targetId">Target Id</param>
    /// <param name="pointType">Point Type</param>
    /// <param name="status">PointStatus</param>
    /// <param name="internalValues">InternalValuesField</param>
    /// <param name="dbObj">The database context to use</param>
    public SqlVorsysPoint(int id, int jobId, int mastFieldId, String name, String mastfieldName, double chainage, double globalChainage, String code, double gauge, double deltaLateral, double deltaElevation, double deltaCant, double horizontalCircle, double verticalCircle, double distance, double alpha, double east, double north, double elevation, double cant, double elevationCorrected, double lineAzimuth, DateTime date, int trolleyOrientationId, int calibrationId, int targetId, VorsysPointType pointType, VorsysPointStatus status, int internalValues, DatabaseContext dbObj) : this(VorsysPointType.UNKNOWN, dbObj)
    {
        RowId = id;
        JobId = jobId;
        MastFieldId = mastFieldId;
        ChainageValue = chainage;
        GlobalChainageValue = globalChainage;
        CodeValue = code;
        GaugeValue = gauge;
        DeltaLateralValue = deltaLateral;
        DeltaElevationValue = deltaElevation;
        DeltaCantValue = deltaCant;
        HorizontalCircleValue = horizontalCircle;
        VerticalCircleValue = verticalCircle;
        DistanceValue = distance;
        AlphaValue = alpha;
        EastValue = east;
        NorthValue = north;
        ElevationValue = elevation;
        CantValue = cant;
        ElevationCorrectedValue = elevationCorrected;
        LineAzimuthValue = lineAzimuth;
        DateValue = date;
        NameValue = name;
        MastfieldNameValue = mastfieldName;

        // The objects are left null so they are loaded on demand from the ids set below.
        TrolleyOrientationValue = null;
        TargetValue = null;
        m_trolleyCalibration = null;
        TrolleyOrientationId = trolleyOrientationId;
        m_calibrationId = calibrationId;
        TargetId = targetId;
        PointTypeValue = pointType;
        PointStatusValue = status;
        // Unpacks the base point flag from the stored field.
        SetInternalValues(internalValues);
    }

    /// <summary>
    /// Constructor to create a new point in the db and parent structure
    /// </summary>
    /// <param name="pointType">The point type</param>
    /// <param name="dbObj">The database context to use</param>
    public SqlVorsysPoint(VorsysPointType pointType, DatabaseContext dbObj)
    {
        m_dbObj = dbObj;
        PointTypeValue = pointType;
        initMembers();
    }

    /// <summary>
    /// Initializes member variables
    /// </summary>
    private void initMembers()
    {
        RowId = 0;
        TargetId = 0;
        TargetValue = null;

        MastfieldNameValue = "";

        TrolleyOrientationId = 0;
        TrolleyOrientationValue = null;
        m_trolleyCalibration = null;
        m_calibrationId = 0;
        m_internalValuesField = 0;

        // The table name comes from the string table. Every statement in this class depends on it.
        TableName = StringTable.str(22463);
    }

    /// <summary>
    /// Resolves the ids of the job and the mastfield and inserts the point into the db
    /// </summary>
    /// <param name="job">The job</param>
    /// <param name="mastField">The mastfield</param>
    /// <param name="name">The point name</param>
    /// <param name="chainage">Chainage</param>
    /// <param name="globalChainage">GlobalChainage</param>
    /// <param name="code">Code</param>
    /// <param name="gauge">Gauge</param>
    /// <param name="deltaLateral">Delta Lateral</param>
    /// <param name="deltaElevation">Delta Elevation</param>
    /// <param name="deltaCant">Delta Cant</param>
    /// <param name="horizontalCircle">Circle - horizontal</param>
    /// <param name="verticalCircle">Circle - vertical</param>
    /// <param name="distance">Distance in m</param>
    /// <param name="alpha">Alpha circle direction</param>
    /// <param name="east">Easting</param>
    /// <param name="north">Northing</param>
    /// <param name="elevation">Elevation</param>
    /// <param name="cant">Cant</param>
    /// <param name="elevationCorrected">ElevationCorrected</param>
    /// <param name="lineAzimuth">Line Azimuth</param>
    /// <param name="isBasePoint">Base Point</param>
    /// <param name="date">Date</param>
    /// <param name="trolleyOrientation">Orientation of the EDM trolley</param>
    /// <param name="trolleyCalibration">The Calibration used for this measurement</param>
    /// <param name="target">Target used</param>
    /// <param name="status">Status, eg measurement done etc</param>
    private void init(Job job, MastField mastField, String name, double chainage, double globalChainage, String code, double gauge, double deltaLateral, double deltaElevation, double deltaCant, double horizontalCircle, double verticalCircle, double distance, double alpha, double east, double north, double elevation, double cant, double elevationCorrected, double lineAzimuth, bool isBasePoint, DateTime date, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Target target, VorsysPointStatus status)
    {
        int jobId = 0;
        int mastFieldId = 0;
        String mastfieldName = "";

        // A mastfield or job that is not database-backed gives id 0 and an empty mastfield name.
        DbMastField dbMastField = mastField as DbMastField;

        if (dbMastField != null)
        {
            mastFieldId = dbMastField.Id;
            mastfieldName = dbMastField.Name;
        }

        SqliteJob sqliteJob = job as SqliteJob;

        if (sqliteJob != null)
        {
            jobId = sqliteJob.Id;
        }

        insertIntoTable(jobId, mastFieldId, mastfieldName, name, chainage, globalChainage, code, gauge,
            deltaLateral, deltaElevation, deltaCant,
            horizontalCircle, verticalCircle, distance, alpha,
            east, north, elevation, cant, elevationCorrected,
            lineAzimuth, isBasePoint, date, trolleyOrientation, trolleyCalibration, target, status);
    }

    /// <summary>
    /// Initializes members variables while inserting the passed values into the db
    /// </summary>
    /// <param name="jobId">The job id</param>
    /// <param name="mastFieldId">The mastfield id</param>
    /// <param name="mastfieldName">The mastfield name</param>
    /// <param name="name">The point name</param>
    /// <param name="chainage">Chainage</param>
    /// <param name="globalChainage">GlobalChainage</param>
    /// <param name="code">Code</param>
    /// <param name="gauge">Gauge</param>
    /// <param name="deltaLateral">Delta Lateral</param>
    /// <param name="deltaElevation">Delta Elevation</param>
    /// <param name="deltaCant">Delta Cant</param>
    /// <param name="horizontalCircle">Circle - horizontal</param>
    /// <param name="verticalCircle">Circle - vertical</param>
    /// <param name="distance">Distance in m</param>
    /// <param name="alpha">Alpha circle direction</param>
    /// <param name="east">Easting</param>
    /// <param name="north">Northing</param>
    /// <param name="elevation">Elevation</param>
    /// <param name="cant">Cant</param>
    /// <param name="elevationCorrected">ElevationCorrected</param>
    /// <param name="lineAzimuth">Line Azimuth</param>
    /// <param name="isBasePoint">Base Point</param>
    /// <param name="date">Date</param>
    /// <param name="trolleyOrientation">Orientation of the EDM trolley</param>
    /// <param name="trolleyCalibration">The Calibration used for this measurement</param>
    /// <param name="target">Target used</param>
    /// <param name="status">Status, eg measurement done etc</param>
    private void insertIntoTable(int jobId, int mastFieldId, String mastfieldName, String name, double chainage, double globalChainage, String code, double gauge, double deltaLateral, double deltaElevation, double deltaCant, double horizontalCircle, double verticalCircle, double distance, double alpha, double east, double north, double elevation, double cant, double elevationCorrected, double lineAzimuth, bool isBasePoint, DateTime date, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Target target, VorsysPointStatus status)
    {
        m_isBasePoint = isBasePoint;
        JobId = jobId;
        MastFieldId = mastFieldId;

        // The text is cleaned before storing, so the fields can differ from the values passed in.
        MastfieldNameValue = DataChecker.CreateValidName(mastfieldName);
        CodeValue = DataChecker.CreateValidCode(code);
        NameValue = DataChecker.CreateValidPointName(name);

        PointStatusValue = status;
        // Must come after m_isBasePoint is set on the first line, or the stored flag field would
        // miss the base point bit.
        m_internalValuesField = CalcInternalValues();

        // Only objects that carry a database id are linked. Others leave the id at its current
        // value, which is 0 for a new point.
        IIdentifiable orientationItem = trolleyOrientation as IIdentifiable;

        if (orientationItem != null)
        {
            TrolleyOrientationId = orientationItem.Id;
            TrolleyOrientationValue = trolleyOrientation;
        }

        IIdentifiable targetItem = target as IIdentifiable;

        if (targetItem != null)
        {
            TargetId = targetItem.Id;
            TargetValue = target;
        }

        // Reset so that a point inserted again does not keep a stale calibration id when none is
        // passed.
        m_calibrationId = 0;

        IIdentifiable calibrationItem = trolleyCalibration as IIdentifiable;

        if (calibrationItem != null)
        {
            m_calibrationId = calibrationItem.Id;
            m_trolleyCalibration = trolleyCalibration;
        }

        // The command comes from the shared manager, and every Open is paired with Close below.
        System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

        try
        {
            // Column order in the VALUES list has to follow SelectColumns(), leaving out the row
            // id, which the database assigns.
            cmd.CommandText = StringTable.str(22459) + TableName + StringTable.str(22478) + SelectColumns() +
                StringTable.str(22476) + JobId.ToString() +
                StringTable.str(22491) + MastFieldId.ToString() +
                StringTable.str(22489) + chainage.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + globalChainage.ToString(m_dbObj.NumberFormat) +

                StringTable.str(22503) + gauge.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + deltaLateral.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + deltaElevation.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + deltaCant.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + Convert.ToInt32(PointTypeValue).ToString() +
                StringTable.str(22491) + horizontalCircle.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + verticalCircle.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + distance.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + alpha.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + east.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + north.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + elevation.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + cant.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + elevationCorrected.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + lineAzimuth.ToString(m_dbObj.NumberFormat) +
                StringTable.str(22491) + TimestampConverter.ToLongDB(date).ToString() +
                StringTable.str(22491) + TrolleyOrientationId.ToString() +
                StringTable.str(22491) + m_calibrationId.ToString() +
                StringTable.str(22491) + TargetId.ToString() +
                StringTable.str(22491) + Convert.ToInt32(PointStatusValue).ToString() +
                StringTable.str(22491) + m_internalValuesField.ToString() +
                StringTable.str(22524);

            // Name, mastfield name and code are bound as parameters because they may contain
            // quotes. The numbers are put in as formatted text.
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(22522), NameValue));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(22513), MastfieldNameValue));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(22026), CodeValue));

            // The numeric fields are set only when a row was inserted. On zero rows, RowId stays 0
            // and the old values stay, while the ids and names above are already changed.
            if (cmd.ExecuteNonQuery() != 0)
            {
                cmd.CommandText = StringTable.str(22017) + TableName + StringTable.str(22059);

                // Reads back the id the database just assigned, on the same command and
                // connection.
                RowId = Convert.ToInt32(cmd.ExecuteScalar());

                ChainageValue = chainage;
                GlobalChainageValue = globalChainage;
                DeltaCantValue = deltaCant;
                GaugeValue = gauge;
                HorizontalCircleValue = horizontalCircle;
                VerticalCircleValue = verticalCircle;
                DistanceValue = distance;
                AlphaValue = alpha;
                EastValue = east;
                NorthValue = north;
                ElevationValue = elevation;
                CantValue = cant;
                ElevationCorrectedValue = elevationCorrected;
                DeltaElevationValue = deltaElevation;
                DeltaLateralValue = deltaLateral;
                LineAzimuthValue = lineAzimuth;
                DateValue = date;
            }
        }
        catch (System.Exception)
        {
            m_dbObj.DbManager.RollBack = true;
            m_dbObj.DbManager.Close();
            throw;
        }
        finally
        {
            if (cmd != null)
            {
                cmd.Dispose();
            }
        }

        // This is reached only when the insert succeeds. Like Delete and Load, a failure sets the
        // rollback and closes above.
        m_dbObj.DbManager.Close();
    }

    /// <summary>
    /// The chainage of the point
    /// </summary>
    public override double Chainage
    {
        get
        {
            return ChainageValue;
        }

        set
        {
            // Values.IsEqual is used instead of ==, so tiny floating-point differences skip the
            // database write.
            if (!Values.IsEqual(value, ChainageValue))
            {
                ChainageValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    // NumberFormat fixes the decimal separator so the SQL text parses whatever the
                    // current culture is.
                    cmd.CommandText = StringTable.str(22056) + TableName + StringTable.str(22048) + ChainageValue.ToString(m_dbObj.NumberFormat) + StringTable.str(22069) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The code of the point
    /// </summary>
    public override string Code
    {
        get
        {
            return CodeValue;
        }

        set
        {
            if (value != CodeValue)
            {
                // The stored value is the cleaned code, which can differ from value. So setting
                // the same raw value again still gives a database write each time.
                CodeValue = DataChecker.CreateValidCode(value);

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22088) + TableName + StringTable.str(22080) + RowId.ToString();
                    // Text values are bound as parameters, while numbers are put into the SQL
                    // string.
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(22116), CodeValue));

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The delta elevation
    /// </summary>
    public override double DeltaElevation
    {
        get
        {
            return DeltaElevationValue;
        }

        set
        {
            if (!Values.IsEqual(value, DeltaElevationValue))
            {
                DeltaElevationValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22142) + TableName + StringTable.str(22134) + DeltaElevationValue.ToString(m_dbObj.NumberFormat) + StringTable.str(22155) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The delta cant
    /// </summary>
    public override double DeltaCant
    {
        get
        {
            return DeltaCantValue;
        }

        set
        {
            if (!Values.IsEqual(value, DeltaCantValue))
            {
                DeltaCantValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22174) + TableName + StringTable.str(22166) + DeltaCantValue.ToString(m_dbObj.NumberFormat) + StringTable.str(22187) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The gauge
    /// </summary>
    public override double Gauge
    {
        get
        {
            return GaugeValue;
        }

        set
        {
            if (!Values.IsEqual(value, GaugeValue))
            {
                GaugeValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22206) + TableName + StringTable.str(22198) + GaugeValue.ToString(m_dbObj.NumberFormat) + StringTable.str(22219) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The orientation of the trolley
    /// </summary>
    public override TrolleyOrientation TrolleyOri
    {
        get
        {
            if (TrolleyOrientationValue == null)
            {
                // Loaded on first access from the stored id and then cached. The loaded object is
                // never written back.
                TrolleyOrientationValue = m_dbObj.Factory.GetTrolleyOrientation(TrolleyOrientationId);
            }

            return TrolleyOrientationValue;
        }

        set
        {
            // A value that is null or not IIdentifiable is ignored without notice. The old
            // orientation and its id stay.
            IIdentifiable item = value as IIdentifiable;

            if (item != null)
            {
                TrolleyOrientationValue = value;
                TrolleyOrientationId = item.Id;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22238) + TableName + StringTable.str(22230) + TrolleyOrientationId.ToString() + StringTable.str(22251) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The calibration
    /// </summary>
    public override TrolleyCalibration TrolleyCalibration
    {
        get
        {
            // Id 0 means no calibration, and the factory is not called for it. Orientation and
            // target have no such guard and ask the factory even for id 0.
            if (m_trolleyCalibration == null && m_calibrationId != 0)
            {
                m_trolleyCalibration = m_dbObj.Factory.GetTrolleyCalibration(m_calibrationId);
            }

            return m_trolleyCalibration;
        }

        set
        {
            // A null value cannot clear the calibration here. It is ignored.
            IIdentifiable item = value as IIdentifiable;

            if (item != null)
            {
                m_calibrationId = item.Id;
                m_trolleyCalibration = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(22270) + TableName + StringTable.str(22262) + m_calibrationId.ToString() + StringTable.str(26891) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Return the target (prism) that is used for verticalcirvle, horizontal angle and distance measurement
    /// </summary>
    public override Target Target
    {
        get
        {
            if (TargetValue == null)
            {
                TargetValue = m_dbObj.Factory.GetTarget(TargetId);
            }

            return TargetValue;
        }

        set
        {
            // As with the orientation, a target without an id is ignored and not stored.
            IIdentifiable item = value as IIdentifiable;

            if (item != null)
            {
                TargetValue = value;
                TargetId = item.Id;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26910) + TableName + StringTable.str(26902) + TargetId.ToString() + StringTable.str(26923) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The horizontal circle
    /// </summary>
    public override double HorizontalCircle
    {
        get
        {
            return HorizontalCircleValue;
        }

        set
        {
            if (!Values.IsEqual(value, HorizontalCircleValue))
            {
                HorizontalCircleValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26942) + TableName + StringTable.str(26934) + HorizontalCircleValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26955) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The vertical circle
    /// </summary>
    public override double VerticalCircle
    {
        get
        {
            return VerticalCircleValue;
        }

        set
        {
            if (!Values.IsEqual(value, VerticalCircleValue))
            {
                VerticalCircleValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26974) + TableName + StringTable.str(26966) + VerticalCircleValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26987) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The distance to the target in m
    /// </summary>
    public override double Distance
    {
        get
        {
            return DistanceValue;
        }

        set
        {
            if (!Values.IsEqual(value, DistanceValue))
            {
                DistanceValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27006) + TableName + StringTable.str(26998) + DistanceValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27019) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The alpha
    /// </summary>
    public override double Alpha
    {
        get
        {
            return AlphaValue;
        }

        set
        {
            if (!Values.IsEqual(value, AlphaValue))
            {
                AlphaValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27038) + TableName + StringTable.str(27030) + AlphaValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27051) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The east value
    /// </summary>
    public override double East
    {
        get
        {
            return EastValue;
        }

        set
        {
            if (!Values.IsEqual(value, EastValue))
            {
                EastValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27070) + TableName + StringTable.str(27062) + EastValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27083) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The North
    /// </summary>
    public override double North
    {
        get
        {
            return NorthValue;
        }

        set
        {
            if (!Values.IsEqual(value, NorthValue))
            {
                NorthValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27102) + TableName + StringTable.str(27094) + NorthValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27115) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The elevation
    /// </summary>
    public override double Elevation
    {
        get
        {
            return ElevationValue;
        }

        set
        {
            if (!Values.IsEqual(value, ElevationValue))
            {
                ElevationValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27134) + TableName + StringTable.str(27126) + ElevationValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26635) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The cant
    /// </summary>
    public override double Cant
    {
        get
        {
            return CantValue;
        }

        set
        {
            if (!Values.IsEqual(value, CantValue))
            {
                CantValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26654) + TableName + StringTable.str(26646) + CantValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26667) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The elevation corrected using the cant correction
    /// </summary>
    public override double ElevationCorrected
    {
        get
        {
            return ElevationCorrectedValue;
        }

        set
        {
            if (!Values.IsEqual(value, ElevationCorrectedValue))
            {
                ElevationCorrectedValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26686) + TableName + StringTable.str(26678) + ElevationCorrectedValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26699) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The name of this point
    /// </summary>
    public override String Name
    {
        get
        {
            return NameValue;
        }

        set
        {
            if (value != NameValue)
            {
                // Same as Code: the comparison is against the raw input, but the stored name is
                // the cleaned one.
                NameValue = DataChecker.CreateValidPointName(value);

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26718) + TableName + StringTable.str(26710) + RowId.ToString();
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(26747), NameValue));

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The delta lateral
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return DeltaLateralValue;
        }

        set
        {
            if (!Values.IsEqual(value, DeltaLateralValue))
            {
                DeltaLateralValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26741) + TableName + StringTable.str(26765) + DeltaLateralValue.ToString(m_dbObj.NumberFormat) + StringTable.str(26754) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Creates a copy of this point in the db for the passed job and mast field
    /// </summary>
    /// <param name="job">The job</param>
    /// <param name="mastField">The mast field</param>
    /// <returns>The new point</returns>
    public VorsysPoint Duplicate(Job job, MastField mastField)
    {
        // The new point gets its own row through init. This point is not changed.
        SqlVorsysPoint point = new SqlVorsysPoint(PointTypeValue, m_dbObj);

        point.init(job, mastField, NameValue, ChainageValue, GlobalChainageValue, CodeValue, GaugeValue,
            DeltaLateralValue, DeltaElevationValue, DeltaCantValue,
            HorizontalCircleValue, VerticalCircleValue, DistanceValue, AlphaValue,
            EastValue, NorthValue, ElevationValue, CantValue, ElevationCorrectedValue,
            LineAzimuthValue, m_isBasePoint, DateValue, TrolleyOri, TrolleyCalibration, Target, PointStatus);

        return point;
    }

    /// <summary>
    /// Deletes this point from the db
    /// </summary>
    public override void Delete()
    {
        using (System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true))
        {
            try
            {
                // This statement is built without TableName, so the table name is part of the
                // stored text.
                cmd.CommandText = StringTable.str(26773) + RowId.ToString() + StringTable.str(26811);
                cmd.ExecuteNonQuery();
                // A zero row id marks the point as deleted. Later property setters then target row
                // 0.
                RowId = 0;
            }
            catch (System.Exception)
            {
                // This marks the shared transaction for rollback before closing, so the failed
                // delete is not committed with other work.
                m_dbObj.DbManager.RollBack = true;
                m_dbObj.DbManager.Close();
                throw;
            }
        }

        m_dbObj.DbManager.Close();
    }

    /// <summary>
    /// The type of the point
    /// </summary>
    public override VorsysPointType PointType
    {
        get
        {
            return PointTypeValue;
        }

        set
        {
            if (value != PointTypeValue)
            {
                PointTypeValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26809) + TableName + StringTable.str(26801) + Convert.ToInt32(PointTypeValue).ToString() + StringTable.str(26822) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The timestamp that is associated with the point
    /// </summary>
    public override DateTime Date
    {
        get
        {
            return DateValue;
        }

        set
        {
            // DateTime compares exactly here. Precision lost in ToLongDB is not taken into
            // account.
            if (value != DateValue)
            {
                DateValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    // The date is stored as a long integer, and FromReader reverses this with
                    // ConvertTimeStamp.
                    cmd.CommandText = StringTable.str(26841) + TableName + StringTable.str(26833) + TimestampConverter.ToLongDB(DateValue).ToString() + StringTable.str(26854) + RowId.ToString();

                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Returns the name of the mastfield
    /// </summary>
    public override String MastfieldName
    {
        get
        {
            return MastfieldNameValue;
        }

        set
        {
            if (value != MastfieldNameValue)
            {
                // The comparison is against the raw value, and the stored value is the cleaned
                // name.
                MastfieldNameValue = DataChecker.CreateValidName(value);

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(26873) + TableName + StringTable.str(26865) + RowId.ToString();
                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.str(27413), MastfieldNameValue));
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Initializes this point with the values of the passed point
    /// </summary>
    /// <param name="job">The Job</param>
    /// <param name="mastField">The MastField</param>
    /// <param name="source">The point src to copy</param>
    /// <param name="calibration">The Calibration to use</param>
    public override void Init(Job job, MastField mastField, VorsysPoint source, TrolleyCalibration calibration)
    {
        // This must be set before init, because insertIntoTable writes PointTypeValue into the new
        // row.
        PointTypeValue = source.PointType;

        TrolleyOrientation orientation = null;

        // Each read of source.TrolleyOri or source.Target may hit the database through lazy
        // loading on the source. It is read twice here.
        if (source.TrolleyOri != null)
        {
            // A new orientation record is made so the copy does not share the source's
            // orientation. The calibration passed in is used as it is.
            orientation = m_dbObj.Factory.GetTrolleyOrientation();
            orientation.Init(source.TrolleyOri);
        }

        Target target = null;

        if (source.Target != null)
        {
            target = m_dbObj.Factory.GetTarget();
            target.Init(source.Target);
        }

        init(job, mastField, source.Name, source.Chainage, source.GlobalChainage, source.Code, source.Gauge,
            source.DeltaLateral, source.DeltaElevation, source.DeltaCant,
            source.HorizontalCircle, source.VerticalCircle, source.Distance, source.Alpha,
            source.East, source.North, source.Elevation, source.Cant, source.ElevationCorrected, source.LineAzimuth,
            source.IsBasePoint, source.Date, orientation, calibration, target, source.PointStatus);
    }

    /// <summary>
    /// Initializes this point with the values of the passed point
    /// </summary>
    /// <param name="job">The Job</param>
    /// <param name="mastField">The MastField</param>
    /// <param name="source">The point src to copy</param>
    /// <param name="pointType">The Point Type</param>
    /// <param name="calibration">The Calibration to use</param>
    public override void Init(Job job, MastField mastField, VorsysPoint source, VorsysPointType pointType, TrolleyCalibration calibration)
    {
        PointTypeValue = pointType;

        TrolleyOrientation orientation = null;

        if (source.TrolleyOri != null)
        {
            orientation = m_dbObj.Factory.GetTrolleyOrientation();
            orientation.Init(source.TrolleyOri);
        }

        Target target = null;

        if (source.Target != null)
        {
            target = m_dbObj.Factory.GetTarget();
            target.Init(source.Target);
        }

        init(job, mastField, source.Name, source.Chainage, source.GlobalChainage, source.Code, source.Gauge,
            source.DeltaLateral, source.DeltaElevation, source.DeltaCant,
            source.HorizontalCircle, source.VerticalCircle, source.Distance, source.Alpha,
            source.East, source.North, source.Elevation, source.Cant, source.ElevationCorrected, source.LineAzimuth,
            source.IsBasePoint, source.Date, orientation, calibration, target, source.PointStatus);
    }

    /// <summary>
    /// Initializes this point with the values of the passed point
    /// </summary>
    /// <param name="job">The Job</param>
    /// <param name="mastField">The MastField</param>
    /// <param name="pointType">The point type</param>
    /// <param name="name">The point name</param>
    /// <param name="chainage">The chainage</param>
    /// <param name="globalChainage">The global distance from the profilstart</param>
    /// <param name="code">The code</param>
    /// <param name="gauge">The gauge</param>
    /// <param name="deltaLateral">The delta lateral</param>
    /// <param name="deltaElevation">The delta elevation</param>
    /// <param name="deltaCant">the delta cant</param>
    /// <param name="horizontalCircle">The horizontal circle</param>
    /// <param name="verticalCircle">The vertical circle</param>
    /// <param name="distance">The distance to the target</param>
    /// <param name="alpha">The alpha</param>
    /// <param name="east">The easting</param>
    /// <param name="north">The northing</param>
    /// <param name="elevation">The elevation</param>
    /// <param name="cant">The cant</param>
    /// <param name="elevationCorrected">The elevation corrected using cant</param>
    /// <param name="isBasePoint">The base point flag</param>
    /// <param name="date">The date</param>
    /// <param name="trolleyOrientation">The trolley orientation</param>
    /// <param name="trolleyCalibration">The used calibration</param>
    /// <param name="target">The target (prism)</param>
    /// <param name="status">The point status</param>
    public override void Init(Job job, MastField mastField, VorsysPointType pointType, string name, double chainage, double globalChainage, string code, double gauge, double deltaLateral, double deltaElevation, double deltaCant, double horizontalCircle, double verticalCircle, double distance, double alpha, double east, double north, double elevation, double cant, double elevationCorrected, bool isBasePoint, DateTime date, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Target target, VorsysPointStatus status)
    {
        PointTypeValue = pointType;
        // This overload has no line azimuth parameter, so 0 is stored.
        init(job, mastField, name, chainage, globalChainage, code, gauge, deltaLateral, deltaElevation, deltaCant, horizontalCircle, verticalCircle, distance, alpha, east, north, elevation, cant, elevationCorrected, 0, isBasePoint, date, trolleyOrientation, trolleyCalibration, target, status);
    }

    /// <summary>
    /// Initializes this point with the values of the passed point
    /// </summary>
    /// <param name="source">The point to use</param>
    /// <param name="pointType">The PointType to set</param>
    public override void Init(VorsysPoint source, VorsysPointType pointType)
    {
        PointTypeValue = pointType;

        // Only SQL-backed sources are copied, because the job and mastfield ids are read from
        // their fields. Any other source leaves this point untouched and uninserted.
        SqlVorsysPoint sqlSource = source as SqlVorsysPoint;
        if (sqlSource != null)
        {
            TrolleyOrientation orientation = null;

            if (source.TrolleyOri != null)
            {
                orientation = m_dbObj.Factory.GetTrolleyOrientation();
                orientation.Init(source.TrolleyOri);
            }

            Target target = null;

            if (source.Target != null)
            {
                target = m_dbObj.Factory.GetTarget();
                target.Init(source.Target);
            }

            // The copy goes into the source's own job and mastfield. Orientation and target get
            // fresh copies, but the calibration object is shared.
            insertIntoTable(sqlSource.JobId, sqlSource.MastFieldId, sqlSource.MastfieldNameValue, source.Name, source.Chainage, source.GlobalChainage, source.Code, source.Gauge,
                source.DeltaLateral, source.DeltaElevation, source.DeltaCant,
                source.HorizontalCircle, source.VerticalCircle, source.Distance, source.Alpha,
                source.East, source.North, source.Elevation, source.Cant, source.ElevationCorrected,
                source.LineAzimuth, source.IsBasePoint, source.Date, orientation, source.TrolleyCalibration, target, source.PointStatus);
        }
    }

    /// <summary>
    /// The globalchainage
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return GlobalChainageValue;
        }

        set
        {
            if (!Values.IsEqual(value, GlobalChainageValue))
            {
                GlobalChainageValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27439) + TableName + StringTable.str(27431) + GlobalChainageValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27452) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Returns the line azimuth of this point
    /// </summary>
    public override double LineAzimuth
    {
        get
        {
            return LineAzimuthValue;
        }

        set
        {
            if (!Values.IsEqual(value, LineAzimuthValue))
            {
                LineAzimuthValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27471) + TableName + StringTable.str(27463) + LineAzimuthValue.ToString(m_dbObj.NumberFormat) + StringTable.str(27484) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The PointStatus
    /// </summary>
    public override VorsysPointStatus PointStatus
    {
        get
        {
            return PointStatusValue;
        }

        set
        {
            // Enum values are compared exactly and stored as their integer value.
            if (PointStatusValue != (value))
            {
                PointStatusValue = value;

                System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

                try
                {
                    cmd.CommandText = StringTable.str(27503) + TableName + StringTable.str(27495) + Convert.ToInt32(PointStatusValue).ToString() + StringTable.str(27516) + RowId.ToString();

                    cmd.ExecuteNonQuery();

                }
                catch (System.Exception)
                {
                    m_dbObj.DbManager.RollBack = true;
                    m_dbObj.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                m_dbObj.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Comparission
    /// </summary>
    /// <param name="obj">The object for comparission</param>
    public override bool Equals(object obj)
    {
        // Identity is the row id alone. Two unsaved points (row id 0) are equal, and a point's
        // hash changes after insert or Delete, so keep it out of hashed collections while that
        // happens.
        SqlVorsysPoint other = obj as SqlVorsysPoint;
        return other != null && other.Id == RowId;
    }

    public override int GetHashCode()
    {
        // Same basis as Equals. It changes whenever RowId changes.
        return RowId;
    }

    /// <summary>
    /// Returns or sets whether the point is a base point
    /// </summary>
    public override bool IsBasePoint
    {
        get
        {
            return m_isBasePoint;
        }

        set
        {
            if (m_isBasePoint != value)
            {
                m_isBasePoint = value;
                // The flag is stored packed into the internal values column and not in a column of
                // its own, so it goes through the field update.
                UpdateValuesFieldInTable(CalcInternalValues());
            }
        }
    }

    /// <summary>
    /// Sets internal values by making the corresponding flags
    /// </summary>
    /// <param name="field">A flag containing values</param>
    private void SetInternalValues(int field)
    {
        // Bit 0 of the stored field is the base point flag. The whole field is kept, so bits this
        // class does not read are still there when it is compared later.
        m_isBasePoint = GetInternalValue(field, 0);
        m_internalValuesField = field;
    }

    /// <summary>
    /// Calculates the internal values based on the values linked to the corresponding flags
    /// </summary>
    /// <returns>value containing all flags</returns>
    private int CalcInternalValues()
    {
        int values = 0;
        // Starts from 0, so only bit 0 is ever produced. Any other bits read by SetInternalValues
        // are dropped the next time the field is written.
        SetInternalValue(ref values, m_isBasePoint, 0);
        return values;
    }

    /// <summary>
    /// Updates the internalvales field in the db
    /// </summary>
    /// <param name="field">The new value to store</param>
    private void UpdateValuesFieldInTable(int field)
    {
        // The write is skipped when the packed value has not changed, which avoids a pointless
        // UPDATE.
        if (field != m_internalValuesField)
        {
            m_internalValuesField = field;

            System.Data.Common.DbCommand cmd = m_dbObj.DbManager.Open(true);

            try
            {
                cmd.CommandText = StringTable.str(27535) + TableName + StringTable.str(27527) + m_internalValuesField.ToString() + StringTable.str(27548) + RowId.ToString();

                cmd.ExecuteNonQuery();

            }
            catch (System.Exception)
            {
                m_dbObj.DbManager.RollBack = true;
                m_dbObj.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            m_dbObj.DbManager.Close();
        }
    }

    /// <summary>
    /// Retrieves a single flag from an internal value field
    /// </summary>
    /// <param name="field">The field</param>
    /// <param name="index">The index of the flag to retrieve, starting with 0</param>
    /// <returns>true if a flag was set, otherwise false</returns>
    private bool GetInternalValue(int field, int index)
    {
        // Bit test for flag number index. For example, field 5 (binary 101) gives true for index 0
        // and index 2, and false for index 1.
        return (field & (1 << index)) != 0;
    }

    /// <summary>
    /// Stores a single flag in an internal value field
    /// </summary>
    /// <param name="field">The internal value field</param>
    /// <param name="set">Whether to set or clear the flag in <paramref name="field"/></param>
    /// <param name="index">The index of the flag to change, starting with 0</param>
    private void SetInternalValue(ref int field, bool set, int index)
    {
        if (set == true)
        {
            field |= 1 << index;
            return;
        }

        // Clears only the one bit. For example, field 3 with index 0 becomes 2, and the other
        // flags are kept.
        field &=  ~(1 << index);
    }

    /// <summary>
    /// The internal ID of the data item
    /// </summary>
    public int Id
    {
        get
        {
            return RowId;
        }
    }

    /// <summary>
    /// Returns the column list used
    /// </summary>
    public static string SelectColumns()
    {
        return StringTable.str(27567);
    }

    /// <summary>
    /// Retrieves one full row from a data base
    /// </summary>
    /// <param name="id">The id in the table</param>
    /// <param name="dbObj">The database context to use</param>
    /// <param name="flag">Passed on to <see cref="FromReader"/></param>
    public static SqlVorsysPoint Load(int id, DatabaseContext dbObj, bool flag)
    {
        SqlVorsysPoint point = null;

        // Ids of 0 or less are never in the table, so null is returned without a query.
        if (id > 0)
        {
            System.Data.Common.DbCommand cmd = dbObj.DbManager.Open(true);

            try
            {
                cmd.CommandText = StringTable.str(27641) + SelectColumns() + StringTable.str(27633) + id.ToString();

                try
                {
                    using (System.Data.Common.DbDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is used. A missing row gives null.
                        if (reader.Read())
                        {
                            point = FromReader(reader, dbObj, flag);
                        }
                    }
                }
                catch (System.Exception)
                {
                    dbObj.DbManager.RollBack = true;
                    dbObj.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                cmd.Dispose();
            }

            dbObj.DbManager.Close();
        }

        return point;
    }

    /// <summary>
    /// Returns an  databaseitem from the datarow the readers reader is at
    /// We do not Check how many rows were selected
    /// </summary>
    /// <param name="reader">the data reader</param>
    /// <param name="dbObj">The database context to use to create new items</param>
    /// <param name="flag">Not evaluated</param>
    public static SqlVorsysPoint FromReader(System.Data.Common.DbDataReader reader, DatabaseContext dbObj, bool flag)
    {
        if (reader != null)
        {
            // Enum.ToObject accepts any integer, so an unknown stored type or status becomes an
            // undefined enum value rather than an exception.
            VorsysPointType pointType = (VorsysPointType)Enum.ToObject(typeof(VorsysPointType), reader.GetInt32(12));
            VorsysPointStatus status = (VorsysPointStatus)Enum.ToObject(typeof(VorsysPointStatus), reader.GetInt32(27));

            // Column order must match SelectColumns(): 0 row id, 1 job, 2 mastfield id, 3 name, 4
            // mastfield name, 5 chainage, 6 global chainage, 7 code, 8 to 11 gauge and deltas, 12
            // point type, 13 to 22 circles, distance, alpha, coordinates, cant, corrected
            // elevation and azimuth, 23 timestamp, 24 orientation, 25 calibration, 26 target, 27
            // status, 28 internal values. Column 12 is read above and skipped here, so adding a
            // column shifts every later index.
            return new SqlVorsysPoint(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetString(3), reader.GetString(4),
                reader.GetDouble(5), reader.GetDouble(6), reader.GetString(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11),
                reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16), reader.GetDouble(17),
                reader.GetDouble(18), reader.GetDouble(19), reader.GetDouble(20), reader.GetDouble(21), reader.GetDouble(22),
                TimestampConverter.ConvertTimeStamp(reader.GetInt64(23)), reader.GetInt32(24), reader.GetInt32(25), reader.GetInt32(26), pointType, status, reader.GetInt32(28),
                dbObj);
        }

        return null;
    }
}
