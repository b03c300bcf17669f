/*
 * Adds a settable chainage to the east, north and elevation coordinates.
 */
namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrChainageCoordinate : IPsrCoordinate
    {
        double Chainage { get; set; }
    }
}
