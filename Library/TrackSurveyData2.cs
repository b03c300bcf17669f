/*
 * Implements TrackSurveyData over one DatabaseContext that is held for the object's whole life.
 * The Create methods build a new record bound to that context. The Get methods hand the context to
 * static loaders of the concrete record classes, casting the abstract arguments where a loader
 * needs the database type. A few methods combine loads: topo points paired with their records,
 * report entries gathered over all setups of a report and sorted by chainage, and extra report
 * entries that look up, or else make, a setup per entry source. Deletion of lists goes through
 * DbMisc.DeleteEntriesFromList with a deferred load.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Ado;
using static AlneLor.Data.TrackSurvey.Enums;
using Observation = AlneLor.Data.Cylenix.Observation;
using Weather = AlneLor.Data.TrackSurvey.Weather;

/// <summary>
/// Serves the track-survey store from one database context: each factory returns a new record of
/// that context (stored by its Init), each lookup reads through the record's own loader.
/// </summary>
class TrackSurveyData2 : TrackSurveyData
{
    /// <summary>
    /// This is the only state; every factory and loader receives it, so all records made or read by
    /// this instance belong to the same database.
    /// </summary>
    private readonly DatabaseContext _context;

    public TrackSurveyData2(DatabaseContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Each access reads the whole table again and returns a new list, with every element cast to
    /// the base type.
    /// </summary>
    public override List<Job> Jobs => JobRecord.Table.ReadAllEntries(_context, JobRecord.FromReader).ConvertAll(j => (Job)j);
    public override List<Qualityreport> Qualityreports => QualityReportRecord.Table.ReadAllEntries(_context, QualityReportRecord.FromReader).ConvertAll(q => (Qualityreport)q);

    public override Job CreateJob() => new JobRecord(_context);
    public override TotalstationSetup CreateTotalstationSetup() => new StoredTotalstationSetup(_context);
    public override Weather CreateWeather() => new WeatherEntry(_context);
    public override SetupBacksight CreateSetupBacksight() => new BacksightCore(_context, false);
    public override ResectionResidual CreateResectionResidual() => new ResectionResidualRecord(_context);
    public override ResectionStdErrors CreateResectionStandardErrors() => new ResectionStdErrorsRecord(_context);
    public override SurveyStakeoutPoint CreateSurveyStakeoutPoint() => new DbSurveyStakeoutPoint(_context);
    public override SurveyControlPoint CreateSurveyControlPoint() => new DbSurveyControlPoint(_context);
    public override SurveyTopoPoint CreateSurveyTopoPoint() => new DbSurveyTopoPoint(_context);
    public override SurveyTopoRecord CreateSurveyTopoRecord() => new DbSurveyTopoRecord(_context);
    public override ControlpointResult CreateControlpointResult() => new ControlpointResultRecord(_context);
    public override Qualityreport CreateQualityreport() => new QualityReportRecord(_context);
    public override ReportSetup CreateReportSetup() => new DbReportSetup(_context);
    public override ReportSetting CreateReportSetting() => new ReportSettingItem(_context);
    public override AnalysisStakeoutPoint CreateAnalysisStakeoutPoint() => new DbAnalysisStakeoutPoint(_context);
    public override AnalysisTopoPoint CreateAnalysisTopoPoint() => new DbAnalysisTopoPoint(_context);
    public override AnalysisTopoRecord CreateAnalysisTopoRecord() => new DbAnalysisTopoRecord(_context);
    public override ReportEntry CreateReportEntry() => new SurveyReportEntry(_context);
    public override ReportEntryMainPoint CreateReportEntryMainPoint() => new ReportEntryMainPointItem(_context);

    /// <summary>
    /// The manual, track and reference-point variants differ only in the source passed, and that
    /// source picks the setup the new entry is placed under.
    /// </summary>
    public override ReportEntry CreateManualReportEntry(Qualityreport report) => CreateAdditionalEntry(report, EEntrySource.Manual);
    public override ReportEntry CreateTrackReportEntry(Qualityreport report) => CreateAdditionalEntry(report, EEntrySource.FromTrack);
    public override ReportEntry CreateRefPointReportEntry(Qualityreport report) => CreateAdditionalEntry(report, EEntrySource.FromRefPoint);

    public override ReportEntry CreateVirtualReportEntry(Qualityreport report, KmChainage chainage)
    {
        // The cast holds because CreateAdditionalEntry always builds a SurveyReportEntry; only
        // virtual entries get a chainage set here.
        var entry = (SurveyReportEntry)CreateAdditionalEntry(report, EEntrySource.Virtual);
        entry.Chainage = chainage;
        return entry;
    }

    /// <summary>
    /// A new entry under the report's setup for entries of this source, which is made on first use.
    /// </summary>
    private ReportEntry CreateAdditionalEntry(Qualityreport report, EEntrySource source)
    {
        var entry = new SurveyReportEntry(_context);
        // The lookup comes first, so repeated calls for the same report and source reuse a setup
        // that is found. A new setup is created only when Find returns null. Each call reads all
        // setups of the report again.
        entry.SetupReport = GetReportSetupForAdditionalEntries(report, source) ?? CreateReportSetupForAdditionalEntries(report, source);
        return entry;
    }

    public override ReportSetup CreateReportSetupForAdditionalEntries(Qualityreport report, EEntrySource eSource)
    {
        var setup = new DbReportSetup(_context);
        // The setup is named after the enum value, for example "Manual", and keeps the source so
        // that GetReportSetupForAdditionalEntries can later match it by EntrySource.
        setup.Init(eSource.ToString(), "", report, null, null, null, eSource);
        return setup;
    }

    public override ReportSetup GetReportSetupForAdditionalEntries(Qualityreport report, EEntrySource eSource)
    {
        // Returns the first setup with that source in list order, or null when none exists.
        return GetReportSetups(report).Find(s => s.EntrySource == eSource);
    }

    public override TrackElementHorizontal CreateTrackElementHorizontal() => new DbHorizontalTrackElement(_context);
    public override TrackElementCant CreateTrackElementCant() => new DbCantTrackElement(_context);
    public override TrackElementVertical CreateTrackElementVertical() => new DbVerticalTrackElement(_context);

    public override List<TotalstationSetup> GetTotalstationSetups(Job job) => StoredTotalstationSetup.LoadForJob(_context, job);
    public override List<SetupBacksight> GetSetupBacksights(TotalstationSetup setup) => setup.GetBacksights();
    public override List<Observation> GetSetupObservations(TotalstationSetup setup) => setup.GetObservations();
    public override List<ResectionResidual> GetResectionResiduals(TotalstationSetup setup) => ResectionResidualRecord.LoadForSetup(_context, setup);
    public override ResectionStdErrors GetResectionStandardErrors(TotalstationSetup setup) => ResectionStdErrorsRecord.LoadForSetup(_context, setup);
    public override ResectionStdErrors SetResectionStandardErrors(TotalstationSetup setup, ResectionErrorValues oResectionErrorValues) => ResectionStdErrorsRecord.GetOrCreate(_context, setup, oResectionErrorValues);
    /// <summary>
    /// The cast means that any setup not of type StoredTotalstationSetup throws
    /// InvalidCastException. The next two loaders follow the same rule.
    /// </summary>
    public override List<SurveyStakeoutPoint> GetSurveyStakeoutPoints(TotalstationSetup setup) => DbSurveyStakeoutPoint.LoadBySetup(_context, (StoredTotalstationSetup)setup);
    public override List<SurveyControlPoint> GetSurveyControlPoints(TotalstationSetup setup) => DbSurveyControlPoint.LoadBySetup(_context, (StoredTotalstationSetup)setup);
    public override List<SurveyTopoPoint> GetSurveyTopoPoints(TotalstationSetup setup) => DbSurveyTopoPoint.LoadBySetup(_context, (StoredTotalstationSetup)setup);
    /// <summary>
    /// Runs two reads in sequence: first the setup's topo points, then the records for those
    /// points.
    /// </summary>
    public override List<SurveyTopoRecord> GetSurveyTopoRecords(TotalstationSetup setup) => GetSurveyTopoRecords(GetSurveyTopoPoints(setup));
    public override List<SurveyTopoRecord> GetSurveyTopoRecords(List<SurveyTopoPoint> listTopoPoints) => DbSurveyTopoRecord.LoadByPoints(_context, listTopoPoints);

    /// <summary>
    /// Each topo point of the setup with each of its records; a point without records comes once
    /// with no record.
    /// </summary>
    public override List<SurveyTopoPointRecord> GetSurveyTopoPointRecords(TotalstationSetup setup)
    {
        var result = new List<SurveyTopoPointRecord>();
        List<SurveyTopoPoint> points = GetSurveyTopoPoints(setup);
        // Records are loaded once for all points and split per point in memory, instead of one
        // query per point.
        List<SurveyTopoRecord> records = GetSurveyTopoRecords(points);
        foreach (var point in points)
        {
            // Matching uses Equals on the point. A record whose TopoPoint is null matches no point
            // and never appears in the result. For example, points A and B with records r1 and r2
            // on A give the pairs (A,r1), (A,r2) and (B,none).
            List<SurveyTopoRecord> own = records.FindAll(r => r.TopoPoint != null && r.TopoPoint.Equals(point));
            if (own.Count == 0)
                result.Add(new SurveyTopoPointRecord { TopoPoint = point });
            foreach (var record in own)
                result.Add(new SurveyTopoPointRecord { TopoPoint = point, TopoRecord = record });
        }
        return result;
    }

    public override ControlpointResult GetControlpointResult(SurveyControlPoint oSurveyControlPoint) => ControlpointResultRecord.FindByControlpoint(_context, oSurveyControlPoint);

    public override List<ReportSetup> GetReportSetups(Qualityreport report) => DbReportSetup.ListForQualityReport(_context, report);
    public override List<AnalysisStakeoutPoint> GetAnalysisStakeoutPoints(ReportSetup setup) => DbAnalysisStakeoutPoint.LoadAll(_context, (DbReportSetup)setup);

    /// <summary>
    /// Each analysis topo point of the setup with each of its records, as GetSurveyTopoPointRecords.
    /// </summary>
    public override List<AnalysisTopoPointRecord> GetAnalysisTopoPointRecords(ReportSetup setup)
    {
        var result = new List<AnalysisTopoPointRecord>();
        // Works the same way as the survey version, but the setup must be a DbReportSetup or the
        // cast throws. Points with no records still appear once, with no record.
        List<AnalysisTopoPoint> points = DbAnalysisTopoPoint.LoadAll(_context, (DbReportSetup)setup);
        List<AnalysisTopoRecord> records = DbAnalysisTopoRecord.LoadAll(_context, points);
        foreach (var point in points)
        {
            List<AnalysisTopoRecord> own = records.FindAll(r => r.TopoPoint != null && r.TopoPoint.Equals(point));
            if (own.Count == 0)
                result.Add(new AnalysisTopoPointRecord { TopoPoint = point });
            foreach (var record in own)
                result.Add(new AnalysisTopoPointRecord { TopoPoint = point, TopoRecord = record });
        }
        return result;
    }

    public override List<ReportEntry> GetReportEntries(ReportSetup setup) => SurveyReportEntry.LoadAllForSetup(_context, setup);

    public override List<ReportEntry> GetReportEntries(Qualityreport report)
    {
        var entries = new List<ReportEntry>();
        // Entries are concatenated in the order the setups were listed, each setup's entries in
        // the order they were loaded; a report with no setups yields an empty list.
        foreach (var setup in GetReportSetups(report))
            entries.AddRange(GetReportEntries(setup));
        return entries;
    }

    public override List<ReportEntry> GetSortedReportEntries(Qualityreport report)
    {
        List<ReportEntry> entries = GetReportEntries(report);
        // List.Sort is not stable, so entries with equal chainage may come out in any order
        // relative to each other.
        entries.Sort(SurveyReportEntry.ChainageComparer);
        return entries;
    }

    public override List<ReportEntry> GetSortedReportEntries(ReportSetup setup)
    {
        List<ReportEntry> entries = GetReportEntries(setup);
        entries.Sort(SurveyReportEntry.ChainageComparer);
        return entries;
    }

    /// <summary>
    /// The range is computed by SurveyReportEntry from the context, not from the entries loaded
    /// here.
    /// </summary>
    public override (KmChainage startChainage, KmChainage endChainage) GetReportEntryRange(Qualityreport report) => SurveyReportEntry.GetChainageRangeForReport(_context, report);
    public override List<ReportSetting> GetReportSettings(Qualityreport report) => ReportSettingItem.ListByQualityReport(_context, report);
    public override Dictionary<EReportSettings, double> GetReportSettingsMap(Qualityreport report) => ReportSettingItem.GetSettingsDictionary(_context, report);
    public override List<ReportEntryMainPoint> GetMainPointList(ReportEntry entry) => ReportEntryMainPointItem.ListByReportEntry(_context, entry);
    public override List<ReportEntryMainPoint> GetMainPointList(Qualityreport report) => ReportEntryMainPointItem.ListByQualityReport(_context, report);

    public override List<TrackElementHorizontal> GetTrackElementsHorizontal(Qualityreport report) => DbHorizontalTrackElement.LoadByQualityReport(_context, report);
    public override List<TrackElementCant> GetTrackElementsCant(Qualityreport report) => DbCantTrackElement.LoadByQualityReport(_context, report);
    public override List<TrackElementVertical> GetTrackElementsVertical(Qualityreport report) => DbVerticalTrackElement.LoadByQualityReport(_context, report);

    /// <summary>
    /// The element of that class beginning at the main point; null when there is none.
    /// </summary>
    public override TrackElementHorizontal GetHorizontalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) => First(DbHorizontalTrackElement.LoadByBeginMainPoint(_context, oReportEntryMainPoint));
    /// <summary>
    /// Unlike the horizontal and vertical lookups, the cant loader is queried by main point in
    /// general. The filter keeps only elements whose MainpointBegin equals the given point, and
    /// First then returns the earliest of them.
    /// </summary>
    public override TrackElementCant GetCantTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) => First(DbCantTrackElement.LoadByMainPoint(_context, oReportEntryMainPoint).FindAll(e => e.MainpointBegin != null && e.MainpointBegin.Equals(oReportEntryMainPoint)));
    public override TrackElementVertical GetVerticalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint) => First(DbVerticalTrackElement.LoadByBeginMainPoint(_context, oReportEntryMainPoint));

    /// <summary>
    /// Returns the first item, or null for an empty list; the class constraint is what allows null
    /// as the result.
    /// </summary>
    private static T First<T>(List<T> list) where T : class => list.Count > 0 ? list[0] : null;

    /// <summary>
    /// Every id lookup goes straight to its loader, and this class keeps no cache of the objects
    /// returned.
    /// </summary>
    public override TotalstationSetup GetTotalstationSetup(int id) => StoredTotalstationSetup.FromId(_context, id);
    public override Weather GetWeather(int id) => WeatherEntry.FromDbId(_context, id);
    public override SurveyStakeoutPoint GetSurveyStakeoutPoint(int id) => DbSurveyStakeoutPoint.LoadFromDatabase(_context, id);
    public override SurveyControlPoint GetControlPoint(int id) => DbSurveyControlPoint.LoadFromDatabase(_context, id);
    public override SurveyTopoPoint GetSurveyTopoPoint(int id) => DbSurveyTopoPoint.LoadFromDatabase(_context, id);
    public override SurveyTopoRecord GetSurveyTopoRecord(int id) => DbSurveyTopoRecord.LoadFromDatabase(_context, id);
    public override AnalysisStakeoutPoint GetAnalysisStakeoutPoint(int id) => DbAnalysisStakeoutPoint.LoadById(_context, id);
    public override AnalysisTopoPoint GetAnalysisTopoPoint(int id) => DbAnalysisTopoPoint.LoadById(_context, id);
    public override AnalysisTopoRecord GetAnalysisTopoRecord(int id) => DbAnalysisTopoRecord.LoadById(_context, id);
    public override Qualityreport GetQualityreport(int id) => QualityReportRecord.GetById(_context, id);
    public override ReportSetup GetReportSetup(int id) => DbReportSetup.FromId(_context, id);
    public override ReportEntry GetReportEntry(int id) => SurveyReportEntry.LoadEntry(_context, id);
    public override ReportEntryMainPoint GetReportEntryMainPoint(int id) => ReportEntryMainPointItem.LoadById(_context, id);
    public override TrackElementHorizontal GetTrackElementHorizontal(int id) => DbHorizontalTrackElement.LoadFromDb(_context, id);
    public override TrackElementCant GetTrackElementCant(int id) => DbCantTrackElement.LoadFromDb(_context, id);
    public override TrackElementVertical GetTrackElementVertical(int id) => DbVerticalTrackElement.LoadFromDb(_context, id);

    /// <summary>
    /// Deletion is left to the job record itself.
    /// </summary>
    public override void Delete(Job job) => job.Delete();

    public override void DeleteTrackElements(Qualityreport report)
    {
        // The lambda defers the load to DeleteEntriesFromList, and ?? turns a null list into an
        // empty one. Horizontal elements go first, then vertical, then cant.
        AlneLor.Data.TrackSurvey.Ado.DbMisc.DeleteEntriesFromList(() => GetTrackElementsHorizontal(report) ?? new List<TrackElementHorizontal>());
        AlneLor.Data.TrackSurvey.Ado.DbMisc.DeleteEntriesFromList(() => GetTrackElementsVertical(report) ?? new List<TrackElementVertical>());
        AlneLor.Data.TrackSurvey.Ado.DbMisc.DeleteEntriesFromList(() => GetTrackElementsCant(report) ?? new List<TrackElementCant>());
    }

    public override void DeleteResectionResiduals(TotalstationSetup setup)
    {
        // Uses the same deferred load and the same null-to-empty fallback as DeleteTrackElements,
        // applied to the setup's residuals.
        AlneLor.Data.TrackSurvey.Ado.DbMisc.DeleteEntriesFromList(() => GetResectionResiduals(setup) ?? new List<ResectionResidual>());
    }
}
