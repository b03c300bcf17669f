using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.QualityReport.Defaults;

/// <summary>
/// Report settings and results for a slab-track geometry check, with defaults set in the
/// constructor. Every override below is a plain backing field with no checks, so a min above its
/// max, a negative length or a zero count is stored as given. Any checks must happen in the code
/// that reads these values.
/// </summary>
public class SlabTrackCylenixCalc : SlabTrack
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SlabTrackCylenixCalc"/> class.
    /// </summary>
    public SlabTrackCylenixCalc()
        : this("")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SlabTrackCylenixCalc"/> class.
    /// </summary>
    /// <param name="name">Der Name der Nivelliermessung.</param>
    public SlabTrackCylenixCalc(string name)
    {
        // Name is stored as passed, so a null argument leaves Name null. The other text fields
        // start as empty strings, not null.
        Name = name;

        // Text fields start empty rather than null, so callers can concatenate or measure them
        // without a null check. Instrument is the one exception: the constructor never assigns it,
        // so it stays null until set.
        DataSource = "";
        // No reference track is set by default. Code that reads ReferenceTrack must allow for null
        // until one is assigned.
        ReferenceTrack = null;
        Company = "";
        SlabTrackConstructionType = "";
        Description = "";
        MeasureDate = "";
        MeasuredBy = "";
        AcceptedDate = "";
        AcceptedBy = "";

        // A zero chainage means chainages are used as measured, with no offset applied by default.
        ZeroChainage = 0.0;

        ReportType = SlabTrackReportType.Intermediate;

        // The default sleeper spacing band is 0.6 to 0.7, with a tolerance of 0.065 on the
        // spacing.
        MinSleeperDistance = 0.6;
        MaxSleeperDistance = 0.7;
        ToleranceSleeperDistance = 0.065;

        // A value of 1 means every sleeper was measured, following the property's own comment. A
        // value of 2 would mean every second sleeper.
        EveryNthSleeperMeasured = 1;

        // The default measuring-point spacing band is 0.5 to 2.5, with a tolerance of 0.2 on the
        // spacing. This band is much wider than the sleeper band.
        MinMeasPointDistance = 0.5;
        MaxMeasPointDistance = 2.5;
        ToleranceMeasPointDistance = 0.2;

        // The calculation starts at the first measured point. CalculationStartChainage and
        // CalculationStartPointName are still initialised to 0 and empty, so switching the start
        // type never leaves them unset.
        CalculationStartType = SlabTrackCalcStartType.FirstMeasuredPoint;
        CalculationStartChainage = 0.0;
        CalculationStartPointName = "";

        SignOfDifferences = SignOfDifferences.MeasMinusRef;

        // Zero decimal places is the starting display precision, per the property comment.
        DecPlacesCount = 0;

        GaugeErrorDistribution = GaugeErrorDistributionMethod.DBStandard;

        // Versines are not calculated for the left and right rails separately unless this flag is
        // switched on.
        CalcVersinesLeftAndRightRails = false;

        // Height and lateral tolerances share the default of 0.01, five times the 0.002 used for
        // cant, gauge, twist and the short chords.
        ToleranceDeltaHeight = 0.01;
        ToleranceDeltaLateral = 0.01;

        // Min and max cant tolerances start equal at 0.002, as do the gauge pair below. The band
        // is symmetric until one side is changed.
        ToleranceDeltaCantMin = 0.002;
        ToleranceDeltaCantMax = 0.002;
        ToleranceDeltaGaugeMin = 0.002;
        ToleranceDeltaGaugeMax = 0.002;

        ToleranceTwist = 0.002;
        ToleranceGaugeChange = 0.002;
        ToleranceShortVertChord = 0.002;
        // The long-chord tolerances (0.01) are five times the short-chord ones (0.002), matching
        // the tenfold chord lengths set below.
        ToleranceLongVertChord = 0.01;
        ToleranceShortHorChord = 0.002;
        ToleranceLongHorChord = 0.01;

        // At 100 the full tolerance is applied. For example, 100 percent of the default
        // ToleranceDeltaHeight of 0.01 gives 0.01. All ten percentages share this default.
        UsedPercentToleranceDeltaHeight = 100.0;
        UsedPercentToleranceDeltaLateral = 100.0;
        UsedPercentToleranceDeltaCant = 100.0;
        UsedPercentToleranceDeltaGauge = 100.0;
        UsedPercentToleranceTwist = 100.0;
        UsedPercentToleranceGaugeChange = 100.0;
        UsedPercentToleranceShortVertChord = 100.0;
        UsedPercentToleranceLongVertChord = 100.0;
        UsedPercentToleranceShortHorChord = 100.0;
        UsedPercentToleranceLongHorChord = 100.0;

        // The short chords are 30 long and the long chords 300, the same for vertical and
        // horizontal.
        LengthShortVertChord = 30.0;
        LengthLongVertChord = 300.0;
        LengthShortHorChord = 30.0;
        LengthLongHorChord = 300.0;

        // On the long chords the proof point lies at 150, half of the 300 chord length. On the
        // short chords it lies at 5, not at the 15 midpoint of the 30 chord. Changing a chord
        // length does not move its proof point.
        DistToProofPointShortVertChord = 5.0;
        DistToProofPointLongVertChord = 150.0;
        DistToProofPointShortHorChord = 5.0;
        DistToProofPointLongHorChord = 150.0;

        // Twist is not calculated by default. The method and the 2.0 fix distance are preset, so
        // enabling the flag alone is enough.
        ApplyTwistCalc = false;
        // With the point-based method the fix distance is not used. Per its comment, it applies
        // only to the fix-distance method.
        TwistCalcMethod = SlabTrackCalcMethod.PointBased;
        TwistCalcFixDistance = 2.0;

        // Gauge change follows the same defaults as twist: off, point based, fix distance 2.0.
        ApplyGaugeChangeCalc = false;
        GaugeChangeCalcMethod = SlabTrackCalcMethod.PointBased;
        GaugeChangeCalcFixDistance = 2.0;

        // At most 10 iterations are run for the correction list.
        MaxIterationsCorrectionList = 10;
        // The lateral and height correction limits are symmetric about zero, from -0.01 to 0.01, a
        // width of 0.02.
        LateralCorrectionMinValue = -0.01;
        LateralCorrectionMaxValue = 0.01;
        HeightCorrectionMinValue = -0.01;
        HeightCorrectionMaxValue = 0.01;

        // No logo is used by default, and the file name is empty. Any code that loads the logo
        // should check UseLogoImageFile before reading the file name.
        UseLogoImageFile = false;
        FileNameLogoImageFile = "";

        // Per the property comment, differences are shown on the right rail by default. Setting
        // this to false shows them on the left.
        DisplayDiffAbsGeometryOnRightSide = true;

        // These counters are calculation results, not settings. The constructor resets all ten to
        // zero, so a new instance reports no exceedances until a calculation fills them in.
        TolExceedDeltaLateralCount = 0;
        TolExceedShortHorChordCount = 0;
        TolExceedLongHorChordCount = 0;
        TolExceedGaugeDiffCount = 0;
        TolExceedGaugeChangeCount = 0;
        TolExceedDeltaHeightCount = 0;
        TolExceedShortVertChordCount = 0;
        TolExceedLongVertChordCount = 0;
        TolExceedDeltaCantCount = 0;
        TolExceedTwistCount = 0;
    }

    #region SlabTrack Member

    /// <summary>
    /// Backing fields for the SlabTrack overrides. Getters and setters pass values through
    /// unchanged, with no validation, conversion or change notification.
    /// </summary>
    private string name;
    /// <summary>
    /// Der Name.
    /// </summary>
    public override string Name
    {
        get => name;
        set => name = value;
    }

    private string dataSource;
    /// <summary>
    /// Die Messdatenquelle.
    /// </summary>
    public override string DataSource
    {
        get => dataSource;
        set => dataSource = value;
    }

    private ReferenceTrack referenceTrack;
    /// <summary>
    /// Das Referenzgleis.
    /// </summary>
    public override ReferenceTrack ReferenceTrack
    {
        get => referenceTrack;
        set => referenceTrack = value;
    }

    private string company;
    /// <summary>
    /// Die Firma.
    /// </summary>
    public override string Company
    {
        get => company;
        set => company = value;
    }

    private string slabTrackConstructionType;
    /// <summary>
    /// Der Fahrbahntyp.
    /// </summary>
    public override string SlabTrackConstructionType
    {
        get => slabTrackConstructionType;
        set => slabTrackConstructionType = value;
    }

    private string description;
    /// <summary>
    /// Die Bemerkung.
    /// </summary>
    public override string Description
    {
        get => description;
        set => description = value;
    }

    private string measureDate;
    /// <summary>
    /// Das Messdatum.
    /// </summary>
    public override string MeasureDate
    {
        get => measureDate;
        set => measureDate = value;
    }

    private string measuredBy;
    /// <summary>
    /// Der Bearbeiter.
    /// </summary>
    public override string MeasuredBy
    {
        get => measuredBy;
        set => measuredBy = value;
    }

    private string acceptedDate;
    /// <summary>
    /// Das Freigabedatum.
    /// </summary>
    public override string AcceptedDate
    {
        get => acceptedDate;
        set => acceptedDate = value;
    }

    private string acceptedBy;
    /// <summary>
    /// Der Freigebende.
    /// </summary>
    public override string AcceptedBy
    {
        get => acceptedBy;
        set => acceptedBy = value;
    }

    /// <summary>
    /// Instrument is the only field that the constructor never assigns, so it starts as null.
    /// </summary>
    private string instrument;
    /// <summary>
    /// Der Instrumentenname.
    /// </summary>
    public override string Instrument
    {
        get => instrument;
        set => instrument = value;
    }

    private double zeroChainage;
    /// <summary>
    /// Die Chainage des Nullpunktes.
    /// </summary>
    public override double ZeroChainage
    {
        get => zeroChainage;
        set => zeroChainage = value;
    }

    private SlabTrackReportType reportType;
    /// <summary>
    /// Der Reporttyp
    /// </summary>
    public override SlabTrackReportType ReportType
    {
        get => reportType;
        set => reportType = value;
    }

    private double minSleeperDistance;
    /// <summary>
    /// Der Minimalabstand zwischen 2 Schwellen.
    /// </summary>
    public override double MinSleeperDistance
    {
        get => minSleeperDistance;
        set => minSleeperDistance = value;
    }

    private double maxSleeperDistance;
    /// <summary>
    /// Der Maximalabstand zwischen 2 Schwellen.
    /// </summary>
    public override double MaxSleeperDistance
    {
        get => maxSleeperDistance;
        set => maxSleeperDistance = value;
    }

    private double toleranceSleeperDistance;
    /// <summary>
    /// Die Toleranz auf den Schwellenabstand.
    /// </summary>
    public override double ToleranceSleeperDistance
    {
        get => toleranceSleeperDistance;
        set => toleranceSleeperDistance = value;
    }

    private int everyNthSleeperMeasured;
    /// <summary>
    /// Schwellenraster: jede n-te Schwelle wurde gemessen
    /// </summary>
    public override int EveryNthSleeperMeasured
    {
        // Zero or negative values are accepted here, even though the property counts sleepers.
        get => everyNthSleeperMeasured;
        set => everyNthSleeperMeasured = value;
    }

    private double minMeasPointDistance;
    /// <summary>
    /// Der Minimalabstand zwischen 2 Messpunkten.
    /// </summary>
    public override double MinMeasPointDistance
    {
        get => minMeasPointDistance;
        set => minMeasPointDistance = value;
    }

    private double maxMeasPointDistance;
    /// <summary>
    /// Der Maximalabstand zwischen 2 Messpunkten.
    /// </summary>
    public override double MaxMeasPointDistance
    {
        get => maxMeasPointDistance;
        set => maxMeasPointDistance = value;
    }

    private double toleranceMeasPointDistance;
    /// <summary>
    /// Die Toleranz auf den Messpunktabstand.
    /// </summary>
    public override double ToleranceMeasPointDistance
    {
        get => toleranceMeasPointDistance;
        set => toleranceMeasPointDistance = value;
    }

    private SlabTrackCalcStartType calculationStartType;
    /// <summary>
    /// Die Art des Beginns der Berechnung.
    /// </summary>
    public override SlabTrackCalcStartType CalculationStartType
    {
        get => calculationStartType;
        set => calculationStartType = value;
    }

    private double calculationStartChainage;
    /// <summary>
    /// Die Chainage des Beginns der Berechnung.
    /// </summary>
    public override double CalculationStartChainage
    {
        get => calculationStartChainage;
        set => calculationStartChainage = value;
    }

    private string calculationStartPointName;
    /// <summary>
    /// Der Punktname des Beginns der Berechnung.
    /// </summary>
    public override string CalculationStartPointName
    {
        get => calculationStartPointName;
        set => calculationStartPointName = value;
    }

    private SignOfDifferences signOfDifferences;
    /// <summary>
    /// Vorzeichen der Differenz
    /// </summary>
    public override SignOfDifferences SignOfDifferences
    {
        get => signOfDifferences;
        // Selects which side is subtracted when differences are formed. The default is measured
        // minus reference.
        set => signOfDifferences = value;
    }

    private int decPlacesCount;
    /// <summary>
    /// Anzahl der zunächst anzuzeigenden Dezimalstellen.
    /// </summary>
    public override int DecPlacesCount
    {
        get => decPlacesCount;
        set => decPlacesCount = value;
    }

    private GaugeErrorDistributionMethod gaugeErrorDistribution;
    /// <summary>
    /// Methode, wie der Spurweitenfehler im Gleisbogen verteilt wird.
    /// </summary>
    public override GaugeErrorDistributionMethod GaugeErrorDistribution
    {
        get => gaugeErrorDistribution;
        set => gaugeErrorDistribution = value;
    }

    private bool calcVersinesLeftAndRightRails;
    /// <summary>
    /// Berechnung der Pfeilhöhen links und rechts?
    /// </summary>
    public override bool CalcVersinesLeftAndRightRails
    {
        get => calcVersinesLeftAndRightRails;
        set => calcVersinesLeftAndRightRails = value;
    }

    private double toleranceDeltaHeight;
    /// <summary>
    /// Qualitätswert DeltaHeight.
    /// </summary>
    public override double ToleranceDeltaHeight
    {
        get => toleranceDeltaHeight;
        set => toleranceDeltaHeight = value;
    }

    private double toleranceDeltaLateral;
    /// <summary>
    /// Qualitätswert DeltaLateral.
    /// </summary>
    public override double ToleranceDeltaLateral
    {
        get => toleranceDeltaLateral;
        set => toleranceDeltaLateral = value;
    }

    private double toleranceDeltaCantMin;
    /// <summary>
    /// Qualitätswert DeltaCant (Minimum).
    /// </summary>
    public override double ToleranceDeltaCantMin
    {
        get => toleranceDeltaCantMin;
        set => toleranceDeltaCantMin = value;
    }

    private double toleranceDeltaGaugeMin;
    /// <summary>
    /// Qualitätswert DeltaGauge (Minimum).
    /// </summary>
    public override double ToleranceDeltaGaugeMin
    {
        get => toleranceDeltaGaugeMin;
        set => toleranceDeltaGaugeMin = value;
    }

    private double toleranceDeltaCantMax;
    /// <summary>
    /// Qualitätswert DeltaCant (Maximum).
    /// </summary>
    public override double ToleranceDeltaCantMax
    {
        get => toleranceDeltaCantMax;
        set => toleranceDeltaCantMax = value;
    }

    private double toleranceDeltaGaugeMax;
    /// <summary>
    /// Qualitätswert DeltaGauge (Maximum).
    /// </summary>
    public override double ToleranceDeltaGaugeMax
    {
        // This accessor is shaped like its neighbours despite the extra blank line. It passes the
        // value through unchanged.
        get => toleranceDeltaGaugeMax;
        set => toleranceDeltaGaugeMax = value;

    }

    private double toleranceTwist;
    /// <summary>
    /// Qualitätswert Twist.
    /// </summary>
    public override double ToleranceTwist
    {
        get => toleranceTwist;
        set => toleranceTwist = value;
    }

    private double toleranceGaugeChange;
    /// <summary>
    /// Qualitätswert GaugeChange.
    /// </summary>
    public override double ToleranceGaugeChange
    {
        get => toleranceGaugeChange;
        set => toleranceGaugeChange = value;
    }

    private double toleranceShortVertChord;
    /// <summary>
    /// Qualitätswert ShortVertChord.
    /// </summary>
    public override double ToleranceShortVertChord
    {
        get => toleranceShortVertChord;
        set => toleranceShortVertChord = value;
    }

    private double toleranceLongVertChord;
    /// <summary>
    /// Qualitätswert LongVertChord.
    /// </summary>
    public override double ToleranceLongVertChord
    {
        get => toleranceLongVertChord;
        set => toleranceLongVertChord = value;
    }

    private double toleranceShortHorChord;
    /// <summary>
    /// Qualitätswert ShortHorChord.
    /// </summary>
    public override double ToleranceShortHorChord
    {
        get => toleranceShortHorChord;
        set => toleranceShortHorChord = value;
    }

    private double toleranceLongHorChord;
    /// <summary>
    /// Qualitätswert LongHorChord.
    /// </summary>
    public override double ToleranceLongHorChord
    {
        get => toleranceLongHorChord;
        set => toleranceLongHorChord = value;
    }

    private double usedPercentToleranceDeltaHeight;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceDeltaHeight
    {
        get => usedPercentToleranceDeltaHeight;
        set => usedPercentToleranceDeltaHeight = value;
    }

    private double usedPercentToleranceDeltaLateral;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceDeltaLateral
    {
        get => usedPercentToleranceDeltaLateral;
        set => usedPercentToleranceDeltaLateral = value;
    }

    private double usedPercentToleranceDeltaCant;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceDeltaCant
    {
        get => usedPercentToleranceDeltaCant;
        set => usedPercentToleranceDeltaCant = value;
    }

    private double usedPercentToleranceDeltaGauge;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceDeltaGauge
    {
        get => usedPercentToleranceDeltaGauge;
        set => usedPercentToleranceDeltaGauge = value;
    }

    private double usedPercentToleranceTwist;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceTwist
    {
        get => usedPercentToleranceTwist;
        set => usedPercentToleranceTwist = value;
    }

    private double usedPercentToleranceGaugeChange;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceGaugeChange
    {
        get => usedPercentToleranceGaugeChange;
        set => usedPercentToleranceGaugeChange = value;
    }

    private double usedPercentToleranceShortVertChord;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceShortVertChord
    {
        get => usedPercentToleranceShortVertChord;
        set => usedPercentToleranceShortVertChord = value;
    }

    private double usedPercentToleranceLongVertChord;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceLongVertChord
    {
        get => usedPercentToleranceLongVertChord;
        set => usedPercentToleranceLongVertChord = value;
    }

    private double usedPercentToleranceShortHorChord;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceShortHorChord
    {
        get => usedPercentToleranceShortHorChord;
        set => usedPercentToleranceShortHorChord = value;
    }

    private double usedPercentToleranceLongHorChord;
    /// <summary>
    /// Dieser Prozentsatz des Qualitätswerts wird auf das Messsystem-Standardabfahrverfahren angewandt.
    /// </summary>
    public override double UsedPercentToleranceLongHorChord
    {
        get => usedPercentToleranceLongHorChord;
        set => usedPercentToleranceLongHorChord = value;
    }

    private double lengthShortVertChord;
    /// <summary>
    /// Länge der kurzen Sehne bei der Pfeilhöhe
    /// </summary>
    public override double LengthShortVertChord
    {
        get => lengthShortVertChord;
        set => lengthShortVertChord = value;
    }

    private double lengthLongVertChord;
    /// <summary>
    /// Länge der langen Sehne bei der Pfeilhöhe
    /// </summary>
    public override double LengthLongVertChord
    {
        get => lengthLongVertChord;
        set => lengthLongVertChord = value;
    }

    private double lengthShortHorChord;
    /// <summary>
    /// Länge der kurzen Sehne bei der Pfeilhöhe
    /// </summary>
    public override double LengthShortHorChord
    {
        get => lengthShortHorChord;
        set => lengthShortHorChord = value;
    }

    private double lengthLongHorChord;
    /// <summary>
    /// Länge der langen Sehne bei der Pfeilhöhe
    /// </summary>
    public override double LengthLongHorChord
    {
        get => lengthLongHorChord;
        set => lengthLongHorChord = value;
    }

    private double distToProofPointShortVertChord;
    /// <summary>
    /// Abstand vom bezeichneten Messpunkt, Die Versine wird an diesem Punkt ausgewertet.
    /// </summary>
    public override double DistToProofPointShortVertChord
    {
        get => distToProofPointShortVertChord;
        set => distToProofPointShortVertChord = value;
    }

    private double distToProofPointLongVertChord;
    /// <summary>
    /// Abstand vom bezeichneten Messpunkt, Die Versine wird an diesem Punkt ausgewertet.
    /// </summary>
    public override double DistToProofPointLongVertChord
    {
        get => distToProofPointLongVertChord;
        set => distToProofPointLongVertChord = value;
    }

    private double distToProofPointShortHorChord;
    /// <summary>
    /// Abstand vom bezeichneten Messpunkt, Die Versine wird an diesem Punkt ausgewertet.
    /// </summary>
    public override double DistToProofPointShortHorChord
    {
        get => distToProofPointShortHorChord;
        set => distToProofPointShortHorChord = value;
    }

    private double distToProofPointLongHorChord;
    /// <summary>
    /// Abstand vom bezeichneten Messpunkt, Die Versine wird an diesem Punkt ausgewertet.
    /// </summary>
    public override double DistToProofPointLongHorChord
    {
        get => distToProofPointLongHorChord;
        set => distToProofPointLongHorChord = value;
    }

    private bool applyTwistCalc;
    /// <summary>
    /// Berechnung des Speizenlagenfehlers durchführen?
    /// </summary>
    public override bool ApplyTwistCalc
    {
        get => applyTwistCalc;
        set => applyTwistCalc = value;
    }

    private SlabTrackCalcMethod twistCalcMethod;
    /// <summary>
    /// Berechnungsmethode für Twist.
    /// </summary>
    public override SlabTrackCalcMethod TwistCalcMethod
    {
        get => twistCalcMethod;
        set => twistCalcMethod = value;
    }

    /// <summary>
    /// Read only for the fix-distance method. The default of 2.0 matches
    /// GaugeChangeCalcFixDistance.
    /// </summary>
    private double twistCalcFixDistance;
    /// <summary>
    /// Berechnungsstrecke für Twist in m (für Methode "FixDistance")
    /// </summary>
    public override double TwistCalcFixDistance
    {
        get => twistCalcFixDistance;
        set => twistCalcFixDistance = value;
    }

    private bool applyGaugeChangeCalc;
    /// <summary>
    /// Berechnung der Spurweitenänderung durchführen?
    /// </summary>
    public override bool ApplyGaugeChangeCalc
    {
        get => applyGaugeChangeCalc;
        set => applyGaugeChangeCalc = value;
    }

    private SlabTrackCalcMethod gaugeChangeCalcMethod;
    /// <summary>
    /// Berechnungsmethode für GaugeChange.
    /// </summary>
    public override SlabTrackCalcMethod GaugeChangeCalcMethod
    {
        get => gaugeChangeCalcMethod;
        set => gaugeChangeCalcMethod = value;
    }

    private double gaugeChangeCalcFixDistance;
    /// <summary>
    /// Berechnungsstrecke für GaugeChange in m (für Methode "FixDistance")
    /// </summary>
    public override double GaugeChangeCalcFixDistance
    {
        get => gaugeChangeCalcFixDistance;
        set => gaugeChangeCalcFixDistance = value;
    }

    /// <summary>
    /// This is an int, so a value of 0 or below is stored as given.
    /// </summary>
    private int maxIterationsCorrectionList;
    /// <summary>
    /// Maximale Anzahl von Iterationen bei der Abrichteberechnung.
    /// </summary>
    public override int MaxIterationsCorrectionList
    {
        get => maxIterationsCorrectionList;
        set => maxIterationsCorrectionList = value;
    }

    private double lateralCorrectionMinValue;
    /// <summary>
    /// Minimalwert, der bei einer Abrichteberechnung in Querrichtung
    /// für die Iteration	verwendet wird.
    /// </summary>
    public override double LateralCorrectionMinValue
    {
        // Nothing keeps this value at or below LateralCorrectionMaxValue. The same holds for the
        // height pair below.
        get => lateralCorrectionMinValue;
        set => lateralCorrectionMinValue = value;
    }

    private double lateralCorrectionMaxValue;
    /// <summary>
    /// Maximalwert, der bei einer Abrichteberechnung in Querrichtung
    /// für die Iteration verwendet wird.
    /// </summary>
    public override double LateralCorrectionMaxValue
    {
        get => lateralCorrectionMaxValue;
        set => lateralCorrectionMaxValue = value;
    }

    private double heightCorrectionMinValue;
    /// <summary>
    /// Minimalwert, der bei einer Abrichteberechnung in Höhenrichtung
    /// für die Iteration verwendet wird.
    /// </summary>
    public override double HeightCorrectionMinValue
    {
        get => heightCorrectionMinValue;
        set => heightCorrectionMinValue = value;
    }

    private double heightCorrectionMaxValue;
    /// <summary>
    /// Maximalwert, der bei einer Abrichteberechnung in Höhenrichtung
    /// für die Iteration verwendet wird.
    /// </summary>
    public override double HeightCorrectionMaxValue
    {
        get => heightCorrectionMaxValue;
        set => heightCorrectionMaxValue = value;
    }

    private bool useLogoImageFile;
    /// <summary>
    /// Logobild in Report aufnehmen?
    /// </summary>
    public override bool UseLogoImageFile
    {
        get => useLogoImageFile;
        set => useLogoImageFile = value;
    }

    private string fileNameLogoImageFile;
    /// <summary>
    /// Die Datei für die Logo-Abbildung.
    /// </summary>
    public override string FileNameLogoImageFile
    {
        get => fileNameLogoImageFile;
        set => fileNameLogoImageFile = value;
    }

    private bool displayDiffAbsGeometryOnRightSide;
    /// <summary>
    /// Bei einer Differenzberechnung die Differenzpfeilzahl im Report im
    /// rechten Gleis ausgeben. Ansonsten links?
    /// </summary>
    public override bool DisplayDiffAbsGeometryOnRightSide
    {
        get => displayDiffAbsGeometryOnRightSide;
        set => displayDiffAbsGeometryOnRightSide = value;
    }

    private int tolExceedDeltaLateralCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für Querlage.
    /// </summary>
    public override int TolExceedDeltaLateralCount
    {
        get => tolExceedDeltaLateralCount;
        // All exceedance counters are plain settable ints. They are not incremented here, so
        // whatever code runs the calculation must set them or reset them between runs.
        set => tolExceedDeltaLateralCount = value;
    }

    private int tolExceedShortHorChordCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für kurze Pfeilhöhe
    /// in Querlage (kurze horizontale Sehne).
    /// </summary>
    public override int TolExceedShortHorChordCount
    {
        get => tolExceedShortHorChordCount;
        set => tolExceedShortHorChordCount = value;
    }

    private int tolExceedLongHorChordCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für lange Pfeilhöhe
    /// in Querlage (lange horiziontale Sehne).
    /// </summary>
    public override int TolExceedLongHorChordCount
    {
        get => tolExceedLongHorChordCount;
        set => tolExceedLongHorChordCount = value;
    }

    private int tolExceedGaugeDiffCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für
    /// Spurweitenfehler.
    /// </summary>
    public override int TolExceedGaugeDiffCount
    {
        get => tolExceedGaugeDiffCount;
        set => tolExceedGaugeDiffCount = value;
    }

    private int tolExceedGaugeChangeCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für
    /// Spurweitenschlitz.
    /// </summary>
    public override int TolExceedGaugeChangeCount
    {
        get => tolExceedGaugeChangeCount;
        set => tolExceedGaugeChangeCount = value;
    }

    private int tolExceedDeltaHeightCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für Querhöhe.
    /// </summary>
    public override int TolExceedDeltaHeightCount
    {
        get => tolExceedDeltaHeightCount;
        set => tolExceedDeltaHeightCount = value;
    }

    private int tolExceedShortVertChordCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für kurze Pfeilhöhe
    /// in Höhenlage.
    /// </summary>
    public override int TolExceedShortVertChordCount
    {
        get => tolExceedShortVertChordCount;
        set => tolExceedShortVertChordCount = value;
    }

    private int tolExceedLongVertChordCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für lange Pfeilhöhe
    /// in Höhenlage.
    /// </summary>
    public override int TolExceedLongVertChordCount
    {
        get => tolExceedLongVertChordCount;
        set => tolExceedLongVertChordCount = value;
    }

    private int tolExceedDeltaCantCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für
    /// Überhöhungsfehler.
    /// </summary>
    public override int TolExceedDeltaCantCount
    {
        get => tolExceedDeltaCantCount;
        set => tolExceedDeltaCantCount = value;
    }

    private int tolExceedTwistCount;
    /// <summary>
    /// Anzahl der Überschreitungen der Grenzwerte für
    /// Speizenlagenfehler.
    /// </summary>
    public override int TolExceedTwistCount
    {
        get => tolExceedTwistCount;
        set => tolExceedTwistCount = value;
    }
    #endregion // SlabTrack Member

    /// <summary>
    /// Sets every setting and stored count at once, each to its own property.
    /// </summary>
    public override void Init(
        string name,
        string datasource,
        ReferenceTrack referenceTrack,
        string company,
        string slabTrackConstructionType,
        string description,
        string measureDate,
        string measuredBy,
        string acceptedDate,
        string acceptedBy,
        string instrument,
        double zeroChainage,
        SlabTrackReportType reportType,
        double minSleeperDistance,
        double maxSleeperDistance,
        double toleranceSleeperDistance,
        int everyNthSleeperMeasured,
        double minMeasPointDistance,
        double maxMeasPointDistance,
        double toleranceMeasPointDistance,
        SlabTrackCalcStartType calculationStartType,
        double calculationStartChainage,
        string calculationStartPointName,
        SignOfDifferences signOfDifferences,
        int decPlacesCount,
        GaugeErrorDistributionMethod gaugeErrorDistribution,
        bool calcVersinesLeftAndRightRails,
        double toleranceDeltaHeight,
        double toleranceDeltaLateral,
        double toleranceDeltaCantMin,
        double toleranceDeltaCantMax,
        double toleranceDeltaGaugeMin,
        double toleranceDeltaGaugeMax,
        double toleranceTwist,
        double toleranceGaugeChange,
        double toleranceShortVertChord,
        double toleranceLongVertChord,
        double toleranceShortHorChord,
        double toleranceLongHorChord,
        double usedPercentToleranceDeltaHeight,
        double usedPercentToleranceDeltaLateral,
        double usedPercentToleranceDeltaCant,
        double usedPercentToleranceDeltaGauge,
        double usedPercentToleranceTwist,
        double usedPercentToleranceGaugeChange,
        double usedPercentToleranceShortVertChord,
        double usedPercentToleranceLongVertChord,
        double usedPercentToleranceShortHorChord,
        double usedPercentToleranceLongHorChord,
        double lengthShortVertChord,
        double lengthLongVertChord,
        double lengthShortHorChord,
        double lengthLongHorChord,
        double distToProofPointShortVertChord,
        double distToProofPointLongVertChord,
        double distToProofPointShortHorChord,
        double distToProofPointLongHorChord,
        bool applyTwistCalc,
        SlabTrackCalcMethod twistCalcMethod,
        double twistCalcFixDistance,
        bool applyGaugeChangeCalc,
        SlabTrackCalcMethod gaugeChangeCalcMethod,
        double gaugeChangeCalcFixDistance,
        int maxIterationsCorrectionList,
        double lateralCorrectionMinValue,
        double lateralCorrectionMaxValue,
        double heightCorrectionMinValue,
        double heightCorrectionMaxValue,
        bool useLogoImageFile,
        string fileNameLogoImageFile,
        bool displayDiffAbsGeometryOnRightSide,
        int tolExceedDeltaLateralCount,
        int tolExceedShortVertChordCount,
        int tolExceedLongVertChordCount,
        int tolExceedShortHorChordCount,
        int tolExceedLongHorChordCount,
        int tolExceedGaugeDiffCount,
        int tolExceedGaugeChangeCount,
        int tolExceedDeltaHeightCount,
        int tolExceedDeltaCantCount,
        int tolExceedTwistCount)
    {
        Name = name;
        DataSource = datasource;
        ReferenceTrack = referenceTrack;
        Company = company;
        SlabTrackConstructionType = slabTrackConstructionType;
        Description = description;
        MeasureDate = measureDate;
        MeasuredBy = measuredBy;
        AcceptedDate = acceptedDate;
        AcceptedBy = acceptedBy;
        Instrument = instrument;
        ZeroChainage = zeroChainage;
        ReportType = reportType;
        MinSleeperDistance = minSleeperDistance;
        MaxSleeperDistance = maxSleeperDistance;
        ToleranceSleeperDistance = toleranceSleeperDistance;
        EveryNthSleeperMeasured = everyNthSleeperMeasured;
        MinMeasPointDistance = minMeasPointDistance;
        MaxMeasPointDistance = maxMeasPointDistance;
        ToleranceMeasPointDistance = toleranceMeasPointDistance;
        CalculationStartType = calculationStartType;
        CalculationStartChainage = calculationStartChainage;
        CalculationStartPointName = calculationStartPointName;
        SignOfDifferences = signOfDifferences;
        DecPlacesCount = decPlacesCount;
        GaugeErrorDistribution = gaugeErrorDistribution;
        CalcVersinesLeftAndRightRails = calcVersinesLeftAndRightRails;
        ToleranceDeltaHeight = toleranceDeltaHeight;
        ToleranceDeltaLateral = toleranceDeltaLateral;
        ToleranceDeltaCantMin = toleranceDeltaCantMin;
        ToleranceDeltaCantMax = toleranceDeltaCantMax;
        ToleranceDeltaGaugeMin = toleranceDeltaGaugeMin;
        ToleranceDeltaGaugeMax = toleranceDeltaGaugeMax;
        ToleranceTwist = toleranceTwist;
        ToleranceGaugeChange = toleranceGaugeChange;
        ToleranceShortVertChord = toleranceShortVertChord;
        ToleranceLongVertChord = toleranceLongVertChord;
        ToleranceShortHorChord = toleranceShortHorChord;
        ToleranceLongHorChord = toleranceLongHorChord;
        UsedPercentToleranceDeltaHeight = usedPercentToleranceDeltaHeight;
        UsedPercentToleranceDeltaLateral = usedPercentToleranceDeltaLateral;
        UsedPercentToleranceDeltaCant = usedPercentToleranceDeltaCant;
        UsedPercentToleranceDeltaGauge = usedPercentToleranceDeltaGauge;
        UsedPercentToleranceTwist = usedPercentToleranceTwist;
        UsedPercentToleranceGaugeChange = usedPercentToleranceGaugeChange;
        UsedPercentToleranceShortVertChord = usedPercentToleranceShortVertChord;
        UsedPercentToleranceLongVertChord = usedPercentToleranceLongVertChord;
        UsedPercentToleranceShortHorChord = usedPercentToleranceShortHorChord;
        UsedPercentToleranceLongHorChord = usedPercentToleranceLongHorChord;
        LengthShortVertChord = lengthShortVertChord;
        LengthLongVertChord = lengthLongVertChord;
        LengthShortHorChord = lengthShortHorChord;
        LengthLongHorChord = lengthLongHorChord;
        DistToProofPointShortVertChord = distToProofPointShortVertChord;
        DistToProofPointLongVertChord = distToProofPointLongVertChord;
        DistToProofPointShortHorChord = distToProofPointShortHorChord;
        DistToProofPointLongHorChord = distToProofPointLongHorChord;
        ApplyTwistCalc = applyTwistCalc;
        TwistCalcMethod = twistCalcMethod;
        TwistCalcFixDistance = twistCalcFixDistance;
        ApplyGaugeChangeCalc = applyGaugeChangeCalc;
        GaugeChangeCalcMethod = gaugeChangeCalcMethod;
        GaugeChangeCalcFixDistance = gaugeChangeCalcFixDistance;
        MaxIterationsCorrectionList = maxIterationsCorrectionList;
        LateralCorrectionMinValue = lateralCorrectionMinValue;
        LateralCorrectionMaxValue = lateralCorrectionMaxValue;
        HeightCorrectionMinValue = heightCorrectionMinValue;
        HeightCorrectionMaxValue = heightCorrectionMaxValue;
        UseLogoImageFile = useLogoImageFile;
        FileNameLogoImageFile = fileNameLogoImageFile;
        DisplayDiffAbsGeometryOnRightSide = displayDiffAbsGeometryOnRightSide;
        TolExceedDeltaLateralCount = tolExceedDeltaLateralCount;
        TolExceedShortVertChordCount = tolExceedShortVertChordCount;
        TolExceedLongVertChordCount = tolExceedLongVertChordCount;
        TolExceedShortHorChordCount = tolExceedShortHorChordCount;
        TolExceedLongHorChordCount = tolExceedLongHorChordCount;
        TolExceedGaugeDiffCount = tolExceedGaugeDiffCount;
        TolExceedGaugeChangeCount = tolExceedGaugeChangeCount;
        TolExceedDeltaHeightCount = tolExceedDeltaHeightCount;
        TolExceedDeltaCantCount = tolExceedDeltaCantCount;
        TolExceedTwistCount = tolExceedTwistCount;
    }

    /// <summary>
    /// This report lives in memory only: there is no stored report and no stored records to delete.
    /// </summary>
    public override void Delete()
    {
    }

    public override void DeleteRecords()
    {
    }

    public override void DeleteRecords(int correctionLevel)
    {
    }

    /// <summary>
    /// Holds no records, so every correction level gives an empty list.
    /// </summary>
    public override List<SlabTrackRecord> GetRecords(int correctionLevel)
    {
        return new List<SlabTrackRecord>();
    }
}
