/*
 * Maps one database row of a setup measurement to a TotalstationSetupMeasurement object and writes
 * every property change straight back to that row. A record is created in one of two ways.
 * FromReader or LoadById fill all fields from an existing row and leave the related totalstation,
 * tribrach, calibration and weather objects to be loaded later from their stored ids. The
 * (context, loadChildren) constructor followed by Init inserts a new row and takes its id. Each
 * setter compares the new value with the cached field, updates the field and runs one command
 * through context.DbManager, opening and closing it around that command. Backsights and measure
 * points live in their own rows found by this record's id: Init copies them from a source setup,
 * and Delete removes them before the record's own row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms.PointMeasurements;

/// <summary>
/// Implementing IIdentifiable lets other records read this record's Id in the same way this class
/// reads the ids of the totalstation, tribrach, calibration and weather objects assigned to it.
/// </summary>
internal class SetupMeasurementRecord : TotalstationSetupMeasurement, IIdentifiable
{
    /// <summary>
    /// Source of the DbManager, Factory and NumberFormat used by every read and write, and handed
    /// on to child records and loaders.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Passed unchanged to the calibration loader, the backsight and measure point readers and the
    /// child records created in Init, so they can decide how much related data to load.
    /// </summary>
    protected bool loadChildren;
    /// <summary>
    /// Database id of the row; 0 means no row has been inserted yet or the row was deleted, which
    /// Delete checks before doing anything.
    /// </summary>
    private int id;
    /// <summary>
    /// Type bits as read from the row through SetTypeBits, or the value from GetTypeBits when a new
    /// row is inserted.
    /// </summary>
    private int type;
    private double chainage;
    private double globalChainage;
    private string name;
    private string code;
    private DateTime timestamp;
    private double east;
    private double north;
    private double elevation;
    private double gauge;
    private double inclination;
    private double gradient;
    private double cantMeas;
    private double cantRef;
    private double deltaHeight;
    private double deltaLateral;
    private double x;
    private double y;
    private double z;
    private double rotX;
    private double rotY;
    private double rotZ;
    private double sigmaX;
    private double sigmaY;
    private double sigmaZ;
    private double sigmaRotX;
    private double sigmaRotY;
    private double sigmaRotZ;
    private double scale;
    private double sigmaScale;
    private double meanErrorRate;
    /// <summary>
    /// Each related object is cached next to its id: the id is what gets written to the row, and
    /// the object is fetched from it on first access.
    /// </summary>
    private Tribrach tribrach;
    /// <summary>
    /// Zero means no tribrach is referenced, so the Tribrach getter returns the cached field
    /// without asking the factory.
    /// </summary>
    private int tribrachId;
    private Totalstation totalstation;
    private int totalstationId;
    private TotalstationCalibration totalstationCalibration;
    /// <summary>
    /// Unlike the other ids, this one is loaded only when greater than zero, so negative values are
    /// treated like "none".
    /// </summary>
    private int totalstationCalibrationId;
    private Weather weather;
    private int weatherId;
    /// <summary>
    /// Table name used in the setter, insert and delete commands; GetTableName supplies a separate
    /// StringTable entry used in the insert and in LoadById.
    /// </summary>
    private string tableName = StringTable.Get(135889);

    #region Konstruktoren
    /// <summary>
    /// Produces an empty, unsaved record with id 0; call Init afterwards to fill the fields and
    /// insert the row, because every setter sends the id in its command and has nothing valid to
    /// send before that.
    /// </summary>
    public SetupMeasurementRecord(DatabaseContext context, bool loadChildren)
    {
        this.context = context;
        this.loadChildren = loadChildren;
    }

    /// <summary>
    /// Used by FromReader to rebuild a record from a row, so the argument order here must match the
    /// column order read there.
    /// </summary>
    public SetupMeasurementRecord(int id, double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double deltaLateral, double deltaHeight, double gauge, double inclination, double gradient, double cantMeas, double cantRef, double x, double y, double z, double rotX, double rotY, double rotZ, double sigmaX, double sigmaY, double sigmaZ, double sigmaRotX, double sigmaRotY, double sigmaRotZ, double scale, double sigmaScale, double meanErrorRate, DateTime timestamp, int totalstationId, int totalstationCalibrationId, int tribrachId, int weatherId, int type, DatabaseContext context, bool loadChildren) : this(context, loadChildren)
    {
        this.id = id;
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.name = name;
        this.code = code;
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        this.deltaLateral = deltaLateral;
        this.deltaHeight = deltaHeight;
        this.gauge = gauge;
        this.inclination = inclination;
        this.gradient = gradient;
        this.cantMeas = cantMeas;
        this.cantRef = cantRef;
        this.x = x;
        this.y = y;
        this.z = z;
        this.rotX = rotX;
        this.rotY = rotY;
        this.rotZ = rotZ;
        this.sigmaX = sigmaX;
        this.sigmaY = sigmaY;
        this.sigmaZ = sigmaZ;
        this.sigmaRotX = sigmaRotX;
        this.sigmaRotY = sigmaRotY;
        this.sigmaRotZ = sigmaRotZ;
        this.scale = scale;
        this.sigmaScale = sigmaScale;
        this.meanErrorRate = meanErrorRate;
        this.timestamp = timestamp;
        this.tribrachId = tribrachId;
        this.totalstationCalibrationId = totalstationCalibrationId;
        this.totalstationId = totalstationId;
        this.weatherId = weatherId;
        // Related objects start unloaded; their getters fetch them lazily from the ids set above,
        // which keeps loading a row cheap.
        tribrach = null;
        totalstation = null;
        totalstationCalibration = null;
        weather = null;
        // The type comes from the row as it is and is not recomputed by GetTypeBits.
        SetTypeBits(type);
    }
    #endregion

    #region Eigenschaften
    /// <summary>
    /// Reads come from the cached field; a write touches the database only when IsEqual reports
    /// that the value differs from the cached one.
    /// </summary>
    public override double Chainage
    {
        get { return chainage; }
        set
        {
            // Skipping equal values avoids a database round trip whenever a caller assigns the
            // value it already has.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainage))
            {
                // The field is updated before the command runs, so if the command throws, the
                // object already holds the new value even though the row does not.
                chainage = value;
                // Open(true) is paired with the Close call after the using block; the command is
                // disposed first, then the manager is closed.
                using (DbCommand command = context.DbManager.Open(true))
                {
                    // The number is formatted with the context's NumberFormat rather than the
                    // current culture, so the text placed into the command does not depend on the
                    // machine's regional settings.
                    command.CommandText = StringTable.Get(135915) + tableName + StringTable.Get(135907) + chainage.ToString(context.NumberFormat) + StringTable.Get(135928) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same pattern as Chainage, but for the global chainage column.
    /// </summary>
    public override double GlobalChainage
    {
        get { return globalChainage; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, globalChainage))
            {
                globalChainage = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136460) + tableName + StringTable.Get(136452) + globalChainage.ToString(context.NumberFormat) + StringTable.Get(136472) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Code and Name are strings, so they are sent as SQLiteParameter values instead of being
    /// placed into the command text; the plain != comparison also lets null be assigned and
    /// written.
    /// </summary>
    public override string Code
    {
        get { return code; }
        set
        {
            if (code != value)
            {
                code = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136492) + tableName + StringTable.Get(136484) + id.ToString();
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(136516), code));
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The DateTime is turned into a long by TimestampConverter.ToLongDB before writing; FromReader
    /// turns the stored long back with ConvertTimeStamp.
    /// </summary>
    public override DateTime Timestamp
    {
        get { return timestamp; }
        set
        {
            if (value != timestamp)
            {
                timestamp = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136537) + tableName + StringTable.Get(136529) + TimestampConverter.ToLongDB(timestamp).ToString() + StringTable.Get(136550) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Lazy reference: the object is fetched from context.Factory on first access and cached, and
    /// an id of 0 means there is none.
    /// </summary>
    public override Totalstation Totalstation
    {
        get
        {
            // Once loaded, the object is reused on later reads; a stale cache can only be replaced
            // through the setter.
            if (totalstation == null && totalstationId != 0) totalstation = context.Factory.GetTotalstation(totalstationId);
            return totalstation;
        }
        set
        {
            // The comparison is by reference, so assigning a different object with the same id
            // still rewrites the row.
            if (!ReferenceEquals(totalstation, value))
            {
                // The id is cleared first so that null or an object that is not IIdentifiable is
                // stored as 0, for example assigning null writes 0, and a later read returns null
                // without calling the factory.
                totalstationId = 0;
                totalstation = value;
                IIdentifiable reference = value as IIdentifiable;
                if (reference != null) totalstationId = reference.Id;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136570) + tableName + StringTable.Get(136562) + totalstationId.ToString() + StringTable.Get(136583) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same lazy-load and write pattern as Totalstation, applied to the tribrach reference.
    /// </summary>
    public override Tribrach Tribrach
    {
        get
        {
            if (tribrach == null && tribrachId != 0) tribrach = context.Factory.GetTribrach(tribrachId);
            return tribrach;
        }
        set
        {
            if (!ReferenceEquals(tribrach, value))
            {
                tribrachId = 0;
                tribrach = value;
                IIdentifiable reference = value as IIdentifiable;
                if (reference != null) tribrachId = reference.Id;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136603) + tableName + StringTable.Get(136595) + tribrachId.ToString() + StringTable.Get(136616) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The calibration is loaded through CalibrationLoader2 rather than the factory, and the
    /// loadChildren flag is passed along so the loader can pull in its dependent data.
    /// </summary>
    public override TotalstationCalibration TotalstationCalibration
    {
        get
        {
            if (totalstationCalibration == null && totalstationCalibrationId > 0) totalstationCalibration = CalibrationLoader2.LoadTotalstationCalibration(totalstationCalibrationId, context, loadChildren);
            return totalstationCalibration;
        }
        set
        {
            if (!ReferenceEquals(value, totalstationCalibration))
            {
                // The object is assigned before the id is derived from it; the end state matches
                // the other reference setters: the id of an IIdentifiable value, otherwise 0.
                totalstationCalibration = value;
                totalstationCalibrationId = 0;
                IIdentifiable reference = totalstationCalibration as IIdentifiable;
                if (reference != null) totalstationCalibrationId = reference.Id;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136636) + tableName + StringTable.Get(136628) + totalstationCalibrationId.ToString() + StringTable.Get(136649) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same lazy-load and write pattern as Totalstation, applied to the weather reference.
    /// </summary>
    public override Weather Weather
    {
        get
        {
            if (weather == null && weatherId != 0) weather = context.Factory.GetWeather(weatherId);
            return weather;
        }
        set
        {
            if (!ReferenceEquals(weather, value))
            {
                weatherId = 0;
                weather = value;
                IIdentifiable reference = value as IIdentifiable;
                if (reference != null) weatherId = reference.Id;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136669) + tableName + StringTable.Get(136661) + weatherId.ToString() + StringTable.Get(136682) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This and the following numeric setters repeat the Chainage pattern, each for its own column:
    /// compare with IsEqual, update the field, write with NumberFormat, close.
    /// </summary>
    public override double DeltaLateral
    {
        get { return deltaLateral; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaLateral))
            {
                deltaLateral = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136702) + tableName + StringTable.Get(136694) + deltaLateral.ToString(context.NumberFormat) + StringTable.Get(136203) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double DeltaHeight
    {
        get { return deltaHeight; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaHeight))
            {
                deltaHeight = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136223) + tableName + StringTable.Get(136215) + deltaHeight.ToString(context.NumberFormat) + StringTable.Get(136236) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Inclination
    {
        get { return inclination; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, inclination))
            {
                inclination = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136224) + tableName + StringTable.Get(136248) + inclination.ToString(context.NumberFormat) + StringTable.Get(136269) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Gradient
    {
        get { return gradient; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, gradient))
            {
                gradient = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136257) + tableName + StringTable.Get(136281) + gradient.ToString(context.NumberFormat) + StringTable.Get(136302) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Gauge
    {
        get { return gauge; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, gauge))
            {
                gauge = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136290) + tableName + StringTable.Get(136314) + gauge.ToString(context.NumberFormat) + StringTable.Get(136335) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double CantMeas
    {
        get { return cantMeas; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, cantMeas))
            {
                cantMeas = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136323) + tableName + StringTable.Get(136347) + cantMeas.ToString(context.NumberFormat) + StringTable.Get(136336) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double CantRef
    {
        get { return cantRef; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, cantRef))
            {
                cantRef = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136356) + tableName + StringTable.Get(136380) + cantRef.ToString(context.NumberFormat) + StringTable.Get(136369) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The X, Y, Z, rotation and sigma values each keep their own field and column; setting one of
    /// them never touches the others.
    /// </summary>
    public override double X
    {
        get { return x; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, x))
            {
                x = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136389) + tableName + StringTable.Get(136413) + x.ToString(context.NumberFormat) + StringTable.Get(136403) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Y
    {
        get { return y; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, y))
            {
                y = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136423) + tableName + StringTable.Get(136447) + y.ToString(context.NumberFormat) + StringTable.Get(136437) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Z
    {
        get { return z; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, z))
            {
                z = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136969) + tableName + StringTable.Get(136961) + z.ToString(context.NumberFormat) + StringTable.Get(136983) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double RotX
    {
        get { return rotX; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, rotX))
            {
                rotX = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137003) + tableName + StringTable.Get(136995) + rotX.ToString(context.NumberFormat) + StringTable.Get(137016) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double RotY
    {
        get { return rotY; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, rotY))
            {
                rotY = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137036) + tableName + StringTable.Get(137028) + rotY.ToString(context.NumberFormat) + StringTable.Get(137049) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double RotZ
    {
        get { return rotZ; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, rotZ))
            {
                rotZ = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137069) + tableName + StringTable.Get(137061) + rotZ.ToString(context.NumberFormat) + StringTable.Get(137082) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaX
    {
        get { return sigmaX; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaX))
            {
                sigmaX = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137102) + tableName + StringTable.Get(137094) + sigmaX.ToString(context.NumberFormat) + StringTable.Get(137115) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaY
    {
        get { return sigmaY; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaY))
            {
                sigmaY = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137135) + tableName + StringTable.Get(137127) + sigmaY.ToString(context.NumberFormat) + StringTable.Get(137148) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaZ
    {
        get { return sigmaZ; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaZ))
            {
                sigmaZ = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137136) + tableName + StringTable.Get(137160) + sigmaZ.ToString(context.NumberFormat) + StringTable.Get(137181) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaRotX
    {
        get { return sigmaRotX; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaRotX))
            {
                sigmaRotX = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137169) + tableName + StringTable.Get(137193) + sigmaRotX.ToString(context.NumberFormat) + StringTable.Get(137213) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaRotY
    {
        get { return sigmaRotY; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaRotY))
            {
                sigmaRotY = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(137201) + tableName + StringTable.Get(136713) + sigmaRotY.ToString(context.NumberFormat) + StringTable.Get(136733) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaRotZ
    {
        get { return sigmaRotZ; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaRotZ))
            {
                sigmaRotZ = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136721) + tableName + StringTable.Get(136745) + sigmaRotZ.ToString(context.NumberFormat) + StringTable.Get(136765) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double MeanErrorRate
    {
        get { return meanErrorRate; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, meanErrorRate))
            {
                meanErrorRate = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136753) + tableName + StringTable.Get(136777) + meanErrorRate.ToString(context.NumberFormat) + StringTable.Get(136798) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Scale and SigmaScale follow the same pattern; no range checks are applied, so any double,
    /// including zero or negative, is written as given.
    /// </summary>
    public override double Scale
    {
        get { return scale; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, scale))
            {
                scale = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136786) + tableName + StringTable.Get(136810) + scale.ToString(context.NumberFormat) + StringTable.Get(136831) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double SigmaScale
    {
        get { return sigmaScale; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sigmaScale))
            {
                sigmaScale = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(136819) + tableName + StringTable.Get(136843) + sigmaScale.ToString(context.NumberFormat) + StringTable.Get(136863) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    #endregion

    #region Methoden
    /// <summary>
    /// Reads the backsights that belong to this record from their own table, built by
    /// BacksightCore, with the record id and Priority.Active as an integer in the filter.
    /// </summary>
    public override List<SetupBacksight> GetBacksights()
    {
        List<SetupBacksight> result = new List<SetupBacksight>();
        using (DbCommand command = context.DbManager.Open(true))
        {
            try
            {
                // Priority.Active is converted to its integer value because the command is plain
                // text and the column holds a number.
                command.CommandText = StringTable.Get(136851) + BacksightCore.GetTableName() + StringTable.Get(136875) + id.ToString() + StringTable.Get(136905) + Convert.ToInt32(Priority.Active).ToString() + StringTable.Get(136926);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) result.Add((SetupBacksight)BacksightCore.FromReader(reader, context, loadChildren));
                }
            }
            catch (Exception)
            {
                // On any failure the manager is marked for rollback and closed before the
                // exception is rethrown, so the Close after the using block is reached only on
                // success.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        // Success path: the reader and command are already disposed here, and only the manager
        // still needs closing.
        context.DbManager.Close();
        return result;
    }

    /// <summary>
    /// Reads the measure points that belong to this record; each row is built by
    /// TotalstationSetupPointMeasurement.ReadPoint and cast to the abstract point type.
    /// </summary>
    public override List<TotalstationSetupMeasurementPoint> GetMeasurepoints()
    {
        List<TotalstationSetupMeasurementPoint> result = new List<TotalstationSetupMeasurementPoint>();
        using (DbCommand command = context.DbManager.Open(true))
        {
            try
            {
                // The point rows are selected by this record's id combined with the column prefix
                // supplied by the point class.
                command.CommandText = StringTable.Get(136924) + TotalstationSetupPointMeasurement.GetColumnPrefix() + StringTable.Get(136916) + id.ToString() + StringTable.Get(136956);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) result.Add((TotalstationSetupMeasurementPoint)TotalstationSetupPointMeasurement.ReadPoint(reader, context, loadChildren));
                }
            }
            catch (Exception)
            {
                // Same rollback-then-rethrow handling as in GetBacksights.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        context.DbManager.Close();
        return result;
    }

    /// <summary>
    /// Forwards to the private InitRecord, so the insert logic cannot be replaced by overriding
    /// this method and calling it from elsewhere.
    /// </summary>
    public override void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double deltaLateral, double deltaHeight, double gauge, double inclination, double gradient, double cantMeas, double cantRef, double x, double y, double z, double rotX, double rotY, double rotZ, double sigmaX, double sigmaY, double sigmaZ, double sigmaRotX, double sigmaRotY, double sigmaRotZ, double scale, double sigmaScale, double meanErrorRate, DateTime timestamp, Totalstation totalstation, TotalstationCalibration totalstationCalibration, Tribrach tribrach, Weather weather)
    {
        InitRecord(chainage, globalChainage, name, code, east, north, elevation, deltaLateral, deltaHeight, gauge, inclination, gradient, cantMeas, cantRef, x, y, z, rotX, rotY, rotZ, sigmaX, sigmaY, sigmaZ, sigmaRotX, sigmaRotY, sigmaRotZ, scale, sigmaScale, meanErrorRate, timestamp, totalstation, totalstationCalibration, tribrach, weather);
    }

    /// <summary>
    /// Copies a whole setup, including its children: first the own row is inserted, then every
    /// backsight and measure point of the source is recreated as a new child row linked to this
    /// record.
    /// </summary>
    public override void Init(TotalstationSetupMeasurement setup)
    {
        // This must run before the loops below, because InitRecord sets the id that the new child
        // records are linked to.
        Init(setup.Chainage, setup.GlobalChainage, setup.Name, setup.Code, setup.East, setup.North, setup.Elevation, setup.DeltaLateral, setup.DeltaHeight, setup.Gauge, setup.Inclination, setup.Gradient, setup.CantMeas, setup.CantRef, setup.X, setup.Y, setup.Z, setup.RotX, setup.RotY, setup.RotZ, setup.SigmaX, setup.SigmaY, setup.SigmaZ, setup.SigmaRotX, setup.SigmaRotY, setup.SigmaRotZ, setup.Scale, setup.SigmaScale, setup.MeanErrorRate, setup.Timestamp, setup.Totalstation, setup.TotalstationCalibration, setup.Tribrach, setup.Weather);
        // Related objects such as the totalstation are shared by reference with the source; only
        // the backsight and point rows are duplicated.
        foreach (SetupBacksight backsight in setup.GetBacksights())
        {
            new BacksightSetupMeasurement(context, loadChildren).Init(this, backsight);
        }
        // Each point of the source becomes a new TotalstationSetupPointMeasurement row with the
        // same context and loadChildren flag.
        foreach (TotalstationSetupMeasurementPoint point in setup.GetMeasurepoints())
        {
            new TotalstationSetupPointMeasurement(context, loadChildren).Init(this, point);
        }
    }

    /// <summary>
    /// Fills every field and inserts one new row built from them, then reads back the id; it does
    /// not check whether the record already has an id.
    /// </summary>
    private void InitRecord(double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double deltaLateral, double deltaHeight, double gauge, double inclination, double gradient, double cantMeas, double cantRef, double x, double y, double z, double rotX, double rotY, double rotZ, double sigmaX, double sigmaY, double sigmaZ, double sigmaRotX, double sigmaRotY, double sigmaRotZ, double scale, double sigmaScale, double meanErrorRate, DateTime timestamp, Totalstation totalstation, TotalstationCalibration totalstationCalibration, Tribrach tribrach, Weather weather)
    {
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.name = name;
        this.code = code;
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        this.deltaLateral = deltaLateral;
        this.deltaHeight = deltaHeight;
        this.gauge = gauge;
        this.inclination = inclination;
        this.gradient = gradient;
        this.cantMeas = cantMeas;
        this.cantRef = cantRef;
        this.x = x;
        this.y = y;
        this.z = z;
        this.rotX = rotX;
        this.rotY = rotY;
        this.rotZ = rotZ;
        this.sigmaX = sigmaX;
        this.sigmaY = sigmaY;
        this.sigmaZ = sigmaZ;
        this.sigmaRotX = sigmaRotX;
        this.sigmaRotY = sigmaRotY;
        this.sigmaRotZ = sigmaRotZ;
        this.scale = scale;
        this.sigmaScale = sigmaScale;
        this.meanErrorRate = meanErrorRate;
        this.timestamp = timestamp;
        // New rows always get the type bits from GetTypeBits, which currently returns 0.
        type = GetTypeBits();
        this.totalstation = totalstation;
        // Objects that are not IIdentifiable leave the stored id unchanged, and the cached object
        // is kept either way.
        IIdentifiable totalstationReference = this.totalstation as IIdentifiable;
        if (totalstationReference != null) totalstationId = totalstationReference.Id;
        this.totalstationCalibration = totalstationCalibration;
        IIdentifiable calibrationReference = this.totalstationCalibration as IIdentifiable;
        if (calibrationReference != null) totalstationCalibrationId = calibrationReference.Id;
        this.tribrach = tribrach;
        // The tribrach and weather ids are cleared before being derived, so a null or
        // non-identifiable value is stored as 0.
        tribrachId = 0;
        IIdentifiable tribrachReference = this.tribrach as IIdentifiable;
        if (tribrachReference != null) tribrachId = tribrachReference.Id;
        this.weather = weather;
        weatherId = 0;
        IIdentifiable weatherReference = this.weather as IIdentifiable;
        if (weatherReference != null) weatherId = weatherReference.Id;
        // Built from the fields just assigned, not from the parameters, so the row matches what
        // the getters return.
        using (DbCommand command = context.DbManager.Open(true))
        {
            // Shared separator placed between consecutive values in the command text.
            string separator = StringTable.Get(141594);
            // Numeric values are formatted with context.NumberFormat and appear in a fixed order
            // that the StringTable fragments around them expect; name and code are left to the
            // parameters added below.
            command.CommandText = StringTable.Get(136954) + tableName + StringTable.Get(141581) + GetTableName() + StringTable.Get(141579)
                + this.chainage.ToString(context.NumberFormat) + separator
                + this.globalChainage.ToString(context.NumberFormat) + StringTable.Get(141592)
                + this.east.ToString(context.NumberFormat) + separator
                + this.north.ToString(context.NumberFormat) + separator
                + this.elevation.ToString(context.NumberFormat) + separator
                + this.deltaLateral.ToString(context.NumberFormat) + separator
                + this.deltaHeight.ToString(context.NumberFormat) + separator
                + this.gauge.ToString(context.NumberFormat) + separator
                + this.inclination.ToString(context.NumberFormat) + separator
                + this.gradient.ToString(context.NumberFormat) + separator
                + this.cantMeas.ToString(context.NumberFormat) + separator
                + this.cantRef.ToString(context.NumberFormat) + separator
                + this.x.ToString(context.NumberFormat) + separator
                + this.y.ToString(context.NumberFormat) + separator
                + this.z.ToString(context.NumberFormat) + separator
                + this.rotX.ToString(context.NumberFormat) + separator
                + this.rotY.ToString(context.NumberFormat) + separator
                + this.rotZ.ToString(context.NumberFormat) + separator
                + this.sigmaX.ToString(context.NumberFormat) + separator
                + this.sigmaY.ToString(context.NumberFormat) + separator
                + this.sigmaZ.ToString(context.NumberFormat) + separator
                + this.sigmaRotX.ToString(context.NumberFormat) + separator
                + this.sigmaRotY.ToString(context.NumberFormat) + separator
                + this.sigmaRotZ.ToString(context.NumberFormat) + separator
                + this.scale.ToString(context.NumberFormat) + separator
                + this.sigmaScale.ToString(context.NumberFormat) + separator
                + this.meanErrorRate.ToString(context.NumberFormat) + separator
                + TimestampConverter.ToLongDB(this.timestamp).ToString() + separator
                + totalstationId.ToString() + separator
                + totalstationCalibrationId.ToString() + separator
                + tribrachId.ToString() + separator
                + weatherId.ToString() + separator
                + type.ToString() + StringTable.Get(141604);
            // Name and code are bound as parameters, so text containing quotes or separators
            // cannot break the command.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(141602), this.name));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(141625), this.code));
            // The follow-up query runs only if the insert reported at least one affected row;
            // otherwise id stays unchanged, which is 0 for a fresh record.
            if (command.ExecuteNonQuery() != 0)
            {
                // The same command object is reused for the follow-up query, keeping the
                // connection opened above.
                command.CommandText = StringTable.Get(141616) + tableName + StringTable.Get(141659);
                // The scalar result is converted to int and becomes the record id that every
                // setter and Delete use from now on.
                id = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        // Closes the manager once for the insert and the id query together.
        context.DbManager.Close();
    }

    /// <summary>
    /// Removes children before the record itself: first the backsights returned by GetBacksights,
    /// then the measure points, then the own row.
    /// </summary>
    public override void Delete()
    {
        // An unsaved or already deleted record has id 0, so a second call does nothing.
        if (id != 0)
        {
            // Each child deletes itself, so its own clean-up logic runs instead of a bulk delete
            // here.
            foreach (SetupBacksight backsight in GetBacksights())
            {
                backsight.Delete();
            }
            foreach (TotalstationSetupMeasurementPoint point in GetMeasurepoints())
            {
                point.Delete();
            }
            // The own row is deleted only after all child deletions have finished without
            // throwing.
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.Get(141656) + tableName + StringTable.Get(141675) + id.ToString() + StringTable.Get(141665);
                command.ExecuteNonQuery();
            }
            context.DbManager.Close();
            // Resetting the id marks the record as gone, so repeated Delete calls are ignored and
            // Equals treats it like any other unsaved record.
            id = 0;
        }
    }

    /// <summary>
    /// A deep copy in the database sense: the clone gets its own new row and its own copies of the
    /// backsights and measure points through Init.
    /// </summary>
    public override PointMeasurement Clone()
    {
        SetupMeasurementRecord copy = new SetupMeasurementRecord(context, loadChildren);
        // Because Init inserts a new row, the copy's Id differs from the original's, so Equals
        // reports them as different.
        copy.Init(this);
        return copy;
    }

    /// <summary>
    /// Written with a bound parameter like Code; the row is chosen by id, which is placed into the
    /// command text.
    /// </summary>
    public override string Name
    {
        get { return name; }
        set
        {
            if (name != value)
            {
                name = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(141694) + tableName + StringTable.Get(141686) + id.ToString();
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(141718), name));
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    #endregion

    #region Location-Eigenschaften
    /// <summary>
    /// East, North and Elevation follow the numeric setter pattern used above for the measurement
    /// values.
    /// </summary>
    public override double East
    {
        get { return east; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, east))
            {
                east = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(141739) + tableName + StringTable.Get(141731) + east.ToString(context.NumberFormat) + StringTable.Get(141752) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double North
    {
        get { return north; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, north))
            {
                north = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(141772) + tableName + StringTable.Get(141764) + north.ToString(context.NumberFormat) + StringTable.Get(141785) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Elevation
    {
        get { return elevation; }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, elevation))
            {
                elevation = value;
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(141805) + tableName + StringTable.Get(141797) + elevation.ToString(context.NumberFormat) + StringTable.Get(141818) + id.ToString();
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    #endregion

    #region Typeigenschaften
    /// <summary>
    /// Setzt die Typenbits.
    /// </summary>
    private void SetTypeBits(int type)
    {
        // Only stores the value; nothing in this class reads the field except the insert in
        // InitRecord.
        this.type = type;
    }

    /// <summary>
    /// Liefert die Typenbits für einen neuen Datensatz.
    /// </summary>
    private int GetTypeBits()
    {
        // Every new row is therefore inserted with type 0, whatever the type of a source setup
        // passed to Init.
        return 0;
    }
    #endregion

    #region Standard-Methoden
    /// <summary>
    /// Identity is the database id alone, so two unsaved records (both id 0) count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        SetupMeasurementRecord other = obj as SetupMeasurementRecord;
        // Only another SetupMeasurementRecord can match; other TotalstationSetupMeasurement types
        // with the same id do not.
        if (other != null) return other.Id == Id;
        return false;
    }

    /// <summary>
    /// Returns the id, consistent with Equals; the hash changes when Init assigns an id or Delete
    /// clears it, so a record should not sit in a hash set across those calls.
    /// </summary>
    public override int GetHashCode()
    {
        return id;
    }

    /// <summary>
    /// Liefert die Datenbank-Id.
    /// </summary>
    public int Id
    {
        get { return id; }
    }
    #endregion

    #region Statische Verwaltungsmethoden
    /// <summary>
    /// Static so LoadById and the insert can use it without an instance.
    /// </summary>
    public static string GetTableName()
    {
        return StringTable.Get(141328);
    }

    /// <summary>
    /// Returns null for an id of 0 or below without touching the database, and also when no row
    /// matches.
    /// </summary>
    public static SetupMeasurementRecord LoadById(int id, DatabaseContext context, bool loadChildren)
    {
        SetupMeasurementRecord result = null;
        if (id > 0)
        {
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.Get(141444) + GetTableName() + StringTable.Get(141468) + id.ToString();
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row read is used, even if more rows were returned.
                        if (reader.Read()) result = FromReader(reader, context, loadChildren);
                    }
                }
                catch (Exception)
                {
                    // Marks the rollback and closes before rethrowing, so the Close below runs
                    // only on success.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return result;
    }

    /// <summary>
    /// Builds a record from the reader's current row by column position 0 to 35; the reader must
    /// already be positioned on a row, and the select must return the columns in exactly this
    /// order.
    /// </summary>
    public static SetupMeasurementRecord FromReader(DbDataReader reader, DatabaseContext context, bool loadChildren)
    {
        if (reader != null)
        {
            // The column comments below give the field each position feeds; the order must match
            // the parameter list of the full constructor.
            return new SetupMeasurementRecord(
                reader.GetInt32(0),     //id
                reader.GetDouble(1),    //chainage
                reader.GetDouble(2),    //globalChainage
                reader.GetString(3),    //name
                reader.GetString(4),    //code
                reader.GetDouble(5),    //east
                reader.GetDouble(6),    //north
                reader.GetDouble(7),    //elevation
                reader.GetDouble(8),    //deltaLateral
                reader.GetDouble(9),    //deltaHeight
                reader.GetDouble(10),   //gauge
                reader.GetDouble(11),   //inclination
                reader.GetDouble(12),   //gradient
                reader.GetDouble(13),   //cantMeas
                reader.GetDouble(14),   //cantRef
                reader.GetDouble(15),   //x
                reader.GetDouble(16),   //y
                reader.GetDouble(17),   //z
                reader.GetDouble(18),   //rotX
                reader.GetDouble(19),   //rotY
                reader.GetDouble(20),   //rotZ
                reader.GetDouble(21),   //sigmaX
                reader.GetDouble(22),   //sigmaY
                reader.GetDouble(23),   //sigmaZ
                reader.GetDouble(24),   //sigmaRotX
                reader.GetDouble(25),   //sigmaRotY
                reader.GetDouble(26),   //sigmaRotZ
                reader.GetDouble(27),   //scale
                reader.GetDouble(28),   //sigmaScale
                reader.GetDouble(29),   //meanErrorRate
                TimestampConverter.ConvertTimeStamp(reader.GetInt64(30)), //timestamp
                reader.GetInt32(31),    //totalstationId
                reader.GetInt32(32),    //totalstationCalibrationId
                reader.GetInt32(33),    //tribrachId
                reader.GetInt32(34),    //weatherId
                reader.GetInt32(35),    //type
                context,
                loadChildren);
        }
        // A null reader yields null instead of an exception.
        return null;
    }
    #endregion
}
