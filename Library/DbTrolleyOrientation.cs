/*
 * Stores trolley orientation and weather settings as rows in database tables. A combination of
 * values is looked up before any row is inserted, so objects with equal values share one row id.
 * Both classes follow the same pattern: Init searches for a row whose columns equal the given
 * values and adopts its id if found; otherwise it inserts a row and reads the new id with SQLite's
 * last_insert_rowid(). Every property setter that changes a value calls Update, which reruns Init
 * with the current fields, so a change moves the object to another row instead of editing the
 * stored one. Each query opens a command through the context's DbManager and calls DbManager.Close
 * after the using block.
 */
using System;
using System.Data.Common;
using AlneLor;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Orientation stored as five enum columns. Identity is id_, which stays -1 until a row is loaded,
/// found or inserted.
/// </summary>
internal class DbTrolleyOrientation : AlneLor.Data.Cylenix.TrolleyOrientation, IIdentifiable
{
    private DatabaseContext context;
    private int id_;
    /// <summary>
    /// Cached column values; the setters compare against them, so assigning an unchanged value runs
    /// no query.
    /// </summary>
    private Side fixSide_;
    private Side prismSide_;
    private Side heightRefSide_;
    private Side horRefSide_;
    private ChainageOrder chainageOrder_;

    /// <summary>
    /// Defaults are set before the context is stored, and no database access happens.
    /// </summary>
    public DbTrolleyOrientation(DatabaseContext way) { Initialize(); context = way; }
    /// <summary>
    /// Loads the row with this id. When no such row exists, every field keeps its default and id_
    /// stays -1.
    /// </summary>
    public DbTrolleyOrientation(int id, DatabaseContext way) : this(way) { Init(id); }

    /// <summary>
    /// Builds the object from values already known, with no query; the id is taken as given without
    /// checking the table.
    /// </summary>
    public DbTrolleyOrientation(
        int id,
        Side fixSide,
        Side prismSide,
        Side heightRefSide,
        Side horRefSide,
        ChainageOrder chainageOrder,
        DatabaseContext way) : this(way)
    {
        id_ = id;
        fixSide_ = fixSide;
        prismSide_ = prismSide;
        heightRefSide_ = heightRefSide;
        horRefSide_ = horRefSide;
        chainageOrder_ = chainageOrder;
    }

    private void Init(int id)
    {
        using (DbCommand cmd = context.DbManager.Open(true)) {
            cmd.CommandText = "SELECT fix_side,prism_side,height_ref_side,hor_ref_side, chainage_order "
                              + "FROM Orientation WHERE id=" + id + ";";
            using (DbDataReader reader = cmd.ExecuteReader()) {
                if (reader.Read()) {
                    id_ = id;
                    // Enum.ToObject converts the stored integers without checking that they name
                    // defined members, so an unknown number becomes an unnamed enum value.
                    fixSide_ = (Side)Enum.ToObject(typeof(Side), reader["fix_side"]) ;
                    heightRefSide_ = (Side)Enum.ToObject(typeof(Side), reader["height_ref_side"]);
                    horRefSide_ = (Side)Enum.ToObject(typeof(Side), reader["hor_ref_side"]);
                    prismSide_ = (Side)Enum.ToObject(typeof(Side), reader["prism_side"]);
                    chainageOrder_ = (ChainageOrder)Enum.ToObject(typeof(ChainageOrder), reader["chainage_order"]);
                }
            }
        }
        // Close runs after the command and reader are disposed, including when no row was found.
        context.DbManager.Close();
    }

    private void Initialize()
    {
        // An id_ of -1 makes IsSaved false. fixSide_ takes the enum's zero value, while the other
        // three sides are set to NONE explicitly.
        id_ = -1;
        fixSide_=default(Side);
        heightRefSide_=Side.NONE;
        horRefSide_=Side.NONE;
        prismSide_=Side.NONE;
        chainageOrder_=ChainageOrder.UNDEFINED;
    }


