/*
 * Holds one speed-raiser result row as plain fields. Each abstract property of SpeedRaiserRecord
 * is overridden by a getter and setter over one private backing field, with no validation or
 * conversion. The parameterless constructor fills the record with fixed placeholder values through
 * Init. Callers later overwrite those values by calling Init again or by setting properties one at
 * a time. Init writes all twenty-one values in one call, so its long positional parameter list is
 * the contract callers must match exactly.
 */
namespace AlneLor.Data.QualityReport.Mem
{
  /// <summary>
  /// Represents the implementation (for memory saving) of <see cref="SpeedRaiserRecord"/>.
  /// </summary>
  public class MemSpeedRaiserRecord : SpeedRaiserRecord
  {
    /// <summary>
    /// Local and global position along the track, stored as given. The constructor sets both to
    /// 100000000 until real values are written.
    /// </summary>
    private double theChainage;
    private double theGlobalChainage;
    /// <summary>
    /// Track category; a freshly constructed record holds SRTrackType.PLAIN_LINE.
    /// </summary>
    private SRTrackType theTrackType;
    /// <summary>
    /// Measured deviations in absolute and change form, plus cant, twist and gauge. The constructor
    /// starts all seven at 100000000.
    /// </summary>
    private double theDeltaLateralAbsolute;
    private double theDeltaLateralChange;
    private double theDeltaHeightAbsolute;
    private double theDeltaHeightChange;
    private double theDeltaCant;
    private double theTwist;
    private double theGauge;
    /// <summary>
    /// Class numbers that match the deviations above, plus a speed class. Each starts at -1 from
    /// the constructor, so -1 is what a record reads before any class is assigned.
    /// </summary>
    private int theDeltaLateralClassAbsolute;
    private int theDeltaLateralClassChange;
    private int theDeltaHeightClassAbsolute;
    private int theDeltaHeightClassChange;
    private int theDeltaCantClass;
    private int theTwistClass;
    private int theGaugeClass;
    private int theSpeedClass;
    /// <summary>
    /// Curve flags, both false in a new record.
    /// </summary>
    private bool thePointInReverseVerticalCurve;
    private bool thePointOnTransitionCurve;
    /// <summary>
    /// Reference side, Side.NONE in a new record.
    /// </summary>
    private Side theHRef;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public MemSpeedRaiserRecord()
    {
      // Placeholder written into every double field. It is a finite double, so code reading an
      // unfilled record gets a large ordinary number rather than NaN.
      double aMaxDouble = 100000000;

      // Routes the defaults through Init with a null parent instead of assigning fields directly,
      // so construction and later reinitialisation share one path. Example: new
      // MemSpeedRaiserRecord() yields Chainage 100000000, TrackType PLAIN_LINE, SpeedClass -1,
      // both curve flags false and HRef Side.NONE.
      this.Init(null, aMaxDouble, aMaxDouble, SRTrackType.PLAIN_LINE, aMaxDouble, aMaxDouble, aMaxDouble, aMaxDouble, aMaxDouble, aMaxDouble, aMaxDouble, -1, -1, -1, -1, -1, -1, -1, -1, false, false, Side.NONE);
    }

    /// <inheritdoc/>
    public override double Chainage { get => theChainage; set => theChainage = value; }
    /// <inheritdoc/>
    public override double GlobalChainage { get => theGlobalChainage; set => theGlobalChainage = value; }
    /// <inheritdoc/>
    public override SRTrackType TrackType { get => theTrackType; set => theTrackType = value; }
    /// <inheritdoc/>
    public override double DeltaLateralAbsolute { get => theDeltaLateralAbsolute; set => theDeltaLateralAbsolute = value; }
    /// <inheritdoc/>
    public override double DeltaLateralChange { get => theDeltaLateralChange; set => theDeltaLateralChange = value; }
    /// <inheritdoc/>
    public override double DeltaHeightAbsolute { get => theDeltaHeightAbsolute; set => theDeltaHeightAbsolute = value; }
    /// <inheritdoc/>
    public override double DeltaHeightChange { get => theDeltaHeightChange; set => theDeltaHeightChange = value; }
    /// <inheritdoc/>
    public override bool PointInReverseVerticalCurve { get => thePointInReverseVerticalCurve; set => thePointInReverseVerticalCurve = value; }
    /// <inheritdoc/>
    public override bool PointOnTransitionCurve { get => thePointOnTransitionCurve; set => thePointOnTransitionCurve = value; }
    /// <inheritdoc/>
    public override double DeltaCant { get => theDeltaCant; set => theDeltaCant = value; }
    /// <inheritdoc/>
    public override double Twist { get => theTwist; set => theTwist = value; }
    /// <inheritdoc/>
    public override double Gauge { get => theGauge; set => theGauge = value; }
    /// <inheritdoc/>
    public override int DeltaLateralClassAbsolute { get => theDeltaLateralClassAbsolute; set => theDeltaLateralClassAbsolute = value; }
    /// <inheritdoc/>
    public override int DeltaLateralClassChange { get => theDeltaLateralClassChange; set => theDeltaLateralClassChange = value; }
    /// <inheritdoc/>
    public override int DeltaHeightClassAbsolute { get => theDeltaHeightClassAbsolute; set => theDeltaHeightClassAbsolute = value; }
    /// <inheritdoc/>
    public override int DeltaHeightClassChange { get => theDeltaHeightClassChange; set => theDeltaHeightClassChange = value; }
    /// <inheritdoc/>
    public override int DeltaCantClass { get => theDeltaCantClass; set => theDeltaCantClass = value; }
    /// <inheritdoc/>
    public override int TwistClass { get => theTwistClass; set => theTwistClass = value; }
    /// <inheritdoc/>
    public override int GaugeClass { get => theGaugeClass; set => theGaugeClass = value; }
    /// <inheritdoc/>
    public override int SpeedClass { get => theSpeedClass; set => theSpeedClass = value; }
    /// <inheritdoc/>
    public override Side HRef { get => theHRef; set => theHRef = value; }

