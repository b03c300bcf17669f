/*
 * Covers the report path from a JSON survey file to the two PDFs, the choice of threshold rows by
 * class and speed, and repair files placed beside the program that replace the built-in table. It
 * also checks the red marking of out-of-tolerance values in the numeric table. Record keeps every
 * deviation small except the gauge and cant deltas passed in, and sets the measured cant to 0.05
 * plus the delta.
 */
using System;
using System.IO;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using OBVALIA;
using Xunit;

namespace Tests.Obvalia
{
    public class ReportTests
    {
        private static ReportObject Record(double chainage, double gauge, double cant) => new ReportObject
        {
            Chainage = chainage, DesignedCant = 0.05, MeasuredCant = 0.05 + cant, DeltaCant = cant, DeltaGauge = gauge,
            HorizontalVersaineDeviationLeft = 0.001, HorizontalVersaineDeviationRight = 0.001,
            VerticalVersaineDeviationLeft = 0.001, VerticalVersaineDeviationRight = 0.001, Twist = 0.001, Gradient = 0.0005,
            HorizontalVersaineDesignedLeft = 0, HorizontalVersaineDesignedRight = 0, VerticalVersaineDesignedLeft = 0, VerticalVersaineDesignedRight = 0,
        };

        [Fact]
        public void JsonSurveyGivesNumericAndGraphicalPdf()
        {
            string dir = Path.Combine(Path.GetTempPath(), "obvalia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string json = Path.Combine(dir, "survey.json");
            // The survey is serialized with Json.NET from ReportContent, so the creator reads back
            // the same field names.
            File.WriteAllText(json, Newtonsoft.Json.JsonConvert.SerializeObject(new ReportContent
            {
                Line = "L1", TrackNumber = "1", ThresholdValues = 1, Speed = 120, TwistBase = 5.0, Date = new DateTime(2026, 12, 13),
                OutputFilePath = Path.Combine(dir, "out.pdf"),
                RecordList = new[] { Record(1000, 0.002, 0.001), Record(1005, 0.015, 0.02), Record(1010, 0.001, 0.0) },
            }));

            PolishReportCreator.CreatePolishPDFReport(json);

            // The two output names are the out.pdf stem with a numeric or graphical suffix, and
            // each file must begin with the %PDF header.
            foreach (var name in new[] { "out_raport_numeryczny.pdf", "out_raport_graficzny.pdf" })
            {
                byte[] pdf = File.ReadAllBytes(Path.Combine(dir, name));
                Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            }
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData(1, 120, 9)]   // exact row
        [InlineData(1, 250, 4)]   // above the table: the fastest row (200)
        [InlineData(1, 10, 53)]   // below the table: the slowest row (20)
        [InlineData(1, 155, 7)]   // between rows, nearest is 160: the row on the other side (140)
        [InlineData(1, 145, 6)]   // between rows, nearest is 140: the row above (160)
        [InlineData(2, 100, 9)]   // current repair class
        [InlineData(3, 60, 8)]    // major repair starts at 80
        public void ThresholdsAreChosenByClassAndSpeed(int thresholdClass, int speed, int verticalWaviness)
        {
            var element = new ThresholdValuesGenerator(thresholdClass).CalculateThresholdValuesBasedOnSpeed(speed);
            Assert.Equal(verticalWaviness, element.VerticalWavinessThreshold);
            // Only class 1 sets a relative cant threshold; classes 2 and 3 leave it null.
            Assert.Equal(thresholdClass == 1, element.RelativeCantThreshold != null);
        }

        [Fact]
        public void RepairThresholdFileInTheRepairLayoutIsRead()
        {
            // A major repair file beside the program, in the 8-field layout of the built-in repair table.
            string file = AppDomain.CurrentDomain.BaseDirectory + "MajorRepair.txt";
            // A header line is followed by speed rows from fastest to slowest. The row for 80 must
            // give vertical waviness 11, indicator 2.0 and no relative cant.
            File.WriteAllLines(file, new[] { "speed,vertical,horizontal,twist,widening,narrowing,gradient,indicator", "200,3,2,3,2,2,1,1", "80,11,8,7,4,4,1,2" });
            // The file beside the program replaces the built-in class 3 table, so it is deleted in
            // finally, before the other tests read class 3 thresholds.
            try
            {
                var element = new ThresholdValuesGenerator(3).CalculateThresholdValuesBasedOnSpeed(80);
                Assert.Equal(new object[] { 11, null, 2.0 }, new object[] { element.VerticalWavinessThreshold, element.RelativeCantThreshold, element.JIndicatorThreshold });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ThresholdFileDecimalsAreReadOnAMachineWithADecimalComma()
        {
            string file = AppDomain.CurrentDomain.BaseDirectory + "MajorRepair.txt";
            // No header line this time, and the indicators 0.9 and 2.4 use a decimal point. Under
            // pl-PL, whose decimal separator is a comma, the reader must still get 2.4.
            File.WriteAllLines(file, new[] { "200,3,2,3,2,2,1,0.9", "80,11,8,7,4,4,1,2.4" });
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pl-PL");
            try
            {
                var element = new ThresholdValuesGenerator(3).CalculateThresholdValuesBasedOnSpeed(80);
                Assert.Equal(new object[] { 11, 2.4 }, new object[] { element.VerticalWavinessThreshold, element.JIndicatorThreshold });
            }
            finally
            {
                // Restoring the culture and deleting the file in finally keep a failed assertion
                // from affecting later tests.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        [Fact]
        public void UnknownThresholdClassFails()
        {
            // Only classes 1 to 3 are known; 4 throws when the thresholds are computed.
            Assert.Throws<InvalidOperationException>(() => new ThresholdValuesGenerator(4).CalculateThresholdValuesBasedOnSpeed(100));
        }

        [Fact]
        public void NumericTableMarksOnlyValuesPastTheTolerance()
        {
            var content = new ReportContent { Speed = 120, ThresholdValues = 1, RecordList = new[]
            {
                Record(1000, 0.009, 0.012),   // gauge at +widening, cant at the limit: not marked
                Record(1005, 0.0091, -0.0121), // just past both
                Record(1010, -0.0071, 0.0),    // narrower than -narrowing
            } };
            // Class 1 at speed 120 puts the gauge widening and cant limits at the values named in
            // the row comments.
            var thresholds = new ThresholdValuesGenerator(1).CalculateThresholdValuesBasedOnSpeed(120);
            Document document = PdfDocumentCreator.CreateDocument(content, "t");
            new PdfTable(content, thresholds).DefineTables(document, "t");

            Table table = document.LastSection.Elements.OfType<Table>().Last();
            // The row offset of 2 skips the header rows; cell 1 is gauge and cell 2 is cant.
            bool Red(int row, int cell) => ((Paragraph)table.Rows[row + 2].Cells[cell].Elements[0]).Format.Font.Color == Colors.Red;
            // A value equal to a limit stays black, while one past it by 0.1 mm turns red, in
            // either direction for both gauge and cant.
            Assert.False(Red(0, 1));
            Assert.False(Red(0, 2));
            Assert.True(Red(1, 1));
            Assert.True(Red(1, 2));
            Assert.True(Red(2, 1));
            Assert.False(Red(2, 2));
        }
    }
}
