/*
 * Stores a named point's east, north and elevation in plain fields behind the VelreRo property
 * overrides.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class BasicPoint : VelreRo                                       // Basic Point with east, north, elevation and a name
    {
        protected string m_Name;
        protected double m_East;
        protected double m_North;
        protected double m_Elevation;

        /// <summary>
        /// Coordinates default to Values.UNSET and the name to an empty string through the
        /// three-coordinate constructor.
        /// </summary>
        public BasicPoint() : this(Values.UNSET, Values.UNSET, Values.UNSET)
        {
        }
        public BasicPoint(double east, double north, double elevation, string name)
        {
            m_East = east;
            m_North = north;
            m_Elevation = elevation;
            m_Name = name;
        }
        public BasicPoint(double east, double north, double elevation) : this(east, north, elevation, "") { }
        /// <summary>
        /// Unlike the parameterless form, a missing elevation here becomes 0, not Values.UNSET.
        /// </summary>
        public BasicPoint(double east, double north) : this(east, north, 0, "") { }

        public override double East
        {
            get { return m_East; }
            set { m_East = value; }
        }
        public override double North
        {
            get { return m_North; }
            set { m_North = value; }
        }
        public override double Elevation
        {
            get { return m_Elevation; }
            set { m_Elevation = value; }
        }
        public override string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }// class BasicPoint
}
