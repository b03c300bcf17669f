// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the QualityReport and TrackSurvey models build. alnelor-report
// (issue 19) deletes this file and its Compile line when QualityReportData, DbQualityReportData,
// TrackSurveyData, TrackSurveyData2, StakeoutBookData and TrackSurveyTables build.
// Nothing here does any work: every member throws.
namespace AlneLor.Data.StakeoutBook
{
    public abstract class StakeoutBookData
    {
    }
}

namespace AlneLor.Data.TrackSurvey.Ado
{
    internal static class TrackSurveyTables
    {
        public static void CreateTables(System.Data.Common.DbCommand command)
        {
            throw PendingReport.Error();
        }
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
