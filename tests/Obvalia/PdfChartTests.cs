/*
 * Builds a two-record report whose Twist values are all NaN, as happens for a run shorter than the
 * twist base. It checks that PdfChart still adds six charts to the document's last section, using
 * class 1 thresholds at speed 120.
 */
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using OBVALIA;
using Xunit;

namespace Tests.Obvalia
{
    public class PdfChartTests
    {
        // A run shorter than the twist base has no twist value at all.
        [Fact]
        public void ChartsAreDrawnWhenNoTwistIsKnown()
        {
            ReportObject Record(double chainage) => new ReportObject
            {
                Chainage = chainage, DesignedCant = 0.05, MeasuredCant = 0.05, DeltaCant = 0, DeltaGauge = 0.002,
                HorizontalVersaineDeviationLeft = 0.001, HorizontalVersaineDeviationRight = 0.001,
                VerticalVersaineDeviationLeft = 0.001, VerticalVersaineDeviationRight = 0.001, Twist = double.NaN, Gradient = 0.0005,
                HorizontalVersaineDesignedLeft = 0, HorizontalVersaineDesignedRight = 0, VerticalVersaineDesignedLeft = 0, VerticalVersaineDesignedRight = 0,
            };
            // The two records are 5 m apart, and apart from the NaN twist every plotted value is
            // an ordinary small number.
            var content = new ReportContent { Speed = 120, ThresholdValues = 1, RecordList = new[] { Record(1000), Record(1005) } };
            Document document = PdfDocumentCreator.CreateDocument(content, "t");

            // The thresholds are computed for the same class and speed as the content, as the
            // report path does.
            new PdfChart(content, new ThresholdValuesGenerator(1).CalculateThresholdValuesBasedOnSpeed(120)).DefineChart(document, "t");

            Assert.Equal(6, document.LastSection.Elements.OfType<Chart>().Count());
        }
    }
}
