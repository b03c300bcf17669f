// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the QualityReport and TrackSurvey models build. alnelor-report
// (issue 19) deletes this file and its Compile line when QualityReportData, DbQualityReportData,
// TrackSurveyData, TrackSurveyData2, StakeoutBookData and TrackSurveyTables build.
// alnelor-report: QualityReportData and TrackSurveyData build now; DbQualityReportData and
// TrackSurveyData2 wait for their records (see Library.csproj), so their placeholders throw.
// Nothing here does any work: every member throws.
using System.Collections.Generic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.QualityReport;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using Weather = AlneLor.Data.TrackSurvey.Weather;

namespace AlneLor.Data.StakeoutBook
{
    public abstract class StakeoutBookData
    {
    }
}

static class PendingReport
{
    public static System.Exception Error()
    {
        return new System.NotSupportedException("pending: alnelor-report (issue 19)");
    }
}

class StakeoutBookData2 : AlneLor.Data.StakeoutBook.StakeoutBookData
{
    public StakeoutBookData2(DatabaseContext context)
    {
        throw PendingReport.Error();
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

class TrackSurveyData2 : TrackSurveyData
{
    public TrackSurveyData2(DatabaseContext context)
    {
        throw PendingReport.Error();
    }

    public override List<Job> Jobs { get { throw PendingReport.Error(); } }
    public override List<Qualityreport> Qualityreports { get { throw PendingReport.Error(); } }
    public override Job CreateJob() { throw PendingReport.Error(); }
    public override TotalstationSetup CreateTotalstationSetup() { throw PendingReport.Error(); }
    public override Weather CreateWeather() { throw PendingReport.Error(); }
    public override SetupBacksight CreateSetupBacksight() { throw PendingReport.Error(); }
    public override ResectionResidual CreateResectionResidual() { throw PendingReport.Error(); }
    public override ResectionStdErrors CreateResectionStandardErrors() { throw PendingReport.Error(); }
    public override SurveyStakeoutPoint CreateSurveyStakeoutPoint() { throw PendingReport.Error(); }
    public override SurveyControlPoint CreateSurveyControlPoint() { throw PendingReport.Error(); }
    public override SurveyTopoPoint CreateSurveyTopoPoint() { throw PendingReport.Error(); }
    public override SurveyTopoRecord CreateSurveyTopoRecord() { throw PendingReport.Error(); }
    public override ControlpointResult CreateControlpointResult() { throw PendingReport.Error(); }
    public override Qualityreport CreateQualityreport() { throw PendingReport.Error(); }
    public override ReportSetup CreateReportSetup() { throw PendingReport.Error(); }
    public override ReportSetting CreateReportSetting() { throw PendingReport.Error(); }
    public override AnalysisStakeoutPoint CreateAnalysisStakeoutPoint() { throw PendingReport.Error(); }
    public override AnalysisTopoPoint CreateAnalysisTopoPoint() { throw PendingReport.Error(); }
    public override AnalysisTopoRecord CreateAnalysisTopoRecord() { throw PendingReport.Error(); }
    public override ReportEntry CreateReportEntry() { throw PendingReport.Error(); }
    public override ReportEntryMainPoint CreateReportEntryMainPoint() { throw PendingReport.Error(); }
    public override ReportEntry CreateManualReportEntry(Qualityreport report) { throw PendingReport.Error(); }
    public override ReportEntry CreateTrackReportEntry(Qualityreport report) { throw PendingReport.Error(); }
    public override ReportEntry CreateRefPointReportEntry(Qualityreport report) { throw PendingReport.Error(); }
    public override ReportEntry CreateVirtualReportEntry(Qualityreport report, KmChainage chainage) { throw PendingReport.Error(); }
    public override ReportSetup CreateReportSetupForAdditionalEntries(Qualityreport report, Enums.EEntrySource eSource) { throw PendingReport.Error(); }
    public override ReportSetup GetReportSetupForAdditionalEntries(Qualityreport report, Enums.EEntrySource eSource) { throw PendingReport.Error(); }
    public override TrackElementHorizontal CreateTrackElementHorizontal() { throw PendingReport.Error(); }
    public override TrackElementCant CreateTrackElementCant() { throw PendingReport.Error(); }
    public override TrackElementVertical CreateTrackElementVertical() { throw PendingReport.Error(); }
    public override List<TotalstationSetup> GetTotalstationSetups(Job job) { throw PendingReport.Error(); }
    public override List<SetupBacksight> GetSetupBacksights(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<Observation> GetSetupObservations(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<ResectionResidual> GetResectionResiduals(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override ResectionStdErrors GetResectionStandardErrors(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override ResectionStdErrors SetResectionStandardErrors(TotalstationSetup setup, ResectionErrorValues oResectionErrorValues) { throw PendingReport.Error(); }
    public override List<SurveyStakeoutPoint> GetSurveyStakeoutPoints(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<SurveyControlPoint> GetSurveyControlPoints(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<SurveyTopoPoint> GetSurveyTopoPoints(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<SurveyTopoRecord> GetSurveyTopoRecords(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override List<SurveyTopoRecord> GetSurveyTopoRecords(List<SurveyTopoPoint> listTopoPoints) { throw PendingReport.Error(); }
    public override List<SurveyTopoPointRecord> GetSurveyTopoPointRecords(TotalstationSetup setup) { throw PendingReport.Error(); }
    public override ControlpointResult GetControlpointResult(SurveyControlPoint oSurveyControlPoint) { throw PendingReport.Error(); }
    public override List<ReportSetup> GetReportSetups(Qualityreport report) { throw PendingReport.Error(); }
    public override List<AnalysisStakeoutPoint> GetAnalysisStakeoutPoints(ReportSetup setup) { throw PendingReport.Error(); }
    public override List<AnalysisTopoPointRecord> GetAnalysisTopoPointRecords(ReportSetup setup) { throw PendingReport.Error(); }
    public override List<ReportEntry> GetReportEntries(ReportSetup setup) { throw PendingReport.Error(); }
    public override List<ReportEntry> GetReportEntries(Qualityreport report) { throw PendingReport.Error(); }
    public override List<ReportEntry> GetSortedReportEntries(Qualityreport report) { throw PendingReport.Error(); }
    public override List<ReportEntry> GetSortedReportEntries(ReportSetup setup) { throw PendingReport.Error(); }
    public override (KmChainage startChainage, KmChainage endChainage) GetReportEntryRange(Qualityreport report) { throw PendingReport.Error(); }
    public override List<ReportSetting> GetReportSettings(Qualityreport report) { throw PendingReport.Error(); }
    public override Dictionary<Enums.EReportSettings, double> GetReportSettingsMap(Qualityreport report) { throw PendingReport.Error(); }
    public override List<ReportEntryMainPoint> GetMainPointList(ReportEntry entry) { throw PendingReport.Error(); }
    public override List<ReportEntryMainPoint> GetMainPointList(Qualityreport report) { throw PendingReport.Error(); }
    public override List<TrackElementHorizontal> GetTrackElementsHorizontal(Qualityreport report) { throw PendingReport.Error(); }
    public override List<TrackElementCant> GetTrackElementsCant(Qualityreport report) { throw PendingReport.Error(); }
    public override List<TrackElementVertical> GetTrackElementsVertical(Qualityreport report) { throw PendingReport.Error(); }
    public override TrackElementHorizontal GetHorizontalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) { throw PendingReport.Error(); }
    public override TrackElementCant GetCantTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) { throw PendingReport.Error(); }
    public override TrackElementVertical GetVerticalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) { throw PendingReport.Error(); }
    public override TotalstationSetup GetTotalstationSetup(int id) { throw PendingReport.Error(); }
    public override Weather GetWeather(int id) { throw PendingReport.Error(); }
    public override SurveyStakeoutPoint GetSurveyStakeoutPoint(int id) { throw PendingReport.Error(); }
    public override SurveyControlPoint GetControlPoint(int id) { throw PendingReport.Error(); }
    public override SurveyTopoPoint GetSurveyTopoPoint(int id) { throw PendingReport.Error(); }
    public override SurveyTopoRecord GetSurveyTopoRecord(int id) { throw PendingReport.Error(); }
    public override AnalysisStakeoutPoint GetAnalysisStakeoutPoint(int id) { throw PendingReport.Error(); }
    public override AnalysisTopoPoint GetAnalysisTopoPoint(int id) { throw PendingReport.Error(); }
    public override AnalysisTopoRecord GetAnalysisTopoRecord(int id) { throw PendingReport.Error(); }
    public override Qualityreport GetQualityreport(int id) { throw PendingReport.Error(); }
    public override ReportSetup GetReportSetup(int id) { throw PendingReport.Error(); }
    public override ReportEntry GetReportEntry(int id) { throw PendingReport.Error(); }
    public override ReportEntryMainPoint GetReportEntryMainPoint(int id) { throw PendingReport.Error(); }
    public override TrackElementHorizontal GetTrackElementHorizontal(int id) { throw PendingReport.Error(); }
    public override TrackElementCant GetTrackElementCant(int id) { throw PendingReport.Error(); }
    public override TrackElementVertical GetTrackElementVertical(int id) { throw PendingReport.Error(); }
    public override void Delete(Job job) { throw PendingReport.Error(); }
    public override void DeleteTrackElements(Qualityreport report) { throw PendingReport.Error(); }
    public override void DeleteResectionResiduals(TotalstationSetup setup) { throw PendingReport.Error(); }
}
