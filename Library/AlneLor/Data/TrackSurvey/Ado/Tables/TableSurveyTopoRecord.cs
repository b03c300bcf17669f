/*
 * Names the SurveyTopoRecord table and reuses the TableCustomTopoRecord columns, calling HideEntry
 * for TopoPointAnalysis. The inherited CreateTable is kept as is.
 */
namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableSurveyTopoRecord : TableCustomTopoRecord
    {
        public TableSurveyTopoRecord() : base(TableNameStatic)
        {
            HideEntry(EColumns.TopoPointAnalysis);
        }

        public static string TableNameStatic => "SurveyTopoRecord";
    }
}
