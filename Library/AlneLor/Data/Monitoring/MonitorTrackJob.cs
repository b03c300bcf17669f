/*
 * Abstract monitoring job holding a chainage range, point raster, calculation position and method,
 * tolerance and warning limits with their enable flags, raster bounds, report headers, display
 * switches and reference points, plus its tracks and a reference track. Init(string) feeds the
 * long abstract Init a fixed set of defaults, so a job can be created from a name alone.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.Monitoring
{
    public abstract class MonitorTrackJob
    {
        public abstract void Delete();
        public abstract string Name { get; set; }
        public abstract double StartChainage { get; set; }
        public abstract double EndChainage { get; set; }
        public abstract double PointRaster { get; set; }
        public abstract TrackPosition TrackCalcPosition { get; set; }
        public abstract TrafoGridInterpolationMethod CalculationMethod { get; set; }
        /// <summary>
        /// Each tolerance comes as a Min/Max pair per quantity (DH, DQ, DCant, DGauge); the Warn
        /// set below mirrors it, and each set has its own four enable flags.
        /// </summary>
        public abstract double ToleranceDHMin { get; set; }
        public abstract double ToleranceDHMax { get; set; }
        public abstract double ToleranceDQMin { get; set; }
        public abstract double ToleranceDQMax { get; set; }
        public abstract double ToleranceDCantMin { get; set; }
        public abstract double ToleranceDCantMax { get; set; }
        public abstract double ToleranceDGaugeMin { get; set; }
        public abstract double ToleranceDGaugeMax { get; set; }
        public abstract double ToleranceWarnDHMin { get; set; }
        public abstract double ToleranceWarnDHMax { get; set; }
        public abstract double ToleranceWarnDQMin { get; set; }
        public abstract double ToleranceWarnDQMax { get; set; }
        public abstract double ToleranceWarnDCantMin { get; set; }
        public abstract double ToleranceWarnDCantMax { get; set; }
        public abstract double ToleranceWarnDGaugeMin { get; set; }
        public abstract double ToleranceWarnDGaugeMax { get; set; }
        /// <summary>
        /// The properties list the flags as DLateral, DHeight, DGauge, DCant, while the long Init
        /// takes them as DLateral, DHeight, DCant, DGauge, so match arguments by name and not by
        /// position.
        /// </summary>
        public abstract bool EnableToleranceDLateral { get; set; }
        public abstract bool EnableToleranceDHeight { get; set; }
        public abstract bool EnableToleranceDGauge { get; set; }
        public abstract bool EnableToleranceDCant { get; set; }
        public abstract bool EnableToleranceWarnDLateral { get; set; }
        public abstract bool EnableToleranceWarnDHeight { get; set; }
        public abstract bool EnableToleranceWarnDGauge { get; set; }
        public abstract bool EnableToleranceWarnDCant { get; set; }
        /// <summary>
        /// Raster bounds are also Min/Max pairs per quantity; the long Init takes them, but it has
        /// no parameters for EnableFixRasterY, EnableErrorMarkers or the EnableChart flags.
        /// </summary>
        public abstract double RasterDHMin { get; set; }
        public abstract double RasterDHMax { get; set; }
        public abstract double RasterDQMin { get; set; }
        public abstract double RasterDQMax { get; set; }
        public abstract double RasterDCantMin { get; set; }
        public abstract double RasterDCantMax { get; set; }
        public abstract double RasterDGaugeMin { get; set; }
        public abstract double RasterDGaugeMax { get; set; }
        public abstract bool EnableFixRasterY { get; set; }
        public abstract bool EnableErrorMarkers { get; set; }
        public abstract string HeaderProject { get; set; }
        public abstract string HeaderTrack { get; set; }
        public abstract string HeaderSection { get; set; }
        public abstract bool ShowPoints { get; set; }
        public abstract bool EnableTooltips { get; set; }
        public abstract bool EnableChartDLateral { get; set; }
        public abstract bool EnableChartDHeight { get; set; }
        public abstract bool EnableChartDGauge { get; set; }
        public abstract bool EnableChartDCant { get; set; }
        /// <summary>
        /// Reference points are replaced as a whole list, and neither Init overload shown here
        /// takes them.
        /// </summary>
        public abstract RefPointList ReferencePoints { get; set; }

        /// <summary>
        /// Builds a job from a name only: raster width 2; start and end chainage and all 24
        /// tolerance, warning and raster limits set to 100000000; every enable flag, showPoints and
        /// enableTooltip false; the three headers empty; Axis position and the
        /// AutomaticStartEndStation method.
        /// </summary>
        public void Init(string name)
        {
            Init(name, 2, 100000000, 100000000,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, false, false, false, false,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, false, false, false, false,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, 100000000,
                                   100000000, 100000000, "", "", "", false, false,
                                   TrackPosition.Axis, TrafoGridInterpolationMethod.AutomaticStartEndStation);
        }

        /// <summary>
        /// Order: raster width, start and end chainage, then the tolerance, warning and raster
        /// limits, each as DQ, DH, cant, gauge with Min before Max; DQ comes before DH here even
        /// though the properties list DH first. The headers follow as project, track, section, then
        /// showPoints, enableTooltip, position and method.
        /// </summary>
        public abstract void Init(string name, double rasterWidth, double startChainage, double endChainage,
            double toleranceDqMin, double toleranceDqMax, double toleranceDhMin, double toleranceDhMax, double toleranceDCantMin, double toleranceDCantMax, double toleranceDGaugeMin, double toleranceDGaugeMax,
            bool enableToleranceDLateral, bool enableToleranceDHeight, bool enableToleranceDCant, bool enableToleranceDGauge,
            double toleranceWarnDqMin, double toleranceWarnDqMax, double toleranceWarnDhMin, double toleranceWarnDhMax, double toleranceWarnDCantMin, double toleranceWarnDCantMax, double toleranceWarnDGaugeMin, double toleranceWarnDGaugeMax,
            bool enableToleranceWarnDLateral, bool enableToleranceWarnDHeight, bool enableToleranceWarnDCant, bool enableToleranceWarnDGauge,
            double rasterDqMin, double rasterDqMax, double rasterDhMin, double rasterDhMax, double rasterDCantMin, double rasterDCantMax, double rasterDGaugeMin, double rasterDGaugeMax,
            string headerProject, string headerTrack, string headerSection,
            bool showPoints, bool enableTooltip, TrackPosition trackCalcPosition, TrafoGridInterpolationMethod calcMethod);

        public abstract void Init(MonitorTrackJob job);
        public abstract List<MonitorTrack> Tracks { get; }
        public abstract MonitorTrack ReferenceTrack { get; set; }
    }
}
