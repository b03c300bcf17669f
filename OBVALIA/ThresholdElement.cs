/*
 * Holds the tolerance limits for one track and speed, produced by ThresholdValuesGenerator and
 * read by PdfTable. Limits are integers in display units, compared against measured values after
 * they are converted from metres by multiplying by 1000.
 */
namespace OBVALIA
{
    /// <summary>
    /// Klasa przechowująca obiekty tolerancji wybranego toru
    /// </summary>
    public class ThresholdElement
    {
        /// <summary>
        /// Waviness, twist and gradient limits are symmetric: a value is marked red when its
        /// absolute value exceeds the limit.
        /// </summary>
        private int verticalWavinessThreshold;
        private int horizontalWavinessThreshold;
        private int twistThreshold;
        /// <summary>
        /// Gauge tolerance is the only asymmetric one: a value is too wide above WideningThreshold
        /// and too narrow below minus NarrowingThreshold, which is used as a magnitude and negated
        /// for the lower bound.
        /// </summary>
        private int wideningThreshold;
        private int narrowingThreshold;
        private int gradientThreshold;
        /// <summary>
        /// Nullable: when null, the report omits the cant tolerance line and prints cant values
        /// without red marking.
        /// </summary>
        private int? relativeCantThreshold;
        private double _JIndicatorThreshold;

        /// <summary>
        /// x [mm]
        /// </summary>
        public int VerticalWavinessThreshold
        {
            get { return verticalWavinessThreshold; }
            set { verticalWavinessThreshold = value; }
        }

        /// <summary>
        /// x [mm]
        /// </summary>
        public int HorizontalWavinessThreshold
        {
            get { return horizontalWavinessThreshold; }
            set { horizontalWavinessThreshold = value; }
        }

        /// <summary>
        /// x [‰]
        /// </summary>
        public int TwistThreshold
        {
            get { return twistThreshold; }
            set { twistThreshold = value; }
        }

        /// <summary>
        /// x [mm]
        /// </summary>
        public int WideningThreshold
        {
            get { return wideningThreshold; }
            set { wideningThreshold = value; }
        }

        /// <summary>
        /// x [mm]
        /// </summary>
        public int NarrowingThreshold
        {
            get { return narrowingThreshold; }
            set { narrowingThreshold = value; }
        }


        /// <summary>
        /// x [mm/m]
        /// </summary>
        public int GradientThreshold
        {
            get { return gradientThreshold; }
            set { gradientThreshold = value; }
        }

        public int? RelativeCantThreshold
        {
            get { return relativeCantThreshold; }
            set { relativeCantThreshold = value; }
        }

        /// <summary>
        /// x [%]
        /// </summary>
        public double JIndicatorThreshold
        {
            get { return _JIndicatorThreshold; }
            set { _JIndicatorThreshold = value; }
        }

    }
}
