/*
 * Adds an odometer reading and a velocity computed against another odometer item.
 */
namespace Brimeto.Rw.IO.Trolley;

public interface ITrolleyOdometerItem : ITrolleyItem
{
    double Odometer { get; }

    double ComputeVelocity(ITrolleyOdometerItem other);
}
