/*
 * Read-only chainage with lateral and height deltas and no coordinates.
 */
namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrTampMeasPoint
    {
        double Chainage { get; }

        double DeltaLateral { get; }

        double DeltaHeight { get; }
    }
}
