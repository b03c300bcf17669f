/*
 * Adds a settable reference gauge to the gauge point contract.
 */
namespace AlneLor.Data.Basic
{
    public interface IDeltaRefGaugePoint: IDeltaGaugePoint
    {
        double RefGauge { get; set; }
    }
}
