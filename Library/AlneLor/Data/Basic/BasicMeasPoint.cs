/*
 * Measurement point that carries a code, a gauge, an inclination in gon and a height-reference
 * side on top of position and chainages. Each constructor sets any field it is not given to an
 * empty code, Values.UNSET or Side.NONE. clone builds a new instance through the full constructor
 * from the current field values.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class BasicMeasPoint : GlobalChainagePoint            // general point with global - chainage an code
    {
        protected string m_Code;
        protected double m_Gauge;
        protected double m_InclinationGon;
        protected Side m_HeightRefSide;

        public BasicMeasPoint() : base()
        {
            m_Code = "";
            m_Gauge = Values.UNSET;
            m_InclinationGon = Values.UNSET;
            m_HeightRefSide = Side.NONE;
        }
        /// <summary>
        /// Chainage fields are set to Values.UNSET here as well, matching the base constructor's
        /// defaults.
        /// </summary>
        public BasicMeasPoint(double east, double north, double elev)
            : base(east, north, elev)
        {
            this.m_GlobalChainage = Values.UNSET;
            this.m_Chainage = Values.UNSET;
            m_Code = "";
            m_Gauge = Values.UNSET;
            m_InclinationGon = Values.UNSET;
            m_HeightRefSide = Side.NONE;
        }


        /// <summary>
        /// Takes the name and coordinates from the given point and forwards them, with the other
        /// arguments, to the full constructor.
        /// </summary>
        public BasicMeasPoint(VelreRo point,
                                double chainage,
                                double globalChainage,
                                string code,
                                double gauge,
                                double inclinationGon,
                                Side heightrefSide)
            : this(point.Name,
                   point.East, point.North,
                   point.Elevation,
                   chainage,
                   globalChainage,
                   code,
                   gauge,
                   inclinationGon,
                   heightrefSide)
        { }

        public BasicMeasPoint(string name,
                                double east, double north,
                                double elevation,
                                double chainage,
                                double globalChainage,
                                string code,
                                double gauge,
                                double inclinationGon,
                                Side heightRefSide) : base(name, east, north, elevation, chainage, globalChainage)
        {
            // Repeats what the base constructor already stored for both chainages; the remaining
            // four fields are set only here.
            this.m_Chainage = chainage;
            this.m_GlobalChainage = globalChainage;
            this.m_Code = code;
            this.m_Gauge = gauge;
            this.m_InclinationGon = inclinationGon;
            this.m_HeightRefSide = heightRefSide;
        }

        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        public double Gauge
        {
            get { return m_Gauge; }
            set { m_Gauge = value; }
        }
        public double InclinationGon
        {
            get { return m_InclinationGon; }
            set { m_InclinationGon = value; }
        }
        public Side HeightRefSide
        {
            get { return m_HeightRefSide; }
            set { m_HeightRefSide = value; }
        }

        /// <summary>
        /// Returns a BasicMeasPoint carrying all ten fields, whereas the inherited Clone returns a
        /// GlobalChainagePoint without code, gauge, inclination or side.
        /// </summary>
        public BasicMeasPoint clone()
        {
            return new BasicMeasPoint(m_Name,
                                        m_East, m_North,
                                        m_Elevation,
                                        m_Chainage,
                                        m_GlobalChainage,
                                        m_Code,
                                        m_Gauge,
                                        m_InclinationGon,
                                        m_HeightRefSide);
        }
    }
}
