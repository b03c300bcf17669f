/*
 * Fixed reference point holding a name, east, north and elevation coordinates, a chainage, and
 * lateral, height and cant reference values, all settable after construction.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrRefpointFix : IPsrReferencePointFix
    {
        /// <summary>
        /// All arguments after the name are doubles, so a caller that swaps lateralRef, heightRef
        /// or cantRef gets no compile error; the assignments below run in a different order, but
        /// each value goes to its matching property.
        /// </summary>
        public PsrRefpointFix(string name,
                              double east,
                              double north,
                              double elevation,
                              double chainage,
                              double lateralRef,
                              double heightRef,
                              double cantRef)
        {
            this.Name = name;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
            this.Chainage = chainage;
            this.HeightRef = heightRef;
            this.LateralRef = lateralRef;
            this.CantRef = cantRef;
        }


        public string Name { get; set; }
        public double LateralRef { get; set; }
        public double HeightRef { get; set; }
        public double CantRef { get; set; }
        public double Chainage { get; set; }
        public double East { get; set; }
        public double North { get; set; }
        public double Elevation { get; set; }
    }
}
