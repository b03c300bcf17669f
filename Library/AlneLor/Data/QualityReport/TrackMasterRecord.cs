/*
 * Abstract record for one point of a track geometry comparison, holding reference and measured
 * values side by side and deriving their differences. Subclasses supply storage for every abstract
 * property and implement the full Init and Delete. The difference properties read those stored
 * values through the private Diff helper, which substitutes a fixed marker when either side is
 * missing. The copying Init unpacks another record's properties and forwards them to the abstract
 * Init, so all population passes through one subclass method.
 */
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
using TalvoDor = AlneLor.TalvoDor;
namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// One point of a track geometry comparison with reference and measured values and their
    /// differences.
    /// </summary>
    public abstract class TrackMasterRecord
    {
        #region "Properties"
        public abstract string Name { get; set; }

        public abstract string Code { get; set; }

        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract double GaugeRef { get; set; }

        public abstract double GaugeMeas { get; set; }

        /// <summary>
        /// Supplied through Init and stored as given; GaugeDiff is computed from GaugeMeas and
        /// GaugeRef instead, and nothing here keeps the two in agreement.
        /// </summary>
        public abstract double GaugeVariation { get; set; }

        public abstract double CantRef { get; set; }

        public abstract double CantMeas { get; set; }

        /// <summary>
        /// Rail inclination has one value per rail rather than a reference and measured pair, so no
        /// difference property is derived for it.
        /// </summary>
        public abstract double RailIncLeft { get; set; }
        public abstract double RailIncRight { get; set; }

        public abstract double ElevationLeftRef { get; set; }

        public abstract double ElevationRightRef { get; set; }

        public abstract double EastCenterRef { get; set; }

        public abstract double NorthCenterRef { get; set; }

        public abstract double ElevationLeftMeas { get; set; }

        public abstract double ElevationRightMeas { get; set; }

        public abstract double EastCenterMeas { get; set; }

        public abstract double NorthCenterMeas { get; set; }

        /// <summary>
        /// Stored as supplied, not computed here from the elevation differences.
        /// </summary>
        public abstract double RelativeVariationLeft { get; set; }

        public abstract double RelativeVariationRight { get; set; }

        public abstract double ShortHorChordRef { get; set; }

        public abstract double ShortHorChordMeas { get; set; }

        public abstract double LongHorChordRef { get; set; }

        public abstract double LongHorChordMeas { get; set; }

        public abstract double ShortHorVersineOverlappingRef { get; set; }

        public abstract double ShortHorVersineOverlappingMeas { get; set; }

        public abstract double LongHorVersineOverlappingRef { get; set; }

        public abstract double LongHorVersineOverlappingMeas { get; set; }

        /// <summary>
        /// Stored as supplied; it is not derived here from the east and north center coordinates.
        /// </summary>
        public abstract double DeltaLateral { get; set; }

        public abstract double TwistRef { get; set; }

        public abstract double TwistMeas { get; set; }

        public abstract double HorizontalElementRadius { get; set; }

        public abstract string HorizontalElement { get; set; }

        /// <summary>
        /// Side values are only stored here; no property in this class reads them.
        /// </summary>
        public abstract Side HeightRefSide { get; set; }

        public abstract Side HorRefSide { get; set; }

        /// <summary>
        /// Measured minus reference, while the cant, elevation and chord differences below take
        /// reference minus measured. Example: gauge measured 1436, reference 1435 gives 1.
        /// </summary>
        public double GaugeDiff
        {
            get
            {
                return this.Diff(this.GaugeMeas, this.GaugeRef);
            }
        }

        /// <summary>
        /// Reference minus measured, the opposite sign to GaugeDiff. Example: cant reference 100,
        /// measured 95 gives 5.
        /// </summary>
        public double CantDiff
        {
            get
            {
                return this.Diff(this.CantRef, this.CantMeas);
            }
        }

        /// <summary>
        /// Reference minus measured. Example: reference 12.40, measured 12.38 gives 0.02. The right
        /// rail below follows the same order.
        /// </summary>
        public double ElevationLeftDiff
        {
            get
            {
                return this.Diff(this.ElevationLeftRef, this.ElevationLeftMeas);
            }
        }

        public double ElevationRightDiff
        {
            get
            {
                return this.Diff(this.ElevationRightRef, this.ElevationRightMeas);
            }
        }

        /// <summary>
        /// Short and long chord differences are both reference minus measured, each from its own
        /// pair of stored values.
        /// </summary>
        public double ShortHorChordDiff
        {
            get
            {
                return this.Diff(this.ShortHorChordRef, this.ShortHorChordMeas);
            }
        }

        public double LongHorChordDiff
        {
            get
            {
                return this.Diff(this.LongHorChordRef, this.LongHorChordMeas);
            }
        }

        /// <summary>
        /// Same reference minus measured order as the chord differences, applied to the overlapping
        /// versine values.
        /// </summary>
        public double ShortHorVersineOverlappingDiff
        {
            get
            {
                return this.Diff(this.ShortHorVersineOverlappingRef, this.ShortHorVersineOverlappingMeas);
            }
        }

        public double LongHorVersineOverlappingDiff
        {
            get
            {
                return this.Diff(this.LongHorVersineOverlappingRef, this.LongHorVersineOverlappingMeas);
            }
        }

        /// <summary>
        /// Measured minus reference, like GaugeDiff.
        /// </summary>
        public double TwistDiff
        {
            get
            {
                return this.Diff(this.TwistMeas, this.TwistRef);
            }
        }

        /// <summary>
        /// Difference a - b when both values are present. If either is NaN by TalvoDor's check,
        /// returns 100000000 as a marker, so callers comparing against tolerances see it as
        /// exceeded instead of getting NaN.
        /// </summary>
        private double Diff(double a, double b)
        {

            // Both operands must pass TalvoDor's check. One missing value is enough to discard the
            // other, so no partial result is ever produced.
            if (!TalvoDor.Constants.Values.IsNan(a) && !TalvoDor.Constants.Values.IsNan(b))
            {
                // The operand order is fixed by each caller, and that order alone decides the
                // sign. There is no rounding or absolute value.
                return a - b;
            }

            // The marker is positive whatever the operand order. Example: Diff(1435, NaN) and
            // Diff(NaN, 1435) both give 100000000. A real difference of exactly that size could
            // not be told apart from it.
            return 100_000_000;
        }

        #endregion "Properties"

        #region "Init"
        /// <summary>
        /// The parameter order differs from the property declaration order. East and north centers
        /// come before the elevations, deltaLateral follows the relative variations, and twist
        /// comes before rail inclination. Implementations must map each parameter to the matching
        /// property by name, not by position.
        /// </summary>
        public abstract void Init(
            TrackMaster masterReport,
            string name,
            string code,
            double chainage,
            double globalChainage,
            double gaugeRef,
            double gaugeMeas,
            double gaugeVariation,
            double cantRef,
            double cantMeas,
            double eastCenterRef,
            double eastCenterMeas,
            double northCenterRef,
            double northCenterMeas,
            double elevationLeftRef,
            double elevationLeftMeas,
            double elevationRightRef,
            double elevationRightMeas,
            double relativeVariationLeft,
            double relativeVariationRight,
            double deltaLateral,
            double shortHorChordRef,
            double shortHorChordMeas,
            double longHorChordRef,
            double longHorChordMeas,
            double shortHorVersineOverlappingRef,
            double shortHorVersineOverlappingMeas,
            double longHorVersineOverlappingRef,
            double longHorVersineOverlappingMeas,
            double twistRef,
            double twistmeas,
            double railIncLeft,
            double railIncRight,
            double horizontalElementRadius,
            string horizontalElement,
            Side heightRefSide,
            Side horRefSide);

        /// <summary>
        /// Copies every field of another record under the given report.
        /// </summary>
        public void Init(TrackMaster masterReport, TrackMasterRecord record)
        {
            // The arguments are positional and almost all are double, so swapping two of them
            // would still compile and silently store values in the wrong properties. This list
            // must track the abstract signature exactly. A null record throws at the first
            // property read, before the abstract Init runs.
            this.Init(masterReport,
                record.Name,
                record.Code,
                record.Chainage,
                record.GlobalChainage,
                record.GaugeRef,
                record.GaugeMeas,
                record.GaugeVariation,
                record.CantRef,
                record.CantMeas,
                record.EastCenterRef,
                record.EastCenterMeas,
                record.NorthCenterRef,
                record.NorthCenterMeas,
                record.ElevationLeftRef,
                record.ElevationLeftMeas,
                record.ElevationRightRef,
                record.ElevationRightMeas,
                record.RelativeVariationLeft,
                record.RelativeVariationRight,
                record.DeltaLateral,
                record.ShortHorChordRef,
                record.ShortHorChordMeas,
                record.LongHorChordRef,
                record.LongHorChordMeas,
                record.ShortHorVersineOverlappingRef,
                record.ShortHorVersineOverlappingMeas,
                record.LongHorVersineOverlappingRef,
                record.LongHorVersineOverlappingMeas,
                record.TwistRef,
                record.TwistMeas,
                record.RailIncLeft,
                record.RailIncRight,
                record.HorizontalElementRadius,
                record.HorizontalElement,
                record.HeightRefSide,
                record.HorRefSide);
        }
        #endregion "Init"

        #region "Delete"
        /// <summary>
        /// There is no base behaviour; each subclass decides what removing the record involves.
        /// </summary>
        public abstract void Delete();
        #endregion "Delete"
    }
}
