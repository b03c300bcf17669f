using System;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms.PointMeasurements;
using AlneLor.Conversions;
using Constants = AlneLor.TalvoDor.Constants;


/// <summary>
/// Koordinatenpunktmessung mit Datenbankanbindung
/// </summary>
internal class DbCoordinatePointMeasurement : CoordinatePointMeasurement, IIdentifiable
{
    /// <summary>
    /// Datenbankkontext
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// Zugrunde liegende Messung
    /// </summary>
    private readonly PointCoordinate _coordinatePointMeasurement;


    /// <summary>
    /// Konstruktor innerhalb der Klasse
    /// </summary>
    /// <param name="coordinatePointMeasurement"></param>
    /// <param name="sqLiteUtils"></param>
    public DbCoordinatePointMeasurement(PointCoordinate coordinatePointMeasurement, DatabaseContext sqLiteUtils)
    {
        databaseContext = sqLiteUtils;
        _coordinatePointMeasurement = coordinatePointMeasurement;
    }

    public DbCoordinatePointMeasurement(DatabaseContext sqLiteUtils, bool init)
    {
        databaseContext = sqLiteUtils;
        // The init flag is passed straight to the new stored PointCoordinate; Clone passes false
        // so that it can fill the copy through Init.
        _coordinatePointMeasurement = new PointCoordinate(sqLiteUtils, init);
    }

    /// <summary>
    /// Initialisiert den Koordiantenpunkt
    /// </summary>
    /// <param name="name"></param>
    /// <param name="chainage"></param>
    /// <param name="deltaLateral"></param>
    /// <param name="deltaHeight"></param>
    public override void Init(string name, double chainage, double deltaLateral, double deltaHeight)
    {
        _coordinatePointMeasurement.Init(name, chainage, deltaLateral, deltaHeight);
    }

    /// <summary>
    /// Messtyp
    /// </summary>
    public override ImuPointMeasurement MeasurementType => ImuPointMeasurement.Coordinate;

    /// <summary>
    /// Löscht das Messung
    /// </summary>
    public override void Delete()
    {
        bool exist = false;
        using (var cmd = databaseContext.DbManager.Open(true))
        {
            // The stored measurement is deleted only when sqlite_master lists a table named
            // "CP_Measurements" + id + "_" + the numeric measurement type. For example, id 12
            // gives "CP_Measurements12_" followed by the Coordinate enum value.
            cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'CP_Measurements" + _coordinatePointMeasurement.Id.ToString() + "_" + Convert.ToInt32(MeasurementType) + "';";

            // The count is exactly 1 only when that table exists, because sqlite_master names are
            // unique per type.
            exist = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
        }
        // Close is called outside the using block, after the command has been disposed, and before
        // Delete runs on the wrapped measurement, which opens its own command.
        databaseContext.DbManager.Close();

        if (exist)
            _coordinatePointMeasurement.Delete();
    }

    /// <summary>
    /// Name des Messpunkts
    /// </summary>
    public override string Name
    {
        get { return _coordinatePointMeasurement.Name; }
        set { _coordinatePointMeasurement.Name = value; }
    }

    /// <summary>
    /// Rechtswert des Messpunkts
    /// </summary>
    public override double East
    {
        get { return _coordinatePointMeasurement.East; }
        set { _coordinatePointMeasurement.East = value; }
    }

    /// <summary>
    /// Hochwert des Messpunkts
    /// </summary>
    public override double North
    {
        get { return _coordinatePointMeasurement.North; }
        set { _coordinatePointMeasurement.North = value; }
    }

    /// <summary>
    /// Höhe des Messpunkts
    /// </summary>
    public override double Elevation
    {
        get { return _coordinatePointMeasurement.Elevation; }
        set { _coordinatePointMeasurement.Elevation = value; }
    }

    /// <summary>
    /// Clont das Objekt
    /// </summary>
    /// <returns>Das geclonte Objekt</returns>
    public override PointMeasurement Clone()
    {
        // The copy gets a new, empty stored measurement, created with init false, and is then
        // filled from this instance. It does not share the wrapped object with the original.
        DbCoordinatePointMeasurement coordinatePointMeasurementEx = new DbCoordinatePointMeasurement(databaseContext, false);

        coordinatePointMeasurementEx.Init(this);

        return coordinatePointMeasurementEx;
    }


    /// <summary>
    /// Gibt die ID zurück
    /// </summary>
    public int Id => _coordinatePointMeasurement.Id;

    /// <summary>
    /// Vergleicht zwei Messungen
    /// </summary>
    /// <param name="obj">Zu vergleichende Messung</param>
    /// <returns>True, wenn das Objekt das geleiche ist</returns>
    public override bool Equals(object obj) { return _coordinatePointMeasurement.Equals(obj); }

    /// <summary>
    /// Gibt den HashCode zurück
    /// </summary>
    /// <returns>Der HashCode</returns>
    public override int GetHashCode() { return _coordinatePointMeasurement.GetHashCode(); }
}


/// <summary>
/// GNSS-Punktmessung mit Datenbankanbindung
/// </summary>
internal class DbGnssPointMeasurement : GnssPointMeasurement, IIdentifiable
{
    /// <summary>
    /// Datenbankkontext
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// Zugrunde liegende Messung
    /// </summary>
    private readonly StoredGnssMeasurement _gnssPointMeasurement;


    /// <summary>
    /// Konstruktor innerhalb der Klasse
    /// </summary>
    /// <param name="gnssPointMeasurement"></param>
    /// <param name="sqLiteUtils"></param>
    public DbGnssPointMeasurement(StoredGnssMeasurement gnssPointMeasurement, DatabaseContext sqLiteUtils)
    {
        databaseContext = sqLiteUtils;
        _gnssPointMeasurement = gnssPointMeasurement;
    }

    public DbGnssPointMeasurement(DatabaseContext sqLiteUtils, bool init)
    {
        databaseContext = sqLiteUtils;
        // Here too the init flag goes to the new stored GNSS measurement; Clone passes false.
        _gnssPointMeasurement = new StoredGnssMeasurement(sqLiteUtils, init);
    }

    /// <summary>
    /// Abstand in Lagerichtung
    /// </summary>
    public override double Chainage
    {
        get { return _gnssPointMeasurement.Chainage; }
        set { _gnssPointMeasurement.Chainage = value; }
    }


