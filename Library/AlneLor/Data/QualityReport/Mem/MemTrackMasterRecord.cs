/*
 * Keeps one track-master measurement row entirely in private fields. These hold reference and
 * measured gauge, cant, centre coordinates, rail elevations, chord and versine values, twist, rail
 * inclination, and the horizontal element with its radius. The only constructor forwards all of
 * its arguments positionally to Init, so Init is the single place values are written and a record
 * is fully populated once construction finishes. Every property override is a plain getter and
 * setter over its own field with no checks, so values, including null strings, are kept exactly as
 * supplied.
 */
namespace AlneLor.Data.QualityReport.Mem
{
  /// <summary>
  /// Implementation of <see cref="TrackMasterRecord"/> to save memory.
  /// </summary>
  public class MemTrackMasterRecord : TrackMasterRecord
  {
    /// <summary>
    /// Inialize a new instance of this class.
    /// The properties will be initialized using the argument constructor
    /// </summary>
    public MemTrackMasterRecord(TrackMaster masterReport, string name, string code,
          double chainage, double globalChainage, double gaugeRef,
      double gaugeMeas, double gaugeVariation, double cantRef, double cantMeas,
      double eastCenterRef, double eastCenterMeas, double northCenterRef, double northCenterMeas,
      double elevationLeftRef, double elevationLeftMeas, double elevationRightRef, double elevationRightMeas,
      double relativeVariationLeft, double relativeVariationRight, double deltaLateral,
      double shortHorChordRef, double shortHorChordMeas, double longHorChordRef, double longHorChordMeas,
      double shortHorVersineOverlappingRef, double shortHorVersineOverlappingMeas,
      double longHorVersineOverlappingRef, double longHorVersineOverlappingMeas,
      double twistRef, double twistmeas, double railIncFix, double railIncMove, double horizontalElementRadius, string horizontalElement,
      Side heightRefSide, Side horRefSide)
    {
      // Calls the overridable Init from the constructor. The constructor's railIncFix and
      // railIncMove arguments land in Init's railIncLeft and railIncRight slots by position, so
      // they end up in RailIncLeft and RailIncRight.
      this.Init(masterReport, name, code, chainage, globalChainage, gaugeRef,
          gaugeMeas, gaugeVariation, cantRef, cantMeas,
      eastCenterRef, eastCenterMeas, northCenterRef, northCenterMeas,
      elevationLeftRef, elevationLeftMeas, elevationRightRef, elevationRightMeas,
      relativeVariationLeft, relativeVariationRight, deltaLateral,
      shortHorChordRef, shortHorChordMeas, longHorChordRef, longHorChordMeas,
      shortHorVersineOverlappingRef, shortHorVersineOverlappingMeas,
      longHorVersineOverlappingRef, longHorVersineOverlappingMeas,
      twistRef, twistmeas, railIncFix, railIncMove, horizontalElementRadius, horizontalElement,
        heightRefSide, horRefSide);
    }

    /// <summary>
    /// Identifying text of the row; a null value passes through unchanged.
    /// </summary>
    private string theName;

    /// <inheritdoc/>
    public override string Name { get => theName; set => theName = value; }

    /// <summary>
    /// Code string stored as given, without trimming or validation.
    /// </summary>
    private string theCode;

    /// <inheritdoc/>
    public override string Code { get => theCode; set => theCode = value; }

    /// <summary>
    /// Local and global chainage are kept separately; neither is derived from the other here.
    /// </summary>
    private double theChainage;

    /// <inheritdoc/>
    public override double Chainage { get => theChainage; set => theChainage = value; }

    private double theGlobalChainage;

    /// <inheritdoc/>
    public override double GlobalChainage { get => theGlobalChainage; set => theGlobalChainage = value; }

    /// <summary>
    /// Gauge comes as a reference/measured pair plus a separate variation. The variation is stored
    /// as supplied, not computed as GaugeMeas minus GaugeRef, so the three values can disagree if a
    /// caller passes inconsistent numbers.
    /// </summary>
    private double theGaugeRef;

    /// <inheritdoc/>
    public override double GaugeRef { get => theGaugeRef; set => theGaugeRef = value; }

    private double theGaugeMeas;

    /// <inheritdoc/>
    public override double GaugeMeas { get => theGaugeMeas; set => theGaugeMeas = value; }

    private double theGaugeVariation;

    /// <inheritdoc/>
    public override double GaugeVariation { get => theGaugeVariation; set => theGaugeVariation = value; }

    /// <summary>
    /// Reference and measured cant, each kept independently.
    /// </summary>
    private double theCantRef;

    /// <inheritdoc/>
    public override double CantRef { get => theCantRef; set => theCantRef = value; }

    private double theCantMeas;

    /// <inheritdoc/>
    public override double CantMeas { get => theCantMeas; set => theCantMeas = value; }

