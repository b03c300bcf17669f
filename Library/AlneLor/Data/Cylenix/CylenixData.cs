/*
 * Declares the abstract entry point to the stored survey data. The Create methods return an
 * instance of each record type, and each type's Init methods give that instance its values. The
 * Get methods return lists of the stored records of each kind, and calibration data is exposed as
 * one property.
 */
using AlneLor.Data.Cylenix.Calibration;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix {
    public abstract class CylenixData  {
        public abstract Trolley CreateTrolley();
        public abstract Profiler CreateProfiler();
        public abstract Tribrach CreateTribrach();
        public abstract Totalstation CreateTotalstation();
        public abstract TrolleyOrientation CreateTrolleyOrientation();
        public abstract BackSight CreateBackSight();
        public abstract Target CreateTarget();
        public abstract Weather CreateWeather();
        public abstract SetupObservation CreateSetupObservation();
        /// <summary>
        /// Returns SingleObservation, the Observation subtype whose Init takes no backsight;
        /// CreateSetupObservation returns the subtype whose Init ties it to a SetupBacksight.
        /// </summary>
        public abstract SingleObservation CreateObservation();
        public abstract CalibrationData Calibration { get; }
        public abstract Imu CreateImu();
        public abstract GnssAntenna CreateGnssAntenna();
        public abstract ProfilerMeasurement CreateProfilerMeasurement();
        public abstract TotalstationProfilerMeasurement CreateTotalstationProfilerMeasurement();
        public abstract GnssMeasurement CreateGnssMeasurement();
        public abstract List<Coordinate> GetCoordinateList();
        public abstract List<ProfilerMeasurement> GetProfilerMeasurementList();
        public abstract List<TotalstationProfilerMeasurement> GetTotalstationProfilerMeasurementList();
        public abstract List<GnssMeasurement> GetGnssMeasurementList();
        public abstract List<Weather> GetWeatherList();
        public abstract List<Target> GetTargetList();
        public abstract List<Tribrach> GetTribrachList();
        public abstract List<Totalstation> GetTotalstationList();
    }
}
