/*
 * Defines the SurveyTopoPoint table from the TableAuxPoint columns and calls HideEntry for
 * ReportSetup and CalcDeviation. When it is created, the table gets an index on SurveySetup and
 * then its verbose view.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableSurveyTopoPoint : TableAuxPoint
    {
        public TableSurveyTopoPoint() : base(TableNameStatic)
        {
            HideEntry(EColumns.ReportSetup);
            HideEntry(EColumns.CalcDeviation);
        }

        public static string TableNameStatic =>  "SurveyTopoPoint";

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateIndex(command, EColumns.SurveySetup);
            CreateVerboseView(command);
        }
    }
}
