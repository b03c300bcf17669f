/*
 * Checks that the numeric table of a class 2 report prints a dash in the cant cell when both the
 * measured cant and its delta are null.
 */
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using OBVALIA;
using Xunit;

namespace Tests.Obvalia
{
    public class PdfTableTests
    {
        // Tolerance set 2 has no cant tolerance, so the cant cell is written unchecked.
        [Fact]
        public void MissingCantIsShownAsADashWithoutACantTolerance()
        {
            var record = new ReportObject
            {
                Chainage = 1000, DesignedCant = 0.05, MeasuredCant = null, DeltaCant = null, DeltaGauge = 0.002,
                HorizontalVersaineDeviationLeft = 0.001, HorizontalVersaineDeviationRight = 0.001,
                VerticalVersaineDeviationLeft = 0.001, VerticalVersaineDeviationRight = 0.001, Twist = 0.001, Gradient = 0.0005,
            };
            var content = new ReportContent { Speed = 120, ThresholdValues = 2, RecordList = new[] { record } };
            Document document = PdfDocumentCreator.CreateDocument(content, "t");

            new PdfTable(content, new ThresholdValuesGenerator(2).CalculateThresholdValuesBasedOnSpeed(120)).DefineTables(document, "t");

            Table table = document.LastSection.Elements.OfType<Table>().Last();
            // Two header rows precede the records, so row 2 holds the first record, and cell 2 is
            // the cant column that ReportTests also checks for red marking.
            var cell = (Paragraph)table.Rows[2].Cells[2].Elements[0];
            Assert.Equal("-", ((Text)cell.Elements[0]).Content);
        }
    }
}
