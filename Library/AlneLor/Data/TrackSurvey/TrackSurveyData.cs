/*
 * Declares the abstract data-access surface for survey jobs and quality reports: Create* factories
 * produce new records, Get* methods walk from a parent to its children (a job to its total station
 * setups, a setup to its backsights, observations and points, a report to its setups, entries,
 * settings and track elements), Get*(int id) fetch single records, and Delete* remove them.
 * Concrete subclasses decide storage, and callers obtain parents first and pass them to the child
 * queries. Two nested types pair a topo point with its topo record so both can be handled and
 * deleted as one unit.
 */
using AlneLor.Data.Cylenix;
using AlneLor.Data.Common;
using AlneLor.Data.TrackSurvey.Types;
using System.Collections.Generic;
using AlneLor.Data.TrackSurvey;

namespace AlneLor.Data.TrackSurvey
{
	public abstract class TrackSurveyData
	{
		public abstract List<Job> Jobs { get; }
		public abstract List<Qualityreport> Qualityreports { get; }

		/// <summary>
		/// These factories take no arguments, so none of them receives a parent to attach the new
		/// record to.
		/// </summary>
		public abstract Job CreateJob();
		public abstract TotalstationSetup CreateTotalstationSetup();
		public abstract Weather CreateWeather();
		public abstract SetupBacksight CreateSetupBacksight();
		public abstract ResectionResidual CreateResectionResidual();
		public abstract ResectionStdErrors CreateResectionStandardErrors();
		public abstract SurveyStakeoutPoint CreateSurveyStakeoutPoint();
		public abstract SurveyControlPoint CreateSurveyControlPoint();
		public abstract SurveyTopoPoint CreateSurveyTopoPoint();
		public abstract SurveyTopoRecord CreateSurveyTopoRecord();
		public abstract ControlpointResult CreateControlpointResult();
		public abstract Qualityreport CreateQualityreport();
		public abstract ReportSetup CreateReportSetup();
		public abstract ReportSetting CreateReportSetting();
		public abstract AnalysisStakeoutPoint CreateAnalysisStakeoutPoint();
		public abstract AnalysisTopoPoint CreateAnalysisTopoPoint();
		public abstract AnalysisTopoRecord CreateAnalysisTopoRecord();
		public abstract ReportEntry CreateReportEntry();
		public abstract ReportEntryMainPoint CreateReportEntryMainPoint();

		/// <summary>
		/// Report-bound factories, one per additional entry source; the virtual entry also takes a
		/// chainage.
		/// </summary>
		public abstract ReportEntry CreateManualReportEntry(Qualityreport report);
		public abstract ReportEntry CreateTrackReportEntry(Qualityreport report);
		public abstract ReportEntry CreateRefPointReportEntry(Qualityreport report);
		public abstract ReportEntry CreateVirtualReportEntry(Qualityreport report, KmChainage chainage);
		/// <summary>
		/// The setup for additional entries is keyed by report plus EEntrySource, with a Create and
		/// a Get variant for the same key.
		/// </summary>
		public abstract ReportSetup CreateReportSetupForAdditionalEntries(Qualityreport report, Enums.EEntrySource eSource);
		public abstract ReportSetup GetReportSetupForAdditionalEntries(Qualityreport report, Enums.EEntrySource eSource);

		public abstract TrackElementHorizontal CreateTrackElementHorizontal();
		public abstract TrackElementCant CreateTrackElementCant();
		public abstract TrackElementVertical CreateTrackElementVertical();

		/// <summary>
		/// Queries are scoped by the parent object: a Job yields its setups, and each setup is then
		/// the key for backsights, observations, residuals and surveyed points.
		/// </summary>
		public abstract List<TotalstationSetup> GetTotalstationSetups(Job job);
		public abstract List<SetupBacksight> GetSetupBacksights(TotalstationSetup setup);
		public abstract List<Observation> GetSetupObservations(TotalstationSetup setup);
		public abstract List<ResectionResidual> GetResectionResiduals(TotalstationSetup setup);
		public abstract ResectionStdErrors GetResectionStandardErrors(TotalstationSetup setup);
		/// <summary>
		/// Takes plain ResectionErrorValues for a setup and returns a ResectionStdErrors record,
		/// the same type GetResectionStandardErrors reads back.
		/// </summary>
		public abstract ResectionStdErrors SetResectionStandardErrors(TotalstationSetup setup, ResectionErrorValues oResectionErrorValues);
		public abstract List<SurveyStakeoutPoint> GetSurveyStakeoutPoints(TotalstationSetup setup);
		public abstract List<SurveyControlPoint> GetSurveyControlPoints(TotalstationSetup setup);
		public abstract List<SurveyTopoPoint> GetSurveyTopoPoints(TotalstationSetup setup);
		public abstract List<SurveyTopoRecord> GetSurveyTopoRecords(TotalstationSetup setup);
		/// <summary>
		/// Overload that resolves records from an already fetched list of topo points instead of a
		/// setup.
		/// </summary>
		public abstract List<SurveyTopoRecord> GetSurveyTopoRecords(List<SurveyTopoPoint> listTopoPoints);
		/// <summary>
		/// Returns the combined point-and-record pairs defined below.
		/// </summary>
		public abstract List<SurveyTopoPointRecord> GetSurveyTopoPointRecords(TotalstationSetup setup);

		public abstract ControlpointResult GetControlpointResult(SurveyControlPoint oSurveyControlPoint);

