/*
 * Plain settable holder for a subset of the job settings: DH and DQ limits, chainage range, point
 * raster, calculation position and method.
 */
namespace AlneLor.Data.Monitoring
{
    public class MonitoringSettings
    {
        public double ToleranceDHMin { get; set; }
        public double ToleranceDHMax { get; set; }
        public double ToleranceDQMin { get; set; }
        public double ToleranceDQMax { get; set; }
        public double StartChainage { get; set; }
        public double EndChainage { get; set; }
        public double PointRaster { get; set; }
        public TrackPosition TrackCalcPosition { get; set; }
        public TrafoGridInterpolationMethod CalculationMethod { get; set; }
    }
}
