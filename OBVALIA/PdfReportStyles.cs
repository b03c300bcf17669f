/*
 * Sets fonts, spacing and alignment on the built-in MigraDoc styles that the report paragraphs
 * reference by name, and adds tab stops to the Header and Footer styles.
 * PdfDocumentCreator.CreateDocument calls it right after creating the document.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using MigraDocCore.DocumentObjectModel.Tables;

namespace OBVALIA
{
    internal class PdfReportStyles
    {
        public static void DefineStyles(Document document)
        {
            Style style = document.Styles["Normal"];
            style.Font.Name = "Arial";
            style.Font.Size = 12;

            style = document.Styles["Heading1"];
            style.Font.Name = "Arial";
            style.Font.Size = 14;
            style.Font.Bold = true;
            style.Font.Color = Colors.Black;
            // Every Heading1 paragraph starts a new page and stays on the same page as the
            // paragraph that follows it.
            style.ParagraphFormat.PageBreakBefore = true;
            style.ParagraphFormat.SpaceAfter = 10;
            style.ParagraphFormat.KeepWithNext = true;
            style.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

            style = document.Styles["Heading2"];
            style.Font.Size = 12;
            // Heading2 derives from Heading1 in MigraDoc's style chain, so the inherited page
            // break is switched off here; Heading3 and Heading4 inherit this setting in turn.
            style.ParagraphFormat.PageBreakBefore = false;
            style.ParagraphFormat.SpaceBefore = 6;
            style.ParagraphFormat.SpaceAfter = 6;
            style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            style = document.Styles["Heading3"];
            style.Font.Size = 10;
            style.ParagraphFormat.SpaceBefore = 6;
            style.ParagraphFormat.SpaceAfter = 3;
            style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            style = document.Styles["Heading4"];
            style.Font.Size = 8;
            style.ParagraphFormat.SpaceBefore = 4;
            style.ParagraphFormat.SpaceAfter = 2;
            style.Font.Bold = true;
            style.Font.Color = Colors.Black;
            style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            // A right-aligned tab at 16 cm in headers and a centered tab at 8 cm in footers
            // position tabbed content in those areas.
            document.Styles["Header"].ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);

            document.Styles["Footer"].ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);
        }
    }
}