    /// <summary>
    /// Initializes the instance.
    /// </summary>
    /// <param name="parent">Parent which this record belongs.</param>
    /// <param name="chainage"><see cref="Chainage"/>.</param>
    /// <param name="globalChainage"><see cref="GlobalChainage"/>.</param>
    /// <param name="trackType"><see cref="TrackType"/>.</param>
    /// <param name="deltaLateralAbs"><see cref="DeltaLateralAbsolute"/>.</param>
    /// <param name="deltaLateralChange"><see cref="DeltaLateralChange"/>.</param>
    /// <param name="deltaHeightAbs"><see cref="DeltaHeightAbsolute"/>.</param>
    /// <param name="deltaHeightChange"><see cref="DeltaHeightChange"/>.</param>
    /// <param name="deltaCant"><see cref="DeltaCant"/>.</param>
    /// <param name="gauge"><see cref="Gauge"/>.</param>
    /// <param name="twist"><see cref="Twist"/>.</param>
    /// <param name="dLateralClassAbs"><see cref="DeltaLateralClassAbsolute"/>.</param>
    /// <param name="dLateralClassChange"><see cref="DeltaLateralClassChange"/>.</param>
    /// <param name="dHeightClassAbs"><see cref="DeltaHeightClassAbsolute"/>.</param>
    /// <param name="dHeightClassChange"><see cref="DeltaHeightClassChange"/>.</param>
    /// <param name="dCantClass"><see cref="DeltaCantClass"/>.</param>
    /// <param name="gaugeClass"><see cref="GaugeClass"/>.</param>
    /// <param name="twistClass"><see cref="TwistClass"/>.</param>
    /// <param name="speedClass"><see cref="SpeedClass"/>.</param>
    /// <param name="pointInReverseVerticalCurve"><see cref="PointInReverseVerticalCurve"/>.</param>
    /// <param name="pointOnTransitionCurve"><see cref="PointOnTransitionCurve"/>.</param>
    /// <param name="hRef"><see cref="HRef"/>.</param>
    public override void Init(SpeedRaiser parent, double chainage, double globalChainage, SRTrackType trackType, double deltaLateralAbs, double deltaLateralChange, double deltaHeightAbs, double deltaHeightChange, double deltaCant, double gauge, double twist, int dLateralClassAbs, int dLateralClassChange, int dHeightClassAbs, int dHeightClassChange, int dCantClass, int gaugeClass, int twistClass, int speedClass, bool pointInReverseVerticalCurve, bool pointOnTransitionCurve, Side hRef)
    {
      // Each assignment goes through the overridable property setter rather than the field, so a
      // further subclass that overrides a property sees this write.
      this.Chainage = chainage;
      this.GlobalChainage = globalChainage;
      this.TrackType = trackType;
      this.DeltaLateralAbsolute = deltaLateralAbs;
      this.DeltaLateralChange = deltaLateralChange;
      this.DeltaHeightAbsolute = deltaHeightAbs;
      this.DeltaHeightChange = deltaHeightChange;
      this.DeltaCant = deltaCant;
      // Init takes gauge before twist, the reverse of the field order, and gaugeClass before
      // twistClass. Positional callers must follow the parameter list, not the property order, or
      // the two values swap without any error.
      this.Gauge = gauge;
      this.Twist = twist;
      // The four deviation classes are written absolute-lateral, absolute-height, then the change
      // pair. Each setter only stores its field, so the order of these writes has no effect.
      this.DeltaLateralClassAbsolute = dLateralClassAbs;
      this.DeltaHeightClassAbsolute = dHeightClassAbs;
      this.DeltaLateralClassChange = dLateralClassChange;
      this.DeltaHeightClassChange = dHeightClassChange;
      this.DeltaCantClass = dCantClass;
      this.GaugeClass = gaugeClass;
      this.TwistClass = twistClass;
      // The speed class is stored as passed; nothing here derives it from the other classes.
      this.SpeedClass = speedClass;
      this.PointInReverseVerticalCurve = pointInReverseVerticalCurve;
      this.PointOnTransitionCurve = pointOnTransitionCurve;
      // After Init returns, every one of the twenty-one backing fields holds its matching
      // argument.
      this.HRef = hRef;
    }
  }
}
