/*
 * Holds the settings for an alignment calculation: track type, vertical curve type, three
 * calculation flags and a maximum offset. The constructors fix these values, and their setters are
 * private. Db2020FieldSide and FinnlandRailHeightOffset keep public setters, so a caller can
 * change them after construction. Db2020FieldSide starts out derived from the track type, and
 * FinnlandRailHeightOffset starts as NaN.
 */
using Brimeto.Rw.Core;
namespace Brimeto.Rw.JalneLin
{
    public class AlignmentSettings
    {
        /// <summary>
        /// Sets every stored value. The two publicly settable properties get starting values that
        /// the caller can overwrite later.
        /// </summary>
        public AlignmentSettings(TrackType trackType, VerticalCurveType verticalCurveType, bool indirectCalculation,
            bool perpendicularToGradient, bool perpendicularToCant, double maxOffsetValue)
        {
            this.TrackType = trackType;
            this.VerticalCurveType = verticalCurveType;
            this.IndirectCalculation = indirectCalculation;
            this.PerpendicularToGradient = perpendicularToGradient;
            this.PerpendicularToCant = perpendicularToCant;
            this.MaxOffsetValue = maxOffsetValue;
            // NaN marks the offset as not yet given; a caller must assign it to get a usable
            // number.
            this.FinnlandRailHeightOffset = double.NaN;

            // Only TrackType.DB2020 selects the right side; any other track type, for example a
            // non-DB2020 value, gives Side.Left.
            this.Db2020FieldSide = trackType == TrackType.DB2020 ? Core.Side.Right : Core.Side.Left;
        }

        /// <summary>
        /// Used as the maximum offset by the two-argument constructor.
        /// </summary>
        public const double DefaultMaxOffset = 100.0;

        /// <summary>
        /// Defaults to indirect calculation on, both perpendicular flags off and a maximum offset
        /// of 100.0.
        /// </summary>
        public AlignmentSettings(TrackType trackType, VerticalCurveType verticalCurveType) :
            this(trackType, verticalCurveType, true, false, false, DefaultMaxOffset)
        { }

        private TrackType trackType;
        public TrackType TrackType
        {
            get { return this.trackType; }
            private set { this.trackType = value; }
        }


        private VerticalCurveType verticalCurveType;
        public VerticalCurveType VerticalCurveType
        {
            get { return this.verticalCurveType; }
            private set { this.verticalCurveType = value; }
        }


        private bool indirectCalculation;
        public bool IndirectCalculation
        {
            get { return this.indirectCalculation; }
            private set { this.indirectCalculation = value; }
        }


        private bool perpendicularToGradient;
        public bool PerpendicularToGradient
        {
            get { return this.perpendicularToGradient; }
            private set { this.perpendicularToGradient = value; }
        }


        private bool perpendicularToCant;
        public bool PerpendicularToCant
        {
            get { return this.perpendicularToCant; }
            private set { this.perpendicularToCant = value; }
        }


        private double maxOffsetValue;
        public double MaxOffsetValue
        {
            get { return this.maxOffsetValue; }
            private set { this.maxOffsetValue = value; }
        }

        /// <summary>
        /// Has a public setter, so it can be changed after construction to differ from the side the
        /// track type gave it.
        /// </summary>
        private Side db2020FieldSide;
        public Side Db2020FieldSide
        {
            get { return db2020FieldSide; }
            set { db2020FieldSide = value; }
        }

        /// <summary>
        /// NaN until a caller assigns a value.
        /// </summary>
        private double finnlandRailHeightOffset;
        public double FinnlandRailHeightOffset
        {
            get { return finnlandRailHeightOffset; }
            set { finnlandRailHeightOffset = value; }
        }
    }

}