    /// <summary>
    /// Changing a value here or in the setters below reruns Init through Update, which looks up or
    /// inserts the row for the new combination and replaces id_. Assigning the current value runs
    /// no query.
    /// </summary>
    public override Side FixSide { 
        get => fixSide_; 
        set { 
            if(value != fixSide_) {
                fixSide_ = value;
                Update();
            }
        }  
    }
    public override Side PrismSide { 
        get => prismSide_;
        set { 
            if(value != prismSide_) {
                prismSide_ = value;
                Update();
            }
        } 
    }
    public override Side HeightRefSide { 
        get => heightRefSide_;
        set { 
            if(value != heightRefSide_) {
                heightRefSide_ = value;
                Update();
            }
        }  
    }
    public override Side HorRefSide { 
        get => horRefSide_;
        set { 
            if(value != horRefSide_) {
                horRefSide_ = value;
                Update();
            }
        }   
    }

    public override ChainageOrder ChainageOrder { 
        get => chainageOrder_;
        set { 
            if(value != chainageOrder_) {
                chainageOrder_ = value;
                Update();
            }
        }
    }

    /// <summary>
    /// Looks up a row matching all five values in their integer form, such as Convert.ToInt32 of
    /// each enum. ExecuteScalar gives null when nothing matches and DBNull for a null column, and
    /// either case leads to an insert.
    /// </summary>
    public override void Init(Side fixSide, Side prismSide, Side heightRefSide, Side horRefSide, ChainageOrder chainageOrder)
    {
        object id=null;
        using (DbCommand cmd = context.DbManager.Open(true)) {
            cmd.CommandText = "SELECT id "
                              + "FROM Orientation "
                              + "WHERE "
                              + "fix_side=" + Convert.ToInt32(fixSide).ToString() + " AND "
                              + "prism_side=" + Convert.ToInt32(prismSide).ToString() + " AND "
                              + "height_ref_side=" + Convert.ToInt32(heightRefSide).ToString() + " AND "
                              + "hor_ref_side=" + Convert.ToInt32(horRefSide).ToString() + " AND "
                              + "chainage_order="+Convert.ToInt32(chainageOrder).ToString()+";";    
             id= cmd.ExecuteScalar();

        }
        context.DbManager.Close();


        if (!(id is DBNull) && id!=null) {
            id_ = Convert.ToInt32(id);
        } else {
            InsertItem(fixSide,prismSide,heightRefSide,horRefSide,chainageOrder);
        }

        // The fields are assigned only after the lookup or insert, so the query depends on the
        // parameters and not on the previous state.
        fixSide_ = fixSide;
        prismSide_ = prismSide;
        heightRefSide_ = heightRefSide;
        horRefSide_ = horRefSide;
        chainageOrder_ = chainageOrder;
    }

    /// <summary>
    /// Inserts the combination and, if a row was written, reads its id on the same command. When no
    /// row is affected, id_ keeps its earlier value.
    /// </summary>
    private void InsertItem(Side fixSide, Side prismSide, Side heightRefSide, Side horRefSide, ChainageOrder chainageOrder)
    {
        using (DbCommand cmd = context.DbManager.Open(true)) {
            cmd.CommandText = "INSERT INTO Orientation "
                + "(fix_side,prism_side,height_ref_side,hor_ref_side,chainage_order)"
                + "VALUES ("
                + Convert.ToInt32(fixSide).ToString() + ","
                + Convert.ToInt32(prismSide).ToString() + ","
                + Convert.ToInt32(heightRefSide).ToString() + ","
                + Convert.ToInt32(horRefSide).ToString() + ","
                + Convert.ToInt32(chainageOrder).ToString()
                + ");";


                // last_insert_rowid() reports the latest insert on the connection, so it runs on
                // this command before DbManager.Close.
                if (cmd.ExecuteNonQuery()!=0) {
                    cmd.CommandText = "SELECT last_insert_rowid()";
                    id_ = Convert.ToInt32(cmd.ExecuteScalar());
                }
        }
        context.DbManager.Close();
    }

    public int Id => id_;

    /// <summary>
    /// Called by every setter after the field changes. It passes the current fields so Init can
    /// find or create the matching row.
    /// </summary>
    private void Update() => Init(fixSide_, prismSide_, heightRefSide_, horRefSide_,chainageOrder_);

    /// <summary>
    /// Only positive ids count as saved; neither the initial -1 nor an id of 0 does.
    /// </summary>
    public bool IsSaved => id_>0;

