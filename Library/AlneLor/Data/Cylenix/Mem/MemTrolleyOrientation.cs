namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemTrolleyOrientation als Hilfsklasse
/// </summary>
public class MemTrolleyOrientation : TrolleyOrientation
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private Side _fixSide;

    /// <summary>
    /// member variable
    /// </summary>
    private Side _prismSide;

    /// <summary>
    /// member variable
    /// </summary>
    private Side _heightRefSide;

    /// <summary>
    /// member variable
    /// </summary>
    private Side _horRefSide;

    /// <summary>
    /// member variable
    /// </summary>
    private ChainageOrder _chainageOrder;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemTrolleyOrientation()
    {
        // All sides start as NONE through a three-argument overload of the base class.
        // ChainageOrder is not set by the code in this class.
        Init(Side.NONE, Side.NONE, Side.NONE);
    }

    /// <summary>
    /// Erzeugt eine flache Kopie.
    /// </summary>
    /// <param name="deepClone">Quelle</param>
    public MemTrolleyOrientation(TrolleyOrientation deepClone)
    {
        // All fields are filled through the Init(TrolleyOrientation) overload of the base class.
        Init(deepClone);
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Fixseite, NONE, LEFT, RIGHT
    /// </summary>
    public override Side FixSide
    {
        get => _fixSide;
        set => _fixSide = value;
    }

    /// <summary>
    /// Prismaseite, NONE, LEFT, RIGHT
    /// </summary>
    public override Side PrismSide
    {
        get => _prismSide;
        set => _prismSide = value;
    }

    /// <summary>
    /// Referenzseite auf Wasserwaage, NONE, LEFT, RIGHT
    /// </summary>
    public override Side HeightRefSide
    {
        get => _heightRefSide;
        set => _heightRefSide = value;
    }

    /// <summary>
    /// Referenzseite auf linke Auflagerkante, NONE, LEFT, RIGHT
    /// </summary>
    public override Side HorRefSide
    {
        get => _horRefSide;
        set => _horRefSide = value;
    }

    /// <summary>
    /// Ausrichtung der Bearbeitungspunkt-Nummern, INCREASING, DECREASING (ˆlteren Kompatibilitñtsmodus AUS, langen Modus, der ˆhnlich des alten Mustervermessungs-Modus ist)
    /// </summary>
    public override ChainageOrder ChainageOrder
    {
        get => _chainageOrder;
        set => _chainageOrder = value;
    }

    /// <summary>
    /// Initialisierung der Werte. 
    /// </summary>
    /// <param name="fixSide">Fixseite, L = linke Seite, R = recht Seite</param>
    /// <param name="prismSide">Prismaseite, L = linke Seite, R = recht Seite</param>
    /// <param name="heightRefSide">Referenzseite auf Wasserwaage, L = linke Seite, R = recht Seite</param>
    /// <param name="horRefSide">Referenzseite auf linke Auflagerkante, L = linke Seite, R = recht Seite</param>
    /// <param name="order">Ausrichtung der Bearbeitungspunkt-Nummern, INCREASING, DECREASING</param>
    public override void Init(Side fixSide, Side prismSide, Side heightRefSide, Side horRefSide, ChainageOrder order)
    {
        // Each value is assigned on its own, so equal or contradictory sides are stored without
        // any check.
        FixSide = fixSide;
        PrismSide = prismSide;
        HeightRefSide = heightRefSide;
        HorRefSide = horRefSide;
        ChainageOrder = order;
    }

    #endregion
}
