/*
 * A settable east, north and elevation triple implementing IPsrCoordinate; the class has no access
 * modifier, so only code in this assembly can create it.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    class PsrCoordinate : IPsrCoordinate
    {
        public PsrCoordinate(double east, double north, double elevation)
        {
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
        }


        public double East { get; set; }
        public double North { get; set; }
        public double Elevation { get; set; }
    }
}
