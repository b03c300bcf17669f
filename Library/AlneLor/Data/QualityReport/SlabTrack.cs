using System;
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
  /// <summary>
  /// Abstract settings and storage contract for one slab track quality report; concrete subclasses
  /// own persistence, and this base only forwards values between its three Init overloads, so every
  /// setting must appear in all of them or a copy silently drops it.
  /// </summary>
  public abstract class SlabTrack : IReferenceTrackProvider
  {
    // The table DbQualityReportData.SlabTrackList reads the slab tracks from.
    internal const string TableName = "SlabTracksRil2018";

    /// <summary>
    /// Name der Datenbank
    /// </summary>
    public abstract String Name { get; set; }

    /// <summary>
    /// Speicherort und Name der zugrundeliegenden Datbenbankdatei
    /// </summary>
    public abstract String DataSource { get; set; }

    /// <summary>
    /// Referenzachse
    /// </summary>
    public abstract ReferenceTrack ReferenceTrack { get; set; }

    /// <summary>
    /// Name des Messunternehmens
    /// </summary>
    public abstract String Company { get; set; }

    /// <summary>
    /// Oberbaukonstruktion
    /// </summary>
    public abstract String SlabTrackConstructionType { get; set; }

    /// <summary>
    /// Beschreibung
    /// </summary>
    public abstract String Description { get; set; }

    /// <summary>
    /// Messinstrument
    /// </summary>
    public abstract String Instrument { get; set; }

    /// <summary>
    /// Datum der Messung
    /// </summary>
    public abstract String MeasureDate { get; set; }

    /// <summary>
    /// Messung durchgeführt von
    /// </summary>
    public abstract String MeasuredBy { get; set; }

    /// <summary>
    /// Datum der Abnahme
    /// </summary>
    public abstract String AcceptedDate { get; set; }

    /// <summary>
    /// Abgenommen von
    /// </summary>
    public abstract String AcceptedBy { get; set; }

    /// <summary>
    /// Nullwert, der von der Station abgezüglich wird
    /// </summary>
    public abstract double ZeroChainage { get; set; }

    /// <summary>
    /// Berichtstyp
    /// </summary>
    public abstract SlabTrackReportType ReportType { get; set; }

    /// <summary>
    /// Minimaler Rasterabstand der Schwellen in Metern
    /// </summary>
    public abstract double MinSleeperDistance { get; set; }

    /// <summary>
    /// Maximaler Rasterabstand der Schwellen in Metern
    /// </summary>
    public abstract double MaxSleeperDistance { get; set; }

    /// <summary>
    /// Toleranz des Schwellenrasterabstands in Metern
    /// </summary>
    public abstract double ToleranceSleeperDistance { get; set; }

    /// <summary>
    /// Jede wievielte Schwelle messen
    /// </summary>
    public abstract int EveryNthSleeperMeasured { get; set; }

    /// <summary>
    /// Minimaler Abstand der Messpunkte von der abzugleichenden Linie in Meter
    /// </summary>
    public abstract double MinMeasPointDistance { get; set; }

    /// <summary>
    /// Maximaler Abstand der Messpunkte von der abzugleichenden Linie in Meter
    /// </summary>
    public abstract double MaxMeasPointDistance { get; set; }

    /// <summary>
    /// Toleranz des Abstands der Messpunkte von der abzugleichenden Linie in Meter
    /// </summary>
    public abstract double ToleranceMeasPointDistance { get; set; }

    /// <summary>
    /// Beginn der Vergleichsberechnung
    /// </summary>
    public abstract SlabTrackCalcStartType CalculationStartType { get; set; }

    /// <summary>
    /// Beginn der Vergleichsberechnung im untersuchten Gleis
    /// </summary>
    public abstract double CalculationStartChainage { get; set; }

    /// <summary>
    /// Punktname des Referenzpunkts, ab dem der die Vergleichsberechnung beginnt
    /// </summary>
    public abstract String CalculationStartPointName { get; set; }

    /// <summary>
    /// Je nachdem welches Vorzeichen die Differenz der Messwerte hat,
    /// wird der Punkt dem anderen Bereich zugeordnet
    /// </summary>
    public abstract SignOfDifferences SignOfDifferences { get; set; }

    /// <summary>
    /// Anzahl Nachkommastellen im Bericht
    /// </summary>
    public abstract int DecPlacesCount { get; set; }

    /// <summary>
    /// Vorgehen bei Übermaßgleisen
    /// </summary>
    public abstract GaugeErrorDistributionMethod GaugeErrorDistribution { get; set; }

    /// <summary>
    /// Pfeilhöhen an linker und rechter Schiene berechnen
    /// </summary>
    public abstract bool CalcVersinesLeftAndRightRails { get; set; }

    /// <summary>
    /// Toleranz der Höhe
    /// </summary>
    public abstract double ToleranceDeltaHeight { get; set; }

    /// <summary>
    /// Toleranz der Lage
    /// </summary>
    public abstract double ToleranceDeltaLateral { get; set; }

    /// <summary>
    /// Toleranz des Überhöhungsfehlers
    /// </summary>
    public abstract double ToleranceDeltaCantMin { get; set; }

    /// <summary>
    /// Toleranz des Spurweitenfehlers
    /// </summary>
    public abstract double ToleranceDeltaGaugeMin { get; set; }

    /// <summary>
    /// Toleranz der Überhöhung
    /// </summary>
    public abstract double ToleranceDeltaCantMax { get; set; }

    /// <summary>
    /// Toleranz des Spurweitenfehlers
    /// </summary>
    public abstract double ToleranceDeltaGaugeMax { get; set; }

    /// <summary>
    /// Toleranz des Verwindung
    /// </summary>
    public abstract double ToleranceTwist { get; set; }

    /// <summary>
    /// Toleranz der Spurweitenänderung
    /// </summary>
    public abstract double ToleranceGaugeChange { get; set; }

    /// <summary>
    /// Toleranz der Pfeilhöhe im kurzen Kreisbogen
    /// </summary>
    public abstract double ToleranceShortVertChord { get; set; }

    /// <summary>
    /// Toleranz der Pfeilhöhe im langen Kreisbogen
    /// </summary>
    public abstract double ToleranceLongVertChord { get; set; }

    /// <summary>
    /// Toleranz der Pfeilhöhe im kurzen Kreisbogen
    /// </summary>
    public abstract double ToleranceShortHorChord { get; set; }

    /// <summary>
    /// Toleranz der Pfeilhöhe im langen Kreisbogen
    /// </summary>
    public abstract double ToleranceLongHorChord { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Höhe
    /// </summary>
    public abstract double UsedPercentToleranceDeltaHeight { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Lage
    /// </summary>
    public abstract double UsedPercentToleranceDeltaLateral { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent des Überhöhungsfehlers
    /// </summary>
    public abstract double UsedPercentToleranceDeltaCant { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent des Spurweitenfehlers
    /// </summary>
    public abstract double UsedPercentToleranceDeltaGauge { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Verwindung
    /// </summary>
    public abstract double UsedPercentToleranceTwist { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Spurweitenänderung
    /// </summary>
    public abstract double UsedPercentToleranceGaugeChange { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Pfeilhöhe im kurzen Kreisbogen
    /// </summary>
    public abstract double UsedPercentToleranceShortVertChord { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Pfeilhöhe im langen Kreisbogen
    /// </summary>
    public abstract double UsedPercentToleranceLongVertChord { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Pfeilhöhe im kurzen Kreisbogen
    /// </summary>
    public abstract double UsedPercentToleranceShortHorChord { get; set; }

    /// <summary>
    /// Ausgenutzte Toleranz in Prozent der Pfeilhöhe im langen Kreisbogen
    /// </summary>
    public abstract double UsedPercentToleranceLongHorChord { get; set; }

    /// <summary>
    /// Wert des kurzen vertikalen Kreisbogens in Meter
    /// </summary>
    public abstract double LengthShortVertChord { get; set; }

    /// <summary>
    /// Wert des langen vertikalen Kreisbogens in Meter
    /// </summary>
    public abstract double LengthLongVertChord { get; set; }

    /// <summary>
    /// Wert des kurzen horizontalen Kreisbogens in Meter
    /// </summary>
    public abstract double LengthShortHorChord { get; set; }

    /// <summary>
    /// Wert des langen horizontalen Kreisbogens in Meter
    /// </summary>
    public abstract double LengthLongHorChord { get; set; }

    /// <summary>
    /// Abstand zum Prüfpunkt des kurzen vertikalen Kreisbogens in Meter
    /// </summary>
    public abstract double DistToProofPointShortVertChord { get; set; }

    /// <summary>
    /// Abstand zum Prüfpunkt des langen vertikalen Kreisbogens in Meter
    /// </summary>
    public abstract double DistToProofPointLongVertChord { get; set; }

    /// <summary>
    /// Abstand zum Prüfpunkt des kurzen horizontalen Kreisbogens in Meter
    /// </summary>
    public abstract double DistToProofPointShortHorChord { get; set; }

    /// <summary>
    /// Abstand zum Prüfpunkt des langen horizontalen Kreisbogens in Meter
    /// </summary>
    public abstract double DistToProofPointLongHorChord { get; set; }

    /// <summary>
    /// Verwindungskorrektur anwenden
    /// </summary>
    public abstract bool ApplyTwistCalc { get; set; }

    /// <summary>
    /// Vorgehen bei der Verwindungskorrektur
    /// </summary>
    public abstract SlabTrackCalcMethod TwistCalcMethod { get; set; }

    /// <summary>
    /// Korrektur eine festzulegenden Strecke
    /// </summary>
    public abstract double TwistCalcFixDistance { get; set; }

    /// <summary>
    /// Spurweitenänderungskorrektur anwenden
    /// </summary>
    public abstract bool ApplyGaugeChangeCalc { get; set; }

    /// <summary>
    /// Vorgehen bei der Spurweitenänderungskorrektur
    /// </summary>
    public abstract SlabTrackCalcMethod GaugeChangeCalcMethod { get; set; }

    /// <summary>
    /// Korrektur eine festzulegenden Strecke
    /// </summary>
    public abstract double GaugeChangeCalcFixDistance { get; set; }

    /// <summary>
    /// Maximale Anzahl von Iterationen der Korrkekturliste
    /// </summary>
    public abstract int MaxIterationsCorrectionList { get; set; }

    /// <summary>
    /// Mindestwert der Lagekorrektur
    /// </summary>
    public abstract double LateralCorrectionMinValue { get; set; }

    /// <summary>
    /// Maximalwert der Lagekorrektur
    /// </summary>
    public abstract double LateralCorrectionMaxValue { get; set; }

    /// <summary>
    /// Mindestwert der Höhenkorrektur
    /// </summary>
    public abstract double HeightCorrectionMinValue { get; set; }

    /// <summary>
    /// Maximalwert der Höhenkorrektur
    /// </summary>
    public abstract double HeightCorrectionMaxValue { get; set; }

    /// <summary>
    /// Gibt an, ob eine Logodatei verwendet werden soll
    /// </summary>
    public abstract bool UseLogoImageFile { get; set; }

    /// <summary>
    /// Pfad der Logo-Datei
    /// </summary>
    public abstract String FileNameLogoImageFile { get; set; }

    /// <summary>
    /// Zeige Ist-Soll-Differenzen, statt der rechnerischen Abweichungen zur betrachteten Schiene auf der rechten Seite im Bericht an
    /// </summary>
    public abstract bool DisplayDiffAbsGeometryOnRightSide { get; set; }

    /// <summary>
    /// Anzahl der Abstände zu den Bezugsschienen größer als Toleranz
    /// </summary>
    public abstract int TolExceedDeltaLateralCount { get; set; }

    /// <summary>
    /// Anzahl der kurzen horizontalen Kreisbögen größer als Toleranz
    /// </summary>
    public abstract int TolExceedShortHorChordCount { get; set; }

    /// <summary>
    /// Anzahl der langen horizontalen Kreisbögen größer als Toleranz
    /// </summary>
    public abstract int TolExceedLongHorChordCount { get; set; }

    /// <summary>
    /// Anzahl der Spurweitenfehler größer als Toleranz
    /// </summary>
    public abstract int TolExceedGaugeDiffCount { get; set; }

    /// <summary>
    /// Anzahl der Spurweitenänderungsfehler größer als Toleranz
    /// </summary>
    public abstract int TolExceedGaugeChangeCount { get; set; }

    /// <summary>
    /// Anzahl der Längshöhenfehler größer als Toleranz
    /// </summary>
    public abstract int TolExceedDeltaHeightCount { get; set; }

    /// <summary>
    /// Anzahl der kurzen vertikalen Kreisbögen größer als Toleranz
    /// </summary>
    public abstract int TolExceedShortVertChordCount { get; set; }

    /// <summary>
    /// Anzahl der langen vertikalen Kreisbögen größer als Toleranz
    /// </summary>
    public abstract int TolExceedLongVertChordCount { get; set; }

    /// <summary>
    /// Anzahl der Überhöhungsfehler größer als Toleranz
    /// </summary>
    public abstract int TolExceedDeltaCantCount { get; set; }

    /// <summary>
    /// Anzahl der Verwindungsfehler größer als Toleranz
    /// </summary>
    public abstract int TolExceedTwistCount { get; set; }


    /// <summary>
    /// Inhalte eines Objekts in die Datenbank kopieren
    /// </summary>
    /// <param name="name">Name der neu angelegten Datenbank</param>
    /// <param name="slabTrack">Klasse, deren Inhalt kopiert werden soll</param>
    public void Init(String name, SlabTrack slabTrack)
    {
      // Copies every setting of another report into this one under a new name, including its
      // DataSource, ReferenceTrack and the stored tolerance exceed counts; nothing is
      // recalculated. The argument order must match the abstract overload exactly, because many
      // neighbouring parameters share the type double and a swapped pair would still compile.
      Init(name,
        slabTrack.DataSource,
        slabTrack.ReferenceTrack,
        slabTrack.Company,
        slabTrack.SlabTrackConstructionType,
        slabTrack.Description,
        slabTrack.MeasureDate,
        slabTrack.MeasuredBy,
        slabTrack.AcceptedDate,
        slabTrack.AcceptedBy,
        slabTrack.Instrument,
        slabTrack.ZeroChainage,
        slabTrack.ReportType,
        slabTrack.MinSleeperDistance,
        slabTrack.MaxSleeperDistance,
        slabTrack.ToleranceSleeperDistance,
        slabTrack.EveryNthSleeperMeasured,
        slabTrack.MinMeasPointDistance,
        slabTrack.MaxMeasPointDistance,
        slabTrack.ToleranceMeasPointDistance,
        slabTrack.CalculationStartType,
        slabTrack.CalculationStartChainage,
        slabTrack.CalculationStartPointName,
        slabTrack.SignOfDifferences,
        slabTrack.DecPlacesCount,
        slabTrack.GaugeErrorDistribution,
        slabTrack.CalcVersinesLeftAndRightRails,
        slabTrack.ToleranceDeltaHeight,
        slabTrack.ToleranceDeltaLateral,
        slabTrack.ToleranceDeltaCantMin, 
        slabTrack.ToleranceDeltaCantMax, 
        slabTrack.ToleranceDeltaGaugeMin, 
        slabTrack.ToleranceDeltaGaugeMax, 
        slabTrack.ToleranceTwist, 
        slabTrack.ToleranceGaugeChange, 
        slabTrack.ToleranceShortVertChord, 
        slabTrack.ToleranceLongVertChord, 
        slabTrack.ToleranceShortHorChord, 
        slabTrack.ToleranceLongHorChord, 
        slabTrack.UsedPercentToleranceDeltaHeight, 
        slabTrack.UsedPercentToleranceDeltaLateral, 
        slabTrack.UsedPercentToleranceDeltaCant, 
        slabTrack.UsedPercentToleranceDeltaGauge, 
        slabTrack.UsedPercentToleranceTwist,  
        slabTrack.UsedPercentToleranceGaugeChange, 
        slabTrack.UsedPercentToleranceShortVertChord, 
        slabTrack.UsedPercentToleranceLongVertChord, 
        slabTrack.UsedPercentToleranceShortHorChord,
        slabTrack.UsedPercentToleranceLongHorChord,
        slabTrack.LengthShortVertChord, 
        slabTrack.LengthLongVertChord, 
        slabTrack.LengthShortHorChord, 
        slabTrack.LengthLongHorChord, 
        slabTrack.DistToProofPointShortVertChord, 
        slabTrack.DistToProofPointLongVertChord, 
        slabTrack.DistToProofPointShortHorChord, 
        slabTrack.DistToProofPointLongHorChord,
        slabTrack.ApplyTwistCalc,
        slabTrack.TwistCalcMethod,
        slabTrack.TwistCalcFixDistance,
        slabTrack.ApplyGaugeChangeCalc,
        slabTrack.GaugeChangeCalcMethod,
        slabTrack.GaugeChangeCalcFixDistance,
        slabTrack.MaxIterationsCorrectionList,
        slabTrack.LateralCorrectionMinValue,
        slabTrack.LateralCorrectionMaxValue,
        slabTrack.HeightCorrectionMinValue,
        slabTrack.HeightCorrectionMaxValue,
        slabTrack.UseLogoImageFile,
        slabTrack.FileNameLogoImageFile,
        slabTrack.DisplayDiffAbsGeometryOnRightSide,
        slabTrack.TolExceedDeltaLateralCount,
        slabTrack.TolExceedShortVertChordCount,
        slabTrack.TolExceedLongVertChordCount,
        slabTrack.TolExceedShortHorChordCount,
        slabTrack.TolExceedLongHorChordCount,
        slabTrack.TolExceedGaugeDiffCount,
        slabTrack.TolExceedGaugeChangeCount,
        slabTrack.TolExceedDeltaHeightCount,
        slabTrack.TolExceedDeltaCantCount,
        slabTrack.TolExceedTwistCount);
    }

    /// <summary>
    /// Full initialisation that concrete storage implements; it receives every report setting plus
    /// the ten tolerance exceed counts. Adding a setting means extending this signature and both
    /// forwarding overloads in the same order.
    /// </summary>
    public abstract void Init(String name,
        String dataSource,
        ReferenceTrack referenceTrack,
        String companyName,
        String slabTrackConstructionType,
        String description,
        String measureDate,
        String measuredBy,
        String acceptedDate,
        String acceptedBy,
        String instrument,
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
        String calculationStartPointName,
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
        double heighCorrectionMinValue,
        double heightCorrectionMaxValue,
        bool useLogoImageFile,
        String fileNameLogoImageFile,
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
        int tolExceedTwistCount);

    /// <summary>
    /// Shorter initialisation for a report without header details: it takes only calculation
    /// settings and counts, and forwards to the full overload.
    /// </summary>
    public void Init(String name,
      String dataSource,
      ReferenceTrack referenceTrack,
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
      String calculationStartPointName,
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
      double heighCorrectionMinValue,
      double heightCorrectionMaxValue,
      bool useLogoImageFile,
      String fileNameLogoImageFile,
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
      // The eight empty strings fill companyName through instrument, and the 0 sets ZeroChainage,
      // so a report built this way starts with blank header fields and no chainage offset.
      Init(name,
        dataSource,
        referenceTrack,
        "", "", "", "", "", "", "", "", 0,
        reportType,
        minSleeperDistance,
        maxSleeperDistance,
        toleranceSleeperDistance,
        everyNthSleeperMeasured,
        minMeasPointDistance,
        maxMeasPointDistance,
        toleranceMeasPointDistance,
        calculationStartType,
        calculationStartChainage,
        calculationStartPointName,
        signOfDifferences,
        decPlacesCount,
        gaugeErrorDistribution,
        calcVersinesLeftAndRightRails,
        toleranceDeltaHeight, 
        toleranceDeltaLateral, 
        toleranceDeltaCantMin, 
        toleranceDeltaCantMax, 
        toleranceDeltaGaugeMin, 
        toleranceDeltaGaugeMax, 
        toleranceTwist, 
        toleranceGaugeChange, 
        toleranceShortVertChord, 
        toleranceLongVertChord, 
        toleranceShortHorChord, 
        toleranceLongHorChord, 
        usedPercentToleranceDeltaHeight, 
        usedPercentToleranceDeltaLateral, 
        usedPercentToleranceDeltaCant, 
        usedPercentToleranceDeltaGauge, 
        usedPercentToleranceTwist, 
        usedPercentToleranceGaugeChange, 
        usedPercentToleranceShortVertChord, 
        usedPercentToleranceLongVertChord, 
        usedPercentToleranceShortHorChord, 
        usedPercentToleranceLongHorChord, 
        lengthShortVertChord, 
        lengthLongVertChord, 
        lengthShortHorChord, 
        lengthLongHorChord, 
        distToProofPointShortVertChord, 
        distToProofPointLongVertChord, 
        distToProofPointShortHorChord, 
        distToProofPointLongHorChord,
        applyTwistCalc,
        twistCalcMethod,
        twistCalcFixDistance,
        applyGaugeChangeCalc,
        gaugeChangeCalcMethod,
        gaugeChangeCalcFixDistance,
        maxIterationsCorrectionList,
        lateralCorrectionMinValue,
        lateralCorrectionMaxValue,
        heighCorrectionMinValue,
        heightCorrectionMaxValue,
        useLogoImageFile,
        fileNameLogoImageFile,
        displayDiffAbsGeometryOnRightSide,
        tolExceedDeltaLateralCount,
        tolExceedShortVertChordCount,
        tolExceedLongVertChordCount,
        tolExceedShortHorChordCount,
        tolExceedLongHorChordCount,
        tolExceedGaugeDiffCount,
        tolExceedGaugeChangeCount,
        tolExceedDeltaHeightCount,
        tolExceedDeltaCantCount,
        tolExceedTwistCount);
    }

    /// <summary>
    /// Delete Sqlite SlabTrack db file
    /// </summary>
    public abstract void Delete();

    /// <summary>
    /// Delete SlabTrack db file records
    /// </summary>
    public abstract void DeleteRecords();

    /// <summary>
    /// Delete SlabTrack db file records
    /// </summary>
    /// <param name="correctionLevel">correction level value to delete</param>
    public abstract void DeleteRecords(int correctionLevel);

    /// <summary>
    /// Returns the stored records for one correction level, the same level key used by
    /// DeleteRecords(int).
    /// </summary>
    public abstract List<SlabTrackRecord> GetRecords(int correctionLevel);
  }
}
