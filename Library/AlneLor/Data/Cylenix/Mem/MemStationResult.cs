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
    private double ied;

    /// <summary>
    /// member variable
    /// </summary>
    private double iee;

    /// <summary>
    /// member variable
    /// </summary>
    private double ief;

    /// <summary>
    /// member variable
    /// </summary>
    private double ieg;

    /// <summary>
    /// member variable
    /// </summary>
    private double ieh;

    /// <summary>
    /// member variable
    /// </summary>
    private double iei;

    /// <summary>
    /// member variable
    /// </summary>
    private double iej;

    /// <summary>
    /// member variable
    /// </summary>
    private double iek;

    /// <summary>
    /// member variable
    /// </summary>
    private double iel;

    /// <summary>
    /// member variable
    /// </summary>
    private double iem;

    /// <summary>
    /// member variable
    /// </summary>
    private double ien;

    /// <summary>
    /// member variable
    /// </summary>
    private double ieo;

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
        get => ied;
        set => ied = value;
    }

    /// <summary>
    /// Scale, Einheitslos (1)
    /// </summary>
    public override double Scale
    {
        // A unitless factor, so 1.0 means no scale change. The value is stored without any check.
        get => iee;
        set => iee = value;
    }

    /// <summary>
    /// P-Wert, global, m
    /// </summary>
    public override double MeanPointError
    {
        // Global mean point error in metres. Any double is accepted, including a negative value or
        // NaN.
        get => ief;
        set => ief = value;
    }

    /// <summary>
    /// s0-Wert, lokal (E), m
    /// </summary>
    public override double StandardDeviationEast
    {
        get => ieg;
        set => ieg = value;
    }

    /// <summary>
    /// s0-Wert, lokal (N), m
    /// </summary>
    public override double StandardDeviationNorth
    {
        get => ieh;
        set => ieh = value;
    }

    /// <summary>
    /// P-Wert, global, m, berechnet nach Wolf 2006
    /// </summary>
    public override double MeanPointError_Wolf
    {
        // The _Wolf members hold a second, separately computed set of accuracy values. Nothing
        // here ties them to the plain values, so callers must set both sets.
        get => iei;
        set => iei = value;
    }

    /// <summary>
    /// s0-Wert, lokal (E), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationEast_Wolf
    {
        get => iej;
        set => iej = value;
    }

    /// <summary>
    /// s0-Wert, lokal (N), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationNorth_Wolf
    {
        get => iek;
        set => iek = value;
    }

    /// <summary>
    /// s0-Wert, space (Z), m, berechnet nach Wolf 2006
    /// </summary>
    public override double StandardDeviationElevation_Wolf
    {
        get => iel;
        set => iel = value;
    }

    /// <summary>
    /// s0-Wert, lokal (Z), m
    /// </summary>
    public override double StandardDeviationElevation
    {
        get => iem;
        set => iem = value;
    }

    /// <summary>
    /// s0-Wert, Ausrichtung (full-circle bearing, decimal minutes)
    /// </summary>
    public override double StandardDeviationOrientation
    {
        // Unlike the metre-based deviations above, this one is in decimal minutes of a full-circle
        // bearing.
        get => ien;
        set => ien = value;
    }

    /// <summary>
    /// s0-Wert, Maƒüstab (ppm)
    /// </summary>
    public override double StandardDeviationScale
    {
        // Given in ppm, while Scale is a unitless factor. For example, 5 ppm matches a change of
        // 0.000005 in Scale.
        get => ieo;
        set => ieo = value;
    }

    #endregion
}
