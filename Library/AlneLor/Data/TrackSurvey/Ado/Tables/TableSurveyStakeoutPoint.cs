/*
 * Defines the SurveyStakeoutPoint table on the TableMainPoint column set and calls HideEntry for
 * the ReportSetup and CalcDeviation columns. Creating the table adds a SurveySetup index and then
 * the verbose view.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableSurveyStakeoutPoint : TableMainPoint
    {
        public TableSurveyStakeoutPoint() : base(TableNameStatic)
        {
            HideEntry(EColumns.ReportSetup);
            HideEntry(EColumns.CalcDeviation);
        }

        public static string TableNameStatic => "SurveyStakeoutPoint";

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateIndex(command, EColumns.SurveySetup);
            CreateVerboseView(command);
        }
    }
}