    /// <summary>
    /// Globaler Abstand in Lagerichtung
    /// </summary>
    public override double GlobalChainage
    {
        get { return _gnssPointMeasurement.GlobalChainage; }
        set { _gnssPointMeasurement.GlobalChainage = value; }
    }

    /// <summary>
    /// Hoch-Koordinate
    /// </summary>
    public override double DeltaHeight
    {
        get { return _gnssPointMeasurement.DeltaHeight; }
        set { _gnssPointMeasurement.DeltaHeight = value; }
    }

    /// <summary>
    /// Quer-Koordinate
    /// </summary>
    public override double DeltaLateral
    {
        get { return _gnssPointMeasurement.DeltaLateral; }
        set { _gnssPointMeasurement.DeltaLateral = value; }
    }

    /// <summary>
    /// Messtyp
    /// </summary>
    public override ImuPointMeasurement MeasurementType => ImuPointMeasurement.Gnss;

    /// <summary>
    /// Löscht das Messung
    /// </summary>
    public override void Delete()
    {
        bool exist = false;
        using (var cmd = databaseContext.DbManager.Open(true))
        {
            // The name pattern and existence check are the same as in the coordinate wrapper, but
            // they use the Gnss type value, so each measurement type checks its own table.
            cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'CP_Measurements" + _gnssPointMeasurement.Id.ToString() + "_" + Convert.ToInt32(MeasurementType) + "';";

            exist = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
        }
        // The database is closed before the wrapped measurement deletes itself, so the two
        // accesses do not overlap.
        databaseContext.DbManager.Close();

        if (exist)
            _gnssPointMeasurement.Delete();
    }

    /// <summary>
    /// Name des Messpunkts
    /// </summary>
    public override string Name
    {
        get { return _gnssPointMeasurement.Name; }
        set { _gnssPointMeasurement.Name = value; }
    }

    /// <summary>
    /// Rechtswert des Messpunkts
    /// </summary>
    public override double East
    {
        get { return _gnssPointMeasurement.East; }
        set { _gnssPointMeasurement.East = value; }
    }

    /// <summary>
    /// Hochwert des Messpunkts
    /// </summary>
    public override double North
    {
        get { return _gnssPointMeasurement.North; }
        set { _gnssPointMeasurement.North = value; }
    }

    /// <summary>
    /// Höhe des Messpunkts
    /// </summary>
    public override double Elevation
    {
        get { return _gnssPointMeasurement.Elevation; }
        set { _gnssPointMeasurement.Elevation = value; }
    }

    /// <summary>
    /// Sigma Rechtswert der vorherigen Messung
    /// </summary>
    public override double East_StdDef
    {
        get { return _gnssPointMeasurement.East_StdDef; }
        set { _gnssPointMeasurement.East_StdDef = value; }
    }

    /// <summary>
    /// Sigma Hochwert der vorherigen Messung
    /// </summary>
    public override double North_StdDef
    {
        get { return _gnssPointMeasurement.North_StdDef; }
        set { _gnssPointMeasurement.North_StdDef = value; }
    }

    /// <summary>
    /// Sigma Höhe der vorherigen Messung
    /// </summary>
    public override double Elevation_StdDef
    {
        get { return _gnssPointMeasurement.Elevation_StdDef; }
        set { _gnssPointMeasurement.Elevation_StdDef = value; }
    }

    /// <summary>
    /// Sigma der Längenangabe
    /// </summary>
    public override double Longitude_StdDef
    {
        get { return _gnssPointMeasurement.Longitude_StdDef; }
        set { _gnssPointMeasurement.Longitude_StdDef = value; }
    }

    /// <summary>
    /// Sigma der Breitenangabe
    /// </summary>
    public override double Latitude_StdDef
    {
        get { return _gnssPointMeasurement.Latitude_StdDef; }
        set { _gnssPointMeasurement.Latitude_StdDef = value; }
    }

    /// <summary>
    /// Sigma der ellipsoidischen Höhe
    /// </summary>
    public override double EllipsoidHeight_StdDef
    {
        get { return _gnssPointMeasurement.EllipsoidHeight_StdDef; }
        set { _gnssPointMeasurement.EllipsoidHeight_StdDef = value; }
    }

    /// <summary>
    /// Längenangabe
    /// </summary>
    public override double Longitude
    {
        get { return _gnssPointMeasurement.Longitude; }
        set { _gnssPointMeasurement.Longitude = value; }
    }

    /// <summary>
    /// Breitenangabe
    /// </summary>
    public override double Latitude
    {
        get { return _gnssPointMeasurement.Latitude; }
        set { _gnssPointMeasurement.Latitude = value; }
    }

    /// <summary>
    /// Ellipsoidische Höhe
    /// </summary>
    public override double EllipsoidHeight
    {
        get { return _gnssPointMeasurement.EllipsoidHeight; }
        set { _gnssPointMeasurement.EllipsoidHeight = value; }
    }

    /// <summary>
    /// Lösungstyp
    /// </summary>
    public override GNSS_SolutionType SolutionType
    {
        get { return _gnssPointMeasurement.SolutionType; }
        set { _gnssPointMeasurement.SolutionType = value; }
    }


    /// <summary>
    /// HDOP = HorizontalDilution of precision
    /// </summary>
    public override double HDOP
    {
        get { return _gnssPointMeasurement.HDOP; }
        set { _gnssPointMeasurement.HDOP = value; }
    }

    /// <summary>
    /// HDOP Standardunsicherheit
    /// </summary>
    public override double HDOP_StdDef
    {
        get { return _gnssPointMeasurement.HDOP_StdDef; }
        set { _gnssPointMeasurement.HDOP_StdDef = value; }
    }

    /// <summary>
    /// PDOP=Positional dilution of precision
    /// </summary>
    public override double PDOP
    {
        get { return _gnssPointMeasurement.PDOP; }
        set { _gnssPointMeasurement.PDOP = value; }
    }

    /// <summary>
    /// PDOP Standardunsicherheit
    /// </summary>
    public override double PDOP_StdDef
    {
        get { return _gnssPointMeasurement.PDOP_StdDef; }
        set { _gnssPointMeasurement.PDOP_StdDef = value; }
    }


