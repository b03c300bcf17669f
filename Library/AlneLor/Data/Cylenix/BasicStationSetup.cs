/*
 * Declares the abstract station setup that owns a BackSights list: instrument height, scale
 * settings, horizontal orientation, elevation flags, and the attached tribrach, weather and total
 * station.
 */
using System;
using System.Collections.Generic;

using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Cylenix {
    public abstract class BasicStationSetup : VelreRo {

        public abstract string StationName { get; set; }
        
        public abstract string StationCode { get; set; }

        public abstract double InstrumentHeight { get; set; }

        public abstract double ScaleFactor { get; set; }

        public abstract double ProjectionScale { get; set; }

        public abstract double HzOrientation { get; set; }

        public abstract double RawElevation { get; set; }

        public abstract bool ElevComp { get; set; }

        public abstract ScaleFactorType ScaleType { get; set; }

        public abstract ResectionType ResecType { get; set; }

        public abstract Tribrach Tribrach { get; set; }
        
        public abstract Weather Weather { get; set; }

        public abstract Totalstation TotalStation { get; set; }

        public abstract DateTime Date { get; set; }

        public abstract List<BackSight> BackSights { get; }
        
        /// <summary>
        /// The combined scale is the product of the two factors. For example, 0.9996 × 1.0001 =
        /// 0.99969996, and if either factor is 0 the result is 0.
        /// </summary>
        public double GetScaleFactor() {
            return this.ProjectionScale * this.ScaleFactor;
        }
    }
}
