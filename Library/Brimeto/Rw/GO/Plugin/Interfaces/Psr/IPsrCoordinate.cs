/*
 * Settable east, north and elevation values that the chainage point types build on.
 */
namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrCoordinate
    {
        double East { get; set; }
        double North { get; set; }
        double Elevation { get; set; }
    }
}
