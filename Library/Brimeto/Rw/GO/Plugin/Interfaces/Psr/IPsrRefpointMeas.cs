/*
 * Measured reference point: a chainage coordinate plus a name, reference values, and measured
 * lateral and height deltas.
 */
namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrRefpointMeas : IPsrChainageCoordinate
    {
        string Name { get; }

        double Chainage { get; }

        double LateralRef { get; }

        double DeltaLateralMeas { get; }

        double HeightRef { get; }

        double DeltaHeightMeas { get; }
    }
}
