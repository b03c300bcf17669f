/*
 * Defines the SurveyControlPoint table on the TableAuxPoint column set and calls HideEntry for the
 * inherited ReportSetup and CalcDeviation columns. When the table is created, SurveySetup is
 * indexed before the verbose view is built.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableSurveyControlPoint : TableAuxPoint
    {
        public TableSurveyControlPoint() : base(TableNameStatic)
        {
            HideEntry(EColumns.ReportSetup);
            HideEntry(EColumns.CalcDeviation);
        }

        public static string TableNameStatic => "SurveyControlPoint";

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateIndex(command, EColumns.SurveySetup);
            CreateVerboseView(command);
        }
    }
}
