namespace Brimeto.Rw.Core.IMU.Models.Config
{
    /// <summary>
    /// Latitude and longitude of a place.
    /// </summary>
    public struct GeoLocation
    {
        public GeoLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