    /// <summary>
    /// VDOP = Vertical Dilution of precision
    /// </summary>
    public override double VDOP
    {
        get { return _gnssPointMeasurement.VDOP; }
        set { _gnssPointMeasurement.VDOP = value; }
    }

    /// <summary>
    /// VDOP Standardunsicherheit
    /// </summary>
    public override double VDOP_StdDef
    {
        get { return _gnssPointMeasurement.VDOP_StdDef; }
        set { _gnssPointMeasurement.VDOP_StdDef = value; }
    }

    /// <summary>
    /// GDOP = geometric dilution of precision
    /// </summary>
    public override double GDOP
    {
        get { return _gnssPointMeasurement.GDOP; }
        set { _gnssPointMeasurement.GDOP = value; }
    }

    /// <summary>
    /// GDOP Standardunsicherheit
    /// </summary>
    public override double GDOP_StdDef
    {
        get { return _gnssPointMeasurement.GDOP_StdDef; }
        set { _gnssPointMeasurement.GDOP_StdDef = value; }
    }

    /// <summary>
    /// Epochennummer, die vom Gnss-Empfänger ausgegeben wird
    /// </summary>
    public override int Epoch
    {
        get { return _gnssPointMeasurement.Epoch; }
        set { _gnssPointMeasurement.Epoch = value; }
    }

    /// <summary>
    /// Horizontale Genauigkeit
    /// </summary>
    public override double HorizontalPrecision
    {
        get { return _gnssPointMeasurement.HorizontalPrecision; }
        set { _gnssPointMeasurement.HorizontalPrecision = value; }
    }

    /// <summary>
    /// Horizontale Genauigkeit Standardunsicherheit
    /// </summary>
    public override double HorizontalPrecision_StdDef
    {
        get { return _gnssPointMeasurement.HorizontalPrecision_StdDef; }
        set { _gnssPointMeasurement.HorizontalPrecision_StdDef = value; }
    }


    /// <summary>
    /// Vertikale Genauigkeit
    /// </summary>
    public override double VerticalPrecision
    {
        get { return _gnssPointMeasurement.VerticalPrecision; }
        set { _gnssPointMeasurement.VerticalPrecision = value; }
    }

    /// <summary>
    /// Vertikale Genauigkeit Standardunsicherheit
    /// </summary>
    public override double VerticalPrecision_StdDef
    {
        get { return _gnssPointMeasurement.VerticalPrecision_StdDef; }
        set { _gnssPointMeasurement.VerticalPrecision_StdDef = value; }
    }


    /// <summary>
    /// Anzahl der Trabanten
    /// </summary>
    public override int SatelliteCount
    {
        get { return _gnssPointMeasurement.SatelliteCount; }
        set { _gnssPointMeasurement.SatelliteCount = value; }
    }

    /// <summary>
    /// Antennenobjekt
    /// </summary>
    public override GnssAntenna Antenna
    {
        get { return _gnssPointMeasurement.Antenna; }
        set { _gnssPointMeasurement.Antenna = value; }
    }

    /// <summary>
    /// Zeitstempel, wann die Messung durchgeführt wurde
    /// </summary>
    public override DateTime Timestamp
    {
        get { return _gnssPointMeasurement.Timestamp; }
        set { _gnssPointMeasurement.Timestamp = value; }
    }

    /// <summary>
    /// Clont das Objekt
    /// </summary>
    /// <returns>Das geclonte Objekt</returns>
    public override PointMeasurement Clone()
    {
        // The copy is built on a new stored measurement and filled from this instance through
        // Init.
        DbGnssPointMeasurement gnssPointMeasurementEx = new DbGnssPointMeasurement(databaseContext, false);

        gnssPointMeasurementEx.Init(this);

        return gnssPointMeasurementEx;
    }

    /// <summary>
    /// Gibt die ID zurück
    /// </summary>
    public int Id => _gnssPointMeasurement.Id;


    /// <summary>
    /// Vergleicht die Messung
    /// </summary>
    /// <param name="obj">Objekt, dagegen verglichen wird</param>
    /// <returns>True, wenn die Objekte dasselbe sind</returns>
    public override bool Equals(object obj) { return _gnssPointMeasurement.Equals(obj); }

    /// <summary>
    /// Gibt den HashCode zurück
    /// </summary>
    /// <returns>Der HashCode</returns>
    public override int GetHashCode() { return _gnssPointMeasurement.GetHashCode(); }

    /// <inheritdoc />
    public override void Init(string name, double east, double north, double elevation, double longitude, double latitude, double ellipsoidHeight, double chainage, double globalChainage, double deltaLateral, double deltaHeight, GNSS_SolutionType solutionType, double hdop, double pdop, double vdop, double gdop, int epoch, int satelliteCount, double horizontalPrecision, double verticalPrecision, double east_StdDef, double north_StdDef, double elevation_StdDef, double longitude_StdDef, double latitude_StdDef, double ellipsoidHeight_StdDef, double hdop_StdDef, double pdop_StdDef, double vdop_StdDef, double gdop_StdDef, double horizontalPrecision_StdDef, double verticalPrecision_StdDef, GnssAntenna antenna, DateTime timestamp)
    {
        _gnssPointMeasurement.Init(name, east, north, elevation, longitude, latitude, ellipsoidHeight, chainage, globalChainage, deltaLateral, deltaHeight, solutionType, hdop, pdop, vdop, gdop, epoch, satelliteCount, horizontalPrecision, verticalPrecision, east_StdDef, north_StdDef, elevation_StdDef, longitude_StdDef, latitude_StdDef, ellipsoidHeight_StdDef, hdop_StdDef, pdop_StdDef, vdop_StdDef, gdop_StdDef, horizontalPrecision_StdDef, verticalPrecision_StdDef, antenna, timestamp);
    }
}
/// <summary>
/// Profiler-Punktmessung mit Datenbankanbindung
/// </summary>
internal class DbProfilerPointMeasurement : ProfilerPointMeasurement, IIdentifiable
{
    /// <summary>
    /// Datenbankkontext
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// Zugrunde liegende Messung
    /// </summary>
    private readonly ProfilerPoint _profilerPointMeasurement;



