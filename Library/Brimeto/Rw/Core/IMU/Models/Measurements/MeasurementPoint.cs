namespace Brimeto.Rw.Core.IMU.Models.Measurements
{
    /// <summary>
    /// A point recorded in a measurement line.
    /// </summary>
    public sealed class MeasurementPoint
    {
        public string PointNo { get; set; }

        public MeasurementPointType Type { get; set; }

        public int TimestampMs { get; set; }

        public int OdometerRaw { get; set; }

        public double Inclination { get; set; }
    }
}
