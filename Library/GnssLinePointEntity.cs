/*
 * Presents a GNSS measurement point as part of a measure line by wrapping a StoredGnssMeasurement
 * and keeping a separate link statement for it. Every property getter and setter passes straight
 * through to the wrapped measurement, so the wrapper holds no values of its own besides context,
 * read-only flag and link table name. The context-only constructor leaves the measurement null,
 * and one of the two Init overloads must run before any property is used. Init either creates a
 * new measurement or adopts an existing StoredGnssMeasurement, then runs a statement combining the
 * link table, GetTableName, the line id and the measurement id; Delete runs a statement keyed by
 * the measurement id before deleting the measurement.
 */
using AlneLor;
using AlneLor.Data.CylenixIms;
using System;
using System.Data.Common;

internal class GnssLinePointEntity : GnssLinePoint, IIdentifiable
{
    /// <summary>
    /// Opens the DbManager for link statements and is handed to the measurement created in InitNew.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// The initializer value is kept only by the full-value constructor; the other two constructors
    /// replace it with their own string-table entries.
    /// </summary>
    private readonly string linkTable = StringTable.pao(142068);
    /// <summary>
    /// Stored from the constructor; InitNew still creates its measurement with read-only false.
    /// </summary>
    private bool isReadOnly;
    /// <summary>
    /// Backing object for every property; it stays null until Init when the context-only
    /// constructor was used, and property access then throws NullReferenceException.
    /// </summary>
    private StoredGnssMeasurement measurement;

    /// <summary>
    /// Builds the wrapped StoredGnssMeasurement from explicit field values, passing id and ownerId
    /// through; no link statement runs here.
    /// </summary>
    public GnssLinePointEntity(int id, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double east, double north, double elevation, double longitude, double latitude, double ellipsoidHeight, GNSS_SolutionType solutionType, double hdop, double pdop, double vdop, double gdop, int epoch, int satelliteCount, double horizontalPrecision, double verticalPrecision, double eastStdDef, double northStdDef, double elevationStdDef, double longitudeStdDef, double latitudeStdDef, double ellipsoidHeightStdDef, double hdopStdDef, double pdopStdDef, double vdopStdDef, double gdopStdDef, double horizontalPrecisionStdDef, double verticalPrecisionStdDef, int antennaId, System.DateTime timestamp, int ownerId, DatabaseContext context, bool isReadOnly)
    {
        this.context = context;
        this.isReadOnly = isReadOnly;
        this.measurement = new StoredGnssMeasurement(id, name, chainage, globalChainage, deltaHeight, deltaLateral, east, north, elevation, longitude, latitude, ellipsoidHeight, solutionType, hdop, pdop, vdop, gdop, epoch, satelliteCount, horizontalPrecision, verticalPrecision, eastStdDef, northStdDef, elevationStdDef, longitudeStdDef, latitudeStdDef, ellipsoidHeightStdDef, hdopStdDef, pdopStdDef, vdopStdDef, gdopStdDef, horizontalPrecisionStdDef, verticalPrecisionStdDef, antennaId, timestamp, ownerId, context, isReadOnly);
    }

    /// <summary>
    /// Adopts an already loaded measurement; FromReader takes this path.
    /// </summary>
    public GnssLinePointEntity(StoredGnssMeasurement measurement, DatabaseContext context, bool isReadOnly)
    {
        this.linkTable = StringTable.pao(142605);
        this.context = context;
        this.isReadOnly = isReadOnly;
        this.measurement = measurement;
    }

    /// <summary>
    /// Creates an empty shell that needs Init before use; Delete does nothing while measurement is
    /// null.
    /// </summary>
    public GnssLinePointEntity(DatabaseContext context, bool isReadOnly)
    {
        this.linkTable = StringTable.pao(142598);
        this.context = context;
        this.isReadOnly = isReadOnly;
        this.measurement = null;
    }

    #region Внутренняя реализация

