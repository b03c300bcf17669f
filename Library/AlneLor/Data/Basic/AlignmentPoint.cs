/*
 * Adds a cant value to a global-chainage point; cant stays Values.UNSET unless it is given.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class AlignmentPoint : GlobalChainagePoint               // Point in alignment  + cant
    {
        private double m_Cant;
        public double Cant
        {
            get { return m_Cant; }
            set { m_Cant = value; }
        }

        public AlignmentPoint() // Constructor
        {
            Cant = Values.UNSET;
        }

        /// <summary>
        /// Name becomes empty, and chainage, global chainage and cant all start as Values.UNSET.
        /// </summary>
        public AlignmentPoint(double east, double north, double elevation) : this("", east, north, elevation, Values.UNSET, Values.UNSET, Values.UNSET) { }

        public AlignmentPoint(string name,
                                 double east,
                                 double north,
                                 double elevation,
                                 double chainage,
                                 double globalChainage,
                                 double cant) : base(name, east, north, elevation, chainage, globalChainage)
        {
            Cant = cant;
        }

        public override string ToString()
        {
            // Chainage and global chainage come first, then the base text, which repeats them,
            // then the cant.
            return Chainage.ToString() + " " + GlobalChainage.ToString() + " " + base.ToString() + " " + Cant.ToString();
        }//ToString
    }
}
