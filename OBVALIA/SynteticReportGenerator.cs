/*
 * The IReportGenerator that ProcessData runs when ReportSynthetic is set.
 */
namespace OBVALIA
{
    internal class SynteticReportGenerator : IReportGenerator
    {
        public void GenerateReport(ReportContent reportContent, ThresholdElement thresholdElement)
        {
        }
    }
}
