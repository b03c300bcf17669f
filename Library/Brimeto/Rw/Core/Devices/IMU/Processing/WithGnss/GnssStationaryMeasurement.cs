/*
 * Tags a GPS point with a name and a trolley timestamp in milliseconds, and checks none of the
 * values.
 */
namespace Brimeto.Rw.Core.Devices.IMU.Processing.WithGnss
{
    public struct GnssStationaryMeasurement
    {
        public readonly GpsPoint Measurement;
        public readonly string Name;
        public readonly int TrolleyTimestampMs;

        public GnssStationaryMeasurement(GpsPoint measurement, string name, int trolleyTimestampMs)
        {
            this.Measurement = measurement;
            this.Name = name;
            this.TrolleyTimestampMs = trolleyTimestampMs;
        }
    }
}
