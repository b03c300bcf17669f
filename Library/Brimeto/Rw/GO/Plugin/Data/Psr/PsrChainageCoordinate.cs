/*
 * A point with a chainage value plus east, north and elevation coordinates; all four are settable,
 * because IPsrChainageCoordinate requires setters for its own member and for the ones it inherits
 * from IPsrCoordinate.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrChainageCoordinate : IPsrChainageCoordinate
    {
        public PsrChainageCoordinate(double chainage, double east, double north, double elevation)
        {
            this.Chainage = chainage;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
        }


        public double Chainage { get; set; }
        public double East { get; set; }
        public double North { get; set; }
        public double Elevation { get; set; }
    }
}
