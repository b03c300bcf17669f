/*
 * Declares the abstract result of a station computation: orientation and scale, mean point error,
 * and standard deviations for east, north, elevation, orientation and scale. A second set of mean
 * point error and east, north and elevation deviations carries the _Wolf suffix. It has only
 * properties.
 */
namespace AlneLor.Data.Cylenix {
    /// <summary>
    /// Stationierung über Freie Standpunktwahl.
    /// </summary>
    public abstract class StationResult  {
        public abstract double Orientation { get; set; }

        public abstract double Scale { get; set; }

        public abstract double MeanPointError { get; set; }

        public abstract double StandardDeviationEast { get; set; }

        public abstract double StandardDeviationNorth { get; set; }

        public abstract double MeanPointError_Wolf { get; set; }

        public abstract double StandardDeviationEast_Wolf { get; set; }

        public abstract double StandardDeviationNorth_Wolf { get; set; }

        public abstract double StandardDeviationElevation_Wolf { get; set; }

        public abstract double StandardDeviationElevation { get; set; }

        public abstract double StandardDeviationOrientation { get; set; }

        public abstract double StandardDeviationScale { get; set; }
    }
}