    /// <summary>
    /// Konstruktor des Messpunkts innerhalb der Klasse
    /// </summary>
    /// <param name="profilerPointMeasurement">Punktmesung des Profilers</param>
    /// <param name="sqLiteUtils"></param>
    internal DbProfilerPointMeasurement(ProfilerPoint profilerPointMeasurement, DatabaseContext sqLiteUtils)
    {
        databaseContext = sqLiteUtils;
        _profilerPointMeasurement = profilerPointMeasurement;
    }

    /// <summary>
    /// Überladener Konstruktor (neuer Datensatz)
    /// </summary>
    /// <param name="sqLiteUtils"></param>
    /// <param name="init"></param>
    public DbProfilerPointMeasurement(DatabaseContext sqLiteUtils, bool init)
    {
        databaseContext = sqLiteUtils;
        _profilerPointMeasurement = new ProfilerPoint(sqLiteUtils, init);
    }

    /// <summary>
    /// Initialisiert die Punktmessung des Profilers
    /// </summary>
    /// <param name="east">Rechtswert</param>
    /// <param name="chainage">Stationierung</param>
    /// <param name="code">Code des Punktes</param>
    /// <param name="name">Name des Punkts</param>
    /// <param name="north">Hochwert</param>
    /// <param name="elevation">Höhe des Punktes</param>
    /// <param name="angle">Winkel</param>
    /// <param name="distance">Distanz</param>
    /// <param name="east_StdDef">Sigma der Rechtswertes</param>
    /// <param name="north_StdDef">Sigma des Hochwertes</param>
    /// <param name="elevation_StdDef">Sigma der Höhe</param>
    /// <param name="deltaHeight">Vertikalkoordinate</param>
    /// <param name="deltaLateral">Horizontalkoordiante</param>
    /// <param name="globalChainage">Globale Stationierung des Punkts</param>
    /// <param name="inclination">Neigung</param>
    /// <param name="gauge">Spurbreite</param>
    /// <param name="cantMeas">Gemessene Überhöhung</param>
    /// <param name="cantRef">Referenz Überhöhung</param>
    /// <param name="timestamp">Zeitstempel der Messung</param>
    /// <param name="targetOffsetOrigin">Ursprung des Offsets</param>
    /// <param name="profiler">Objekt des Profilers</param>
    /// <param name="profilerCalibration">Kallibierungsobjekt des Profilers</param>
    /// <param name="target">Zielobjekt</param>
    /// <param name="trolleyOrientation">Orientierung des Trolleys</param>
    public override void Init(double east, double chainage, string code, string name, double north, double elevation, double angle, double distance, double east_StdDef, double north_StdDef, double elevation_StdDef, double deltaHeight, double deltaLateral, double globalChainage, double inclination, double gauge, double cantMeas, double cantRef, DateTime timestamp, TargetOffsetOrigin targetOffsetOrigin, Profiler profiler, ProfilerCalibration profilerCalibration, Target target, TrolleyOrientation trolleyOrientation)
    {
        // The two arguments before the trolley orientation are always passed as null here, because
        // this overload has no parameters for them.
        _profilerPointMeasurement.Init(east, chainage, code, name, north, elevation, angle, distance, east_StdDef, north_StdDef, elevation_StdDef, deltaHeight, deltaLateral, globalChainage, inclination, gauge, cantMeas, cantRef, timestamp, targetOffsetOrigin, profiler, profilerCalibration, target, null, null, trolleyOrientation);
    }


    #region abstract Member

    /// <summary>
    /// Messtyp
    /// </summary>
    public override ImuPointMeasurement MeasurementType => ImuPointMeasurement.Profiler;

    /// <summary>
    /// Löscht das Messung
    /// </summary>
    public override void Delete()
    {
        bool exist = false;
        using (var cmd = databaseContext.DbManager.Open(true))
        {
            // The name pattern and existence check are the same as in the other wrappers, but they
            // use the Profiler type value.
            cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'CP_Measurements" + _profilerPointMeasurement.Id + "_" + Convert.ToInt32(MeasurementType) + "';";

            exist = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
        }
        // The database is closed before the wrapped profiler point runs its own Delete.
        databaseContext.DbManager.Close();

        if (exist)
            _profilerPointMeasurement.Delete();
    }

    /// <summary>
    /// Name des Messpunkts
    /// </summary>
    public override string Name
    {
        get { return _profilerPointMeasurement.Name; }
        set { _profilerPointMeasurement.Name = value; }
    }

    /// <summary>
    /// Rechtswert des Messpunkts
    /// </summary>
    public override double East
    {
        get { return _profilerPointMeasurement.East; }
        set { _profilerPointMeasurement.East = value; }
    }

    /// <summary>
    /// Hochwert des Messpunkts
    /// </summary>
    public override double North
    {
        get { return _profilerPointMeasurement.North; }
        set { _profilerPointMeasurement.North = value; }
    }

    /// <summary>
    /// Höhe des Messpunkts
    /// </summary>
    public override double Elevation
    {
        get { return _profilerPointMeasurement.Elevation; }
        set { _profilerPointMeasurement.Elevation = value; }
    }

    #endregion

    /// <summary>
    /// Clont das Objekt
    /// </summary>
    /// <returns>Das geclonte Objekt</returns>
    public override PointMeasurement Clone()
    {
        // The copy is built on a new stored profiler point and filled from this instance through
        // Init.
        DbProfilerPointMeasurement profilerPointMeasurementEx = new DbProfilerPointMeasurement(databaseContext, false);

        profilerPointMeasurementEx.Init(this);

        return profilerPointMeasurementEx;
    }





    #region Member

    /// <summary>
    /// Abstand in Lagerichtung
    /// </summary>
    public override double Chainage
    {
        get { return _profilerPointMeasurement.Chainage; }
        set { _profilerPointMeasurement.Chainage = value; }
    }


    /// <summary>
    /// Globaler Abstand in Lagerichtung
    /// </summary>
    public override double GlobalChainage
    {
        get { return _profilerPointMeasurement.GlobalChainage; }
        set { _profilerPointMeasurement.GlobalChainage = value; }
    }

    /// <summary>
    /// Code für die Punktbeschreibung
    /// </summary>
    public override string Code
    {
        get { return _profilerPointMeasurement.Code; }
        set { _profilerPointMeasurement.Code = value; }
    }


