// TEMPORARY, not project code: a placeholder so that DataFactory and its SQLite provider
// (alnelor-db) compile. Everything else of this file now builds for real (alnelor-report, issue 19);
// only DbQualityReportData is left: it creates MksSettingsStore, RailQualityRecord,
// PersistentTrackMaster, TrackSection/TrackSectionRecord, SqliteTuc, StoredJob and
// PersistentSlabTrack, whose column-name classes (Mks.Columns, IDbColumnNames, DbTableStructure,
// the c_sz* names, SQliteFunctions, IInspection) exist nowhere and whose schema is hidden.
// Nothing here does any work: every member throws.
using System.Collections.Generic;
using AlneLor.Data.QualityReport;

static class PendingReport
{
    public static System.Exception Error()
    {
        return new System.NotSupportedException("pending: alnelor-report (issue 19)");
    }
}

class DbQualityReportData : QualityReportData
{
    public DbQualityReportData(bool enableUndo, DatabaseContext context)
    {
        throw PendingReport.Error();
    }

    public override List<TravelChord> TravelChordList { get { throw PendingReport.Error(); } }
    public override List<TravelChordSpline> TravelChordSplineList { get { throw PendingReport.Error(); } }
    public override List<RelativeTravelChord> RelativeTravelChordList { get { throw PendingReport.Error(); } }
    public override List<Mks> MksList { get { throw PendingReport.Error(); } }
    public override List<SpeedRaiser> SpeedRaiserList { get { throw PendingReport.Error(); } }
    public override List<Tuc> TucList { get { throw PendingReport.Error(); } }
    public override List<SlabTrack> SlabTrackList { get { throw PendingReport.Error(); } }
    public override List<SlabTrackRil2018> SlabTrackRil2018List { get { throw PendingReport.Error(); } }
    public override List<TrackMaster> TrackMasterList { get { throw PendingReport.Error(); } }
    public override List<Ril8838100> Ril8838100List { get { throw PendingReport.Error(); } }
    public override List<PolishTravelChordJob> PolnishTravelChordJobList { get { throw PendingReport.Error(); } }
    public override List<IsvProRailJob> IsvProRailJobList { get { throw PendingReport.Error(); } }
    public override TravelChord CreateTravelChord() { throw PendingReport.Error(); }
    public override TravelChordRecord CreateTravelChordRecord() { throw PendingReport.Error(); }
    public override TravelChordSpline CreateTravelChordSpline() { throw PendingReport.Error(); }
    public override TravelChordRecordSpline CreateTravelChordRecordSpline() { throw PendingReport.Error(); }
    public override RelativeTravelChord CreateRelativeTravelChord() { throw PendingReport.Error(); }
    public override RelativeTravelChordRecord CreateRelativeTravelChordRecord() { throw PendingReport.Error(); }
    public override Mks CreateMks() { throw PendingReport.Error(); }
    public override MksRecord CreateMksRecord() { throw PendingReport.Error(); }
    public override SpeedRaiser CreateSpeedRaiser() { throw PendingReport.Error(); }
    public override SpeedRaiserRecord CreateSpeedRaiserRecord() { throw PendingReport.Error(); }
    public override Tuc CreateTucRail() { throw PendingReport.Error(); }
    public override TucRecord CreateTucRailRecord() { throw PendingReport.Error(); }
    public override SlabTrack CreateSlabTrack() { throw PendingReport.Error(); }
    public override SlabTrackRecord CreateSlabTrackRecord() { throw PendingReport.Error(); }
    public override SlabTrackRil2018 CreateSlabTrackRil2018() { throw PendingReport.Error(); }
    public override SlabTrackRil2018Record CreateSlabTrackRil2018Record() { throw PendingReport.Error(); }
    public override TrackMaster CreateTrackMaster() { throw PendingReport.Error(); }
    public override TrackMasterRecord CreateTrackMasterRecord() { throw PendingReport.Error(); }
    public override Ril8838100 CreateRil8838100() { throw PendingReport.Error(); }
    public override PolishTravelChordJob CreatePolishTravelChordJob() { throw PendingReport.Error(); }
    public override PolishTravelChordRecord CreatePolishTravelChordRecord() { throw PendingReport.Error(); }
    public override IsvProRailJob CreateIsvProRailJob() { throw PendingReport.Error(); }
    public override IsvProRailRecord CreateIsvProRailRecord() { throw PendingReport.Error(); }
}
