/*
 * Builds the frame of a report document: the styles from PdfReportStyles and one section whose
 * running headers carry the title and measurement details and whose footers carry the page number.
 * PdfTable.DefineTables later appends its body to document.LastSection, which is this section.
 * Header content repeats on every page, so the title, date, line and track appear on each printed
 * page.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;

namespace OBVALIA
{
    internal class PdfDocumentCreator
    {
        internal static Document CreateDocument(ReportContent reportContent, string title)
        {
            Document document = new Document();
            PdfReportStyles.DefineStyles(document);
            DefineContentSection(reportContent, document, title);
            return document;
        }

        private static void DefineContentSection(ReportContent reportContent, Document document, string title)
        {
            var section = document.AddSection();
            section.PageSetup.TopMargin = Unit.FromMillimeter(35);

            // With separate odd and even headers, Primary serves odd pages and EvenPage serves
            // even pages, so every paragraph below is added to both.
            section.PageSetup.OddAndEvenPagesHeaderFooter = true;
            section.PageSetup.StartingNumber = 1;

            var primaryHeader = section.Headers.Primary;
            var evenHeader = section.Headers.EvenPage;

            var paragraphFooterOdd = new Paragraph();
            paragraphFooterOdd.Format.Font.Size = 6;

            // The leading tab moves the page number from the left margin to a tab stop.
            paragraphFooterOdd.AddTab();
            paragraphFooterOdd.AddPageField();

            var paragraphHeaderOdd = new Paragraph();
            paragraphHeaderOdd.AddFormattedText(title, "Heading1");
            paragraphHeaderOdd.Format.Alignment = ParagraphAlignment.Center;

            var paragraphSubheaderOdd = new Paragraph();
            paragraphSubheaderOdd.Format.Alignment = ParagraphAlignment.Left;
            paragraphSubheaderOdd.Format.Font.Bold = true;

            paragraphSubheaderOdd.AddFormattedText($"Data pomiaru: {reportContent.Date.ToShortDateString()}", "Heading4");
            paragraphSubheaderOdd.AddLineBreak();

            // The input uses the literal text NaN for a missing line or track, which is printed as
            // an empty value instead.
            string line = reportContent.Line == "NaN" ? string.Empty : reportContent.Line;
            paragraphSubheaderOdd.AddFormattedText($"Linia: {line}", "Heading4");
            paragraphSubheaderOdd.AddLineBreak();

            string trackNumber = reportContent.TrackNumber == "NaN" ? string.Empty : reportContent.TrackNumber;
            paragraphSubheaderOdd.AddFormattedText($"Tor: {trackNumber}", "Heading4");
            paragraphSubheaderOdd.AddLineBreak();
            paragraphSubheaderOdd.AddText("\n");

            section.Footers.Primary.Add(paragraphFooterOdd);
            // Each header and footer needs its own paragraph object, so the even-page copies are
            // clones of the odd-page ones.
            section.Footers.EvenPage.Add(paragraphFooterOdd.Clone());

            section.Headers.Primary.Add(paragraphHeaderOdd);
            section.Headers.EvenPage.Add(paragraphHeaderOdd.Clone());

            section.Headers.Primary.Add(paragraphSubheaderOdd);
            section.Headers.EvenPage.Add(paragraphSubheaderOdd.Clone());

        }
    }
}
