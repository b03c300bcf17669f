/*
 * Holds the parameters for a track measurement: base cant, norm gauge, three offsets, and the
 * prism and fix sides. Each constructor overload sets a different set of offsets and fills the
 * rest with NaN, so a NaN offset means that overload did not supply it. The default constructor
 * makes every number NaN and both sides Direction.LEFT. All properties have public setters, so
 * callers can fill in missing values after construction.
 */
namespace TortaDex
{
    public class Parameter
    {
        public Parameter()
        {
            BaseCant = double.NaN;
            NormGauge = double.NaN;
            LineOffset = double.NaN;
            LateralOffset = double.NaN;
            VerticalOffset = double.NaN;
            PrismSide = Direction.LEFT;
            FixSide = Direction.LEFT;
        }

        /// <summary>
        /// Takes lateral and vertical offsets but no line offset, so LineOffset is NaN. It has four
        /// doubles, while the line-offset-only overload has three, and the argument count picks
        /// which one is called.
        /// </summary>
        public Parameter( double baseCant, double normGauge, double lateralOffset, double verticalOffset, Direction prismSide, Direction fixSide )
        {
            BaseCant = baseCant;
            NormGauge = normGauge;
            LineOffset = double.NaN;
            LateralOffset = lateralOffset;
            VerticalOffset = verticalOffset;
            PrismSide = prismSide;
            FixSide = fixSide;
        }

        /// <summary>
        /// The only overload that sets all three offsets. The first three doubles go to base cant,
        /// norm gauge and line offset, and the next two to lateral and vertical offset.
        /// </summary>
        public Parameter( double baseCant, double normGauge, double lineOffset, double lateralOffset, double verticalOffset, Direction prismSide, Direction fixSide )
        {
            BaseCant = baseCant;
            NormGauge = normGauge;
            LineOffset = lineOffset;
            LateralOffset = lateralOffset;
            VerticalOffset = verticalOffset;
            PrismSide = prismSide;
            FixSide = fixSide;
        }

        /// <summary>
        /// Takes only the line offset, so LateralOffset and VerticalOffset are NaN. For example,
        /// (c, g, 0.5, LEFT, RIGHT) gives LineOffset 0.5 with both other offsets NaN.
        /// </summary>
        public Parameter( double baseCant, double normGauge, double lineOffset, Direction prismSide, Direction fixSide )
        {
            BaseCant = baseCant;
            NormGauge = normGauge;
            LineOffset = lineOffset;
            LateralOffset = double.NaN;
            VerticalOffset = double.NaN;
            PrismSide = prismSide;
            FixSide = fixSide;
        }

        private double baseCant;
        public double BaseCant
        {
            get
            {
                return baseCant;
            }

            set
            {
                baseCant = value;
            }
        }


        /// <summary>
        /// Has no range checks; any Direction value, including ones other than LEFT, is stored
        /// unchanged.
        /// </summary>
        private Direction prismSide;
        public Direction PrismSide
        {
            get
            {
                return prismSide;
            }

            set
            {
                prismSide = value;
            }
        }


        private Direction fixSide;
        public Direction FixSide
        {
            get
            {
                return fixSide;
            }

            set
            {
                fixSide = value;
            }
        }


        private double normGauge;
        public double NormGauge
        {
            get
            {
                return normGauge;
            }

            set
            {
                normGauge = value;
            }
        }


        /// <summary>
        /// NaN unless the constructor used set it or a caller assigned it.
        /// </summary>
        private double lineOffset;
        public double LineOffset
        {
            get
            {
                return lineOffset;
            }

            set
            {
                lineOffset = value;
            }
        }


        private double lateralOffset;
        public double LateralOffset
        {
            get
            {
                return lateralOffset;
            }

            set
            {
                lateralOffset = value;
            }
        }


        private double verticalOffset;
        public double VerticalOffset
        {
            get
            {
                return verticalOffset;
            }

            set
            {
                verticalOffset = value;
            }
        }

    }
}