    /// <summary>
    /// Equality compares ids only, against any IIdentifiable, including objects of another class.
    /// Two unsaved objects, both with id -1, compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is IIdentifiable itemObj)
            return id_ == itemObj.Id;
        
        return false;
    }

}

/// <summary>
/// Weather and correction settings stored as one row of the weather table, with four switches
/// packed into the settings column.
/// </summary>
internal class DbWeather:AlneLor.Data.Cylenix.Weather,IIdentifiable
{
    private DatabaseContext context;
    private int id_;
    private const string TABLE_NAME = "weather";
    /// <summary>
    /// Bit 0 is Active, bit 1 refraction correction, bit 2 earth curvature correction and bit 3 ppm
    /// on raw distances. For example, active with earth curvature only gives 1 + 4 = 5.
    /// </summary>
    private int settings_;
    protected bool isActive;
    protected bool refractionEnabled;
    protected bool earthCurvatureEnabled;
    protected bool ppmEnabled;
    protected double pressureValue;
    protected double temperatureValue;
    protected RefractionType refractionTypeValue;
    protected double refractionCoefficientValue;
    protected double sdScaleValue = 1;
    protected double ppmValue = 1e+8;

    /// <summary>
    /// Sets defaults with id_ -1. The refraction, curvature and ppm switches keep their false
    /// default.
    /// </summary>
    public DbWeather(DatabaseContext way) { 
        context = way;
        Initialize();
    }

    /// <summary>
    /// Rebuilds an object from stored column values without a query. The packed settings are
    /// unpacked into the four switches before the other values are copied.
    /// </summary>
    public DbWeather(int id, int settings, double pressure, double temperature, RefractionType refractType, double sdScale,
        double refractionCoefficient, double ppm, DatabaseContext way) : this(way)
    {
        InitSettings(settings);
        id_ = id;
        temperatureValue = temperature;
        pressureValue = pressure;
        refractionTypeValue = refractType;
        sdScaleValue = sdScale;
        refractionCoefficientValue = refractionCoefficient;
        ppmValue = ppm;
    }

    private void Initialize()
    {
        isActive = false;
        pressureValue = 1e+8;
        temperatureValue = 1e+8;
        refractionTypeValue = RefractionType.NONE;
        sdScaleValue = 1;
        refractionCoefficientValue = 0;
        ppmValue = 1e+8;
        id_ = -1;
    }

    public override bool Equals(object obj)
    {
        if (obj is IIdentifiable itemObj)
            return id_ == itemObj.Id;
       
            return false;
    }

    /// <summary>
    /// Stores every value, packs the switches, then searches for a row with the same settings and
    /// values. Doubles are written with context.NumberFormat, and a row is reused only if every
    /// column equals the formatted value.
    /// </summary>
    public override void Init(
        double pressure,
        double temperature,
        RefractionType refractType,
        double sdScale,
        double refractCoefficient,
        double ppm,
        bool active,
        bool more,
        bool apply_earth_curvature_correction,
        bool apply_ppm_to_raw_distances)
    {
        isActive = active;
        earthCurvatureEnabled = apply_earth_curvature_correction;
        ppmEnabled = apply_ppm_to_raw_distances;
        // The parameter named more sets the refraction switch, which is bit 1 of settings.
        refractionEnabled = more;
        refractionTypeValue = refractType;
        pressureValue = pressure;
        temperatureValue = temperature;
        sdScaleValue = sdScale;
        refractionCoefficientValue = refractCoefficient;
        ppmValue = ppm;
        settings_ = PackSettings();
        object id = null;

        using (DbCommand cmd = context.DbManager.Open(true)) {
            cmd.CommandText = "SELECT id FROM " + TABLE_NAME + " WHERE "
                + "settings=" + settings_.ToString() + " AND "
                + "pressure=" + pressure.ToString(context.NumberFormat) + " AND "
                + "temperature=" + temperature.ToString(context.NumberFormat) + " AND "
                + "sd_scale=" + sdScale.ToString(context.NumberFormat) + " AND "
                + "ref_coef=" + refractCoefficient.ToString(context.NumberFormat) + " AND "
                + "ppm=" + ppm.ToString(context.NumberFormat) + " AND "
                + "refract_type=" + Convert.ToInt32(refractType).ToString() + ";";
            id=cmd.ExecuteScalar();
        }
        context.DbManager.Close();

        // A matching row supplies the id and nothing is written; otherwise InsertData adds a row.
        if (!(id is DBNull) && id !=null) {
            id_ = Convert.ToInt32(id);
            return;
        }
        InsertData(pressure, temperature, refractType, sdScale, refractCoefficient, ppm, active, more, apply_earth_curvature_correction,
            apply_ppm_to_raw_distances);
    }

