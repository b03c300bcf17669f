/*
 * Builds the chart report. The shared header document is created first, PdfChart adds its content
 * to it, and PDFRenderer saves the file next to the output path and opens it.
 */
namespace OBVALIA
{
    using MigraDocCore.DocumentObjectModel;

    internal class GraphicalReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Chart report: common header, then charts, saved with the "_raport_graficzny" suffix.
        /// </summary>
        public void GenerateReport(ReportContent reportContent, ThresholdElement thresholdElement)
        {
            string reportTitle = "Raport wykresów liniowych";
            Document document = PdfDocumentCreator.CreateDocument(reportContent, reportTitle);
            PdfChart pdfChart = new PdfChart(reportContent, thresholdElement);
            // This must run after CreateDocument, because the styles and header it relies on are
            // set up there.
            pdfChart.DefineChart(document, reportTitle);
            PDFRenderer.RenderPdfFile(document, reportContent.OutputFilePath, "_raport_graficzny");
        }
    }
}
