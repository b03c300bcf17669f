/*
 * Keeps one GNSS measurement in memory and mirrors it to a row of the GNSS_MEASUREMENTS table
 * through the DatabaseContext's DbManager. To add a new measurement, build it with the public
 * constructor and then call Init, which inserts the row and reads back its id. To reload an
 * existing one, LoadById selects the row and hands the reader to FromReader, which calls the
 * internal constructor. After that, each property setter first checks that the value changed, then
 * assigns the field and issues a one-column UPDATE keyed on id, opening the DbManager for that
 * single statement. Delete sets is_deleted = 1 on the row and resets id to 0, which also changes
 * how Equals and GetHashCode treat the instance.
 */
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Helper;
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

/// <summary>
/// Equality, hashing and every UPDATE are keyed on the database id, so the object is tied to a row
/// only while id is nonzero.
/// </summary>
class StoredGnssMeasurement : GnssMeasurement, IIdentifiable
{
    #region vars
    /// <summary>
    /// Supplies DbManager for every command, NumberFormat for writing numbers into SQL text, and
    /// Factory for loading the antenna.
    /// </summary>
    DatabaseContext proj;
    /// <summary>
    /// Holds the releaseModeTrue argument given to the constructor; being protected, derived
    /// classes can read it.
    /// </summary>
    protected bool isTracked;
    /// <summary>
    /// Row id in GNSS_MEASUREMENTS. It is 0 until _Init reads back the inserted id or the internal
    /// constructor sets it from a row, and 0 again after Delete.
    /// </summary>
    int id = 0;
    string name;
    double east, north, elevation, chainage, chainageG, deltaLat, deltaHeight;
    double lat, lon, ellipsodialHeight;
    GNSS_SolutionType solutionType;
    double hdop, vdop, pdop, gdop;
    int epoch;
    double hp, vp;
    int satCnt;

    /// <summary>
    /// Standard deviations, in the same order as the *_stdef columns in the INSERT of _Init and as
    /// ordinals 22 to 33 in FromReader.
    /// </summary>
    double eaStd, noStd, elStd, laStd, loStd, elliStd, hdopStd, vdopStd, pdopStd, gdopStd, hpStd, vpStd;

