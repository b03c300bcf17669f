/*
 * Abstract settings record for a slab-track quality report that also acts as an
 * IReferenceTrackProvider. Concrete subclasses supply storage for every property and implement the
 * Delete, Init and GetRecords members. The report owns a set of SlabTrackRil2018Record rows, each
 * tagged with an int CorrectionLevel. Those rows can be read or deleted one level at a time or all
 * together. Settings here feed the records: SignOfDifferences, for example, is the argument that
 * SlabTrackRil2018Record.DeltaLateralAxisSign and DeltaHeightGradientSign expect.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Subclasses must implement every property and method below; the class itself holds no state
    /// and no logic.
    /// </summary>
    public abstract class SlabTrackRil2018 : IReferenceTrackProvider
    {
        #region "Allgemeine Eigenschaften"
        public abstract string Name { get; set; }
        public abstract string DataSource { get; set; }
        /// <summary>
        /// The reference track the report's deviations are measured against; it can be replaced
        /// after Init through this setter.
        /// </summary>
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        #endregion "Allgemeine Eigenschaften"

        #region "Bericht Eigenschaften"
        /// <summary>
        /// The report header fields are free-form strings, passed through as given.
        /// </summary>
        public abstract string Company { get; set; }
        public abstract string SlabTrackConstructionType { get; set; }
        public abstract string Description { get; set; }
        public abstract string Instrument { get; set; }
        /// <summary>
        /// Dates are kept as strings, not DateTime, so nothing here parses or checks their format;
        /// MeasureDate and AcceptedDate accept any text.
        /// </summary>
        public abstract string MeasureDate { get; set; }
        public abstract string MeasuredBy { get; set; }
        public abstract string AcceptedDate { get; set; }
        public abstract string AcceptedBy { get; set; }
        /// <summary>
        /// ZeroChainage is a plain double and is not tied by this class to the Chainage or
        /// GlobalChainage values of the records.
        /// </summary>
        public abstract double ZeroChainage { get; set; }
        public abstract string RailwayLine { get; set; }
        public abstract string RailwayDirection { get; set; }
        public abstract SlabTrackReportType ReportType { get; set; }
        #endregion "Bericht Eigenschaften"

        #region "Eigenschaften für die Berechnung der Abstände der Messpunkte auf der Schiene"
        /// <summary>
        /// Sleeper spacing and measuring-point spacing each take a minimum, a maximum and a
        /// tolerance; nothing here requires the minimum to be below the maximum, so whoever sets
        /// them must keep that order.
        /// </summary>
        public abstract double MinSleeperDistance { get; set; }
        public abstract double MaxSleeperDistance { get; set; }
        public abstract double ToleranceSleeperDistance { get; set; }
        public abstract double MinMeasPointDistance { get; set; }
        public abstract double MaxMeasPointDistance { get; set; }
        public abstract double ToleranceMeasPointDistance { get; set; }
        #endregion "Eigenschaften für die Berechnung der Abstände der Messpunkte auf der Schiene"

        #region "Berechnung von Anfang und Ende des Berichtsbereichs"
        /// <summary>
        /// Start and end of the report range use the same SlabTrackCalcStartType enum, and each
        /// keeps both a chainage and a point name side by side.
        /// </summary>
        public abstract SlabTrackCalcStartType CalculationStartType { get; set; }
        public abstract double CalculationStartChainage { get; set; }
        public abstract string CalculationStartPointName { get; set; }
        public abstract SlabTrackCalcStartType CalculationEndType { get; set; }
        public abstract double CalculationEndChainage { get; set; }
        public abstract string CalculationEndPointName { get; set; }
        #endregion "Berechnung von Anfang und Ende des Berichtsbereichs"

        #region "Bestimmung des Vorzeichens bei der Berechnung der Lage-Differenzen"
        /// <summary>
        /// SlabTrackRil2018Record.DeltaLateralAxisSign and DeltaHeightGradientSign take this value;
        /// with RefMinusMeas they negate the stored delta, and with any other value they return it
        /// unchanged.
        /// </summary>
        public abstract SignOfDifferences SignOfDifferences { get; set; }
        #endregion "Bestimmung des Vorzeichens bei der Berechnung der Lage-Differenzen"

        #region "Rundung der Berechnung auf die Anzahl der Nachkommastellen"
        /// <summary>
        /// An int count of decimal places, passed to implementations as is; no range is enforced
        /// here.
        /// </summary>
        public abstract int DecPlacesCount { get; set; }
        #endregion "Rundung der Berechnung auf die Anzahl der Nachkommastellen"

        #region "Berechnung des Zählers zuständig für die Abweichung vom Schienenkopfabstand"
        public abstract GaugeErrorDistributionMethod GaugeErrorDistribution { get; set; }
        #endregion "Berechnung des Zählers zuständig für die Abweichung vom Schienenkopfabstand"

        #region "Toleranzen"
        /// <summary>
        /// Properties are declared height-min, lateral-min, height-max, lateral-max, but Init takes
        /// them per quantity as min then max (height, lateral, cant, gauge), so match Init
        /// arguments by the parameter list and not by this declaration order.
        /// </summary>
        public abstract double ToleranceDeltaHeightMin { get; set; }
        public abstract double ToleranceDeltaLateralMin { get; set; }
        public abstract double ToleranceDeltaHeightMax { get; set; }
        public abstract double ToleranceDeltaLateralMax { get; set; }
        public abstract double ToleranceDeltaCantMin { get; set; }
        public abstract double ToleranceDeltaGaugeMin { get; set; }
        public abstract double ToleranceDeltaCantMax { get; set; }
        public abstract double ToleranceDeltaGaugeMax { get; set; }
        /// <summary>
        /// Twist, gauge change and the four wave tolerances each have a single value, with no
        /// min/max pair.
        /// </summary>
        public abstract double ToleranceTwist { get; set; }
        public abstract double ToleranceGaugeChange { get; set; }
        public abstract double ToleranceVertShortWave { get; set; }
        public abstract double ToleranceVertLongWave { get; set; }
        public abstract double ToleranceHorShortWave { get; set; }
        public abstract double ToleranceHorLongWave { get; set; }
        #endregion "Toleranzen"

        #region "Ausgenutzte Toleranzen in Prozent angeben"
        /// <summary>
        /// One used-percentage per tolerance quantity; each height, lateral, cant and gauge value
        /// covers that quantity's min/max pair together.
        /// </summary>
        public abstract double UsedPercentToleranceDeltaHeight { get; set; }
        public abstract double UsedPercentToleranceDeltaLateral { get; set; }
        public abstract double UsedPercentToleranceDeltaCant { get; set; }
        public abstract double UsedPercentToleranceDeltaGauge { get; set; }
        public abstract double UsedPercentToleranceTwist { get; set; }
        public abstract double UsedPercentToleranceGaugeChange { get; set; }
        public abstract double UsedPercentToleranceVertShortWave { get; set; }
        public abstract double UsedPercentToleranceVertLongWave { get; set; }
        public abstract double UsedPercentToleranceHorShortWave { get; set; }
        public abstract double UsedPercentToleranceHorLongWave { get; set; }
        #endregion "Ausgenutzte Toleranzen in Prozent angeben"

        #region "Abstände der Proof-Points"
        /// <summary>
        /// One proof-point distance for each of the four wave tolerances; SlabTrackRil2018Record
        /// keeps the matching proof-point name and difference per row.
        /// </summary>
        public abstract double DistToProofPointVertShortWave { get; set; }
        public abstract double DistToProofPointVertLongWave { get; set; }
        public abstract double DistToProofPointHorShortWave { get; set; }
        public abstract double DistToProofPointHorLongWave { get; set; }
        #endregion "Abstände der Proof-Points"

        #region "Eigenschaften für die Berechnung von Verwindungen"
        /// <summary>
        /// Each of twist and gauge change has a switch, a SlabTrackCalcMethod and a fixed distance;
        /// the distance is stored whatever method is chosen.
        /// </summary>
        public abstract bool ApplyTwistCalc { get; set; }
        public abstract SlabTrackCalcMethod TwistCalcMethod { get; set; }
        public abstract double TwistCalcFixDistance { get; set; }
        #endregion "Eigenschaften für die Berechnung von Verwindungen"

        #region "Eigenschaften für die Berechnung von Spurweitendifferenzänderungen"
        public abstract bool ApplyGaugeChangeCalc { get; set; }
        public abstract SlabTrackCalcMethod GaugeChangeCalcMethod { get; set; }
        public abstract double GaugeChangeCalcFixDistance { get; set; }
        #endregion "Eigenschaften für die Berechnung von Spurweitendifferenzänderungen"

        #region "Korrektoren Eigenschaften"
        /// <summary>
        /// Correction search limits: an iteration cap plus a min, max and step for lateral and for
        /// height values, in that order in Init as well.
        /// </summary>
        public abstract int MaxIterationsCorrectionList { get; set; }
        public abstract double LateralCorrectionMinValue { get; set; }
        public abstract double LateralCorrectionMaxValue { get; set; }
        public abstract double LateralCorrectionStepSize { get; set; }
        public abstract double HeightCorrectionMinValue { get; set; }
        public abstract double HeightCorrectionMaxValue { get; set; }
        public abstract double HeightCorrectionStepSize { get; set; }
        #endregion "Korrektoren Eigenschaften"

        #region "Anzahl Toleranzüberschreitungen nach der Korrektur mit den berechneten Korrektoren"
        /// <summary>
        /// Counts of exceedances remaining after correction are stored on the report itself, so
        /// they are set via Init and not derived from the records by this class; Init takes them in
        /// a different order from these declarations, e.g. VertShortWave right after DeltaLateral.
        /// </summary>
        public abstract int TolExceedDeltaLateralCount { get; set; }
        public abstract int TolExceedHorShortWaveCount { get; set; }
        public abstract int TolExceedHorLongWaveCount { get; set; }
        public abstract int TolExceedGaugeDiffCount { get; set; }
        public abstract int TolExceedGaugeChangeCount { get; set; }
        public abstract int TolExceedDeltaHeightCount { get; set; }
        public abstract int TolExceedVertShortWaveCount { get; set; }
        public abstract int TolExceedVertLongWaveCount { get; set; }
        public abstract int TolExceedDeltaCantCount { get; set; }
        public abstract int TolExceedTwistCount { get; set; }
        #endregion "Anzahl Toleranzüberschreitungen nach der Korrektur mit den berechneten Korrektoren"

        /// <summary>
        /// The file name is kept even when UseLogoImageFile is false.
        /// </summary>
        public abstract bool UseLogoImageFile { get; set; }
        public abstract string FileNameLogoImageFile { get; set; }

        #region "Delete"
        /// <summary>
        /// Delete removes the report; DeleteRecords removes only rows with the given correction
        /// level; DeleteRecordsAll removes rows of every level.
        /// </summary>
        public abstract void Delete();
        public abstract void DeleteRecords(int correctionLevel);
        public abstract void DeleteRecordsAll();
        #endregion "Delete"

        #region "Init"
        /// <summary>
        /// Sets every setting in one call; many adjacent parameters share type double or int, so a
        /// swapped position compiles silently, and the order differs from the property declarations
        /// in the tolerance and exceedance-count groups.
        /// </summary>
        public abstract void Init(
            string name,
            string datasource,
            ReferenceTrack referenceTrack,
            string companyName,
            string slabTrackConstructionType,
            string description,
            string measureDate,
            string measuredBy,
            string acceptedDate,
            string acceptedBy,
            string instrument,
            string railwayLine,
            string railwayDirection,
            double zeroChainage,
            SlabTrackReportType reportType,
            double minSleeperDistance,
            double maxSleeperDistance,
            double toleranceSleeperDistance,
            double minMeasPointDistance,
            double maxMeasPointDistance,
            double toleranceMeasPointDistance,
            SlabTrackCalcStartType calculationStartType,
            double calculationStartChainage,
            string calculationStartPointName,
            SlabTrackCalcStartType calculationEndType,
            double calculationEndChainage,
            string calculationEndPointName,
            SignOfDifferences signOfDifferences,
            int decPlacesCount,
            GaugeErrorDistributionMethod gaugeErrorDistribution,
            double toleranceDeltaHeightMin,
            double toleranceDeltaHeightMax,
            double toleranceDeltaLateralMin,
            double toleranceDeltaLateralMax,
            double toleranceDeltaCantMin,
            double toleranceDeltaCantMax,
            double toleranceDeltaGaugeMin,
            double toleranceDeltaGaugeMax,
            double toleranceTwist,
            double toleranceGaugeChange,
            double toleranceVertShortWave,
            double toleranceVertLongWave,
            double toleranceHorShortWave,
            double toleranceHorLongWave,
            double usedPercentToleranceDeltaHeight,
            double usedPercentToleranceDeltaLateral,
            double usedPercentToleranceDeltaCant,
            double usedPercentToleranceDeltaGauge,
            double usedPercentToleranceTwist,
            double usedPercentToleranceGaugeChange,
            double usedPercentToleranceVertShortWave,
            double usedPercentToleranceVertLongWave,
            double usedPercentToleranceHorShortWave,
            double usedPercentToleranceHorLongWave,
            double distToProofPointVertShortWave,
            double distToProofPointVertLongWave,
            double distToProofPointHorShortWave,
            double distToProofPointHorLongWave,
            bool applyTwistCalc,
            SlabTrackCalcMethod twistCalcMethod,
            double twistCalcFixDistance,
            bool applyGaugeChangeCalc,
            SlabTrackCalcMethod gaugeChangeCalcMethod,
            double gaugeChangeCalcFixDistance,
            int maxIterationsCorrectionList,
            double lateralCorrectionMinValue,
            double lateralCorrectionMaxValue,
            double lateralCorrectionStepSize,
            double heighCorrectionMinValue,
            double heightCorrectionMaxValue,
            double heightCorrectionStepSize,
            bool useLogoImageFile,
            string fileNameLogoImageFile,
            int tolExceedDeltaLateralCount,
            int tolExceedVertShortWaveCount,
            int tolExceedVertLongWaveCount,
            int tolExceedHorShortWaveCount,
            int tolExceedHorLongWaveCount,
            int tolExceedGaugeDiffCount,
            int tolExceedGaugeChangeCount,
            int tolExceedDeltaHeightCount,
            int tolExceedDeltaCantCount,
            int tolExceedTwistCount);
        /// <summary>
        /// Init overload that takes another report as its source for the settings.
        /// </summary>
        public abstract void Init(SlabTrackRil2018 report);
        #endregion "Init"

        /// <summary>
        /// Returns rows for one correction level, the same int as
        /// SlabTrackRil2018Record.CorrectionLevel; GetRecordsAll returns rows of every level.
        /// </summary>
        public abstract List<SlabTrackRil2018Record> GetRecords(int correctionLevel);
        public abstract List<SlabTrackRil2018Record> GetRecordsAll();
    }
}
