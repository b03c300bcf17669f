/*
 * Fixed reference point: a chainage coordinate plus a name and read-only lateral, height and cant
 * references.
 */
namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrReferencePointFix : IPsrChainageCoordinate
    {
        string Name { get; }

        double LateralRef { get; }

        double HeightRef { get; }

        double CantRef { get; }
    }
}
