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
    private bool _active;

    /// <summary>
    /// member variable
    /// </summary>
    private double _pressure;

    /// <summary>
    /// member variable
    /// </summary>
    private double _temperature;

    /// <summary>
    /// member variable
    /// </summary>
    private RefractionType _refractType;

    /// <summary>
    /// member variable
    /// </summary>
    private double _sdScale;

    /// <summary>
    /// member variable
    /// </summary>
    private double _refractionCoefficient;

    /// <summary>
    /// member variable
    /// </summary>
    private double _ppm;

    /// <summary>
    /// member variable
    /// </summary>
    private bool _applyPPMToRawDistances;

    /// <summary>
    /// member variable
    /// </summary>
    private bool _applyRefractionCorrection;

    /// <summary>
    /// member variable
    /// </summary>
    private bool _applyEarthCurvatureCorrection;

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
        get => _active;
        set => _active = value;
    }

    /// <summary>
    /// Luftdruck, mbar
    /// </summary>
    public override double Pressure
    {
        // Pressure in mbar and temperature in degrees Celsius. Neither value is checked for a
        // range.
        get => _pressure;
        set => _pressure = value;
    }

    /// <summary>
    /// Temperatur, DegreesC
    /// </summary>
    public override double Temperature
    {
        get => _temperature;
        set => _temperature = value;
    }

    /// <summary>
    /// aktuelle Refraktionstyp: NONE, SEA_WATER oder KUKKAMAKI
    /// </summary>
    public override RefractionType RefractType
    {
        get => _refractType;
        set => _refractType = value;
    }

    /// <summary>
    /// aktueller NHz-MaƒüstabsFaktor
    /// </summary>
    public override double SdScale
    {
        get => _sdScale;
        set => _sdScale = value;
    }

    /// <summary>
    /// Brechungskoeffizient: Beta = 0.13 (default) or Beta individually res. by VDC measurement
    /// </summary>
    public override double RefractionCoefficient
    {
        // A plain number. The default of 0.13 is not applied here; it only holds when a caller
        // passes it.
        get => _refractionCoefficient;
        set => _refractionCoefficient = value;
    }

    /// <summary>
    /// PPM, benuzt nur für das manuelle PPM-Setting
    /// </summary>
    public override double Ppm
    {
        // Only for the manual ppm setting. For example, 10 ppm over 100 m adds 1 mm.
        get => _ppm;
        set => _ppm = value;
    }

    /// <summary>
    /// ppm Wert in Bezug auf ppm Einstellung in der Totalstation versenden
    /// </summary>
    public override bool ApplyPPMToRawDistances
    {
        get => _applyPPMToRawDistances;
        set => _applyPPMToRawDistances = value;
    }

    /// <summary>
    /// Atmosphßrische Refraktionkorrektion benutzen
    /// </summary>
    public override bool ApplyRefractionCorrection
    {
        get => _applyRefractionCorrection;
        set => _applyRefractionCorrection = value;
    }

    /// <summary>
    /// Erdkrümmungkorrektion benutzen
    /// </summary>
    public override bool ApplyEarthCurvatureCorrection
    {
        get => _applyEarthCurvatureCorrection;
        set => _applyEarthCurvatureCorrection = value;
    }

    #endregion
}