		public abstract List<ReportSetup> GetReportSetups(Qualityreport report);
		public abstract List<AnalysisStakeoutPoint> GetAnalysisStakeoutPoints(ReportSetup setup);
		public abstract List<AnalysisTopoPointRecord> GetAnalysisTopoPointRecords(ReportSetup setup);
		public abstract List<ReportEntry> GetReportEntries(ReportSetup setup);
		public abstract List<ReportEntry> GetReportEntries(Qualityreport report);
		public abstract List<ReportEntry> GetSortedReportEntries(Qualityreport report);
		public abstract List<ReportEntry> GetSortedReportEntries(ReportSetup setup);
		/// <summary>
		/// Returns start and end chainage of a report's entries as a tuple of KmChainage.
		/// </summary>
		public abstract (KmChainage startChainage, KmChainage endChainage) GetReportEntryRange(Qualityreport report);
		public abstract List<ReportSetting> GetReportSettings(Qualityreport report);
		/// <summary>
		/// Keyed by EReportSettings, whose named members are the maximum reference point distances
		/// for the left and right side.
		/// </summary>
		public abstract Dictionary<Enums.EReportSettings, double> GetReportSettingsMap(Qualityreport report);
		public abstract List<ReportEntryMainPoint> GetMainPointList(ReportEntry entry);
		/// <summary>
		/// Main points either for a single entry or for the whole report.
		/// </summary>
		public abstract List<ReportEntryMainPoint> GetMainPointList(Qualityreport report);

		public abstract List<TrackElementHorizontal> GetTrackElementsHorizontal(Qualityreport report);
		public abstract List<TrackElementCant> GetTrackElementsCant(Qualityreport report);
		public abstract List<TrackElementVertical> GetTrackElementsVertical(Qualityreport report);

		/// <summary>
		/// Resolve the element of each class that a report main point refers to.
		/// </summary>
		public abstract TrackElementHorizontal GetHorizontalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint);
		public abstract TrackElementCant GetCantTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint);
		public abstract TrackElementVertical GetVerticalTrackElementFrom(ReportEntryMainPoint oReportEntryMainPoint);

		/// <summary>
		/// Single-record lookups by integer id.
		/// </summary>
		public abstract TotalstationSetup GetTotalstationSetup(int id);
		public abstract Weather GetWeather(int id);
		public abstract SurveyStakeoutPoint GetSurveyStakeoutPoint(int id);
		public abstract SurveyControlPoint GetControlPoint(int id);
		public abstract SurveyTopoPoint GetSurveyTopoPoint(int id);
		public abstract SurveyTopoRecord GetSurveyTopoRecord(int id);
		public abstract AnalysisStakeoutPoint GetAnalysisStakeoutPoint(int id);
		public abstract AnalysisTopoPoint GetAnalysisTopoPoint(int id);
		public abstract AnalysisTopoRecord GetAnalysisTopoRecord(int id);
		public abstract Qualityreport GetQualityreport(int id);
		public abstract ReportSetup GetReportSetup(int id);
		public abstract ReportEntry GetReportEntry(int id);
		public abstract ReportEntryMainPoint GetReportEntryMainPoint(int id);
		public abstract TrackElementHorizontal GetTrackElementHorizontal(int id);
		public abstract TrackElementCant GetTrackElementCant(int id);
		public abstract TrackElementVertical GetTrackElementVertical(int id);

		/// <summary>
		/// Deletion is explicit: the job, all track elements of a report, or the resection
		/// residuals of a setup.
		/// </summary>
		public abstract void Delete(Job job);
		public abstract void DeleteTrackElements(Qualityreport report);
		public abstract void DeleteResectionResiduals(TotalstationSetup setup);

		/// <summary>Zusammenfassung von Cylenix-Topo-Datensatz und Cylenix-Topo-Datenpunkt in einem zusammengesetzten Datensatz</summary>
		public class SurveyTopoPointRecord : IDeletable
		{
			/// <summary>Cylenix-Datenpunkt</summary>
			private SurveyTopoPoint m_oTopoPoint;

			/// <summary>Cylenix-Datensatz</summary>
			private SurveyTopoRecord m_oTopoRecord;

			/// <summary>Cylenix-Datenpunkt</summary>
			public SurveyTopoPoint TopoPoint
			{
				get { return m_oTopoPoint; }
				set { m_oTopoPoint = value; }
			}

			/// <summary>Cylenix-Datensatz</summary>
			public SurveyTopoRecord TopoRecord
			{
				get { return m_oTopoRecord; }
				set { m_oTopoRecord = value; }
			}//prop

			/// <summary>
			/// Deletes the point before the record; the null-conditional calls skip whichever half
			/// is unset, so a partly filled pair can still be deleted.
			/// </summary>
			public void Delete()
			{
				this.TopoPoint?.Delete();
				this.TopoRecord?.Delete();
			}//func
		}//class

		/// <summary>Zusammenfassung von Cylenix-Topo-Datensatz und Cylenix-Topo-Datenpunkt in einem zusammengesetzten Datensatz</summary>
		public class AnalysisTopoPointRecord : IDeletable
		{
			/// <summary>Cylenix-Datenpunkt</summary>
			private AnalysisTopoPoint m_oTopoPoint;

			/// <summary>Cylenix-Datensatz</summary>
			private AnalysisTopoRecord m_oTopoRecord;

			/// <summary>Cylenix-Datenpunkt</summary>
			public AnalysisTopoPoint TopoPoint
			{
				get { return m_oTopoPoint; }
				set { m_oTopoPoint = value; }
			}

			/// <summary>Cylenix-Datensatz</summary>
			public AnalysisTopoRecord TopoRecord
			{
				get { return m_oTopoRecord; }
				set { m_oTopoRecord = value; }
			}//prop

			/// <summary>
			/// Same order and null handling as the survey pair, applied to the analysis point and
			/// record.
			/// </summary>
			public void Delete()
			{
				this.TopoPoint?.Delete();
				this.TopoRecord?.Delete();
			}//func
		}//class
	}//class
}//namespace
