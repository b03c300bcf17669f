/*
 * Abstract single row of a slab-track quality report, holding measured and reference coordinates
 * for the track axis and both rails. It also holds the deviations, cant, gauge, proof-point
 * results and rail correctors computed for that point. Concrete subclasses provide storage, Delete
 * and the long Init. Two helpers flip the sign of the axis deltas according to the owning report's
 * SignOfDifferences. The Init(slab, record) overload copies every value of another row into this
 * one under a given report.
 */
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
namespace AlneLor.Data.QualityReport
{
    public abstract class SlabTrackRil2018Record
    {
        #region "Properties"
        /// <summary>
        /// Declared first but passed last to Init.
        /// </summary>
        public abstract string StationName { get; set; }

        public abstract string PointName { get; set; }

        public abstract string Code { get; set; }

        public abstract SlabTrackPointType PointType { get; set; }

        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract SlabTrackPointStatus PointStatus { get; set; }

        /// <summary>
        /// The level that SlabTrackRil2018.GetRecords and DeleteRecords take as their argument.
        /// </summary>
        public abstract int CorrectionLevel { get; set; }

        public abstract string MastNumber { get; set; }

        public abstract string SleeperNumber { get; set; }

        #region "MeasPoints"

        /// <summary>
        /// The axis point carries an elevation gradient, while each rail point carries its own
        /// elevation; the Ref group below mirrors this layout.
        /// </summary>
        public abstract double MeasEastingAxis { get; set; }

        public abstract double MeasNorthingAxis { get; set; }

        public abstract double MeasElevationGradient { get; set; }

        public abstract double MeasEastingLeftRail { get; set; }

        public abstract double MeasNorthingLeftRail { get; set; }

        public abstract double MeasElevationLeftRail { get; set; }

        public abstract double MeasEastingRightRail { get; set; }

        public abstract double MeasNorthingRightRail { get; set; }

        public abstract double MeasElevationRightRail { get; set; }

        // Referenzpunkte vom Designer
        public abstract double RefEastingAxis { get; set; }

        public abstract double RefNorthingAxis { get; set; }

        public abstract double RefElevationGradient { get; set; }

        public abstract double RefEastingLeftRail { get; set; }

        public abstract double RefNorthingLeftRail { get; set; }

        public abstract double RefElevationLeftRail { get; set; }

        public abstract double RefEastingRightRail { get; set; }

        public abstract double RefNorthingRightRail { get; set; }

        public abstract double RefElevationRightRail { get; set; }

        #endregion "MeasPoints"

        /// <summary>
        /// HeightRefSide and PositionRefSide record which rail side served as reference for height
        /// and for position at this point.
        /// </summary>
        public abstract Side HeightRefSide { get; set; }

        public abstract Side PositionRefSide { get; set; }

        public abstract double TrackAzimuth { get; set; }

        #region "Abweichungen"

        /// <summary>
        /// DeltaHeightGradient and DeltaLateralAxis are stored with one fixed sign; read them
        /// through the Sign helpers below when the report's SignOfDifferences must be applied.
        /// </summary>
        public abstract double DeltaHeightGradient { get; set; }

        public abstract double DeltaLateralLeftRail { get; set; }

        public abstract double DeltaLateralAxis { get; set; }

        public abstract double DeltaLateralRightRail { get; set; }

        public abstract double RefCant { get; set; }

        public abstract double MeasCant { get; set; }

        /// <summary>
        /// Declared Meas then Ref, but Init takes refGauge before measGauge; the copying Init below
        /// follows the Init order.
        /// </summary>
        public abstract double MeasGauge { get; set; }

        public abstract double RefGauge { get; set; }

        /// <summary>
        /// Each wave check pairs a proof-point name with a difference value: vertical waves use
        /// DeltaHeightGradient differences and horizontal waves use DeltaLateralAxis differences.
        /// </summary>
        public abstract string ProofPointNameVertShortWave { get; set; }

        public abstract double DiffDeltaHeightGradientShortWave { get; set; }

        public abstract string ProofPointNameVertLongWave { get; set; }

        public abstract double DiffDeltaHeightGradientLongWave { get; set; }

        public abstract string ProofPointNameHorShortWave { get; set; }

        public abstract double DiffDeltaLateralAxisShortWave { get; set; }

        public abstract string ProofPointNameHorLongWave { get; set; }

        public abstract double DiffDeltaLateralAxisLongWave { get; set; }

        /// <summary>
        /// Twist and gauge change each store a proof-point name with a nominal and an actual value.
        /// </summary>
        public abstract string ProofPointNameTwist { get; set; }

        public abstract double NominalTwist { get; set; }

        public abstract double ActualTwist { get; set; }

        public abstract string ProofPointNameGaugeChange { get; set; }

        public abstract double NominalGaugeChange { get; set; }

        public abstract double ActualGaugeChange { get; set; }

        #endregion "Abweichungen"

        #region "Korrektoren"

        /// <summary>
        /// Lateral and elevation correctors per rail; the report's Correction settings and
        /// CorrectionLevel belong to the same correction process.
        /// </summary>
        public abstract double CorrLateralLeftRail { get; set; }

        public abstract double CorrElevationLeftRail { get; set; }

        public abstract double CorrLateralRightRail { get; set; }

        public abstract double CorrElevationRightRail { get; set; }

        #endregion "Korrektoren"