    /// <summary>
    /// antenna is a cache that the Antenna getter fills lazily from antennaId; antennaId is what
    /// the row stores, and 0 means no antenna.
    /// </summary>
    GnssAntenna antenna;
    int antennaId = 0;
    /// <summary>
    /// Kept as a DateTime here, while the table holds the integer produced by
    /// TimestampConverter.ToLongDB.
    /// </summary>
    DateTime timestamp;
    /// <summary>
    /// Only the internal constructor assigns it, from ordinal 36 of a loaded row; Delete writes the
    /// column but leaves this field unchanged.
    /// </summary>
    int isDeleted;
    /// <summary>
    /// Same literal that GetTableName returns; the static methods call that method because they
    /// have no instance field to read.
    /// </summary>
    readonly string tableName = "GNSS_MEASUREMENTS";
    #endregion
    #region properties
    /// <summary>
    /// Binds the instance to a context without touching the database. Init must run next to create
    /// the row; otherwise id stays 0 and every setter updates WHERE [id] = 0.
    /// </summary>
    public StoredGnssMeasurement(DatabaseContext projIn, bool releaseModeTrue)
    {
        proj = projIn;
        isTracked = releaseModeTrue;
    }
    /// <summary>
    /// Used by FromReader to rebuild an instance from a row. It only copies values and runs no SQL,
    /// and it leaves antenna null so the Antenna getter loads it from antennaIdVar on first use.
    /// </summary>
    internal StoredGnssMeasurement(int idVar, string nameVar, double eastVar, double northVar, double elevationVar, double chainageVar, double chainageGlobalVar,
        double deltaLatVar, double deltaHeightVar, double latVar, double lonVar, double ellipsodialHeightVar, GNSS_SolutionType solTypeVar,
        double hdopVar, double vdopVar, double pdopVar, double gdopVar, int epochVar, int satelliteCountVar,
        double hpVar, double vpVar, double grid_e_StdDef, double grid_n_StdDef, double grid_el_StdDef, double latStdDefVar,
        double lonStdDefVar, double ellipsodialHeightStdDefVar, double hdopStdDefVar, double vdopStdDefVar, double pdopStdDefVar, double gdopStdDefVar,
        double hpStdDefVar, double vpStdDefVar, int antennaIdVar, DateTime timestampVar, int isDeletedVar, DatabaseContext projIn, bool releaseModeTrue)
        : this(projIn, releaseModeTrue)
    {
        id = idVar; name = nameVar;
        east = eastVar; north = northVar; elevation = elevationVar; chainage = chainageVar;
        chainageG = chainageGlobalVar; deltaLat = deltaLatVar; deltaHeight = deltaHeightVar;
        lat = latVar; lon = lonVar; ellipsodialHeight = ellipsodialHeightVar; solutionType = solTypeVar;
        hdop = hdopVar; vdop = vdopVar; pdop = pdopVar; gdop = gdopVar; epoch = epochVar; satCnt = satelliteCountVar;
        hp = hpVar; vp = vpVar;

        eaStd = grid_e_StdDef; noStd = grid_n_StdDef; elStd = grid_el_StdDef;
        laStd = latStdDefVar; loStd = lonStdDefVar; elliStd = ellipsodialHeightStdDefVar; hdopStd = hdopStdDefVar;
        vdopStd = vdopStdDefVar; pdopStd = pdopStdDefVar; gdopStd = gdopStdDefVar;
        hpStd = hpStdDefVar; vpStd = vpStdDefVar;

        antennaId = antennaIdVar;
        timestamp = timestampVar;
        isDeleted = isDeletedVar;
    }
    public override double Chainage
    {
        get
        {
            return chainage;
        }
        set
        {
            // No SQL runs when Values.IsEqual treats the new value and the stored one as equal, so
            // setting the same value again costs nothing. The field is assigned before the UPDATE,
            // so if the write throws, the object already holds the new value.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainage))
            {
                chainage = value;
                // Each setter opens the manager for one statement, so setting five properties
                // issues five separate UPDATEs, each with its own Open and Close.
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader fills chainage from ordinal 6, so this column name and its
                    // position must stay in step with the INSERT in _Init.
                    command.CommandText = "UPDATE [" + tableName + "] SET [chainage] = " + chainage.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                // Reached only when the UPDATE succeeds. On an exception, finally disposes the
                // command but this Close is skipped, and, unlike LoadById, no RollBack flag is
                // set.
                proj.DbManager.Close();
            }
        }
    }
    public override double GlobalChainage
    {
        get
        {
            return chainageG;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainageG))
            {
                chainageG = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads global_chainage at ordinal 7, the chainageGlobalVar slot of
                    // the constructor.
                    command.CommandText = "UPDATE [" + tableName + "] SET [global_chainage] = " + chainageG.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double DeltaHeight 
    { 
        get
        {
            return deltaHeight;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaHeight))
            {
                deltaHeight = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads delta_h at ordinal 9, right after delta_lat at 8.
                    command.CommandText = "UPDATE [" + tableName + "] SET [delta_h] = " + deltaHeight.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double DeltaLateral
    {
        get
        {
            return deltaLat;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaLat))
            {
                deltaLat = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads delta_lat at ordinal 8, the deltaLatVar slot of the
                    // constructor.
                    command.CommandText = "UPDATE [" + tableName + "] SET [delta_lat] = " + deltaLat.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Longitude
    {
        get
        {
            return lon;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, lon))
            {
                lon = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads lon at ordinal 11, right after lat at 10.
                    command.CommandText = "UPDATE [" + tableName + "] SET [lon] = " + lon.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Latitude
    {
        get
        {
            return lat;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, lat))
            {
                lat = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads lat at ordinal 10, the latVar slot of the constructor.
                    command.CommandText = "UPDATE [" + tableName + "] SET [lat] = " + lat.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double EllipsoidHeight
    { 
        get
        {
            return ellipsodialHeight;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, ellipsodialHeight))
            {
                ellipsodialHeight = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads ellipsodial_h at ordinal 12, the last of the plain doubles
                    // before solution_type.
                    command.CommandText = "UPDATE [" + tableName + "] SET [ellipsodial_h] = " + ellipsodialHeight.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override GNSS_SolutionType SolutionType
    { 
        get
        {
            return solutionType;
        }
        set
        {
            // The enum is compared with != rather than IsEqual and stored as its underlying int
            // through Convert.ToInt32; FromReader turns ordinal 13 back into the enum with
            // Enum.ToObject.
            if (value != solutionType)
            {
                solutionType = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE [" + tableName + "] SET [solution_type] = " + Convert.ToInt32(solutionType).ToString() + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }   

    }
    public override double HDOP
    { 
        get
        {
            return hdop;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, hdop))
            {
                hdop = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads the four DOP columns at ordinals 14 to 17 in the order
                    // hdop, vdop, pdop, gdop, which differs from the order of these properties in
                    // the class.
                    command.CommandText = "UPDATE [" + tableName + "] SET [hdop] = " + hdop.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double PDOP
    { 
        get
        {
            return pdop;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, pdop))
            {
                pdop = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads pdop at ordinal 16, after vdop at 15.
                    command.CommandText = "UPDATE [" + tableName + "] SET [pdop] = " + pdop.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double VDOP 
    { 
        get
        {
            return vdop;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vdop))
            {
                vdop = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads vdop at ordinal 15.
                    command.CommandText = "UPDATE [" + tableName + "] SET [vdop] = " + vdop.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double GDOP
    {
        get
        {
            return gdop;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, gdop))
            {
                gdop = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads gdop at ordinal 17, the last DOP column.
                    command.CommandText = "UPDATE [" + tableName + "] SET [gdop] = " + gdop.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override int Epoch
    { 
        get
        {
            return epoch;
        }
        set
        {
            // Integer property, so a plain != replaces the IsEqual check. FromReader reads it with
            // GetInt32 at ordinal 18.
            if (value != epoch)
            {
                epoch = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE [" + tableName + "] SET [epoch] = " + epoch.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double HorizontalPrecision
    { 
        get
        {
            return hp;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, hp))
            {
                hp = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads hp at ordinal 20, after epoch and sat_cnt.
                    command.CommandText = "UPDATE [" + tableName + "] SET [hp] = " + hp.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double VerticalPrecision
    {
        get
        {
            return vp;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vp))
            {
                vp = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads vp at ordinal 21, the last value before the standard
                    // deviations.
                    command.CommandText = "UPDATE [" + tableName + "] SET [vp] = " + vp.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override int SatelliteCount
    { 
        get
        {
            return satCnt;
        }
        set
        {
            // Integer comparison as with Epoch; FromReader reads sat_cnt with GetInt32 at ordinal
            // 19.
            if (value != satCnt)
            {
                satCnt = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE [" + tableName + "] SET [sat_cnt] = " + satCnt.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override GnssAntenna Antenna
    {
        get
        {
            // The antenna is fetched from proj.Factory only when nothing is cached and antennaId
            // is positive. With antennaId 0 the getter returns null, and if the factory returns
            // null, the lookup repeats on the next get.
            if (antenna == null)
            {
                if (antennaId > 0) antenna = proj.Factory.GetGnssAntenna(antennaId);
            }
            return antenna;
        }
        set
        {
            // The stored id comes from IIdentifiable.Id. A null antenna, or one that does not
            // implement IIdentifiable, writes antenna_id 0, so it stays cached here but an
            // instance reloaded by LoadById returns null for it.
            if (value != antenna)
            {
                antenna = value;
                antennaId = 0;
                if (antenna != null)
                {
                    IIdentifiable _go = antenna as IIdentifiable;
                    if (_go != null)
                        antennaId = _go.Id;
                }

                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE [" + tableName + "] SET [antenna_id] = " + antennaId.ToString() + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override DateTime Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            // DateTime != compares ticks only. The column receives the integer from
            // TimestampConverter.ToLongDB, and FromReader reads it back at ordinal 35 through
            // ConvertTimeStamp.
            if (value != timestamp)
            {
                timestamp = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE [" + tableName + "] SET [timestamp] = " + TimestampConverter.ToLongDB(timestamp).ToString() + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    #endregion
    #region methods
    /// <summary>
    /// Public entry for creating the row; it passes every argument unchanged to _Init. Calling it
    /// on an instance that already has a row inserts a second row and moves id to the new one.
    /// </summary>
    public override void Init(string nameVar, double grid_east, double grid_north, double grid_elevation, double chainageVar, double chainageGlobalVar,
        double deltaLatVar, double deltaHeightVar, double latVar, double lonVar, double ellipsodialHeightVar, GNSS_SolutionType solTypeVar, 
        double hdopVar, double vdopVar, double pdopVar, double gdopVar, int epochVar, int satelliteCountVar,
        double hpVar, double vpVar, double grid_e_StdDef, double grid_n_StdDef, double grid_el_StdDef, double latStdDefVar, 
        double lonStdDefVar, double ellipsodialHeightStdDefVar, double hdopStdDefVar, double vdopStdDefVar, double pdopStdDefVar, double gdopStdDefVar, 
        double hpStdDefVar, double vpStdDefVar, GnssAntenna antennaVar, DateTime timestampVar)
    {
        _Init(nameVar, grid_east, grid_north, grid_elevation, chainageVar, chainageGlobalVar, deltaLatVar, deltaHeightVar, latVar, lonVar, ellipsodialHeightVar,
            solTypeVar, hdopVar, vdopVar, pdopVar, gdopVar, epochVar, satelliteCountVar, hpVar, vpVar, grid_e_StdDef, grid_n_StdDef, grid_el_StdDef, latStdDefVar, lonStdDefVar, 
            ellipsodialHeightStdDefVar, hdopStdDefVar, vdopStdDefVar, pdopStdDefVar, gdopStdDefVar, hpStdDefVar, vpStdDefVar, antennaVar, timestampVar);
    }
    /// <summary>
    /// Assigns every field first and then inserts one row built from those fields, so the in-memory
    /// values and the row agree once it returns.
    /// </summary>
    void _Init(string nameVar, double east_var, double north_var, double elevation_var, double chainage_var, double chainageGlobalVar,
        double deltaLatVar, double deltaHeightVar, double lat_var, double lon_var, double ellipsodialHeightVar, GNSS_SolutionType solTypeVar,
        double hdopVar, double vdopVar, double pdopVar, double gdopVar, int epochVar, int satelliteCountVar,
        double hpVar, double vpVar, double grid_e_StdDef, double grid_n_StdDef, double grid_el_StdDef, double latStdDefVar,
        double lonStdDefVar, double ellipsodialHeightStdDefVar, double hdopStdDefVar, double vdopStdDefVar, double pdopStdDefVar, double gdopStdDefVar, 
        double hpStdDefVar, double vpStdDefVar, GnssAntenna antennaVar, DateTime timestampVar)
    {
        // The name is passed through DataChecker.CreateValidPointName before it is stored, so Name
        // can return something other than nameVar.
        name = DataChecker.CreateValidPointName(nameVar);
        east = east_var; north = north_var; elevation = elevation_var; chainage = chainage_var;
        chainageG = chainageGlobalVar; deltaLat = deltaLatVar; deltaHeight = deltaHeightVar;
        lat = lat_var; lon = lon_var; ellipsodialHeight = ellipsodialHeightVar; solutionType = solTypeVar;
        hdop = hdopVar; vdop = vdopVar; pdop = pdopVar; gdop = gdopVar; epoch = epochVar; satCnt = satelliteCountVar;
        hp = hpVar; vp = vpVar;

        eaStd = grid_e_StdDef; noStd = grid_n_StdDef; elStd = grid_el_StdDef;
        laStd = latStdDefVar; loStd = lonStdDefVar; elliStd = ellipsodialHeightStdDefVar; hdopStd = hdopStdDefVar;
        vdopStd = vdopStdDefVar; pdopStd = pdopStdDefVar; gdopStd = gdopStdDefVar;
        hpStd = hpStdDefVar; vpStd = vpStdDefVar;

        antenna = antennaVar;
        antennaId = 0;
        // antennaId is taken from IIdentifiable.Id when the antenna implements it; a null
        // antennaVar, or one without IIdentifiable, leaves it at 0.
        IIdentifiable _go = antennaVar as IIdentifiable;
        if (_go != null)
            antennaId = _go.Id;

        timestamp = timestampVar;

        // using disposes the command even if the INSERT throws, but the Close after the block runs
        // only when no exception escapes.
        using (DbCommand command = proj.DbManager.Open(true))
        {
            // Numbers are formatted with the project's NumberFormat so the decimal separator in
            // the SQL text does not depend on the current culture. is_deleted takes the field's
            // current value, which is 0 for an instance made by the public constructor. project_id
            // is 0, as the measurement knows no project.
            command.CommandText = "INSERT INTO [" + tableName + "] ([project_id], [name], [east], [north], [elevation], [chainage], [global_chainage], [delta_lat], [delta_h], [lat], [lon], [ellipsodial_h], [solution_type], [hdop], [vdop], [pdop], [gdop], [epoch], [sat_cnt], [hp], [vp],[gf_east_stdef],[gr_north_stdef],[gr_elevation_stdef],[el_latitude_stdef],[el_longitude_stdef],[el_ellipsoidal_height_stdef],[hdop_stdef],[vdop_stdef],[pdop_stdef],[gdop_stdef],[hp_stdef],[vp_stdef],[antenna_id], [timestamp], [is_deleted]) VALUES (" +
                "0, @name, " + east.ToString(proj.NumberFormat) +
                ", " + north.ToString(proj.NumberFormat) + ", " + elevation.ToString(proj.NumberFormat) + ", " + chainage.ToString(proj.NumberFormat) + ", " + chainageG.ToString(proj.NumberFormat) +
                ", " + deltaLat.ToString(proj.NumberFormat) + ", " + deltaHeight.ToString(proj.NumberFormat) + ", " + lat.ToString(proj.NumberFormat) +
                ", " + lon.ToString(proj.NumberFormat) + ", " + ellipsodialHeight.ToString(proj.NumberFormat) +
                ", " + Convert.ToInt32(solutionType).ToString() + ", " + hdop.ToString(proj.NumberFormat) + ", " + vdop.ToString(proj.NumberFormat) + ", " + pdop.ToString(proj.NumberFormat) + ", " + gdop.ToString(proj.NumberFormat) +
                ", " + epoch.ToString() + ", " + satCnt.ToString() + ", " + hp.ToString(proj.NumberFormat) + ", " + vp.ToString(proj.NumberFormat) +
                ", " + eaStd.ToString(proj.NumberFormat) + ", " + noStd.ToString(proj.NumberFormat) + ", " + elStd.ToString(proj.NumberFormat) +
                ", " + laStd.ToString(proj.NumberFormat) + ", " + loStd.ToString(proj.NumberFormat) + ", " + elliStd.ToString(proj.NumberFormat) +
                ", " + hdopStd.ToString(proj.NumberFormat) + ", " + vdopStd.ToString(proj.NumberFormat) + ", " + pdopStd.ToString(proj.NumberFormat) +
                ", " + gdopStd.ToString(proj.NumberFormat) + ", " + hpStd.ToString(proj.NumberFormat) + ", " + vpStd.ToString(proj.NumberFormat) +
                 ", " + antennaId.ToString() + ", " + TimestampConverter.ToLongDB(timestamp).ToString() + ", " + isDeleted.ToString() + 
                 ")";

            // name is the only value sent as a parameter; every other value is already a literal
            // in the SQL text.
            command.Parameters.Add(new SQLiteParameter("@name", name));

            // If the INSERT reports zero affected rows, id keeps its previous value, which is 0
            // for a fresh instance.
            if (command.ExecuteNonQuery() != 0)
            {
                // last_insert_rowid() is the SQLite rowid of the latest insert on this connection.
                // Selecting [id] by that ROWID gives the value that Id returns and that every
                // later UPDATE uses.
                command.CommandText = "SELECT [id] FROM [" + tableName + "] WHERE ROWID = last_insert_rowid()";
                id = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        proj.DbManager.Close();
    }

    public override string Name
    {
        get
        {
            return name;
        }
        set
        {
            // Compares the raw value with the stored, already cleaned name. An input that
            // CreateValidPointName alters therefore differs every time, and setting it again
            // rewrites the row even though the stored result is the same.
            if (value != name)
            {
                name = DataChecker.CreateValidPointName(value);
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads name with GetString at ordinal 2; ordinal 1 is skipped.
                    command.CommandText = "UPDATE [" + tableName + "] SET [name] = @name WHERE [id] = " + id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@name", name));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double East
    {
        get
        {
            return east;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, east))
            {
                east = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads east at ordinal 3, the first value after name.
                    command.CommandText = "UPDATE [" + tableName + "] SET [east] = " + east.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double North
    {
        get
        {
            return north;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, north))
            {
                north = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads north at ordinal 4.
                    command.CommandText = "UPDATE [" + tableName + "] SET [north] = " + north.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Elevation //ALTIMETRIC heights
    { 
        get
        {
            return elevation;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, elevation))
            {
                elevation = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads elevation at ordinal 5.
                    command.CommandText = "UPDATE [" + tableName + "] SET [elevation] = " + elevation.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double East_StdDef
    {
        get
        {
            return eaStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, eaStd))
            {
                eaStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 22, the first of the twelve standard
                    // deviations.
                    command.CommandText = "UPDATE [" + tableName + "] SET [gf_east_stdef] = " + eaStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double North_StdDef
    {
        get
        {
            return noStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, noStd))
            {
                noStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 23.
                    command.CommandText = "UPDATE [" + tableName + "] SET [gr_north_stdef] = " + noStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Elevation_StdDef
    {
        get
        {
            return elStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, elStd))
            {
                elStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 24.
                    command.CommandText = "UPDATE [" + tableName + "] SET [gr_elevation_stdef] = " + elStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Longitude_StdDef
    {
        get
        {
            return loStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, loStd))
            {
                loStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 26, after the latitude one at 25,
                    // which is the reverse of the order of these two properties in the class.
                    command.CommandText = "UPDATE [" + tableName + "] SET [el_longitude_stdef] = " + loStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double Latitude_StdDef
    {
        get
        {
            return laStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, laStd))
            {
                laStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 25.
                    command.CommandText = "UPDATE [" + tableName + "] SET [el_latitude_stdef] = " + laStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double EllipsoidHeight_StdDef
    {
        get
        {
            return elliStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, elliStd))
            {
                elliStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 27.
                    command.CommandText = "UPDATE [" + tableName + "] SET [el_ellipsoidal_height_stdef] = " + elliStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double HDOP_StdDef
    {
        get
        {
            return hdopStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, hdopStd))
            {
                hdopStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads the four DOP deviations at ordinals 28 to 31 in the order
                    // hdop, vdop, pdop, gdop.
                    command.CommandText = "UPDATE [" + tableName + "] SET [hdop_stdef] = " + hdopStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double PDOP_StdDef
    {
        get
        {
            return pdopStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, pdopStd))
            {
                pdopStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 30.
                    command.CommandText = "UPDATE [" + tableName + "] SET [pdop_stdef] = " + pdopStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double VDOP_StdDef
    {
        get
        {
            return vdopStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vdopStd))
            {
                vdopStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 29.
                    command.CommandText = "UPDATE [" + tableName + "] SET [vdop_stdef] = " + vdopStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double GDOP_StdDef
    {
        get
        {
            return gdopStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, gdopStd))
            {
                gdopStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 31.
                    command.CommandText = "UPDATE [" + tableName + "] SET [gdop_stdef] = " + gdopStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double HorizontalPrecision_StdDef
    {
        get
        {
            return hpStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, hpStd))
            {
                hpStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 32.
                    command.CommandText = "UPDATE [" + tableName + "] SET [hp_stdef] = " + hpStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    public override double VerticalPrecision_StdDef
    {
        get
        {
            return vpStd;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vpStd))
            {
                vpStd = value;
                DbCommand command = proj.DbManager.Open(true);
                try
                {
                    // FromReader reads this column at ordinal 33, the last standard deviation
                    // before antenna_id.
                    command.CommandText = "UPDATE [" + tableName + "] SET [vp_stdef] = " + vpStd.ToString(proj.NumberFormat) + " WHERE [id] = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                proj.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Equal only to another StoredGnssMeasurement with the same id. Two unsaved or deleted
    /// instances both have id 0 and so compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        StoredGnssMeasurement gnssOBJ = obj as StoredGnssMeasurement;
        if (gnssOBJ != null) return gnssOBJ.Id == id;
        return false;
    }
    /// <summary>
    /// Returns id to stay consistent with Equals. Because _Init and Delete change id, an instance
    /// added to a hash-based collection before either call is not found under its new hash
    /// afterwards.
    /// </summary>
    public override int GetHashCode()
    {
        return id;
    }
    /// <summary>
    /// Read-only; only the internal constructor, _Init and Delete change the backing field.
    /// </summary>
    public int Id { get { return id; } }

    /// <summary>
    /// The row stays in the table with is_deleted = 1, while the isDeleted field of this instance
    /// is left as it was.
    /// </summary>
    public override void Delete()
    {
        DbCommand command = proj.DbManager.Open(true);
        try
        {
            command.CommandText = "UPDATE [" + tableName + "] SET [is_deleted] = 1 WHERE [id] = " + id.ToString() + ";";
            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
                ((IDisposable)command).Dispose();
        }
        proj.DbManager.Close();

        // Resetting id detaches the object, so later setters target WHERE [id] = 0 and Equals
        // treats it like an unsaved instance. If the UPDATE throws, this line is not reached and
        // id is kept.
        id = 0;
    }

    /// <summary>
    /// Static counterpart of tableName for code that has no instance, such as LoadById.
    /// </summary>
    public static string GetTableName() { return "GNSS_MEASUREMENTS"; }
    #endregion
    #region static methods

    /// <summary>
    /// Returns null without opening the database when ID is 0 or negative, and null when no row has
    /// that id. Otherwise, the first row read is turned into an instance by FromReader.
    /// </summary>
    internal static StoredGnssMeasurement LoadById(int ID, DatabaseContext proj, bool releaseModeChkHere)
    {
        StoredGnssMeasurement ARP = null;
        if (ID > 0)
        {
            DbCommand command = proj.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT * FROM [" + GetTableName() + "] WHERE [id] = " + ID.ToString();
                using (DbDataReader _reader = command.ExecuteReader())
                {
                    if (_reader.Read())
                        ARP = FromReader(_reader, proj, releaseModeChkHere);
                }
            }
            catch (Exception)
            {
                // On any failure, sets the manager's RollBack flag and closes it before
                // rethrowing, because the Close after finally is skipped on that path.
                proj.DbManager.RollBack = true;
                proj.DbManager.Close();
                throw;
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            proj.DbManager.Close();
        }
        return ARP;
    }
    /// <summary>
    /// Maps a row by column position, not by name. Ordinal 0 is id and 1 is skipped (project_id in
    /// the INSERT of _Init). Ordinals 2 to 33 follow the constructor parameters in order, then 34
    /// is antenna_id, 35 timestamp and 36 is_deleted; a reordered table would shift every value.
    /// </summary>
    internal static StoredGnssMeasurement FromReader(DbDataReader dbReader, DatabaseContext proj, bool releaseModeChkHere)
    {
        // The reader must already be positioned on a row, as LoadById ensures by calling Read
        // first. Enum.ToObject does not validate, so an integer with no named GNSS_SolutionType
        // member still yields a value. A null reader yields null.
        if (dbReader != null)
            return new StoredGnssMeasurement(dbReader.GetInt32(0), dbReader.GetString(2), dbReader.GetDouble(3), dbReader.GetDouble(4), dbReader.GetDouble(5), dbReader.GetDouble(6),
                                       dbReader.GetDouble(7), dbReader.GetDouble(8),
                                       dbReader.GetDouble(9), dbReader.GetDouble(10), dbReader.GetDouble(11), dbReader.GetDouble(12), (GNSS_SolutionType)Enum.ToObject(typeof(GNSS_SolutionType), dbReader.GetInt32(13)),
                                       dbReader.GetDouble(14), dbReader.GetDouble(15), dbReader.GetDouble(16), dbReader.GetDouble(17), dbReader.GetInt32(18), dbReader.GetInt32(19),
                                       dbReader.GetDouble(20), dbReader.GetDouble(21), dbReader.GetDouble(22), dbReader.GetDouble(23), dbReader.GetDouble(24), dbReader.GetDouble(25),
                                       dbReader.GetDouble(26), dbReader.GetDouble(27), dbReader.GetDouble(28), dbReader.GetDouble(29),
                                       dbReader.GetDouble(30), dbReader.GetDouble(31), dbReader.GetDouble(32), dbReader.GetDouble(33),
                                      dbReader.GetInt32(34), TimestampConverter.ConvertTimeStamp(dbReader.GetInt64(35)), dbReader.GetInt32(36), proj, releaseModeChkHere);

        return null;
    }
    #endregion
}
