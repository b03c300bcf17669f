/*
 * Adds a local and a global chainage to a named point and exposes them through IChainage. Both
 * chainages default to Values.UNSET unless a constructor is given them. The VelreRo-based
 * constructors copy the name and coordinates from the source point.
 */
using AlneLor.Data.Basic.Interface;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class GlobalChainagePoint : BasicPoint, IChainage                                               // point with global - chainage
    {
        protected double m_GlobalChainage;
        protected double m_Chainage;

        public GlobalChainagePoint() : base()
        {
            // Coordinates come from BasicPoint's parameterless constructor as Values.UNSET.
            m_GlobalChainage = Values.UNSET;
            m_Chainage = Values.UNSET;
        }

        public GlobalChainagePoint(double east, double north, double elev) : base(east, north, elev)
        {
            m_GlobalChainage = Values.UNSET;
            m_Chainage = Values.UNSET;
        }

        public GlobalChainagePoint(VelreRo point) : this(point.Name, point.East, point.North, point.Elevation, Values.UNSET, Values.UNSET) { }

        public GlobalChainagePoint(VelreRo point, double chainage, double globalChainage) : this(point.Name, point.East, point.North, point.Elevation, chainage, globalChainage)
        {
        }

        public GlobalChainagePoint(string name,
                                    double east, double north,
                                    double elevation,
                                    double chainage,
                                    double globalChainage) : base(east, north, elevation, name)
        {
            m_GlobalChainage = globalChainage;
            m_Chainage = chainage;
        }

        public double GlobalChainage
        {
            get { return m_GlobalChainage; }
            set { m_GlobalChainage = value; }
        }
        public double Chainage
        {
            get { return m_Chainage; }
            set { m_Chainage = value; }
        }

        /// <summary>
        /// Builds a plain GlobalChainagePoint, so when called on a derived instance such as a
        /// DeltaPoint it drops the derived fields.
        /// </summary>
        public GlobalChainagePoint Clone()
        {
            return new GlobalChainagePoint(Name, East, North, Elevation, Chainage, GlobalChainage);
        }

        public override string ToString()
        {
            // Writes the name, then east, north, elevation, chainage and global chainage, each
            // with a label.
            return (m_Name + "(east:" + m_East.ToString() + " north:" + m_North.ToString() + ", elevation:" + m_Elevation.ToString() + ", chainage:" + m_Chainage.ToString() + ", global:" + m_GlobalChainage.ToString());
        }// ToString
    } //GlobalChainagePoint
}