    /// <summary>
    /// Zeitpunkt, wann die Messung stattfand
    /// </summary>
    public override DateTime Timestamp
    {
        get { return _profilerPointMeasurement.Timestamp; }
        set { _profilerPointMeasurement.Timestamp = value; }
    }


    /// <summary>
    /// Profiler der Messung
    /// </summary>
    public override Profiler Profiler
    {
        get { return _profilerPointMeasurement.Profiler; }
        set { _profilerPointMeasurement.Profiler = value; }
    }

    /// <summary>
    /// Kalibrierung des Profilers
    /// </summary>
    public override ProfilerCalibration ProfilerCalibration
    {
        get { return _profilerPointMeasurement.ProfilerCalibration; }
        set { _profilerPointMeasurement.ProfilerCalibration = value; }
    }


    /// <summary>
    /// Zielpunkt der Messvorrichtung
    /// </summary>
    public override Target Target
    {
        get { return _profilerPointMeasurement.Target; }
        set { _profilerPointMeasurement.Target = value; }
    }

    /// <summary>
    /// Distanz vom Zielpunkt bis zum Messvorrichtungsanfang
    /// </summary>
    public override double Distance
    {
        get { return _profilerPointMeasurement.Distance; }
        set { _profilerPointMeasurement.Distance = value; }
    }

    /// <summary>
    /// Richtungswinkel
    /// </summary>
    public override double Angle
    {
        get { return _profilerPointMeasurement.Angle; }
        set { _profilerPointMeasurement.Angle = value; }
    }

    /// <summary>
    /// Orientierung des Trolleys
    /// </summary>
    public override TrolleyOrientation TrolleyOri
    {
        get { return _profilerPointMeasurement.TrolleyOri; }
        set { _profilerPointMeasurement.TrolleyOri = value; }
    }

    /// <summary>
    /// Rechtswert des Referenzpunktes
    /// </summary>
    public override double RefEast
    {
        get { return _profilerPointMeasurement.RefEast; }
        set { _profilerPointMeasurement.RefEast = value; }
    }

    /// <summary>
    /// Hochwert des Referenzpunktes
    /// </summary>
    public override double RefNorth
    {
        get { return _profilerPointMeasurement.RefNorth; }
        set { _profilerPointMeasurement.RefNorth = value; }
    }

    /// <summary>
    /// Höhe des Referenzpunktes
    /// </summary>
    public override double RefElevation
    {
        get { return _profilerPointMeasurement.RefElevation; }
        set { _profilerPointMeasurement.RefElevation = value; }
    }


    /// <summary>
    /// Quer-Koordinate
    /// </summary>
    public override double DeltaLateral
    {
        get { return _profilerPointMeasurement.DeltaLateral; }
        set { _profilerPointMeasurement.DeltaLateral = value; }
    }

    /// <summary>
    /// Hoch-Koordinate
    /// </summary>
    public override double DeltaHeight
    {
        get { return _profilerPointMeasurement.DeltaHeight; }
        set { _profilerPointMeasurement.DeltaHeight = value; }
    }

    /// <summary>
    /// Neigung
    /// </summary>
    public override double Inclination
    {
        get { return _profilerPointMeasurement.Inclination; }
        set { _profilerPointMeasurement.Inclination = value; }
    }

    /// <summary>
    /// Spurbreite
    /// </summary>
    public override double Gauge
    {
        get { return _profilerPointMeasurement.Gauge; }
        set { _profilerPointMeasurement.Gauge = value; }
    }

    /// <summary>
    /// Gemessene Überhöhung
    /// </summary>
    public override double CantMeas
    {
        get { return _profilerPointMeasurement.CantMeas; }
        set { _profilerPointMeasurement.CantMeas = value; }
    }

    /// <summary>
    /// Referenz Überhöhung
    /// </summary>
    public override double CantRef
    {
        get { return _profilerPointMeasurement.CantRef; }
        set { _profilerPointMeasurement.CantRef = value; }
    }

    /// <summary>
    /// Ursprung des Profiler-Offsets
    /// </summary>
    public override TargetOffsetOrigin ProfilerOffsetOrigin
    {
        get { return _profilerPointMeasurement.ProfilerOffsetOrigin; }
        set { _profilerPointMeasurement.ProfilerOffsetOrigin = value; }
    }

    /// <summary>
    /// Gibt die ID zurück
    /// </summary>
    public int Id => _profilerPointMeasurement.Id;

    #endregion

    #region Funktionen

    /// <summary>
    /// Überprüft, ob das geforderte Objekt gleich dem aktuellen ist
    /// </summary>
    /// <param name="obj">Objekt das überprüft wird</param>
    /// <returns>True, wenn das Objekt gleich dem aktuellen ist</returns>
    public override bool Equals(object obj)
    {
        return _profilerPointMeasurement.Equals(obj);
    }


    /// <summary>
    /// Gibt den HashCode zurück
    /// </summary>
    /// <returns>Der HashCode</returns>
    public override int GetHashCode()
    {
        return _profilerPointMeasurement.GetHashCode();
    }

    #endregion
}

/// <summary>
/// Relative Koordinatenpunktmessung mit Datenbankanbindung
/// </summary>
internal class DbRelativeCoordinatePointMeasurement : RelativeCoordinatePointMeasurement, IIdentifiable
{
    #region fields

    /// <summary>
    /// Datenbankspeicher
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// Kennzeichen für neue Datensätze
    /// </summary>
    protected bool isNew;


    /// <summary>
    /// Autoincrement-ID
    /// </summary>
    private int _id;

    /// <summary>
    /// Attribut-Flags
    /// </summary>
    private int _attributeFlags = 0;

    /// <summary>
    /// Name des Messpunkts
    /// </summary>
    private string _name;

    /// <summary>
    /// Code des Messpunkts
    /// </summary>
    private string _code;

    /// <summary>
    /// Rechtswert
    /// </summary>
    private double _east;

    /// <summary>
    /// Hochwert
    /// </summary>
    private double _north;

    /// <summary>
    /// Höhe
    /// </summary>
    private double _elevation;

    /// <summary>
    /// Querkoordinate
    /// </summary>
    private double _deltaLateral;

    /// <summary>
    /// Höhenkoordinate
    /// </summary>
    private double _deltaElevation;

    /// <summary>
    /// Stationierung
    /// </summary>
    private double _chainage;

    /// <summary>
    /// Globale Stationierung
    /// </summary>
    private double _globalChainage;

