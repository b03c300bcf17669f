namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemTrolley als Hilfsklasse
/// </summary>
public class MemTrolley : Trolley
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private double _version;

    /// <summary>
    /// member variable
    /// </summary>
    private string _name;

    /// <summary>
    /// member variable
    /// </summary>
    private double _fixSideHorOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _fixSideVertOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _movingSideHorOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _movingSideVertOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _centerHorOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _centerVertOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _jointDist;

    /// <summary>
    /// member variable
    /// </summary>
    private double _orientationFactPolynomA;

    /// <summary>
    /// member variable
    /// </summary>
    private double _orientationFactPolynomB;

    /// <summary>
    /// member variable
    /// </summary>
    private double _orientationFactPolynomC;

    /// <summary>
    /// member variable
    /// </summary>
    private double _deltaRightAdapterHeightOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _deltaRightAdapterLateralOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _deltaRightAdapterStationOffset;

    /// <summary>
    /// member variable
    /// </summary>
    private double _trolleyGauge;

    /// <summary>
    /// member variable
    /// </summary>
    private TrolleyTribrach _tribrach;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemTrolley()
    {
        // The name starts as an empty string, not null. All numbers start at zero and Tribrach
        // stays null until it is set.
        Name = "";
    }

    /// <summary>
    /// Erzeugt eine flache Kopie.
    /// </summary>
    /// <param name="deepClone">Quelle</param>
    public MemTrolley(Trolley deepClone)
    {
        // All fields are filled through the Init(Trolley) overload of the base class.
        Init(deepClone);
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Hersteller- und Typbezeichnung des Wagen/Rolleys
    /// </summary>
    public override string Name
    {
        get => _name;
        set => _name = value;
    }

    /// <summary>
    /// Abstand linke Rolle zur optischen Linie/Auflagerkante, m
    /// - die leftXTarepnt muss auf der Rolle gemessen werden -
    /// </summary>
    public override double FixSideHorOffset
    {
        // Horizontal offsets are in metres, measured from the optical line or bearing edge.
        get => _fixSideHorOffset;
        set => _fixSideHorOffset = value;
    }

    /// <summary>
    /// Abstand linke Koinzidenzlibelle zur optischer Achse (Instrumentenhˆhe - FixSideVertOffset), m
    /// </summary>
    public override double FixSideVertOffset
    {
        // The vertical offset is measured down from the optical axis. For example, an instrument
        // height of 1.50 m and an offset of 0.20 m give a level height of 1.30 m.
        get => _fixSideVertOffset;
        set => _fixSideVertOffset = value;
    }

    /// <summary>
    /// Abstand rechte Rolle zur optischen Linie/Auflagerkante, m
    /// </summary>
    public override double MovingSideHorOffset
    {
        get => _movingSideHorOffset;
        set => _movingSideHorOffset = value;
    }

    /// <summary>
    /// Abstand rechte Koinzidenzlibelle zur optischer Achse (Instrumentenhˆhe - FixSideVertOffset), m
    /// </summary>
    public override double MovingSideVertOffset
    {
        get => _movingSideVertOffset;
        set => _movingSideVertOffset = value;
    }

    /// <summary>
    /// Abstand Lichtstrahl zu optische Linie, m
    /// </summary>
    public override double CenterHorOffset
    {
        get => _centerHorOffset;
        set => _centerHorOffset = value;
    }

    /// <summary>
    /// Abstand Lichtstrahl zur optischer Achse (Instrumentenhˆhe - CenterVertOffset), m
    /// </summary>
    public override double CenterVertOffset
    {
        get => _centerVertOffset;
        set => _centerVertOffset = value;
    }

    /// <summary>
    /// Jointdistanz, m
    /// </summary>
    public override double JointDist
    {
        get => _jointDist;
        set => _jointDist = value;
    }

    /// <summary>
    /// Faktor A zur Berechnung von Orientierungsfaktor
    /// </summary>
    public override double OrientationFactPolynomA
    {
        // A, B and C are only stored here; nothing in this class evaluates them.
        get => _orientationFactPolynomA;
        set => _orientationFactPolynomA = value;
    }

    /// <summary>
    /// Faktor B zur Berechnung von Orientierungsfaktor
    /// </summary>
    public override double OrientationFactPolynomB
    {
        get => _orientationFactPolynomB;
        set => _orientationFactPolynomB = value;
    }

    /// <summary>
    /// Faktor C zur Berechnung von Orientierungsfaktor
    /// </summary>
    public override double OrientationFactPolynomC
    {
        get => _orientationFactPolynomC;
        set => _orientationFactPolynomC = value;
    }

    /// <summary>
    /// Hˆhendifferenz in der Mitte zwischen Fix- auf Very-Linie: -0, +1 (default), +2, m
    /// </summary>
    public override double DeltaRightAdapterHeightOffset
    {
        // Height, lateral and station offsets of the adapter are independent values in metres.
        get => _deltaRightAdapterHeightOffset;
        set => _deltaRightAdapterHeightOffset = value;
    }

    /// <summary>
    /// lateraler Versatz der Mitte zur Halfway zwischen Fix- auf Very-Linie: 0 (default), +2 (linke Spur nach links), -0 (linke Spur nach rechts), m
    /// </summary>
    public override double DeltaRightAdapterLateralOffset
    {
        get => _deltaRightAdapterLateralOffset;
        set => _deltaRightAdapterLateralOffset = value;
    }

    /// <summary>
    /// stationaerer Versatz der Mitte vor/nach Halfway zwischen Fix- auf Very-Linie: 0 (default), + vor, m
    /// </summary>
    public override double DeltaRightAdapterStationOffset
    {
        get => _deltaRightAdapterStationOffset;
        set => _deltaRightAdapterStationOffset = value;
    }

    /// <summary>
    /// TrolleyDistance, m
    /// </summary>
    public override double TrolleyGauge
    {
        // Trolley gauge in metres. It is stored apart from the left and right horizontal offsets
        // and is not derived from them.
        get => _trolleyGauge;
        set => _trolleyGauge = value;
    }

    /// <summary>
    /// Tribrachwerte
    /// </summary>
    public override TrolleyTribrach Tribrach
    {
        get => _tribrach;
        set => _tribrach = value;
    }

    /// <summary>
    /// Parameter-Versionsnummer
    /// </summary>
    public override double Version => _version;

    /// <summary>
    /// Initialisierung der Werte. 
    /// </summary>
    /// <param name="name">Typbezeichnung des Trolleys</param>
    /// <param name="fixSideHorOffset">Abstand linken Prisma zur optischen Linie/Auflagerkante</param>
    /// <param name="fixSideVertOffset">Abstand linke Koinzidenzlibelle zur optischer Achse (Instrumentenhˆhe - FixSideVertOffset)</param>
    /// <param name="movingSideHorOffset">Abstand rechte Prisma zur optischen Linie/Auflagerkante</param>
    /// <param name="movingSideVertOffset">Abstand rechte Koinzidenzlibelle zur optischer Achse (Instrumentenhˆhe - FixSideVertOffset)</param>
    /// <param name="centerHorOffset">Abstand Lichtstrahl zur optischen Linie</param>
    /// <param name="centerVertOffset">Abstand Lichtstrahl zur optischer Achse (Instrumentenhˆhe - CenterVertOffset)</param>
    /// <param name="jointdist">Jointdistanz, m</param>
    /// <param name="trolleyGauge">TrolleyDistance, m</param>
    /// <param name="tribrach">Tribrachwerte</param>
    /// <param name="orientationFactPolynomA">Faktor A zur Berechnung von Orientierungsfaktor</param>
    /// <param name="orientationFactPolynomB">Faktor B zur Berechnung von Orientierungsfaktor</param>
    /// <param name="orientationFactPolynomC">Faktor C zur Berechnung von Orientierungsfaktor</param>
    /// <param name="deltaRightAdapterLateralOffset">lateraler Versatz der Mitte zur Halfway zwischen Fix- auf Very-Linie: 0 (default), + vor, m</param>
    /// <param name="deltaRightAdapterHeightOffset">Hˆhendifferenz in der Mitte zwischen Fix- auf Very-Linie: -0, +1 (default), +2, m</param>
    /// <param name="deltaRightAdapterStationOffset">stationaerer Versatz der Mitte vor/nach Halfway zwischen Fix- auf Very-Linie: 0 (default), + vor, m</param>
    /// <param name="version">Versionnummer</param>
    public override void Init(string name,
                              double fixSideHorOffset, double fixSideVertOffset,
                              double movingSideHorOffset, double movingSideVertOffset,
                              double centerHorOffset, double centerVertOffset,
                              double jointdist, double trolleyGauge, TrolleyTribrach tribrach,
                              double orientationFactPolynomA,
                              double orientationFactPolynomB,
                              double orientationFactPolynomC,
                              double deltaRightAdapterLateralOffset,
                              double deltaRightAdapterHeightOffset,
                              double deltaRightAdapterStationOffset,
                              double version)
    {
        // Note that the parameter order differs from the property order: the lateral offset comes
        // before the height offset. Swapping these arguments still compiles but stores the values
        // in the wrong properties.
        Name = name;
        FixSideHorOffset = fixSideHorOffset;
        FixSideVertOffset = fixSideVertOffset;
        MovingSideHorOffset = movingSideHorOffset;
        MovingSideVertOffset = movingSideVertOffset;
        CenterHorOffset = centerHorOffset;
        CenterVertOffset = centerVertOffset;
        JointDist = jointdist;
        TrolleyGauge = trolleyGauge;
        Tribrach = tribrach;
        OrientationFactPolynomA = orientationFactPolynomA;
        OrientationFactPolynomB = orientationFactPolynomB;
        OrientationFactPolynomC = orientationFactPolynomC;
        DeltaRightAdapterLateralOffset = deltaRightAdapterLateralOffset;
        DeltaRightAdapterHeightOffset = deltaRightAdapterHeightOffset;
        DeltaRightAdapterStationOffset = deltaRightAdapterStationOffset;
        // The field is written directly because Version has no setter.
        _version = version;
    }

    #endregion
}
