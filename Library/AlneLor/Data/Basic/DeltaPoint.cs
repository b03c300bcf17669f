/*
 * Adds cant, lateral and height deltas to a global-chainage point. Each constructor either copies
 * the deltas from its arguments or from another IDeltaPoint, or sets all three to Values.UNSET.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class DeltaPoint : GlobalChainagePoint, IDeltaPoint // point with global - chainage and DeltaCant, DeltaHeight DeltaLateral
    {
        protected double m_DeltaCant;
        protected double m_DeltaHeight;
        protected double m_DeltaLateral;

        public DeltaPoint() : base()
        {
            DeltaCant = Values.UNSET;
            DeltaHeight = Values.UNSET;
            DeltaLateral = Values.UNSET;
        }

        /// <summary>
        /// Copies the name, coordinates, both chainages and all three deltas from any IDeltaPoint
        /// implementation into a plain DeltaPoint.
        /// </summary>
        public DeltaPoint(IDeltaPoint point) : base(point.Name, point.East, point.North, point.Elevation, point.Chainage, point.GlobalChainage)
        {
            DeltaCant = point.DeltaCant;
            DeltaHeight = point.DeltaHeight;
            DeltaLateral = point.DeltaLateral;
        }// InterfaceConstructor

        /// <summary>
        /// Both chainages keep the base default of Values.UNSET, as do the deltas.
        /// </summary>
        public DeltaPoint(double east, double north, double elevation) : base(east, north, elevation) //east, north, elevation constructor
        {
            DeltaCant = Values.UNSET;
            DeltaHeight = Values.UNSET;
            DeltaLateral = Values.UNSET;
        }

        /// <summary>
        /// Parameters take lateral before height, while the body stores height first; the fields
        /// are independent, so the order of assignment has no effect.
        /// </summary>
        public DeltaPoint(string name,
                            double east,
                            double north,
                            double elevation,
                            double chainage,
                            double globalChainage,
                            double deltaCant,
                            double deltaLateral,
                            double deltaHeight) : base(name, east, north, elevation, chainage, globalChainage)
        {
            DeltaCant = deltaCant;
            DeltaHeight = deltaHeight;
            DeltaLateral = deltaLateral;
        }

        public double DeltaCant
        {
            get { return m_DeltaCant; }
            set { m_DeltaCant = value; }
        }
        public double DeltaHeight
        {
            get { return m_DeltaHeight; }
            set { m_DeltaHeight = value; }
        }
        public double DeltaLateral
        {
            get { return m_DeltaLateral; }
            set { m_DeltaLateral = value; }
        }
    } // DeltaPoint 
}