    /// <summary>
    /// Aufnahmezeitpunkt
    /// </summary>
    private DateTime _timestamp;

    /// <summary>
    /// Tabelle der Messpunkte
    /// </summary>
    private readonly string _tableSuffixMeaMeth = "_" + Convert.ToInt32(ImuPointMeasurement.RelativeCoordinate);

    #endregion


    #region ctors

    /// <summary>
    /// Neuer unvollständiger Messpunkt, der über Read aus der Datenbank geladen wird
    /// </summary>
    /// <param name="sqLiteUtils">Datenbank</param>
    /// <param name="alreadyLinked">Kennzeichen für neue Datensätze</param>
    public DbRelativeCoordinatePointMeasurement(DatabaseContext sqLiteUtils, bool alreadyLinked)
    {
        // The second flag is accepted but not kept here; the isNew field is not set by either
        // constructor.
        databaseContext = sqLiteUtils;
    }

    /// <summary>
    /// Erzeugt einen neuen Messpunkt mit einigen Werten gefüllt
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="code"></param>
    /// <param name="chainage"></param>
    /// <param name="globalChainage"></param>
    /// <param name="east"></param>
    /// <param name="north"></param>
    /// <param name="elevation"></param>
    /// <param name="deltaLateral"></param>
    /// <param name="deltaElevation"></param>
    /// <param name="timestamp"></param>
    /// <param name="attributeFlags"></param>
    /// <param name="sqLiteUtils"></param>
    /// <param name="alreadyLinked"></param>
    public DbRelativeCoordinatePointMeasurement(int id, string name, string code, double chainage, double globalChainage,
        double east, double north, double elevation, double deltaLateral, double deltaElevation, DateTime timestamp,
        int attributeFlags, DatabaseContext sqLiteUtils, bool alreadyLinked)
        : this(sqLiteUtils, alreadyLinked)
    {
        // Values from the database are assigned directly to the fields without any UPDATE, because
        // the row already exists with these values.
        SetAttributeFlags(attributeFlags);
        _id = id;
        _name = name;
        _code = code;
        _chainage = chainage;
        _globalChainage = globalChainage;
        _deltaLateral = deltaLateral;
        _deltaElevation = deltaElevation;
        _east = east;
        _north = north;
        _elevation = elevation;
        _timestamp = timestamp;
    }

    /// <summary>
    /// Initialisiert den Punkt des RalativeCoordinatePointMeasurement
    /// </summary>
    /// <param name="name">Name des Punkts</param>
    /// <param name="code">Code des Punkts</param>
    /// <param name="chainage">Stationierung des Punktes</param>
    /// <param name="globalChainage">Globale Stationierung des Punktes</param>
    /// <param name="east">Rechtswert</param>
    /// <param name="north">Hochwert</param>
    /// <param name="elevation">Höhe des Punktes</param>
    /// <param name="deltaLateral">Querkoordinate des Punktes</param>
    /// <param name="deltaElevation">Höhenkoordinate des Punktes</param>
    /// <param name="timestamp">Zeitpunkt der Messung</param>
    public override void Init(string name, string code, double chainage, double globalChainage, double east, double north,
        double elevation, double deltaLateral, double deltaElevation, DateTime timestamp)
    {

        // Every call through Init inserts a new row, so calling it twice on one instance creates
        // two rows and keeps the id of the last one.
        InitIntern(name, code, chainage, globalChainage, east, north, elevation, deltaLateral, deltaElevation, timestamp);
    }


    /// <summary>
    /// Initialisiert den Punkt des RalativeCoordinatePointMeasurement und legt ihn in der Datenbank an
    /// </summary>
    /// <param name="name">Name des Punkts</param>
    /// <param name="code">Code des Punkts</param>
    /// <param name="chainage">Stationierung des Punktes</param>
    /// <param name="globalChainage">Globale Stationierung des Punktes</param>
    /// <param name="east">Rechtswert</param>
    /// <param name="north">Hochwert</param>
    /// <param name="elevation">Höhe des Punktes</param>
    /// <param name="deltaLateral">Querkoordinate des Punktes</param>
    /// <param name="deltaElevation">Höhenkoordinate des Punktes</param>
    /// <param name="timestamp">Zeitpunkt der Messung</param>

    private void InitIntern(string name, string code, double chainage, double globalChainage, double east, double north,
                                                double elevation, double deltaLateral, double deltaElevation, DateTime timestamp)
    {
        // New records always start with the default flags of 0, no matter what flags were set
        // before.
        _attributeFlags = GetDefaultAttributeFlags();
        _chainage = chainage;
        _globalChainage = globalChainage;
        _name = name;
        _code = code;
        _east = east;
        _north = north;
        _elevation = elevation;
        _deltaLateral = deltaLateral;
        _deltaElevation = deltaElevation;
        _timestamp = timestamp;
        using (var cmd = databaseContext.DbManager.Open(true))
        {
            // The table name is "_" followed by the numeric RelativeCoordinate type. The column
            // list comes from TableName() and must match the order of the VALUES. Name and code
            // are bound as parameters, while numbers are formatted with the context's NumberFormat
            // so that the decimal separator suits SQL. For example, 12.5 must be written as
            // "12.5", not "12,5". The timestamp is stored as the long value from
            // TimestampConverter.ToLongDB.
            cmd.CommandText = "INSERT INTO " + _tableSuffixMeaMeth + " (" + TableName() + ") VALUES (@name, @code, " + _chainage.ToString(databaseContext.NumberFormat) + ", " + _globalChainage.ToString(databaseContext.NumberFormat) + ", " + _east.ToString(databaseContext.NumberFormat) + ", " + _north.ToString(databaseContext.NumberFormat) + ", " + _elevation.ToString(databaseContext.NumberFormat) + ", " + _deltaLateral.ToString(databaseContext.NumberFormat) + ", " + _deltaElevation.ToString(databaseContext.NumberFormat) + ", " + TimestampConverter.ToLongDB(_timestamp).ToString() + ", " + _attributeFlags + ");";
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", _name));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", _code));