    /// <summary>
    /// Backing field for RailIncLeft despite its name. Init fills it from the railIncLeft argument,
    /// which the constructor feeds from railIncFix.
    /// </summary>
    private double theRailIncFix;

    /// <inheritdoc/>
    public override double RailIncLeft { get => theRailIncFix; set => theRailIncFix = value; }

    /// <summary>
    /// Backing field for RailIncRight. Init fills it from railIncRight, which the constructor feeds
    /// from railIncMove.
    /// </summary>
    private double theRailIncMove;

    /// <inheritdoc/>
    public override double RailIncRight { get => theRailIncMove; set => theRailIncMove = value; }

    /// <summary>
    /// Reference geometry: left and right rail elevations and the centre easting and northing,
    /// paired with the measured fields further down.
    /// </summary>
    private double theElevationLeftRef;

    /// <inheritdoc/>
    public override double ElevationLeftRef { get => theElevationLeftRef; set => theElevationLeftRef = value; }

    private double theElevationRightRef;

    /// <inheritdoc/>
    public override double ElevationRightRef { get => theElevationRightRef; set => theElevationRightRef = value; }

    private double theEastCenterRef;

    /// <inheritdoc/>
    public override double EastCenterRef { get => theEastCenterRef; set => theEastCenterRef = value; }

    private double theNorthCenterRef;

    /// <inheritdoc/>
    public override double NorthCenterRef { get => theNorthCenterRef; set => theNorthCenterRef = value; }

    /// <summary>
    /// Measured counterparts of the reference elevations and centre coordinates.
    /// </summary>
    private double theElevationLeftMeas;

    /// <inheritdoc/>
    public override double ElevationLeftMeas { get => theElevationLeftMeas; set => theElevationLeftMeas = value; }

    private double theElevationRightMeas;

    /// <inheritdoc/>
    public override double ElevationRightMeas { get => theElevationRightMeas; set => theElevationRightMeas = value; }

    private double theEastCenterMeas;

    /// <inheritdoc/>
    public override double EastCenterMeas { get => theEastCenterMeas; set => theEastCenterMeas = value; }

    private double theNorthCenterMeas;

    /// <inheritdoc/>
    public override double NorthCenterMeas { get => theNorthCenterMeas; set => theNorthCenterMeas = value; }

    /// <summary>
    /// Per-rail relative variation, stored as given rather than computed from the elevation pairs.
    /// </summary>
    private double theRelativeVariationLeft;

    /// <inheritdoc/>
    public override double RelativeVariationLeft { get => theRelativeVariationLeft; set => theRelativeVariationLeft = value; }

    private double theRelativeVariationRight;

    /// <inheritdoc/>
    public override double RelativeVariationRight { get => theRelativeVariationRight; set => theRelativeVariationRight = value; }

    /// <summary>
    /// Short and long horizontal chord values, each in a reference and a measured version.
    /// </summary>
    private double theShortHorChordRef;

    /// <inheritdoc/>
    public override double ShortHorChordRef { get => theShortHorChordRef; set => theShortHorChordRef = value; }

    private double theShortHorChordMeas;

    /// <inheritdoc/>
    public override double ShortHorChordMeas { get => theShortHorChordMeas; set => theShortHorChordMeas = value; }

    private double theLongHorChordRef;

    /// <inheritdoc/>
    public override double LongHorChordRef { get => theLongHorChordRef; set => theLongHorChordRef = value; }

    private double theLongHorChordMeas;

    /// <inheritdoc/>
    public override double LongHorChordMeas { get => theLongHorChordMeas; set => theLongHorChordMeas = value; }

    /// <summary>
    /// Overlapping versine values for short and long bases, again in reference and measured
    /// versions.
    /// </summary>
    private double theShortHorVersineOverlappingRef;

    /// <inheritdoc/>
    public override double ShortHorVersineOverlappingRef { get => theShortHorVersineOverlappingRef; set => theShortHorVersineOverlappingRef = value; }

    private double theShortHorVersineOverlappingMeas;

    /// <inheritdoc/>
    public override double ShortHorVersineOverlappingMeas { get => theShortHorVersineOverlappingMeas; set => theShortHorVersineOverlappingMeas = value; }

    private double theLongHorVersineOverlappingRef;

    /// <inheritdoc/>
    public override double LongHorVersineOverlappingRef { get => theLongHorVersineOverlappingRef; set => theLongHorVersineOverlappingRef = value; }

    private double theLongHorVersineOverlappingMeas;

    /// <inheritdoc/>
    public override double LongHorVersineOverlappingMeas { get => theLongHorVersineOverlappingMeas; set => theLongHorVersineOverlappingMeas = value; }

    /// <summary>
    /// Lateral delta for the row, kept as a single value rather than a pair.
    /// </summary>
    private double theDeltaLateral;

    /// <inheritdoc/>
    public override double DeltaLateral { get => theDeltaLateral; set => theDeltaLateral = value; }