        /// <summary>
        /// Only RefMinusMeas flips the stored value; e.g. DeltaLateralAxis 2.5 gives -2.5 with
        /// RefMinusMeas and 2.5 with any other SignOfDifferences value.
        /// </summary>
        public double DeltaLateralAxisSign(SignOfDifferences sign)
        {

            if (sign == SignOfDifferences.RefMinusMeas)
            {
                return -this.DeltaLateralAxis;
            }
            else
            {
                return DeltaLateralAxis;
            }

        }

        /// <summary>
        /// Same rule as DeltaLateralAxisSign: DeltaHeightGradient -1.2 gives 1.2 with RefMinusMeas
        /// and -1.2 otherwise.
        /// </summary>
        public double DeltaHeightGradientSign(SignOfDifferences sign)
        {

            if (sign == SignOfDifferences.RefMinusMeas)
            {
                return -this.DeltaHeightGradient;
            }
            else
            {
                return DeltaHeightGradient;
            }

        }
        #endregion "Properties"

        #region "Init"
        /// <summary>
        /// slab is the owning report; parameter order differs from the property declarations, e.g.
        /// refGauge before measGauge, correctors before the Ref coordinates, and stationName at the
        /// end.
        /// </summary>
        public abstract void Init(
            SlabTrackRil2018 slab,
            string pointname,
            string code,
            SlabTrackPointType pointType,
            double chainage,
            double globalChainage,
            SlabTrackPointStatus pointStatus,
            int correctionLevel,
            string mastNumber,
            string sleeperNumber,
            double measEastingAxis,
            double measNorthingAxis,
            double measElevationGradient,
            double measEastingLeftRail,
            double measNorthingLeftRail,
            double measElevationLeftRail,
            double measEastingRightRail,
            double measNorthingRightRail,
            double measElevationRightRail,
            Side heightRefSide,
            Side positionRefSide,
            double trackAzimuth,
            double deltaHeightGradient,
            double deltaLateralLeftRail,
            double deltaLateralAxis,
            double deltaLateralRightRail,
            double refCant,
            double measCant,
            double refGauge,
            double measGauge,
            string proofPointNameVertShortWave,
            double diffDeltaHeightGradientShortWave,
            string proofPointNameVertLongWave,
            double diffDeltaHeightGradientLongWave,
            string proofPointNameHorShortWave,
            double diffDeltaLateralAxisShortWave,
            string proofPointNameHorLongWave,
            double diffDeltaLateralAxisLongWave,
            string proofPointNameTwist,
            double nominalTwist,
            double actualTwist,
            string proofPointNameGaugeChange,
            double nominalGaugeChange,
            double actualGaugeChange,
            double corrLateralLeftRail,
            double corrElevationLeftRail,
            double corrLateralRightRail,
            double corrElevationRightRail,
            double refEastingAxis,
            double refNorthingAxis,
            double refElevationGradient,
            double refEastingLeftRail,
            double refNorthingLeftRail,
            double refElevationLeftRail,
            double refEastingRightRail,
            double refNorthingRightRail,
            double refElevationRightRail,
            string stationName);

        /// <summary>
        /// Takes every value from record but the owner from slab, so a row can be copied under a
        /// different report.
        /// </summary>
        public void Init(SlabTrackRil2018 slab, SlabTrackRil2018Record record)
        {
            // Arguments follow the abstract Init's parameter order and not the property
            // declaration order; most are doubles, so a misplaced one compiles but lands in the
            // wrong field.
            this.Init(slab,
                record.PointName,
                record.Code,
                record.PointType,
                record.Chainage,
                record.GlobalChainage,
                record.PointStatus,
                record.CorrectionLevel,
                record.MastNumber,
                record.SleeperNumber,
                record.MeasEastingAxis,
                record.MeasNorthingAxis,
                record.MeasElevationGradient,
                record.MeasEastingLeftRail,
                record.MeasNorthingLeftRail,
                record.MeasElevationLeftRail,
                record.MeasEastingRightRail,
                record.MeasNorthingRightRail,
                record.MeasElevationRightRail,
                record.HeightRefSide,
                record.PositionRefSide,
                record.TrackAzimuth,
                record.DeltaHeightGradient,
                record.DeltaLateralLeftRail,
                record.DeltaLateralAxis,
                record.DeltaLateralRightRail,
                record.RefCant,
                record.MeasCant,
                record.RefGauge,
                record.MeasGauge,
                record.ProofPointNameVertShortWave,
                record.DiffDeltaHeightGradientShortWave,
                record.ProofPointNameVertLongWave,
                record.DiffDeltaHeightGradientLongWave,
                record.ProofPointNameHorShortWave,
                record.DiffDeltaLateralAxisShortWave,
                record.ProofPointNameHorLongWave,
                record.DiffDeltaLateralAxisLongWave,
                record.ProofPointNameTwist,
                record.NominalTwist,
                record.ActualTwist,
                record.ProofPointNameGaugeChange,
                record.NominalGaugeChange,
                record.ActualGaugeChange,
                record.CorrLateralLeftRail,
                record.CorrElevationLeftRail,
                record.CorrLateralRightRail,
                record.CorrElevationRightRail,
                record.RefEastingAxis,
                record.RefNorthingAxis,
                record.RefElevationGradient,
                record.RefEastingLeftRail,
                record.RefNorthingLeftRail,
                record.RefElevationLeftRail,
                record.RefEastingRightRail,
                record.RefNorthingRightRail,
                record.RefElevationRightRail,
                record.StationName);

        }


        #endregion "Init"

        #region "Delete"
        /// <summary>
        /// Removes this single row; the report-level removal methods are
        /// SlabTrackRil2018.DeleteRecords and DeleteRecordsAll.
        /// </summary>
        public abstract void Delete();
        #endregion "Delete"

    }
}
