// TEMPORARY, not project code: placeholders so that DataFactory, its SQLite provider and the
// DatabaseContext (alnelor-db) compile. Nothing here does any work: every member throws. What is left
// stands for classes the code base does not hold: CalibrationData2 and the Db*Calibration result
// records (needed by DbCalibrationData, DbTrolleyCalibration and so CylenixDataRepository) and
// DbResultLine (needed by DbResultData and so DbRecordData), DbMastField and the Vorsys info records
// (needed by SqliteJob and so SqliteVorsysData).
using System;
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixRec;

static class PendingCylenix
{
    public static Exception Error()
    {
        return new NotSupportedException("pending: alnelor-cylenix (issue 18)");
    }
}

class DbRecordData : CylenixRecData
{
    public DbRecordData(bool createTables, bool onlyExistTables, DatabaseContext dbAccess) { throw PendingCylenix.Error(); }
    public override CylenixRecMeasureData MeasureData { get { throw PendingCylenix.Error(); } }
    public override CylenixRecResultData ResultData { get { throw PendingCylenix.Error(); } }
    public override Station GetStation(object stationID) { throw PendingCylenix.Error(); }
    public override Job GetJob(Station station) { throw PendingCylenix.Error(); }
}

class SqliteVorsysData : AlneLor.Data.Vorsys.VorsysData
{
    public SqliteVorsysData(DatabaseContext context) { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.Job> Jobs { get { throw PendingCylenix.Error(); } }
    public override List<AlneLor.Data.Vorsys.Mast> TempMasts(AlneLor.Data.Common.ReferenceTrack alignment) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Mast GetTempMasts(string name, AlneLor.Data.Common.ReferenceTrack alignment) { throw PendingCylenix.Error(); }
    public override void DeleteTempMasts() { throw PendingCylenix.Error(); }
    public override bool Delete(AlneLor.Data.Vorsys.Job job) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Job CreateJob(string name) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Job CreateJob(string name, string guid, bool hidden) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Mast CreateMast() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.MastField CreateMastField() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Platform CreatePlatform() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateTempPlatformPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePlatformPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateConstraintPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateCodedPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateLinePoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateContinousPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePoleNoChordPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePolePoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysProfilerPoint CreateVorsysProfilerPoint() { throw PendingCylenix.Error(); }
    public override Trolley CreateTrolley() { throw PendingCylenix.Error(); }
    public override TrolleyOrientation CreateTrolleyOrientation() { throw PendingCylenix.Error(); }
    public override BackSight CreateBackSight() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Gauge CreateGauge() { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.VorpopProject> VorpopProjects { get { throw PendingCylenix.Error(); } }
    public override AlneLor.Data.Vorsys.VorpopProject CreateVorpopProject() { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.Info.JobInfo> GetMeasureDataInfo() { throw PendingCylenix.Error(); }
    public override bool UpgradeImportJobData() { throw PendingCylenix.Error(); }
}
