namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemStationResult als Hilfsklasse
/// </summary>
public class MemStationResult : StationResult
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private double _orientation;

    /// <summary>
    /// member variable
    /// </summary>
    private double _scale;

    /// <summary>
    /// member variable
    /// </summary>
    private double _meanPointError;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationEast;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationNorth;

    /// <summary>
    /// member variable
    /// </summary>
    private double _meanPointErrorWolf;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationEastWolf;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationNorthWolf;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationElevationWolf;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationElevation;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationOrientation;

    /// <summary>
    /// member variable
    /// </summary>
    private double _standardDeviationScale;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemStationResult()
    {
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Richtungskorrektur des Stationierungsergebnisses, Radians
    /// </summary>
    public override double Orientation
    {
        // Stored in radians as given; the setter neither checks the value nor wraps it into one
        // full circle.
        get => _orientation;
        set => _orientation = value;
    }

    /// <summary>
    /// Scale, Einheitslos (1)
    /// </summary>
    public override double Scale
    {
        // A unitless factor, so 1.0 means no scale change. The value is stored without any check.
        get => _scale;
        set => _scale = value;
    }

    /// <summary>
    /// P-Wert, global, m
    /// </summary>
    public override double MeanPointError
    {
        // Global mean point error in metres. Any double is accepted, including a negative value or
        // NaN.
        get => _meanPointError;
        set => _meanPointError = value;
    }

    /// <summary>
    /// s0-Wert, lokal (E), m
    /// </summary>
    public override double StandardDeviationEast
    {
        get => _standardDeviationEast;
        set => _standardDeviationEast = value;
    }

    /// <summary>
    /// s0-Wert, lokal (N), m
    /// </summary>
    public override double StandardDeviationNorth
    {
        get => _standardDeviationNorth;
        set => _standardDeviationNorth = value;
    }

    /// <summary>
    /// P-Wert, global, m, berechnet nach Wolf 2006
    /// </summary>
    public override double MeanPointError_Wolf
    {
        // The _Wolf members hold a second, separately computed set of accuracy values. Nothing
        // here ties them to the plain values, so callers must set both sets.
        get => _meanPointErrorWolf;
        set => _meanPointErrorWolf = value;
    }

    /// <summary>
    /// s0-Wert, lokal (E), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationEast_Wolf
    {
        get => _standardDeviationEastWolf;
        set => _standardDeviationEastWolf = value;
    }

    /// <summary>
    /// s0-Wert, lokal (N), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationNorth_Wolf
    {
        get => _standardDeviationNorthWolf;
        set => _standardDeviationNorthWolf = value;
    }

    /// <summary>
    /// s0-Wert, space (Z), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationElevation_Wolf
    {
        get => _standardDeviationElevationWolf;
        set => _standardDeviationElevationWolf = value;
    }

    /// <summary>
    /// s0-Wert, lokal (Z), m
    /// </summary>
    public override double StandardDeviationElevation
    {
        get => _standardDeviationElevation;
        set => _standardDeviationElevation = value;
    }

    /// <summary>
    /// s0-Wert, Ausrichtung (full-circle bearing, decimal minutes)
    /// </summary>
    public override double StandardDeviationOrientation
    {
        // Unlike the metre-based deviations above, this one is in decimal minutes of a full-circle
        // bearing.
        get => _standardDeviationOrientation;
        set => _standardDeviationOrientation = value;
    }

    /// <summary>
    /// s0-Wert, Maƒüstab (ppm)
    /// </summary>
    public override double StandardDeviationScale
    {
        // Given in ppm, while Scale is a unitless factor. For example, 5 ppm matches a change of
        // 0.000005 in Scale.
        get => _standardDeviationScale;
        set => _standardDeviationScale = value;
    }

    #endregion
}
