namespace Brimeto.Rw.Core.IMU.Models.Measurements
{
    /// <summary>
    /// One line of a <see cref="Measurement"/>.
    /// </summary>
    public sealed class MeasurementLine
    {
    }
}
