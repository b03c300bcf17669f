/*
 * Measured reference point holding a name, coordinates, a chainage, the lateral and height
 * reference values, and the measured lateral and height deltas, all settable after construction.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrRefpointMeas : IPsrRefpointMeas
    {
        /// <summary>
        /// Eight doubles follow the name in the order east, north, elevation, chainage, lateralRef,
        /// heightRef, dLateralMeas, dHeightMeas; swapping any two of them still compiles, so check
        /// the order at each call site.
        /// </summary>
        public PsrRefpointMeas(string name,
                               double east,
                               double north,
                               double elevation,
                               double chainage,
                               double lateralRef,
                               double heightRef,
                               double dLateralMeas,
                               double dHeightMeas)
        {
            this.Name = name;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
            this.Chainage = chainage;
            this.DeltaHeightMeas = dHeightMeas;
            this.HeightRef = heightRef;
            this.DeltaLateralMeas = dLateralMeas;
            this.LateralRef = lateralRef;
        }


        public string Name { get; set; }
        /// <summary>
        /// This single public Chainage property serves both the get-only Chainage that
        /// IPsrRefpointMeas declares and the settable Chainage it inherits through
        /// IPsrChainageCoordinate.
        /// </summary>
        public double Chainage { get; set; }
        public double LateralRef { get; set; }
        public double DeltaLateralMeas { get; set; }
        public double HeightRef { get; set; }
        public double DeltaHeightMeas { get; set; }
        public double East { get; set; }
        public double North { get; set; }
        public double Elevation { get; set; }
    }
}
