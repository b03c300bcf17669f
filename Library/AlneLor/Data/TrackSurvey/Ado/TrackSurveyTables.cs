/*
 * Creates all track-survey tables of a project through one shared DbCommand, one CreateTable call
 * per schema class. The calls are ordered so that each table comes after the tables its foreign
 * keys reference.
 */
using System.Data.Common;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
    /// <summary>
    /// Creates the track-survey tables of a project on one command, each table after the tables
    /// its foreign keys name.
    /// </summary>
    internal static class TrackSurveyTables
    {
        public static void CreateTables(DbCommand command)
        {
            new TableJob().CreateTable(command);
            new TableWeather().CreateTable(command);
            new TableTotalstationSetup().CreateTable(command);
            new TableResectionResidual().CreateTable(command);
            new TableResectionStdErrors().CreateTable(command);
            new TableSurveyStakeoutPoint().CreateTable(command);
            new TableSurveyControlPoint().CreateTable(command);
            new TableSurveyTopoPoint().CreateTable(command);
            new TableSurveyTopoRecord().CreateTable(command);
            // Comes after TableSurveyControlPoint, which its Controlpoint column references with
            // ON DELETE CASCADE.
            new TableControlpointResult().CreateTable(command);
            new TableQualityreport().CreateTable(command);
            new TableReportSetting().CreateTable(command);
            new TableReportSetup().CreateTable(command);
            new TableReportEntry().CreateTable(command);
            new TableReportEntryMainPoints().CreateTable(command);
            new TableAnalysisStakeoutPoint().CreateTable(command);
            // Follows TableTotalstationSetup and TableReportSetup, whose ids its SurveySetup and
            // ReportSetup columns reference. In turn, AnalysisTopoRecord comes after both this
            // table and SurveyTopoPoint.
            new TableAnalysisTopoPoint().CreateTable(command);
            new TableAnalysisTopoRecord().CreateTable(command);
            new TableTrackElementHorizontal().CreateTable(command);
            new TableTrackElementVertical().CreateTable(command);
            new TableTrackElementCant().CreateTable(command);
        }
    }
}
