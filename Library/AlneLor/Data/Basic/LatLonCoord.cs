/*
 * Geographic coordinate made of latitude, longitude and height, all Values.UNSET when built
 * without arguments.
 */
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class LatLonCoord                                                // Coordinate in latitude, longitude
    {
        private double m_Latitude;
        private double m_Longitude;
        private double m_Height;

        public LatLonCoord() : this(Constants.Values.UNSET, Constants.Values.UNSET, Constants.Values.UNSET) { }

        public LatLonCoord(double latitude, double longitude, double height)
        {
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
        }

        public double Latitude
        {
            get { return m_Latitude; }
            set { m_Latitude = value; }
        }
        public double Longitude
        {
            get { return m_Longitude; }
            set { m_Longitude = value; }
        }
        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>
        /// Valid only if Values.IsNan flags none of the three values; any one flagged value makes
        /// it invalid.
        /// </summary>
        public bool IsValid()
        {
            if (!(Constants.Values.IsNan(Latitude) || (Constants.Values.IsNan(Longitude))))
            {
                return !Constants.Values.IsNan(Height);
            }
            return false;
        }
        public override string ToString()
        {
            // Latitude and longitude get eight decimals and height gets four, formatted with the
            // current culture. For example, 47.5, 8.25 and 400 give 47.50000000 8.25000000
            // 400.0000 where the decimal separator is a point.
            return string.Format("{0:f8} {1:f8} {2:f4}", Latitude, Longitude, Height);
        }// ToString
    }
}
