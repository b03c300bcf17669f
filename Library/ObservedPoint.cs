/*
 * Carries a point's grid position together with its relative horizontal, vertical and
 * slope-distance observation, its prism constant and its station setup. JobImporter builds these
 * from job XML and copies them before prism correction. The copy constructor duplicates every
 * value except Name.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class ObservedPoint : VelreRo
{
    public ObservedPoint()
    {
    }

    public ObservedPoint(ObservedPoint other)
          : this(other.East, other.North, other.Elevation, other.Hz, other.V, other.SlopeDistance, other.PrismConstant, other.Station) {
    }

    public ObservedPoint(double east,
               double north,
               double elevation,
               double VH,
               double VV,
               double SD,
               double OFFSET,
               BasicStationSetup station) {
      East = east;
      North = north;
      Elevation = elevation;
      Hz = VH;
      V = VV;
      SlopeDistance = SD;
      PrismConstant = OFFSET;
      Station = station;
    }

   
    public override double North { get; set; }

    public override double East { get; set; }

    public override double Elevation { get; set; }

    public override string Name { get; set; }

    public double PrismConstant { get; set; }

    public double Hz { get; set; }

    public double V { get; set; }

    public double SlopeDistance { get; set; }

    public BasicStationSetup Station { get; set; }

}
