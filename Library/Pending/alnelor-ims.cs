// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile while CylenixImsDataFactory (needs the measure-line, point and result-project
// records) and PsrSpecialData (needs the PSR table names) stay out of the build (alnelor-ims, issue 20).
// Nothing here does any work: every member throws.
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixIms.Info;
using AlneLor.Data.CylenixIms.PointMeasurements;

static class PendingIms
{
    public static System.Exception Error()
    {
        return new System.NotSupportedException("pending: alnelor-ims (issue 20)");
    }
}

internal class PsrSpecialData : AlneLor.Data.Specials.SpecialData
{
    public PsrSpecialData(AlneLor.ProjectType projectType, bool recordUndo, DatabaseContext database) { throw PendingIms.Error(); }
    public override AlneLor.Data.Specials.Psr.PsrJob CreatePsrJob() { throw PendingIms.Error(); }
    public override AlneLor.Data.Specials.Psr.PsrDataRecord CreatePsrRecord() { throw PendingIms.Error(); }
    public override List<AlneLor.Data.Specials.Psr.PsrJob> PsrJobs { get { throw PendingIms.Error(); } }
}

class CylenixImsDataFactory : AlneLor.Data.CylenixIms.CylenixImsData
{
    public CylenixImsDataFactory(AlneLor.Data.Common.Settings settings, bool enableUndo, DatabaseContext context)
    {
        throw PendingIms.Error();
    }
    public override MeasureLine CreateMeasureLine() { throw PendingIms.Error(); }
    public override MeasureLineStatistic CreateMeasureLineStatistic() { throw PendingIms.Error(); }
    public override JobLinkStatistic CreateJobStatistic() { throw PendingIms.Error(); }
    public override Job CreateJob(string name) { throw PendingIms.Error(); }
    public override Job CreateJob(string name, string description) { throw PendingIms.Error(); }
    public override Job CreateJob() { throw PendingIms.Error(); }
    public override MeasurePoint CreateMeasurePoint() { throw PendingIms.Error(); }
    public override ImuPoint CreateImuPoint() { throw PendingIms.Error(); }
    public override ResultProject CreateResultProject() { throw PendingIms.Error(); }
    public override ImsResultFixPointStatus CreateResultFixPointStatus() { throw PendingIms.Error(); }
    public override ProfilerPointMeasurement CreateProfilerMeasurement() { throw PendingIms.Error(); }
    public override CoordinatePointMeasurement CreateCoordinateMeasurement() { throw PendingIms.Error(); }
    public override RelativeCoordinatePointMeasurement CreateRelativeCoordinateMeasurement() { throw PendingIms.Error(); }
    public override GnssPointMeasurement CreateGnssMeasurement() { throw PendingIms.Error(); }
    public override GnssLinePoint CreateGnssLinepoint() { throw PendingIms.Error(); }
    public override TotalstationProfilerPointMeasurement CreateTotalstationProfilerMeasurement() { throw PendingIms.Error(); }
    public override TotalstationSetupMeasurement CreateTotalstationSetupMeasurement() { throw PendingIms.Error(); }
    public override TotalstationSetupMeasurementBacksight CreateTotalstationSetupMeasurementBacksight() { throw PendingIms.Error(); }
    public override TotalstationSetupMeasurementPoint CreateTotalstationSetupMeasurementPoint() { throw PendingIms.Error(); }
    public override List<Job> Jobs { get { throw PendingIms.Error(); } }
    public override List<ResultProject> ResultProjects { get { throw PendingIms.Error(); } }
    public override List<JobInfo> GetMeasureDataInfo(bool onlyFinished) { throw PendingIms.Error(); }
    public override LatLonCoord ProjectCoordinate { get { throw PendingIms.Error(); } set { throw PendingIms.Error(); } }
    public override bool UpgradeImportJobData() { throw PendingIms.Error(); }
}
