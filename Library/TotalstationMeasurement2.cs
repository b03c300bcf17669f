/*
 * Holds the state of one stored total station measurement and reads it back from the database. A
 * measurement is built either with only a DatabaseContext, to be filled by Init or Insert, or with
 * every column value including the related-object ids, which FromReader does for the row Load
 * fetches. Only ids of related objects are stored at construction, and the property getters fetch
 * the objects on first use. Identity for Equals and GetHashCode is the stored row id.
 */
using AlneLor;
using AlneLor.Conversions;
using System;
using System.Data.Common;

internal partial class TotalstationMeasurement2 : AlneLor.Data.Cylenix.TotalstationProfilerMeasurement, IIdentifiable
{
    /// <summary>
    /// Every database command in both parts goes through dbRef.DbManager, numbers are formatted
    /// with dbRef.NumberFormat, and related objects are loaded via dbRef.Factory; both constructors
    /// set it through the one-argument constructor.
    /// </summary>
    private DatabaseContext dbRef;

    /// <summary>
    /// Passed on to CalibrationLoader2.LoadTotalstationCalibration when the calibration is loaded lazily; it is never set
    /// to anything but false here.
    /// </summary>
    private Boolean undoIsChecked = false;

    /// <summary>
    /// Table that every UPDATE and Delete targets; Insert uses it alongside the separate value
    /// returned by GetTableName.
    /// </summary>
    private String tableName = StringTable.pao(109607);

    /// <summary>
    /// Starts at 0 for new objects; Insert writes it as its last value, and only
    /// UpdateBitFieldErrorState writes a later change to the database.
    /// </summary>
    private Int32 bitFieldErrorState = 0;

    /// <summary>
    /// A value of 0 means no associated row, which is the state before Insert succeeds and after
    /// Delete; Load never builds objects for ids below 1.
    /// </summary>
    private Int32 idField = 0;

    private String nameField = "";

    /// <summary>
    /// Unlike nameField, this starts as null until Insert or the loading constructor assigns it.
    /// </summary>
    private String codeField;

    private Double eastField;

    private Double northField;

    private Double elevationField;

    private Double chainageField;

    private Double globalChainageField;

    private DateTime timestampField;

    private AlneLor.Data.Cylenix.Tribrach tribrachField;

    /// <summary>
    /// Each id beside an object field holds the related row's id. A value of 0 means none (for
    /// tsilIdField and trolleyIdField, any value not above 0), and the object field is filled
    /// lazily from the id by the getters.
    /// </summary>
    private Int32 tribrIdField;

    private AlneLor.Data.Cylenix.Totalstation totalstationField;

    private Int32 tsIdField;

    private AlneLor.Data.Cylenix.Calibration.TotalstationCalibration totalstationCalibrationField;

    private Int32 tsilIdField;

    private AlneLor.Data.Cylenix.Target targetField;

    private Int32 targIdField;

    private AlneLor.Data.Cylenix.Weather weatherField;

    private Int32 weathIdField;

    private Double sdField;

    private Double hzField;

    private Double vField;

    private Double rawHzField;

    private Double rawVField;

    private AlneLor.Data.Cylenix.TrolleyOrientation trolleyroriField;

    private Int32 trolleyIdField;

    private Double refEastField;

    private Double refNorthField;

    private Double refElevationField;

    private Double deltaLateralField;

    private Double deltaHeightField;

    private Double inclinationField;

    private Double gaugeField;

    private Double cantMeasField;

    private Double cantRefField;

    private Double orientationHzField;

    private TargetOffsetOrigin originOffsetField;

    /// <summary>
    /// Leaves every value at its default and idField at 0; no database access happens until Init,
    /// Insert or a setter runs.
    /// </summary>
    public TotalstationMeasurement2(DatabaseContext dbReference)
    {
        dbRef = dbReference;
    }

