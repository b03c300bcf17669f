/*
 * Root of the IMS measurement storage: it creates every IMS data object and holds the stored jobs
 * and result projects. The Create methods take no parent object. The objects they return get their
 * job, line or result project through their own Init overloads, so a caller creates an object
 * first and then initializes it.
 */
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.CylenixIms.Info;
using AlneLor.Data.CylenixIms.PointMeasurements;

namespace AlneLor.Data.CylenixIms
{
    public abstract class CylenixImsData
    {
        public abstract MeasureLine CreateMeasureLine();
        public abstract MeasureLineStatistic CreateMeasureLineStatistic();
        public abstract JobLinkStatistic CreateJobStatistic();
        /// <summary>
        /// Three overloads create a job from a name, from a name and a description, or from
        /// nothing.
        /// </summary>
        public abstract Job CreateJob(string name);
        public abstract Job CreateJob(string name, string description);
        public abstract Job CreateJob();
        public abstract MeasurePoint CreateMeasurePoint();
        public abstract ImuPoint CreateImuPoint();
        public abstract ResultProject CreateResultProject();
        public abstract ImsResultFixPointStatus CreateResultFixPointStatus();
        public abstract ProfilerPointMeasurement CreateProfilerMeasurement();
        public abstract CoordinatePointMeasurement CreateCoordinateMeasurement();
        public abstract RelativeCoordinatePointMeasurement CreateRelativeCoordinateMeasurement();
        public abstract GnssPointMeasurement CreateGnssMeasurement();
        public abstract GnssLinePoint CreateGnssLinepoint();
        public abstract TotalstationProfilerPointMeasurement CreateTotalstationProfilerMeasurement();
        public abstract TotalstationSetupMeasurement CreateTotalstationSetupMeasurement();
        public abstract TotalstationSetupMeasurementBacksight CreateTotalstationSetupMeasurementBacksight();
        public abstract TotalstationSetupMeasurementPoint CreateTotalstationSetupMeasurementPoint();
        /// <summary>
        /// Jobs and ResultProjects are the two top-level collections of this store, each exposed as
        /// a List.
        /// </summary>
        public abstract List<Job> Jobs { get; }
        public abstract List<ResultProject> ResultProjects { get; }
        public abstract List<JobInfo> GetMeasureDataInfo(bool onlyFinished);
        public abstract LatLonCoord ProjectCoordinate { get; set; }
        public abstract bool UpgradeImportJobData();
    }
}
