/*
 * Contract for generating a report from report content and one threshold element.
 */
namespace OBVALIA
{
    internal interface IReportGenerator
    {
        void GenerateReport(ReportContent reportContent, ThresholdElement thresholdElement);
    }
}
