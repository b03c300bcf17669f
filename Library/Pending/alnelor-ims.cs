// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the CylenixIms and CylenixTamp models build. alnelor-ims (issue 20)
// deletes this file and its Compile line when CylenixImsData, CylenixImsDataFactory,
// CylenixTampData, DatabaseTampData, PsrSpecialData (SqlitePsrJob, DbPsrDataRecord), SqliteThirdRailData
// (SqliteThirdRailProject, ThirdRailStakeoutEntry) and DbMonitoringData (SqlMonitorTrackJob) build.
// Nothing here does any work: every member throws.
namespace AlneLor.Data.CylenixIms
{
    public abstract class CylenixImsData
    {
    }
}

namespace AlneLor.Data.CylenixTamp
{
    public abstract class CylenixTampData
    {
    }
}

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
    public override System.Collections.Generic.List<AlneLor.Data.Specials.Psr.PsrJob> PsrJobs { get { throw PendingIms.Error(); } }
}

internal class SqliteThirdRailData : AlneLor.Data.ThirdRail.ThirdRailData
{
    public SqliteThirdRailData(AlneLor.ProjectType prt, bool undoEnabled, DatabaseContext pr) { throw PendingIms.Error(); }
    public override AlneLor.Data.ThirdRail.ThirdRailProject CreateThirdRailProject() { throw PendingIms.Error(); }
    public override AlneLor.Data.ThirdRail.ThirdRailRecord CreateThirdRailRecord() { throw PendingIms.Error(); }
    public override System.Collections.Generic.List<AlneLor.Data.ThirdRail.ThirdRailProject> ThirdRailProjects { get { throw PendingIms.Error(); } }
}

internal class DbMonitoringData : AlneLor.Data.Monitoring.MonitoringData
{
    public DbMonitoringData(DatabaseContext context, bool isReadOnly) { throw PendingIms.Error(); }
    public override AlneLor.Data.Monitoring.MonitorTrackJob CreateMonitorTrackJob() { throw PendingIms.Error(); }
    public override AlneLor.Data.Monitoring.MonitorTrack CreateMonitorTrack() { throw PendingIms.Error(); }
    public override System.Collections.Generic.List<AlneLor.Data.Monitoring.MonitorTrackJob> TrackJobs { get { throw PendingIms.Error(); } }
}

class CylenixImsDataFactory : AlneLor.Data.CylenixIms.CylenixImsData
{
    public CylenixImsDataFactory(AlneLor.Data.Common.Settings settings, bool enableUndo, DatabaseContext context)
    {
        throw PendingIms.Error();
    }
}

class DatabaseTampData : AlneLor.Data.CylenixTamp.CylenixTampData
{
    public DatabaseTampData(bool enableUndo, DatabaseContext context)
    {
        throw PendingIms.Error();
    }
}
