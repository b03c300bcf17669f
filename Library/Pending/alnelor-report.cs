// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the QualityReport and TrackSurvey models build. alnelor-report
// (issue 19) deletes this file and its Compile line when QualityReportData, DbQualityReportData,
// TrackSurveyData, TrackSurveyData2 and StakeoutBookData build.
namespace AlneLor.Data.QualityReport
{
    public abstract class QualityReportData
    {
    }
}

namespace AlneLor.Data.TrackSurvey
{
    public abstract class TrackSurveyData
    {
    }
}

namespace AlneLor.Data.StakeoutBook
{
    public abstract class StakeoutBookData
    {
    }
}

class DbQualityReportData : AlneLor.Data.QualityReport.QualityReportData
{
    public DbQualityReportData(bool enableUndo, DatabaseContext context)
    {
    }
}

class TrackSurveyData2 : AlneLor.Data.TrackSurvey.TrackSurveyData
{
    public TrackSurveyData2(DatabaseContext context)
    {
    }
}

class StakeoutBookData2 : AlneLor.Data.StakeoutBook.StakeoutBookData
{
    public StakeoutBookData2(DatabaseContext context)
    {
    }
}