    /// <summary>
    /// Adopts an existing measurement and runs one statement tying it to the line; the command is
    /// disposed in finally, but Close runs only on success.
    /// </summary>
    private void InitFromMeasurement(MeasureLine line, AlneLor.Data.Cylenix.GnssMeasurement gnssMeasurement)
    {
        // Stays 0 when line is null or not IIdentifiable, so the statement then carries line id 0.
        int lineId = default;
        if (line != null)
        {
            if (line is IIdentifiable identifiableLine)
            {
                lineId = identifiableLine.Id;
            }
            else
                lineId = default;
        }

        // A measurement that is not a StoredGnssMeasurement becomes null here and is rejected
        // before any link row is written.
        StoredGnssMeasurement storedMeasurement = gnssMeasurement as StoredGnssMeasurement;
        if (storedMeasurement == null)
            throw new ArgumentException(nameof(gnssMeasurement));
        var command = default(DbCommand);
        this.measurement = storedMeasurement;
        var measurementId = default(int);
        if (this.measurement != null)
        {
            measurementId = this.measurement.Id;
        }

        try
        {
            command = this.context.DbManager.Open(true);
            // The text is built by concatenation, with string-table pieces between linkTable,
            // GetTableName(), the line id and the measurement id. Example: line id 7 and
            // measurement id 42 appear as the digits 7 and 42 in the text.
            var sql = new System.Text.StringBuilder();
            sql.Append(StringTable.pao(142626));
            sql.Append(this.linkTable);
            sql.Append(StringTable.pao(142645));
            sql.Append(GetTableName());
            sql.Append(StringTable.pao(142643));
            sql.Append(lineId.ToString());
            sql.Append(StringTable.pao(142658));
            sql.Append(measurementId.ToString());
            sql.Append(StringTable.pao(142656));
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        this.context.DbManager.Close();
    }

    /// <summary>
    /// Creates a new measurement and initializes it with all values and the antenna, then runs the
    /// same kind of statement as InitFromMeasurement using its own string-table pieces.
    /// </summary>
    private void InitNew(MeasureLine line, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double east, double north, double elevation, double longitude, double latitude, double ellipsoidHeight, GNSS_SolutionType solutionType, double hdop, double pdop, double vdop, double gdop, int epoch, int satelliteCount, double horizontalPrecision, double verticalPrecision, double eastStdDef, double northStdDef, double elevationStdDef, double longitudeStdDef, double latitudeStdDef, double ellipsoidHeightStdDef, double hdopStdDef, double pdopStdDef, double vdopStdDef, double gdopStdDef, double horizontalPrecisionStdDef, double verticalPrecisionStdDef, AlneLor.Data.Cylenix.GnssAntenna antenna, System.DateTime timestamp)
    {
        int lineId = default;
        if (line != null)
        {
            if (line is IIdentifiable identifiableLine)
            {
                lineId = identifiableLine.Id;
            }
            else
                lineId = default;
        }

        int measurementId = default;
        var command = default(DbCommand);
        try
        {
            // The connection is opened before the new measurement is initialized, so its Init runs
            // while this command is open.
            command = this.context.DbManager.Open(true);
            // The new measurement is built with read-only false, whatever this entity's flag is.
            this.measurement = new StoredGnssMeasurement(this.context, false);
            this.measurement.Init(name, chainage, globalChainage, deltaHeight, deltaLateral, east, north, elevation, longitude, latitude, ellipsoidHeight, solutionType, hdop, pdop, vdop, gdop, epoch, satelliteCount, horizontalPrecision, verticalPrecision, eastStdDef, northStdDef, elevationStdDef, longitudeStdDef, latitudeStdDef, ellipsoidHeightStdDef, hdopStdDef, pdopStdDef, vdopStdDef, gdopStdDef, horizontalPrecisionStdDef, verticalPrecisionStdDef, antenna, timestamp);
            // Id is read after Init, so the statement uses whatever Id Init leaves on the
            // measurement.
            measurementId = this.measurement.Id;
            var sql = new System.Text.StringBuilder();
            sql.Append(StringTable.pao(142684));
            sql.Append(this.linkTable);
            sql.Append(StringTable.pao(142703));
            sql.Append(GetTableName());
            sql.Append(StringTable.pao(142701));
            sql.Append(lineId.ToString());
            sql.Append(StringTable.pao(142716));
            sql.Append(measurementId.ToString());
            sql.Append(StringTable.pao(142714));
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        // Reached only when no exception occurs; the finally above only disposes the command.
        this.context.DbManager.Close();
    }

    /// <summary>
    /// Static, so the point table name is available without an instance; both link statements embed
    /// it.
    /// </summary>
    public static string GetTableName()
    {
        return StringTable.pao(142710);
    }

    #endregion Внутренняя реализация

    /// <summary>
    /// Returns null for a null reader or when StoredGnssMeasurement.FromReader yields null;
    /// otherwise it wraps the measurement read from the current row, and linkTable comes from the
    /// adopting constructor.
    /// </summary>
    public static GnssLinePointEntity FromReader(System.Data.Common.DbDataReader reader, DatabaseContext context, bool isReadOnly)
    {
        if (reader == null) return null;
        var storedMeasurement = StoredGnssMeasurement.FromReader(reader, context, isReadOnly);
        if (storedMeasurement != null) return new GnssLinePointEntity(storedMeasurement, context, isReadOnly);
        return null;
    }

    /// <summary>
    /// This and each property below read and write the wrapped measurement directly, so any change
    /// lands on it at once.
    /// </summary>
    public override double Chainage
    {
        get => measurement.Chainage;
        set => measurement.Chainage = value;
    }

    public override double GlobalChainage
    {
        get => measurement.GlobalChainage;
        set => measurement.GlobalChainage = value;
    }

    public override double DeltaHeight
    {
        get => measurement.DeltaHeight;
        set => measurement.DeltaHeight = value;
    }

    public override double DeltaLateral
    {
        get => measurement.DeltaLateral;
        set => measurement.DeltaLateral = value;
    }

    public override double East
    {
        get { return measurement.East; }
        set { measurement.East = value; }
    }

    public override double North
    {
        get { return measurement.North; }
        set { measurement.North = value; }
    }

    public override double Elevation
    {
        get { return measurement.Elevation; }
        set { measurement.Elevation = value; }
    }

    public override double Longitude
    {
        get { return measurement.Longitude; }
        set { measurement.Longitude = value; }
    }

    public override double Latitude
    {
        get { return measurement.Latitude; }
        set { measurement.Latitude = value; }
    }

    public override double EllipsoidHeight
    {
        get { return measurement.EllipsoidHeight; }
        set { measurement.EllipsoidHeight = value; }
    }

    public override GNSS_SolutionType SolutionType
    {
        get { return measurement.SolutionType; }
        set { measurement.SolutionType = value; }
    }

    public override double HDOP
    {
        get { return measurement.HDOP; }
        set { measurement.HDOP = value; }
    }

    public override double PDOP
    {
        get { return measurement.PDOP; }
        set { measurement.PDOP = value; }
    }

    public override double VDOP
    {
        get { return measurement.VDOP; }
        set { measurement.VDOP = value; }
    }

    public override double GDOP
    {
        get { return measurement.GDOP; }
        set { measurement.GDOP = value; }
    }

    public override int Epoch
    {
        get { return measurement.Epoch; }
        set { measurement.Epoch = value; }
    }

    public override double HorizontalPrecision
    {
        get { return measurement.HorizontalPrecision; }
        set { measurement.HorizontalPrecision = value; }
    }

    public override double VerticalPrecision
    {
        get { return measurement.VerticalPrecision; }
        set { measurement.VerticalPrecision = value; }
    }

    public override int SatelliteCount
    {
        get { return measurement.SatelliteCount; }
        set { measurement.SatelliteCount = value; }
    }

    public override AlneLor.Data.Cylenix.GnssAntenna Antenna
    {
        get { return measurement.Antenna; }
        set { measurement.Antenna = value; }
    }

    /// <summary>
    /// The wrapped measurement's Id, the same value used in the link and delete statements.
    /// </summary>
    public int Id => measurement.Id;

    public override string Name
    {
        get { return measurement.Name; }
        set { measurement.Name = value; }
    }

    public override DateTime Timestamp
    {
        get { return measurement.Timestamp; }
        set { measurement.Timestamp = value; }
    }

    /// <summary>
    /// Equality and hashing are both delegated to the wrapped measurement.
    /// </summary>
    public override bool Equals(object obj)
    {
        return measurement.Equals(obj);
    }

    public override int GetHashCode()
    {
        return measurement.GetHashCode();
    }

    #region Точностные характеристики

    /// <summary>
    /// The standard-deviation properties follow the same pass-through pattern.
    /// </summary>
    public override double East_StdDef
    {
        get { return measurement.East_StdDef; }
        set { measurement.East_StdDef = value; }
    }

    public override double North_StdDef
    {
        get { return measurement.North_StdDef; }
        set { measurement.North_StdDef = value; }
    }

    public override double Elevation_StdDef
    {
        get { return measurement.Elevation_StdDef; }
        set { measurement.Elevation_StdDef = value; }
    }

    public override double Longitude_StdDef
    {
        get { return measurement.Longitude_StdDef; }
        set { measurement.Longitude_StdDef = value; }
    }

    public override double Latitude_StdDef
    {
        get { return measurement.Latitude_StdDef; }
        set { measurement.Latitude_StdDef = value; }
    }

    public override double EllipsoidHeight_StdDef
    {
        get { return measurement.EllipsoidHeight_StdDef; }
        set { measurement.EllipsoidHeight_StdDef = value; }
    }

    public override double HDOP_StdDef
    {
        get { return measurement.HDOP_StdDef; }
        set { measurement.HDOP_StdDef = value; }
    }

    public override double PDOP_StdDef
    {
        get { return measurement.PDOP_StdDef; }
        set { measurement.PDOP_StdDef = value; }
    }

    public override double VDOP_StdDef
    {
        get { return measurement.VDOP_StdDef; }
        set { measurement.VDOP_StdDef = value; }
    }

    public override double GDOP_StdDef
    {
        get { return measurement.GDOP_StdDef; }
        set { measurement.GDOP_StdDef = value; }
    }

    public override double HorizontalPrecision_StdDef
    {
        get { return measurement.HorizontalPrecision_StdDef; }
        set { measurement.HorizontalPrecision_StdDef = value; }
    }

    public override double VerticalPrecision_StdDef
    {
        get { return measurement.VerticalPrecision_StdDef; }
        set { measurement.VerticalPrecision_StdDef = value; }
    }

    #endregion Точностные характеристики

    /// <summary>
    /// Does nothing when no measurement is attached.
    /// </summary>
    public override void Delete()
    {
        if (this.measurement != null)
        {
            var command = default(DbCommand);
            try
            {
                command = this.context.DbManager.Open(true);
                var sql = new System.Text.StringBuilder();
                // The statement is keyed only by the measurement id within linkTable, and the
                // manager closes before the measurement's own Delete.
                sql.Append(StringTable.pao(142623));
                sql.Append(this.linkTable);
                sql.Append(StringTable.pao(142610));
                sql.Append(this.measurement.Id.ToString());
                sql.Append(StringTable.pao(142629));
                command.CommandText = sql.ToString();
                command.ExecuteNonQuery();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            this.context.DbManager.Close();
            // The measurement is deleted after the link statement and after Close, so the link
            // side is handled first.
            this.measurement.Delete();
        }
    }

    /// <summary>
    /// Creates a brand-new measurement through InitNew.
    /// </summary>
    public override void Init(MeasureLine line, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double east, double north, double elevation, double longitude, double latitude, double ellipsoidHeight, GNSS_SolutionType solutionType, double hdop, double pdop, double vdop, double gdop, int epoch, int satelliteCount, double horizontalPrecision, double verticalPrecision, double eastStdDef, double northStdDef, double elevationStdDef, double longitudeStdDef, double latitudeStdDef, double ellipsoidHeightStdDef, double hdopStdDef, double pdopStdDef, double vdopStdDef, double gdopStdDef, double horizontalPrecisionStdDef, double verticalPrecisionStdDef, AlneLor.Data.Cylenix.GnssAntenna antenna, DateTime timestamp)
    {
        InitNew(line, name, chainage, globalChainage, deltaHeight, deltaLateral, east, north, elevation, longitude, latitude, ellipsoidHeight, solutionType, hdop, pdop, vdop, gdop, epoch, satelliteCount, horizontalPrecision, verticalPrecision, eastStdDef, northStdDef, elevationStdDef, longitudeStdDef, latitudeStdDef, ellipsoidHeightStdDef, hdopStdDef, pdopStdDef, vdopStdDef, gdopStdDef, horizontalPrecisionStdDef, verticalPrecisionStdDef, antenna, timestamp);
    }

    /// <summary>
    /// Adopts an existing measurement; anything other than a StoredGnssMeasurement throws
    /// ArgumentException.
    /// </summary>
    public override void Init(MeasureLine line, AlneLor.Data.Cylenix.GnssMeasurement gnssMeasurement)
    {
        InitFromMeasurement(line, gnssMeasurement);
    }
}