            // The id is read back only when a row was inserted. Otherwise it keeps its previous
            // value, which is 0 for a new instance.
            if (cmd.ExecuteNonQuery() != 0)
            {
                // The id is looked up through last_insert_rowid on the same command, before Close,
                // so it refers to the row just inserted. It reads m_id instead of assuming that
                // m_id equals the ROWID.
                cmd.CommandText = "SELECT m_id FROM " + _tableSuffixMeaMeth + " WHERE ROWID = last_insert_rowid();";
                _id = Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
        // The connection is closed after the using block has disposed the command; every setter
        // below follows this same open, execute, dispose, close order.
        databaseContext.DbManager.Close();
    }


    /// <summary>
    /// Der Code des Messpunktes
    /// </summary>
    public override string Code
    {
        get
        {
            return _code;
        }

        set
        {
            // An unchanged value skips the database write. Strings are compared with ==, so the
            // comparison is by value and a null equals a null.
            if (_code == value)
                return;

            _code = value;
            using (var cmd = databaseContext.DbManager.Open(true))
            {
                // Only the row with this instance's id is changed. While the id is still 0, the
                // UPDATE matches no row and only the field changes.
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET code = @code WHERE m_id = " + _id.ToString();
                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", _code));

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Die aktuell aufgelaufene Stationierungsdifferenz
    /// </summary>
    public override double Chainage
    {
        get { return _chainage; }


        set
        {
            // Doubles are compared with Constants.Values.IsEqual instead of ==, so a change
            // smaller than that comparison allows is neither stored in the field nor written.
            if (Constants.Values.IsEqual(value, _chainage))
                return;

            _chainage = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                // The number is formatted with the context's NumberFormat so that the SQL literal
                // uses the expected decimal separator.
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET chainage = " + _chainage.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Die amtliche Spurplanstationierung
    /// </summary>
    public override double GlobalChainage
    {
        get { return _globalChainage; }


        set
        {
            // The same tolerance check as for Chainage avoids writing to the database when nothing
            // has changed.
            if (Constants.Values.IsEqual(value, _globalChainage))
                return;

            _globalChainage = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET globalChainage = " + _globalChainage.ToString(databaseContext.NumberFormat) + @" WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Der Differenz-Wert der Koordinate in Querrichtung
    /// </summary>
    public override double DeltaLateral
    {
        get { return _deltaLateral; }


        set
        {
            // The same tolerance check avoids a write when nothing has changed.
            if (Constants.Values.IsEqual(value, _deltaLateral))
                return;

            _deltaLateral = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET deltaLateral = " + _deltaLateral.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Der Differenz-Wert der Höhen-Koordinate
    /// </summary>
    public override double DeltaElevation
    {
        get { return _deltaElevation; }


        set
        {
            // The same tolerance check avoids a write when nothing has changed.
            if (Constants.Values.IsEqual(value, _deltaElevation))
                return;

            _deltaElevation = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET deltaElevation = " + _deltaElevation.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }


    /// <summary>
    /// Die Messmethode für diesen Sensormessung
    /// </summary>
    public override ImuPointMeasurement MeasurementType => ImuPointMeasurement.RelativeCoordinate;


    /// <summary>
    /// Entfernt die Messung aus der Datenbank, wenn nötig
    /// </summary>
    public override void Delete()
    {
        // The loop body runs at most once because it ends with break, so this works as an if:
        // nothing happens when the id is 0, which marks a record that was never inserted or was
        // already deleted.
        while (_id != 0)
        {
            using (var cmd = databaseContext.DbManager.Open(true))
            {
                // The row is deleted only when a table named "CP_Measurements" + id + "_" + the
                // numeric measurement type exists. When that table is missing, nothing is deleted,
                // but the id is still reset below.
                cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'CP_Measurements" +
                                  _id.ToString() + "_" + Convert.ToInt32(MeasurementType) + "';";
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    cmd.CommandText = "DELETE FROM " + _tableSuffixMeaMeth + " WHERE m_id = " + _id.ToString() +
                                      ";";
                    cmd.ExecuteNonQuery();
                }
            }
            databaseContext.DbManager.Close();
            // The id is set to 0 after the check whether or not a row was deleted, so a second
            // Delete call does nothing.
            _id = 0;
            break;
        }
    }

    /// <summary>
    /// Der Name des Messpunkts
    /// </summary>
    public override string Name
    {
        get { return _name; }


        set
        {
            // As with Code, an unchanged name skips the UPDATE. The value is bound as a parameter,
            // not placed inline in the SQL.
            if (_name == value)
                return;

            _name = value;
            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET name = @name WHERE m_id = " + _id.ToString();
                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", _name));

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Der Rechtswert des Messpunkts
    /// </summary>
    public override double East
    {
        get { return _east; }


        set
        {
            // The same tolerance check avoids a write when nothing has changed.
            if (Constants.Values.IsEqual(value, _east))
                return;

            _east = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET east = " + _east.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Der Hochwert des Messpunkts
    /// </summary>
    public override double North
    {
        get { return _north; }


        set
        {
            // The same tolerance check avoids a write when nothing has changed.
            if (Constants.Values.IsEqual(value, _north))
                return;

            _north = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET north = " + _north.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Die Höhe des Messpunkts
    /// </summary>
    public override double Elevation
    {
        get { return _elevation; }


        set
        {
            // The same tolerance check avoids a write when nothing has changed.
            if (Constants.Values.IsEqual(value, _elevation))
                return;

            _elevation = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET elevation = " + _elevation.ToString(databaseContext.NumberFormat) + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Der Aufnahmezeitpunkt des Messpunkts
    /// </summary>
    public override DateTime Timestamp
    {
        get { return _timestamp; }


        set
        {
            // DateTime values are compared exactly, with no tolerance.
            if (value == _timestamp)
                return;

            _timestamp = value;

            using (var cmd = databaseContext.DbManager.Open(true))
            {
                // The timestamp is stored in the same long format that InitIntern inserts and that
                // FromReader reads back through ConvertTimeStamp.
                cmd.CommandText = @"UPDATE " + _tableSuffixMeaMeth + " SET timestamp = " + TimestampConverter.ToLongDB(_timestamp).ToString() + " WHERE m_id = " + _id.ToString();

                cmd.ExecuteNonQuery();
            }
            databaseContext.DbManager.Close();
        }
    }


    /// <summary>
    /// Setzt dern Wert der Attribute-Flagge
    /// </summary>
    /// <param name="attributeFlags">Gibt alle Attribute an, die vorhanden sind</param>
    private void SetAttributeFlags(int attributeFlags) { _attributeFlags = attributeFlags; }

    /// <summary>
    /// Gibt den Anfangswert der Attribute-Flagge zurück
    /// </summary>
    /// <returns>Attribut als int</returns>
    private int GetDefaultAttributeFlags() { return 0; }


    /// <summary>
    /// Erzeugt eine tiefe Kopie des aktuellen Datensatzes
    /// </summary>
    /// <returns>Tiefe Kopie des aktuellen Datensatzes</returns>
    public override PointMeasurement Clone()
    {
        // The copy gets the same database context, and Init(this) then fills it. That call goes
        // through the base class, which is expected to end in the overridden Init and so insert a
        // new row with its own id.
        var retVal = new DbRelativeCoordinatePointMeasurement(databaseContext, isNew);

        retVal.Init(this);
        return retVal;
    }

    /// <summary>
    /// AutoIncrement-ID in der Tabelle
    /// </summary>
    public int Id => _id;

    #endregion


    #region extendedFunctions

    /// <summary>
    /// Vergleicht ein Objekt mit dem hier
    /// </summary>
    /// <param name="obj">Vergleichsobjekt des hier</param>
    /// <returns>Ist das Objekt wie das mir vergleichsobjekt</returns>
    public override bool Equals(object obj)
    {
        // Two instances of this class are equal when their ids match, so all instances not yet
        // stored, with id 0, are equal to each other.
        var o = obj as DbRelativeCoordinatePointMeasurement;
        if (o != null)
            return o.Id == Id;
        return base.Equals(obj);
    }

    /// <summary>
    /// HashCode des Objekts abholen
    /// </summary>
    /// <returns>HashCode des Objekts</returns>
    public override int GetHashCode()
    {
        // The hash is the id, which matches the id-based equality above. It changes when
        // InitIntern or Delete changes the id, so an instance should not be kept in a hashed
        // collection across those calls.
        return _id;
    }

    #endregion


    #region static methodes

    //***************************************************
    // Hier alles, was man braucht, die entry auszulesen
    //***************************************************

    /// <summary>
    /// Die Spaltenliste der Tabelle
    /// </summary>
    /// <returns>Die Spaltenliste</returns>
    public static string TableName()
    {
        // This returns the column list, not a table name. Its order must stay in step with the
        // VALUES in InitIntern and with the reader indices in FromReader, which are shifted by one
        // for m_id.
        return "name, code, chainage, globalChainage, east, north, elevation, deltaLateral, deltaElevation, timestamp, flags";
    }

    /// <summary>
    /// Liefert den Eintrag mit der ID "id" aus der Datenbank
    /// </summary>
    /// <param name="id">ID des RelativeCoordinatePointMeasurements</param>
    /// <param name="sqLiteUtils">Datenbank</param>
    /// <param name="alreadyLinked">Kennzeichen für neue Datensätze</param>
    /// <returns>Der Eintrag des RelativeCoordinatePointMeasurements mit der ID "id" aus der Datenbank</returns>
    public static DbRelativeCoordinatePointMeasurement FindById(int id, DatabaseContext sqLiteUtils, bool alreadyLinked)
    {
        DbRelativeCoordinatePointMeasurement retVal = null;

        // The loop runs at most once because of the break, so an id of 0 or less returns null
        // without touching the database.
        while (id > 0)
        {
            using (var cmd = sqLiteUtils.DbManager.Open(true))
            {
                // The table is the same "_" + type number as _tableSuffixMeaMeth. m_id comes
                // first, so FromReader finds it at index 0.
                cmd.CommandText = "SELECT m_id, " + TableName() + " FROM " + "_" + Convert.ToInt32(ImuPointMeasurement.RelativeCoordinate) + " WHERE m_id = " + id;
                try
                {
                    using (var dbReader = cmd.ExecuteReader())
                    {
                        // Only the first row is read. When no row matches, the result stays null.
                        if (dbReader.Read())
                        {
                            retVal = DbRelativeCoordinatePointMeasurement.FromReader(dbReader, sqLiteUtils, alreadyLinked);
                        }
                    }
                }
                catch (Exception)
                {
                    // Sollte hier ein Error auftauchen, so haben wirt einen Fehler in der Datenbank
                    // -> Rollback wird gesetzt
                    // -> Close muss aufgerufen werden
                    sqLiteUtils.DbManager.RollBack = true;
                    // On a read error the transaction is marked for rollback and closed before the
                    // exception is rethrown, so the later Close is skipped.
                    sqLiteUtils.DbManager.Close();
                    throw;
                }
            }
            sqLiteUtils.DbManager.Close();

            break;
        }
        return retVal;
    }

    /// <summary>
    /// Liest die Einträge aus der Datenbank und speichert diese in das RelativeCoordinatePointMeasurement
    /// </summary>
    /// <param name="reader">Datenbankinformationen</param>
    /// <param name="sqLiteUtils">Datenbank</param>
    /// <param name="alreadyLinked">Kennzeichen für neue Datensätze</param>
    /// <returns>Das RelativeCoordinatePointMeasurement</returns>
    public static DbRelativeCoordinatePointMeasurement FromReader(System.Data.Common.DbDataReader reader, DatabaseContext sqLiteUtils, bool alreadyLinked)
    {
        // Column indices follow "m_id, " + TableName(): 0 is m_id, 1 to 10 are name through
        // timestamp, and 11 is flags. GetString throws on a NULL name or code, and a null reader
        // returns null.
        if (reader != null)
            return new DbRelativeCoordinatePointMeasurement(
           id: reader.GetInt32(0),
           name: reader.GetString(1),
           code: reader.GetString(2),
           chainage: reader.GetDouble(3),
           globalChainage: reader.GetDouble(4),
           east: reader.GetDouble(5),
           north: reader.GetDouble(6),
           elevation: reader.GetDouble(7),
           deltaLateral: reader.GetDouble(8),
           deltaElevation: reader.GetDouble(9),
           timestamp: TimestampConverter.ConvertTimeStamp(reader.GetInt64(10)),
           attributeFlags: reader.GetInt32(11),
           sqLiteUtils: sqLiteUtils,
           alreadyLinked: alreadyLinked);

        return null;
    }

    #endregion
}
