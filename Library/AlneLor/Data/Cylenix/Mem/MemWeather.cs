namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemWeather als Hilfsklasse
/// </summary>
public class MemWeather : Weather
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private bool igr;

    /// <summary>
    /// member variable
    /// </summary>
    private double igs;

    /// <summary>
    /// member variable
    /// </summary>
    private double igt;

    /// <summary>
    /// member variable
    /// </summary>
    private RefractionType igu;

    /// <summary>
    /// member variable
    /// </summary>
    private double igv;

    /// <summary>
    /// member variable
    /// </summary>
    private double igw;

    /// <summary>
    /// member variable
    /// </summary>
    private double igx;

    /// <summary>
    /// member variable
    /// </summary>
    private bool igy;

    /// <summary>
    /// member variable
    /// </summary>
    private bool igz;

    /// <summary>
    /// member variable
    /// </summary>
    private bool iha;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemWeather()
    {
        // Starts with zero pressure and zero temperature and no refraction type, through a
        // four-argument overload of the base class.
        Init(0, 0, RefractionType.NONE, false);
    }

    /// <summary>
    /// Erzeugt eine flache Kopie.
    /// </summary>
    /// <param name="deepClone">Quelle</param>
    public MemWeather(Weather deepClone)
    {
        // All fields are filled through the Init(Weather) overload of the base class.
        Init(deepClone);
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Initialisiert alle Eigenschaften.
    /// </summary>
    /// <param name="pressure">Luftdruck, mbar</param>
    /// <param name="temperature">Temperatur, DegreesC</param>
    /// <param name="refractType">aktuelle Refraktionstyp: NONE, SEA_WATER oder KUKKAMAKI</param>
    /// <param name="sdScale">aktueller NHz-MaƒüstabsFaktor</param>
    /// <param name="refractionCoefficient">Brechungskoeffizient: Beta = 0.13 (default) or Beta individually res. by VDC measurement, number</param>
    /// <param name="ppm">PPM, benuzt nur für das manuelle PPM-Setting</param>
    /// <param name="active">Flag retrieves if dependences value are valid</param>
    /// <param name="applyRefractionCorrection">Atmosphßrische Refraktionkorrektion benutzen false</param>
    /// <param name="applyEarthCurvatureCorrection">Erdkrümmungkorrektion benutzen</param>
    /// <param name="applyPPMToRawDistances">ppm Wert in Bezug auf ppm Einstellung in der Totalstation versenden</param>
    public override void Init(double pressure, double temperature, RefractionType refractType, double sdScale, double refractionCoefficient, double ppm, bool active, bool applyRefractionCorrection, bool applyEarthCurvatureCorrection, bool applyPPMToRawDistances)
    {
        // None of the setters depends on another, so the order of these assignments does not
        // matter.
        Active = active;
        ApplyRefractionCorrection = applyRefractionCorrection;
        ApplyEarthCurvatureCorrection = applyEarthCurvatureCorrection;
        ApplyPPMToRawDistances = applyPPMToRawDistances;
        Pressure = pressure;
        Temperature = temperature;
        RefractType = refractType;
        SdScale = sdScale;
        RefractionCoefficient = refractionCoefficient;
        Ppm = ppm;
    }

    /// <summary>
    /// Flag active
    /// </summary>
    public override bool Active
    {
        get => igr;
        set => igr = value;
    }

    /// <summary>
    /// Luftdruck, mbar
    /// </summary>
    public override double Pressure
    {
        // Pressure in mbar and temperature in degrees Celsius. Neither value is checked for a
        // range.
        get => igs;
        set => igs = value;
    }

    /// <summary>
    /// Temperatur, DegreesC
    /// </summary>
    public override double Temperature
    {
        get => igt;
        set => igt = value;
    }

    /// <summary>
    /// aktuelle Refraktionstyp: NONE, SEA_WATER oder KUKKAMAKI
    /// </summary>
    public override RefractionType RefractType
    {
        get => igu;
        set => igu = value;
    }

    /// <summary>
    /// aktueller NHz-MaƒüstabsFaktor
    /// </summary>
    public override double SdScale
    {
        get => igv;
        set => igv = value;
    }

    /// <summary>
    /// Brechungskoeffizient: Beta = 0.13 (default) or Beta individually res. by VDC measurement
    /// </summary>
    public override double RefractionCoefficient
    {
        // A plain number. The default of 0.13 is not applied here; it only holds when a caller
        // passes it.
        get => igw;
        set => igw = value;
    }

    /// <summary>
    /// PPM, benuzt nur für das manuelle PPM-Setting
    /// </summary>
    public override double Ppm
    {
        // Only for the manual ppm setting. For example, 10 ppm over 100 m adds 1 mm.
        get => igx;
        set => igx = value;
    }

    /// <summary>
    /// ppm Wert in Bezug auf ppm Einstellung in der Totalstation versenden
    /// </summary>
    public override bool ApplyPPMToRawDistances
    {
        get => igy;
        set => igy = value;
    }

    /// <summary>
    /// Atmosphßrische Refraktionkorrektion benutzen
    /// </summary>
    public override bool ApplyRefractionCorrection
    {
        get => igz;
        set => igz = value;
    }

    /// <summary>
    /// Erdkrümmungkorrektion benutzen
    /// </summary>
    public override bool ApplyEarthCurvatureCorrection
    {
        get => iha;
        set => iha = value;
    }

    #endregion
}
