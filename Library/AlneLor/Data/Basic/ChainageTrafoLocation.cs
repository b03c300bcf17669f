/*
 * Holds a chainage with lateral and height offsets and an optional name; the constructor only
 * stores them, and the name defaults to an empty string.
 */
namespace AlneLor.Data.Basic
{
    public class ChainageTrafoLocation                                      // location of measurement instrument for rail mount
    {
        private double m_Chainage;
        private double m_DeltaLateral;
        private double m_DeltaHeight;
        private string m_Name;

        /// <summary>
        /// The lateral offset comes before the height offset in the argument order.
        /// </summary>
        public ChainageTrafoLocation(double chainage,
                                        double dLateral,
                                        double dHeight,
                                        string name = "")
        {
            Chainage = chainage;
            DeltaHeight = dHeight;
            DeltaLateral = dLateral;
            Name = name;
        }

        public double Chainage
        {
            get { return m_Chainage; }
            set { m_Chainage = value; }
        }
        public double DeltaLateral
        {
            get { return m_DeltaLateral; }
            set { m_DeltaLateral = value; }
        }
        public double DeltaHeight
        {
            get { return m_DeltaHeight; }
            set { m_DeltaHeight = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }
}