    /// <summary>
    /// Takes values in the column order FromReader reads and stores them without touching the
    /// database, keeping only ids for the related objects. bitFieldErrState goes through
    /// InitBitFieldErrorState, which does not write back.
    /// </summary>
    public TotalstationMeasurement2(Int32 id, Double chainage, Double globalChainage, String name, String code, Double east, Double north, Double elevation, Double refEast, 
                                    Double refNorth, Double refElevation, Double hz, Double v, Double sd, Double rawHz, Double rawV, Double orientationHz, Double deltaLateral, 
                                    Double deltaHeight, Double gauge, Double inclination, Double cantMeas, Double cantRef, DateTime timestamp, 
                                    TargetOffsetOrigin originOffset, Int32 tsId, Int32 tsilId, Int32 tribrId, Int32 targId, Int32 trolleyId, 
                                    Int32 weathId, Int32 bitFieldErrState, DatabaseContext dbReference) : this(dbReference)
    {
        idField  = id;
        chainageField = chainage;
        globalChainageField = globalChainage;
        nameField = name;
        codeField = code;
        eastField = east;
        northField = north;
        elevationField = elevation;
        refEastField = refEast;
        refNorthField = refNorth;
        refElevationField = refElevation;
        hzField = hz;
        vField = v;
        sdField = sd;
        rawHzField = rawHz;
        rawVField = rawV;
        orientationHzField = orientationHz;
        deltaLateralField = deltaLateral;
        deltaHeightField = deltaHeight;
        gaugeField = gauge;
        inclinationField = inclination;
        cantMeasField = cantMeas;
        cantRefField = cantRef;
        timestampField = timestamp;
        originOffsetField = originOffset;
        tsIdField = tsId;
        tsilIdField = tsilId;
        tribrIdField = tribrId;
        targIdField = targId;
        trolleyIdField = trolleyId;
        weathIdField = weathId;

        InitBitFieldErrorState(bitFieldErrState);
    }

    /// <summary>
    /// Two instances are equal when their Ids match, so all unsaved or deleted measurements (Id 0)
    /// compare equal to each other; GetHashCode returns the same id, keeping the two consistent.
    /// </summary>
    public override Boolean Equals(object obj)
    {
        TotalstationMeasurement2 other = obj as TotalstationMeasurement2;

        if (other != null)
        {
            return (other.Id == Id);
        }

        return false;
    }

    public override Int32 GetHashCode()
    {
        return idField;
    }

    public Int32 Id
    {
        get
        {
            return idField;
        }
    }

    /// <summary>
    /// Returns null without opening a command when id is 0 or negative, and also when the query
    /// yields no row; only the first row read is used.
    /// </summary>
    public static TotalstationMeasurement2 Load(Int32 id, DatabaseContext dbReference)
    {
        TotalstationMeasurement2 m = null;

        if (id > 0)
        {
            DbCommand dbCmd = dbReference.DbManager.Open(true);

            try
            {
                dbCmd.CommandText = StringTable.pao(106677) + GetTableName() + StringTable.pao(106701) + id;

                try
                {
                    using (DbDataReader reader = dbCmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            m = FromReader(reader, dbReference);
                        }
                    }
                }
                catch (Exception)
                {
                    // On a failed read, the manager is flagged for rollback and closed here,
                    // because the Close after the finally is skipped while the exception
                    // propagates; the finally still disposes the command.
                    dbReference.DbManager.RollBack = true;
                    dbReference.DbManager.Close();

                    throw;
                }
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbReference.DbManager.Close();
        }

        return m;
    }

    /// <summary>
    /// Reads columns strictly by position 0 to 31, in the same order as the long constructor's
    /// parameters; a null reader gives null.
    /// </summary>
    public static TotalstationMeasurement2 FromReader(DbDataReader reader, DatabaseContext dbReference)
    {
        if (reader != null)
        {
            return new TotalstationMeasurement2(reader.GetInt32(0),
                                                reader.GetDouble(1),
                                                reader.GetDouble(2),
                                                reader.GetString(3),
                                                reader.GetString(4),
                                                reader.GetDouble(5),
                                                reader.GetDouble(6),
                                                reader.GetDouble(7),
                                                reader.GetDouble(8),
                                                reader.GetDouble(9),
                                                reader.GetDouble(10),
                                                reader.GetDouble(11),
                                                reader.GetDouble(12),
                                                reader.GetDouble(13),
                                                reader.GetDouble(14),
                                                reader.GetDouble(15),
                                                reader.GetDouble(16),
                                                reader.GetDouble(17),
                                                reader.GetDouble(18),
                                                reader.GetDouble(19),
                                                reader.GetDouble(20),
                                                reader.GetDouble(21),
                                                reader.GetDouble(22),
                                                TimestampConverter.ConvertTimeStamp(reader.GetInt64(23)),
                                                (TargetOffsetOrigin)Enum.ToObject(typeof(TargetOffsetOrigin), reader.GetInt32(24)),
                                                reader.GetInt32(25),
                                                reader.GetInt32(26),
                                                reader.GetInt32(27),
                                                reader.GetInt32(28),
                                                reader.GetInt32(29),
                                                reader.GetInt32(30),
                                                reader.GetInt32(31),
                                                dbReference);
        }

        return null;
    }

    /// <summary>
    /// Static, so Load can build its query without an instance, while setters and Delete use the
    /// instance field tableName.
    /// </summary>
    public static String GetTableName()
    {
        return StringTable.pao(106733);
    }
}
