namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemTarget als Hilfsklasse
/// </summary>
public class MemTarget : Target
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private bool _activePrismCorrection;

    /// <summary>
    /// member variable
    /// </summary>
    private TargetTypeRw _targetType;

    /// <summary>
    /// member variable
    /// </summary>
    private double _height;

    /// <summary>
    /// member variable
    /// </summary>
    private double _prismConst;

    /// <summary>
    /// member variable
    /// </summary>
    private double _distanceOffset;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemTarget()
    {
        // Plain defaults: no height, no prism constant, no offset, and no correction from the
        // database.
        Height = 0.0;
        PrismConst = 0.0;
        DistanceOffset = 0.0;
        ActivePrismCorrection = false;
        TargetType = TargetTypeRw.Target_Default;
    }

    /// <summary>
    /// Erzeugt eine flache Kopie.
    /// </summary>
    /// <param name="deepClone">Quelle</param>
    public MemTarget(Target deepClone)
    {
        // All fields are filled through the Init(Target) overload of the base class. Nothing is
        // set here beforehand.
        Init(deepClone);
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Prismenkonstante aus der Datenbank/Normal benutzen
    /// </summary>
    public override bool ActivePrismCorrection
    {
        get => _activePrismCorrection;
        set => _activePrismCorrection = value;
    }

    /// <summary>
    /// Typ des Ziels
    /// </summary>
    public override TargetTypeRw TargetType
    {
        get => _targetType;
        set => _targetType = value;
    }

    /// <summary>
    /// Hˆhe des Prisma, soll fest sein, m
    /// </summary>
    public override double Height
    {
        get => _height;
        set => _height = value;
    }

    /// <summary>
    /// Prismenkonstante, m, -0.03 ist der Standard
    /// </summary>
    public override double PrismConst
    {
        // In metres, while DistanceOffset is in millimetres. For example, a constant of -0.03 m
        // equals -30 mm, so the two must not be mixed up.
        get => _prismConst;
        set => _prismConst = value;
    }

    /// <summary>
    /// Zielkorrektur, Distanzausgleich, mm
    /// </summary>
    public override double DistanceOffset
    {
        // In millimetres, unlike the metre values of Height and PrismConst.
        get => _distanceOffset;
        set => _distanceOffset = value;
    }

    /// <summary>
    /// Initialisierung der Werte.
    /// </summary>
    /// <param name="targetType">Typ des Ziels</param>
    /// <param name="height">Höhe des Prisma, m</param>
    /// <param name="prismConst">Prismenkonstante, m</param>
    /// <param name="distOffset">Zielkorrektur, Distanzausgleich, mm</param>
    /// <param name="activePrismCorrection">Prismenkonstante aus der Datenbank/Normal benutzen</param>
    public override void Init(TargetTypeRw targetType, double height, double prismConst, double distOffset, bool activePrismCorrection)
    {
        TargetType = targetType;
        Height = height;
        PrismConst = prismConst;
        DistanceOffset = distOffset;
        ActivePrismCorrection = activePrismCorrection;
    }

    #endregion
}