    /// <summary>
    /// Writes the current values as a new row. The flags and sd scale are assigned again from the
    /// parameters before packing, while refraction coefficient and ppm come from the fields that
    /// Init has just set.
    /// </summary>
    private void InsertData(
        double pressure,
        double temperature,
        RefractionType refractType,
        double sdScale,
        double refractCoefficient,
        double ppm,
        bool active,
        bool apply,
        bool applyEarthCurvatureCorrection,
        bool apply_ppm_to_raw_distances)
    {

        isActive = active;
        refractionEnabled = apply;
        earthCurvatureEnabled = applyEarthCurvatureCorrection;
        ppmEnabled = apply_ppm_to_raw_distances;
        sdScaleValue = sdScale;
        settings_ = PackSettings();

        using (DbCommand cmd = context.DbManager.Open(true)) {
            cmd.CommandText = "INSERT INTO " + GetTableName() + " "
                              + "(settings,pressure,temperature,refract_type,sd_scale,ref_coef,ppm)"
                              + "VALUES ("
                              + settings_ + ","
                              + pressure.ToString(context.NumberFormat) + ","
                              + temperature.ToString(context.NumberFormat) + ","
                              + Convert.ToInt32(refractType).ToString() + ","
                              + sdScaleValue.ToString(context.NumberFormat)+","
                              + refractionCoefficientValue.ToString(context.NumberFormat)+","
                              + ppmValue.ToString(context.NumberFormat)
                              + ");";
            // If the insert affected a row, its id is read with last_insert_rowid() on the same
            // command; otherwise id_ is left unchanged.
            if (cmd.ExecuteNonQuery() != 0) {
                cmd.CommandText = "SELECT last_insert_rowid()";
                id_ = Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
        context.DbManager.Close();
    }


    /// <summary>
    /// Each setter below calls Update only when the value differs. Booleans and the enum compare
    /// directly, doubles go through Values.IsEqual, and any change can point id_ at another
    /// existing row or a newly inserted one.
    /// </summary>
    public override bool Active {
        get => isActive;
        set {
            if(!value.Equals(isActive)) {
                isActive = value;
                Update();
            } 
        }
    }

    public override bool ApplyEarthCurvatureCorrection {
        get => earthCurvatureEnabled;
        set {
            if(!value.Equals(earthCurvatureEnabled)) {
                earthCurvatureEnabled = value;
                Update();
            }
        }
    }
    public override bool ApplyPPMToRawDistances {
        get => ppmEnabled;
        set {
            if(!value.Equals(ppmEnabled)) {
                ppmEnabled = value;
                Update();
            }
        }
    }
    public override bool ApplyRefractionCorrection {
        get => refractionEnabled;
        set {
            if(!value.Equals(refractionEnabled)) {
                refractionEnabled = value;
                Update();
            }
        }
    }
    public override double Pressure { 
        get => pressureValue;
        set{
            if(!Values.IsEqual(value, pressureValue)) { 
                pressureValue = value;
                Update();
            }
        }
    }
    
    public override double SdScale {
        get => sdScaleValue;
        set {
            if(!Values.IsEqual(value, sdScaleValue)) {
                sdScaleValue = value;
                Update();
            }
        }
    }

    public override double RefractionCoefficient {
        get => refractionCoefficientValue;
        set {
            if(!Values.IsEqual(value, refractionCoefficientValue)) {
                refractionCoefficientValue = value;
                Update();
            }
        }
    }

    public override double Ppm {
        get => ppmValue;
        set {
            if(!Values.IsEqual(value, ppmValue)) {
                ppmValue = value;
                Update();
            }
        }
    }

    public override double Temperature
    {
        get => temperatureValue;
        set
        {
            if (!Values.IsEqual(value, temperatureValue)) {
                temperatureValue = value;
                Update();
            }
        }
    }

    public override RefractionType RefractType {
        get => refractionTypeValue;
        set {
            if(value!=refractionTypeValue) {
                refractionTypeValue = value;
                Update();
            }
        }
    }

    public int Id => id_;

    /// <summary>
    /// Passes refractionEnabled in the position of the more parameter, which Init maps to the
    /// refraction switch.
    /// </summary>
    private void Update() =>Init(pressureValue,temperatureValue,refractionTypeValue,sdScaleValue,refractionCoefficientValue,ppmValue,isActive,refractionEnabled,
    earthCurvatureEnabled,ppmEnabled);
    
    /// <summary>
    /// Unpacks bits 0 to 3. For settings 5, bit 0 gives 5 &amp; 1 = 1 so Active is true, bit 1
    /// gives 5 &amp; 2 = 0 so refraction is off, and bit 2 gives 4 so curvature is on. Higher bits
    /// are kept in settings_ but set no switch.
    /// </summary>
    private void InitSettings(int settings) {

        isActive = SettingsBitIsTrue(settings, 0);
        refractionEnabled = SettingsBitIsTrue(settings, 1);
        earthCurvatureEnabled = SettingsBitIsTrue(settings, 2);
        ppmEnabled = SettingsBitIsTrue(settings, 3);
        settings_ = settings;
    }

    /// <summary>
    /// Starts from zero, so only the four switch bits can be set and any higher bits taken in by
    /// InitSettings are dropped.
    /// </summary>
    private int PackSettings() {
        int settings = 0;

       
        SetSettingsBit(ref settings, Active, 0);
        SetSettingsBit(ref settings, refractionEnabled, 1);
        SetSettingsBit(ref settings, earthCurvatureEnabled, 2);
        SetSettingsBit(ref settings, ppmEnabled, 3);
        return settings;
    }

    private bool SettingsBitIsTrue(int settings, int bitNumber)=> (settings & (1<<bitNumber))!=0;

    /// <summary>
    /// Sets the bit with OR, or clears it with AND of the inverted mask, leaving all other bits
    /// unchanged.
    /// </summary>
    private void SetSettingsBit(ref int settings, bool var, int bitNumber) {

        if (var) settings |= (1 << bitNumber);
        else settings &= ~(1 << bitNumber);
    }

    public static string GetTableName() => TABLE_NAME;

    /// <summary>
    /// Returns null without a query for ids of 0 or below, and also returns null when no row has
    /// the id.
    /// </summary>
    internal static DbWeather LoadById(int id, DatabaseContext way) {
        DbWeather weather = null;
        if (id <= 0)
            return weather;

        using (DbCommand cmd = way.DbManager.Open(true)) {
            cmd.CommandText = "SELECT id,settings,pressure,temperature,refract_type,sd_scale,ref_coef,ppm FROM " + GetTableName()
                              + " WHERE id=" + id.ToString();
            // On a failed read the manager is marked for rollback and closed before the exception
            // is rethrown, so the Close below runs only on success.
            try {
                using (DbDataReader reader = cmd.ExecuteReader()) {
                    if (reader.Read())
                        weather = FromReader(reader, way);
                }
            } catch (Exception) {
                way.DbManager.RollBack = true;
                way.DbManager.Close();
                throw;
            }
        }
        way.DbManager.Close();
        return weather;
    }

    /// <summary>
    /// Reads by column position, so the order must match the SELECT in LoadById: id, settings,
    /// pressure, temperature, refract_type, sd_scale, ref_coef, ppm. A null reader gives null.
    /// </summary>
    internal static DbWeather FromReader(DbDataReader reader, DatabaseContext way) {
        if (reader != null)
            return new DbWeather(reader.GetInt32(0), reader.GetInt32(1), reader.GetDouble(2), reader.GetDouble(3),
                (RefractionType)Enum.ToObject(typeof(RefractionType), reader.GetInt32(4)), reader.GetDouble(5),
                reader.GetDouble(6), reader.GetDouble(7), way);
        return null;
    }
}