    /// <summary>
    /// Reference and measured twist; TwistMeas is filled from the lower-case twistmeas parameter.
    /// </summary>
    private double theTwistRef;

    /// <inheritdoc/>
    public override double TwistRef { get => theTwistRef; set => theTwistRef = value; }

    private double theTwistMeas;

    /// <inheritdoc/>
    public override double TwistMeas { get => theTwistMeas; set => theTwistMeas = value; }

    /// <summary>
    /// Radius of the horizontal element named by HorizontalElement. Init sets the two together, but
    /// nothing else links them.
    /// </summary>
    private double theHorizontalElementRadius;

    /// <inheritdoc/>
    public override double HorizontalElementRadius { get => theHorizontalElementRadius; set => theHorizontalElementRadius = value; }

    private string theHorizontalElement;

    /// <inheritdoc/>
    public override string HorizontalElement { get => theHorizontalElement; set => theHorizontalElement = value; }

    /// <summary>
    /// Sides used as the reference for height values and for horizontal values respectively.
    /// </summary>
    private Side theHeightRefSide;

    /// <inheritdoc/>
    public override Side HeightRefSide { get => theHeightRefSide; set => theHeightRefSide = value; }

    private Side theHorRefSide;

    /// <inheritdoc/>
    public override Side HorRefSide { get => theHorRefSide; set => theHorRefSide = value; }

    /// <inheritdoc/>
    public override void Init(TrackMaster masterReport, string name, string code,
          double chainage, double globalChainage, double gaugeRef,
          double gaugeMeas, double gaugeVariation, double cantRef, double cantMeas,
          double eastCenterRef, double eastCenterMeas, double northCenterRef, double northCenterMeas,
          double elevationLeftRef, double elevationLeftMeas, double elevationRightRef, double elevationRightMeas,
          double relativeVariationLeft, double relativeVariationRight, double deltaLateral,
          double shortHorChordRef, double shortHorChordMeas, double longHorChordRef, double longHorChordMeas,
          double shortHorVersineOverlappingRef, double shortHorVersineOverlappingMeas,
          double longHorVersineOverlappingRef, double longHorVersineOverlappingMeas,
          double twistRef, double twistmeas, double railIncLeft, double railIncRight, double horizontalElementRadius, string horizontalElement,
          Side heightRefSide, Side horRefSide)
    {
      // Writes go through the overridable properties in parameter order. Each setter just stores
      // its field, so the sequence does not change the outcome. When Init returns, every one of
      // the thirty-six properties matches its argument.
      this.Name = name;
      this.Code = code;
      this.Chainage = chainage;
      this.GlobalChainage = globalChainage;
      this.GaugeRef = gaugeRef;
      this.GaugeMeas = gaugeMeas;
      this.GaugeVariation = gaugeVariation;
      this.CantRef = cantRef;
      this.CantMeas = cantMeas;
      this.EastCenterRef = eastCenterRef;
      this.EastCenterMeas = eastCenterMeas;
      this.NorthCenterRef = northCenterRef;
      this.NorthCenterMeas = northCenterMeas;
      this.ElevationLeftRef = elevationLeftRef;
      this.ElevationLeftMeas = elevationLeftMeas;
      this.ElevationRightRef = elevationRightRef;
      this.ElevationRightMeas = elevationRightMeas;
      this.RelativeVariationLeft = relativeVariationLeft;
      this.RelativeVariationRight = relativeVariationRight;
      this.DeltaLateral = deltaLateral;
      this.ShortHorChordRef = shortHorChordRef;
      this.ShortHorChordMeas = shortHorChordMeas;
      this.LongHorChordRef = longHorChordRef;
      this.LongHorChordMeas = longHorChordMeas;
      this.ShortHorVersineOverlappingRef = shortHorVersineOverlappingRef;
      this.ShortHorVersineOverlappingMeas = shortHorVersineOverlappingMeas;
      this.LongHorVersineOverlappingRef = longHorVersineOverlappingRef;
      this.LongHorVersineOverlappingMeas = longHorVersineOverlappingMeas;
      this.TwistRef = twistRef;
      this.TwistMeas = twistmeas;
      // Example: constructing with railIncFix 0.025 and railIncMove 0.03 leaves RailIncLeft at
      // 0.025 and RailIncRight at 0.03.
      this.RailIncLeft = railIncLeft;
      this.RailIncRight = railIncRight;
      this.HorizontalElementRadius = horizontalElementRadius;
      // A null horizontalElement is stored as null; no default text is substituted.
      this.HorizontalElement = horizontalElement;
      this.HeightRefSide = heightRefSide;
      this.HorRefSide = horRefSide;
    }
  
    /// <summary>
    /// Empty override: calling Delete leaves every field and property value unchanged.
    /// </summary>
    public override void Delete() {
    }
  }
}
