/*
 * Builds the numeric report in a fixed order. The header and styles come first, then PdfTable adds
 * the tolerance summary and data table, then the renderer saves the file and opens it.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;

namespace OBVALIA
{
    internal class NumercicReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Numeric report: common header, tolerance summary and data table, saved with the
        /// "_raport_numeryczny" suffix.
        /// </summary>
        public void GenerateReport(ReportContent reportContent, ThresholdElement thresholdElement)
        {
            string reportTitle = "Raport danych numerycznych";
            Document document = PdfDocumentCreator.CreateDocument(reportContent, reportTitle);
            PdfTable pdfTable = new PdfTable(reportContent, thresholdElement);
            // DefineTables writes into the document's last section, so it must follow
            // CreateDocument, which adds that section.
            pdfTable.DefineTables(document, reportTitle);
            PDFRenderer.RenderPdfFile(document, reportContent.OutputFilePath, "_raport_numeryczny");
        }
    }
}
