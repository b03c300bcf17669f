namespace AlneLor.Data.Basic
{
    /// <summary>
    /// gewöhnlicher punkt als basis
    /// </summary>
    public interface IDeltaGaugePoint: IDeltaPoint
    {
        /// <summary>
        /// Measured gauge.
        /// </summary>
        double Gauge { get; set; }

        /// <summary>
        /// Side used as height reference; read-only.
        /// </summary>
        Side HRefSide { get; }
    }
}
