/*
 * Builds a sequence of MigraDoc line charts from the records of a ReportContent, one group per
 * quantity (DeltaGauge, cant, Twist, Gradient, vertical and horizontal versine deviation). Each
 * quantity is multiplied by 1000 and plotted against Chainage divided by 1000, with red threshold
 * lines taken from a ThresholdElement. DefineChart is the entry point. It writes a speed line and
 * splits the records into chunks of at most 401 that overlap by one record. For each quantity and
 * chunk it calls DrawChart for the titled, styled frame, one of the AddSeries methods for the
 * lines and AddXSeries for the category labels, then appends the chart to the document's last
 * section. In a split report the series methods extend threshold or measured lines to 401 points.
 */
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBVALIA
{
    /// <summary>
    /// Holds the report data and thresholds for DefineChart; these fields are the only state the
    /// methods share, and no method changes them.
    /// </summary>
    internal class PdfChart
    {
        /// <summary>
        /// Source of RecordList and Speed; the chunk split, the speed line and every chart read it
        /// directly.
        /// </summary>
        private ReportContent reportcontent;
        /// <summary>
        /// The initializer's instance is replaced by whatever the constructor receives.
        /// </summary>
        private ThresholdElement thresholdElement = new ThresholdElement();

        /// <summary>
        /// Largest number of records per chart. SplitDataByChainage advances by one less (400), so
        /// neighbouring chunks share a record. In a split report the series methods extend
        /// threshold or measured lines to this many points.
        /// </summary>
        private int chainageDivisionIndex = 400 + 1;

        /// <summary>
        /// Stores both arguments without checks; DefineChart dereferences them, so a null argument
        /// surfaces only there.
        /// </summary>
        internal PdfChart(ReportContent reportcontent, ThresholdElement thresholdValues)
        {
            this.thresholdElement = thresholdValues;
            this.reportcontent = reportcontent;
        }

        /// <summary>
        /// Appends to document.LastSection in a fixed order: a blank centred paragraph, the speed
        /// line, then, for each quantity whose check passes, one titled chart per chunk, each
        /// followed by a spacer paragraph. Each check counts projected records, so it passes
        /// whenever RecordList is non-empty; an empty list adds no charts. DrawChart writes each
        /// title to the section before the chart itself is added here.
        /// </summary>
        internal void DefineChart(Document document, string title)
        {
            // Only the alignment of this new empty paragraph is set, so it acts as a blank line
            // above the speed text.
            document.LastSection.AddParagraph().Format.Alignment = ParagraphAlignment.Center;

            Paragraph paragraph = document.LastSection.AddParagraph();
            paragraph.Format.Alignment = ParagraphAlignment.Left;

            AddBasicInformation(paragraph);

            // For example, 1000 records give three charts per quantity, covering records 0–400,
            // 400–800 and 800–999.
            var chunks = SplitDataByChainage();

            // True exactly when more than 401 records were split into several chunks; it selects
            // the padded branches of the series methods.
            bool chainageGreaterThanKm = false;
            if (chunks.Count() > 1)
            {
                chainageGreaterThanKm = true;
            }

            // Gauge
            if (reportcontent.RecordList.Select((record) => record.DeltaGauge).ToArray().Count() > 0)
            {
                // The gauge Y range is computed once from all records rather than per chunk, so
                // every gauge chart of a split report uses the same scale. Values are scaled by
                // 1000 and rounded outward: 0.0034 and -0.0021 become 3.4 and -2.1, giving a max
                // of 4 and a min of -3.
                double[] allDeltaGaugeValues = reportcontent.RecordList.Select((record) => record.DeltaGauge.Value * 1000).ToArray();
                double maxDeltaGauge = Math.Ceiling(allDeltaGaugeValues.Max());
                double minDeltaGauge = Math.Floor(allDeltaGaugeValues.Min());

                foreach (List<ReportObject> partialRecords in chunks)
                {
                    // Nadają się jako threshold
                    int lowerThreshold = (thresholdElement.NarrowingThreshold * -1);
                    // NarrowingThreshold is negated for the lower line while WideningThreshold is
                    // used as is, so both are held as positive magnitudes. For example, 3 and 5
                    // give lines at -3 and 5, and the title shows them with two decimals in the
                    // current culture's format.
                    int upperThreshold = thresholdElement.WideningThreshold;

                    string chartName = $"Szerokość [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";

                    // The per-chunk values and chainages are index-aligned; AddXSeries builds the
                    // category labels from the chainages.
                    double[] deltaGauge = partialRecords.Select((record) => record.DeltaGauge.Value * 1000).ToArray();
                    double[] chainageRange = partialRecords.Select((record) => (record.Chainage / 1000)).ToArray();

                    // DrawChart adds only the title paragraph. The chart joins the section at the
                    // Add call below, after its series exist, so the title appears above it.
                    Chart chart = DrawChart(document, minDeltaGauge, maxDeltaGauge, chartName, lowerThreshold, upperThreshold);
                    AddSeriesWithConstantThreshold(chart, deltaGauge, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    // A line break plus a newline separate this chart from the next title.
                    Paragraph emptyParagraph = document.LastSection.AddParagraph();
                    emptyParagraph.AddLineBreak();
                    emptyParagraph.AddText("\n");
                }
            }

            // Relative cant
            if (reportcontent.RecordList.Select((record) => record.MeasuredCant).ToArray().Count() > 0)
            {
                // Both stay 0 when RelativeCantThreshold is null. That later suppresses the band
                // lines in AddSeriesForCant and puts dashes in the title.
                int lowerThreshold = 0, upperThreshold = 0;

                if (thresholdElement.RelativeCantThreshold != null)
                {
                    lowerThreshold = (thresholdElement.RelativeCantThreshold.Value * -1);
                    upperThreshold = (thresholdElement.RelativeCantThreshold.Value);
                }

                string chartName = String.Empty;
                // Only upperThreshold is tested; it is non-zero exactly when the threshold exists
                // and is not 0.
                if (upperThreshold != 0)
                {
                    chartName = $"Przechyłka [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";
                }
                else
                {
                    chartName = $"Przechyłka [ - ; - ]";
                }

                foreach (List<ReportObject> partialRecords in chunks)
                {
                    double[] measuredCant = partialRecords.Select((record) => record.MeasuredCant.Value * 1000).ToArray();
                    double[] designedCant = partialRecords.Select((record) => record.DesignedCant.Value * 1000).ToArray();

                    // Unlike gauge, the cant range is per chunk. It takes the designed curve
                    // widened by the band plus one unit of margin, rounded outward, then stretched
                    // to cover any measured values outside it. For example, designed values 0..150
                    // with threshold 20 give -21..171; a measured maximum of 175.3 raises the top
                    // to 176.
                    double maxValue = Math.Ceiling(designedCant.Max() + upperThreshold + 1);
                    double minValue = Math.Floor(designedCant.Min() + lowerThreshold - 1);

                    if (measuredCant.Max() > maxValue)
                    {
                        maxValue = Math.Ceiling(measuredCant.Max());
                    }
                    if (measuredCant.Min() < minValue)
                    {
                        minValue = Math.Floor(measuredCant.Min());
                    }

                    Chart chart = DrawChart(document, minValue, maxValue, chartName, lowerThreshold, upperThreshold);

                    double[] chainageRange = partialRecords.Select((record) => record.Chainage / 1000).ToArray();

                    // AddSeriesForCant reads DesignedCant and MeasuredCant from the records
                    // itself, so the arrays above serve only the Y range.
                    AddSeriesForCant(chart, partialRecords, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    Paragraph paragraph2 = document.LastSection.AddParagraph();
                    paragraph2.AddLineBreak();
                    paragraph2.AddText("\n");
                 }
            }

            // Twist
            if (reportcontent.RecordList.Select((record) => record.Twist).ToArray().Count() > 0)
            {
                // NaN entries are dropped before taking the extremes. DefaultIfEmpty(0) yields 0
                // when every value is NaN, which DrawChart then widens to a -1..1 scale.
                List<double> lista = reportcontent.RecordList.Select((record) => record.Twist.Value * 1000).ToList();
                lista.RemoveAll(item => double.IsNaN(item));
                double[] allTwistValues = lista.ToArray();

                double maxTwist = Math.Ceiling(allTwistValues.DefaultIfEmpty(0).Max());
                double minTwist = Math.Floor(allTwistValues.DefaultIfEmpty(0).Min());

                foreach (List<ReportObject> partialRecords in chunks)
                {
                    int lowerThreshold = thresholdElement.TwistThreshold * -1;
                    int upperThreshold = thresholdElement.TwistThreshold;
                    string chartName = $"Wichrowatość [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";

                    // The per-chunk array keeps its NaN entries; only the shared Y range excludes
                    // them.
                    double[] twist = partialRecords.Select((record) => record.Twist.Value * 1000).ToArray();
                    double[] chainageRange = partialRecords.Select((record) => (record.Chainage / 1000)).ToArray();

                    // As with gauge, every twist chart shares one Y range computed from the whole
                    // record list.
                    Chart chart = DrawChart(document, minTwist, maxTwist, chartName, lowerThreshold, upperThreshold);
                    AddSeriesWithConstantThreshold(chart, twist, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    Paragraph emptyParagraph = document.LastSection.AddParagraph();
                    emptyParagraph.AddLineBreak();
                    emptyParagraph.AddText("\n");
                }
            }

            // Gradient
            if(reportcontent.RecordList.Select((record) => record.Gradient).ToArray().Count() > 0)
            {
                // Same range rule as twist: NaN values are removed, the range is shared by all
                // chunks, and it falls back to 0 when nothing is left.
                List<double> lista = reportcontent.RecordList.Select((record) => (record.Gradient.Value * 1000)).ToList();
                lista.RemoveAll(item => double.IsNaN(item));

                double[] allGradientValues = lista.ToArray();
                double maxGradient = Math.Ceiling(allGradientValues.DefaultIfEmpty(0).Max());
                double minGradient = Math.Floor(allGradientValues.DefaultIfEmpty(0).Min());

                foreach (List<ReportObject> partialRecords in chunks)
                {
                    // Nadają się jako threshold
                    int lowerThreshold = thresholdElement.GradientThreshold * -1;
                    int upperThreshold = thresholdElement.GradientThreshold;
                    string chartName = $"Gradient [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";

                    // The per-chunk gradient values keep NaN entries; only the shared range above
                    // ignores them.
                    double[] gradient = partialRecords.Select((record) => record.Gradient.Value * 1000).ToArray();
                    double[] chainageRange = partialRecords.Select((record) => (record.Chainage / 1000)).ToArray();

                    Chart chart = DrawChart(document, minGradient, maxGradient, chartName, lowerThreshold, upperThreshold);
                    AddSeriesWithConstantThreshold(chart, gradient, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    Paragraph emptyParagraph = document.LastSection.AddParagraph();
                    emptyParagraph.AddLineBreak();
                    emptyParagraph.AddText("\n");
                }
            }

            // Vertical versaine devitaion
            if (reportcontent.RecordList.Select((record) => record.VerticalVersaineDeviationLeft).ToArray().Count() > 0)
            {
                foreach (List<ReportObject> partialRecords in chunks)
                {
                    // Both lines come from the same VerticalWavinessThreshold, mirrored around
                    // zero.
                    int lowerThreshold = thresholdElement.VerticalWavinessThreshold * -1;
                    int upperThreshold = thresholdElement.VerticalWavinessThreshold;
                    string chartName = $"Nierówność pionowa [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";

                    double[] designedVersine = partialRecords.Select((record) => record.VerticalVersaineDesignedLeft.Value * 1000).ToArray();
                    double[] measuredVersine = partialRecords.Select((record) => record.VerticalVersaineDeviationLeft.Value * 1000).ToArray();

                    // NaN in either array becomes 0, so the plotted sums and the Y range stay
                    // finite; a NaN deviation is therefore drawn on the designed line.
                    // measuredVersine is indexed by designedVersine's length, which holds because
                    // both come from the same chunk.
                    for (int i = 0; i < designedVersine.Count(); i++)
                    {
                        if (double.IsNaN(designedVersine[i]))
                        {
                            designedVersine[i] = 0;
                        }
                        if (double.IsNaN(measuredVersine[i]))
                        {
                            measuredVersine[i] = 0;
                        }
                    }


                    double[] chainageRange = partialRecords.Select((record) => (record.Chainage / 1000)).ToArray();

                    // This chart gets its own Y range from CalculateMaxValue and
                    // CalculateMinValue. Both consider designed plus deviation and designed plus
                    // threshold, and the result always includes 0.
                    double maxValue = CalculateMaxValue(designedVersine, measuredVersine, upperThreshold);
                    double minValue = CalculateMinValue(designedVersine, measuredVersine, lowerThreshold);

                    Chart chart = DrawChart(document, minValue, maxValue, chartName, lowerThreshold, upperThreshold);
                    AddSeriesForVersineDeviation(chart, designedVersine, measuredVersine, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    Paragraph emptyParagraph = document.LastSection.AddParagraph();
                    emptyParagraph.AddLineBreak();
                    emptyParagraph.AddText("\n");
                }
            }

            // Horizontal versaine devitaion
            if (reportcontent.RecordList.Select((record) => record.HorizontalVersaineDeviationLeft).ToArray().Count() > 0)
            {
                // An indexed loop lets the final chunk be recognised so it gets no trailing
                // spacer.
                for (int i = 0; i < chunks.Count(); i++)
                {

                    int lowerThreshold = thresholdElement.HorizontalWavinessThreshold * -1;
                    int upperThreshold = thresholdElement.HorizontalWavinessThreshold;
                    string chartName = $"Nierówność pozioma [{(lowerThreshold).ToString("0.00")}; {(upperThreshold).ToString("0.00")}]";

                    double[] designedVersine = chunks[i].Select((record) => record.HorizontalVersaineDesignedLeft.Value * 1000).ToArray();
                    double[] measuredVersine = chunks[i].Select((record) => record.HorizontalVersaineDeviationLeft.Value * 1000).ToArray();


                    // Same NaN-to-zero rule as the vertical charts, applied per chunk before the
                    // range and series are computed.
                    for (int w = 0; w < designedVersine.Count(); w++)
                    {
                        if (double.IsNaN(designedVersine[w]))
                        {
                            designedVersine[w] = 0;
                        }

                        if (double.IsNaN(measuredVersine[w]))
                        {
                            measuredVersine[w] = 0;
                        }
                    }

                    double[] chainageRange = chunks[i].Select((record) => (record.Chainage / 1000)).ToArray();

                    // Per-chunk range for the horizontal chart, computed as for the vertical one
                    // with the horizontal thresholds.
                    double maxValue = CalculateMaxValue(designedVersine, measuredVersine, upperThreshold);
                    double minValue = CalculateMinValue(designedVersine, measuredVersine, lowerThreshold);

                    Chart chart = DrawChart(document, minValue, maxValue, chartName, lowerThreshold, upperThreshold);
                    AddSeriesForVersineDeviation(chart, designedVersine, measuredVersine, lowerThreshold, upperThreshold, chainageGreaterThanKm);
                    AddXSeries(chart, chainageRange, chainageGreaterThanKm);

                    document.LastSection.Add(chart);

                    // No spacer follows the final horizontal chart, which is the last element
                    // DefineChart writes.
                    if (i < chunks.Count() - 1)
                    {
                        Paragraph paragraph2 = document.LastSection.AddParagraph();
                        paragraph2.AddLineBreak();
                        paragraph2.AddText("\n");
                    }

                }
            }
        }

        /// <summary>
        /// Writes reportcontent.Speed with a km/h label in the Heading4 style, sets the whole
        /// paragraph bold, and ends it with a line break and a newline so the first chart title
        /// starts below.
        /// </summary>
        private void AddBasicInformation(Paragraph p)
        {
            p.AddFormattedText($"Prędkość oceny: {(reportcontent.Speed).ToString()} km/h", "Heading4");
            p.Format.Font.Bold = true;
            p.AddLineBreak();
            p.AddText("\n");
        }

        /// <summary>
        /// Writes the centred Heading3 title into the last section and returns a styled line chart
        /// that is not yet attached, with its Y scale fitted to minValue..maxValue. The caller adds
        /// the series and X labels, then the chart itself.
        /// </summary>
        private Chart DrawChart(Document document, double minValue, double maxValue, string chartName, int lowerThreshold, int upperThreshold)
        {
            Section currentSection = document.LastSection;
            // The top margin is set on the whole section's page setup; every call writes the same
            // 35 mm.
            currentSection.PageSetup.TopMargin = Unit.FromMillimeter(35);

            Paragraph chartNameParagraph = currentSection.AddParagraph();

            chartNameParagraph.Format.Alignment = ParagraphAlignment.Center;
            chartNameParagraph.AddFormattedText(chartName, "Heading3");
            chartNameParagraph.AddLineBreak();

            // Create a chart and set its type.
            Chart chart = new Chart(ChartType.Line);
            // A fixed 16.5 cm by 100 mm frame with 6 pt text; only the Y scale and ticks below
            // depend on the data.
            chart.Width = Unit.FromCentimeter(16.5);
            chart.Height = Unit.FromMillimeter(100);
            chart.FillFormat.Color = new Color(212, 217, 219);
            chart.Format.Font.Size = Unit.FromPoint(6);

            chart.LineFormat.Width = Unit.FromMillimeter(0.1);
            chart.LineFormat.Color = new Color(100, 100, 100);

            // Blank points leave a gap, so the blanks that pad measured series in split reports
            // draw no line.
            chart.DisplayBlanksAs = BlankType.NotPlotted;

            // Set up chart areas:
            chart.TopArea.Height = Unit.FromMillimeter(2);
            chart.BottomArea.Height = Unit.FromMillimeter(5);
            chart.LeftArea.Width = Unit.FromMillimeter(2);
            chart.RightArea.Width = Unit.FromMillimeter(5);

            chart.XAxis.MajorTickMark = TickMarkType.Outside;
            chart.XAxis.MinorTickMark = TickMarkType.Outside;
            chart.XAxis.HasMajorGridlines = true;
            chart.XAxis.HasMinorGridlines = false;
            chart.XAxis.MajorGridlines.LineFormat.Color = new Color(250, 250, 250);
            chart.XAxis.MinorGridlines.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Transparent;
            chart.XAxis.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Black;

            chart.YAxis.MajorTickMark = TickMarkType.Outside;

            // Y tick labels always show two decimals, as the thresholds in the titles do.
            chart.YAxis.TickLabels.Format = "0.00";

            // Padding added above and below the data: a tenth of the range rounded to a whole
            // number, with halves going to even, and at least 1. A range of 20 gives 2, a range of
            // 25 also gives 2, and a range of 0.6 rounds to 0 and becomes 1.
            double spacer = Math.Round((maxValue - minValue) / 10);

            if (spacer == 0)
            {
                spacer = 1;
            }

            // The tick step follows the unpadded range: above 1 and below 25 gives a major step of
            // 1, up to 1 gives 0.2, and anything else gives 10. For example, data -12..8 has range
            // 20 and gets a step of 1.
            if (Math.Abs(maxValue - minValue) < 25 && (maxValue - minValue) > 1)
            {
                chart.YAxis.MajorTick = 1;
                chart.YAxis.MinorTick = 2;
            }
            else if ((maxValue - minValue) <= 1)
            {
                chart.YAxis.MajorTick = 0.2;
                chart.YAxis.MinorTick = 0.1;
            }
            else
            {
                chart.YAxis.MajorTick = 10;
                chart.YAxis.MinorTick = 20;
            }

            // The bounds are the inputs widened by the spacer, so data -12..8 becomes a scale of
            // -14..10, and a flat 0..0 range becomes -1..1.
            chart.YAxis.MaximumScale = maxValue + Math.Abs(spacer);
            chart.YAxis.MinimumScale = minValue - Math.Abs(spacer);

            chart.YAxis.HasMajorGridlines = true;
            chart.YAxis.HasMinorGridlines = false;
            chart.YAxis.MajorGridlines.LineFormat.Width = 0.1;
            chart.YAxis.MajorGridlines.LineFormat.Color = new Color(211, 211, 211);
            chart.YAxis.LineFormat.Color = new Color(10, 10, 10);

            // Set up the chart's plot area.
            chart.PlotArea.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Gray;
            chart.PlotArea.LineFormat.Width = Unit.FromMillimeter(0.1);
            chart.PlotArea.LineFormat.Visible = true;
            chart.PlotArea.LineFormat.DashStyle = DashStyle.Solid;
            chart.PlotArea.FillFormat.Color = MigraDocCore.DocumentObjectModel.Colors.White;

            return chart;
        }

        /// <summary>
        /// Adds three series in order: the values in dark green, then the lower and upper constant
        /// threshold lines in red. In an unsplit report each line gets exactly one point per value.
        /// </summary>
        private void AddSeriesWithConstantThreshold(Chart chart, double[] values, int lowerThreshold, int upperThreshold, bool chainageGreaterThanKm)
        {
            Series seriesTask = chart.SeriesCollection.AddSeries();
            seriesTask.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.DarkGreen;
            seriesTask.MarkerStyle = MarkerStyle.None;
            seriesTask.LineFormat.Width = 0.5;

            Series lowerThresholdSeries = chart.SeriesCollection.AddSeries();
            lowerThresholdSeries.LineFormat.Color = new MigraDocCore.DocumentObjectModel.Color(252, 3, 0);
            lowerThresholdSeries.MarkerStyle = MarkerStyle.None;
            lowerThresholdSeries.LineFormat.Width = 0.5;

            Series upperThresholdSeries = chart.SeriesCollection.AddSeries();
            upperThresholdSeries.LineFormat.Color = new MigraDocCore.DocumentObjectModel.Color(252, 3, 0);
            upperThresholdSeries.MarkerStyle = MarkerStyle.None;
            upperThresholdSeries.LineFormat.Width = 0.5;

            // seriesTask was just added and holds no points here, so the first test is false. In
            // any split report the else branch runs, and the threshold lines get 401 points even
            // for a shorter last chunk. Its values then fill only the first positions of a
            // 401-point chart.
            if (((seriesTask.Count == chainageDivisionIndex) && chainageGreaterThanKm == true) || chainageGreaterThanKm == false)
            {
                seriesTask.Add(values);

                for (int g = 0; g < values.Count(); g++)
                {
                    lowerThresholdSeries.Add((double)lowerThreshold);
                }

                for (int g = 0; g < values.Count(); g++)
                {
                    upperThresholdSeries.Add((double)upperThreshold);
                }
            }
            else
            {
                seriesTask.Add(values);

                for (int g = 0; g < chainageDivisionIndex; g++)
                {
                    lowerThresholdSeries.Add((double)lowerThreshold);
                }

                for (int g = 0; g < chainageDivisionIndex; g++)
                {
                    upperThresholdSeries.Add((double)upperThreshold);
                }
            }
        }

        /// <summary>
        /// Plots designed cant in dark blue and measured cant in dark green, both scaled by 1000.
        /// When both thresholds are non-zero it adds a red band at designed cant plus each
        /// threshold: designed 120 with threshold 15 gives 135 and 105. The band series are created
        /// after the measured series, so the collection order is designed, measured, upper, lower.
        /// </summary>
        private void AddSeriesForCant(Chart chart, List<ReportObject> values, int lowerThreshold, int upperThreshold, bool chainageGreaterThanKm)
        {
            double[] designedCant = values.Select((elem) => elem.DesignedCant.Value * 1000).ToArray();

            Series designedCantSeries = chart.SeriesCollection.AddSeries();
            designedCantSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.DarkBlue;
            designedCantSeries.MarkerStyle = MarkerStyle.None;
            designedCantSeries.LineFormat.Width = 0.5;

            Series measuredCantSeries = chart.SeriesCollection.AddSeries();
            measuredCantSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.DarkGreen;
            measuredCantSeries.MarkerStyle = MarkerStyle.None;
            measuredCantSeries.LineFormat.Width = 0.5;

            // Full 401-record chunks of a split report and the whole list of an unsplit one take
            // this branch. Only a shorter chunk of a split report reaches the else branch, which
            // differs by padding the measured line.
            if (((values.Count() == chainageDivisionIndex) && chainageGreaterThanKm == true) || chainageGreaterThanKm == false)
            {
                designedCantSeries.Add(values.Select((elem) => elem.DesignedCant.Value * 1000).ToArray());

                if (upperThreshold != 0 && lowerThreshold != 0)
                {
                    Series upperThresholdSeries = chart.SeriesCollection.AddSeries();
                    upperThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
                    upperThresholdSeries.MarkerStyle = MarkerStyle.None;
                    upperThresholdSeries.LineFormat.Width = 0.5;

                    Series lowerThresholdSeries = chart.SeriesCollection.AddSeries();
                    lowerThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
                    lowerThresholdSeries.MarkerStyle = MarkerStyle.None;
                    lowerThresholdSeries.LineFormat.Width = 0.5;

                    // Each band point sits at the designed cant of the same index plus the
                    // threshold, so the band follows the designed curve rather than a constant.
                    double[] tempU = new double[designedCant.Count()];

                    for (int q = 0; q < designedCant.Count(); q++)
                    {
                        tempU[q] = designedCant[q] + upperThreshold;
                    }

                    upperThresholdSeries.Add(tempU);

                    double[] tempL = new double[designedCant.Count()];
                    for (int q = 0; q < designedCant.Count(); q++)
                    {
                        tempL[q] = designedCant[q] + lowerThreshold;
                    }

                    lowerThresholdSeries.Add(tempL);
                }

                measuredCantSeries.Add(values.Select((elem) => elem.MeasuredCant.Value * 1000).ToArray());
            }
            else
            {
                designedCantSeries.Add(values.Select((elem) => elem.DesignedCant.Value * 1000).ToArray());

                if (upperThreshold != 0 && lowerThreshold != 0)
                {
                    Series upperThresholdSeries = chart.SeriesCollection.AddSeries();
                    upperThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
                    upperThresholdSeries.MarkerStyle = MarkerStyle.None;
                    upperThresholdSeries.LineFormat.Width = 0.5;

                    Series lowerThresholdSeries = chart.SeriesCollection.AddSeries();
                    lowerThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
                    lowerThresholdSeries.MarkerStyle = MarkerStyle.None;
                    lowerThresholdSeries.LineFormat.Width = 0.5;

                    double[] tempU = new double[designedCant.Count()];

                    for (int q = 0; q < designedCant.Count(); q++)
                    {
                        tempU[q] = designedCant[q] + upperThreshold;
                    }

                    upperThresholdSeries.Add(tempU);

                    double[] tempL = new double[designedCant.Count()];
                    for (int q = 0; q < designedCant.Count(); q++)
                    {
                        tempL[q] = designedCant[q] + lowerThreshold;
                    }

                    lowerThresholdSeries.Add(tempL);
                }

                // Pads the measured line with blank points up to 401 so the chart keeps the width
                // of a full chunk. With DisplayBlanksAs set to NotPlotted the padding draws
                // nothing. The designed and band series keep the chunk's own length.
                for (int i = 0; i < chainageDivisionIndex; i++)
                {
                    if (i < values.Count())
                    {
                        measuredCantSeries.Add(values.Select((elem) => elem.MeasuredCant.Value * 1000).ToArray()[i]);
                    }
                    else
                    {
                        measuredCantSeries.LineFormat.Visible = true;
                        measuredCantSeries.AddBlank();
                    }
                }
            }
        }

        /// <summary>
        /// Adds four series in order: designed in dark blue, the upper and lower band in red at
        /// designed plus each threshold, and measured in dark green, drawn as designed plus
        /// deviation. The deviation is thus shown around the designed line. For example, designed
        /// 2.0, deviation -1.5 and threshold 3 plot 2.0, 5.0, -1.0 and 0.5. measuredVersine must be
        /// at least as long as designedVersine.
        /// </summary>
        private void AddSeriesForVersineDeviation(Chart chart, double[] designedVersine, double[] measuredVersine, int lowerThreshold, int upperThreshold, bool chainageGreaterThanKm)
        {
            Series designedVersineSeries = chart.SeriesCollection.AddSeries();
            designedVersineSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.DarkBlue;
            designedVersineSeries.MarkerStyle = MarkerStyle.None;
            designedVersineSeries.LineFormat.Width = 0.5;

            Series upperThresholdSeries = chart.SeriesCollection.AddSeries();
            upperThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
            upperThresholdSeries.MarkerStyle = MarkerStyle.None;
            upperThresholdSeries.LineFormat.Width = 0.5;

            Series lowerThresholdSeries = chart.SeriesCollection.AddSeries();
            lowerThresholdSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
            lowerThresholdSeries.MarkerStyle = MarkerStyle.None;
            lowerThresholdSeries.LineFormat.Width = 0.5;

            Series measuredVersineSeries = chart.SeriesCollection.AddSeries();
            measuredVersineSeries.LineFormat.Color = MigraDocCore.DocumentObjectModel.Colors.DarkGreen;
            measuredVersineSeries.MarkerStyle = MarkerStyle.None;
            measuredVersineSeries.LineFormat.Width = 0.5;

            // Same branch rule as AddSeriesForCant: only a short chunk of a split report reaches
            // the else branch, which differs only in padding the measured line.
            if (((designedVersine.Count() == chainageDivisionIndex) && chainageGreaterThanKm == true) || chainageGreaterThanKm == false)
            {
                designedVersineSeries.Add(designedVersine);

                double[] tempU = new double[designedVersine.Count()];

                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    tempU[q] = designedVersine[q] + upperThreshold;
                }

                upperThresholdSeries.Add(tempU);

                double[] tempL = new double[designedVersine.Count()];
                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    tempL[q] = designedVersine[q] + lowerThreshold;
                }

                lowerThresholdSeries.Add(tempL);

                double[] tempM = new double[designedVersine.Count()];
                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    // The measured point is the deviation added to the designed value, not the raw
                    // deviation.
                    tempM[q] = designedVersine[q] + measuredVersine[q];
                }

                measuredVersineSeries.Add(tempM);
            }
            else
            {
                designedVersineSeries.Add(designedVersine);

                double[] tempU = new double[designedVersine.Count()];
                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    tempU[q] = designedVersine[q] + upperThreshold;
                }

                upperThresholdSeries.Add(tempU);

                double[] tempL = new double[designedVersine.Count()];
                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    tempL[q] = designedVersine[q] + lowerThreshold;
                }

                lowerThresholdSeries.Add(tempL);

                double[] tempM = new double[designedVersine.Count()];
                for (int q = 0; q < designedVersine.Count(); q++)
                {
                    tempM[q] = designedVersine[q] + measuredVersine[q];
                }

                // Pads the measured sums to 401 points with blanks; the designed and band series
                // keep the chunk length.
                for (int i = 0; i < chainageDivisionIndex; i++)
                {
                    if (i < tempM.Count())
                    {
                        measuredVersineSeries.Add((tempM)[i]);
                    }
                    else
                    {
                        measuredVersineSeries.LineFormat.Visible = true;
                        measuredVersineSeries.AddBlank();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the category labels: an optional leading label for the first chainage, one entry
        /// per index from 0 to Count-3 that is either a label or a blank, and an optional trailing
        /// label for the last value. Labels are rounded to three decimals and formatted as 0.000.
        /// It expects at least one value, since Last() throws on an empty array; with fewer than
        /// three values the loop adds nothing.
        /// </summary>
        private void AddXSeries(Chart chart, double[] chainageRange, bool chainageGreaterThanKm)
        {
            XSeries valuesInterval = chart.XValues.AddXSeries();

            // The first value gets its own label unless it is a multiple of 0.5. For example, 0.25
            // gives 2.5 % 5 = 2.5 and is labelled 0.250, while 1.5 gives 15 % 5 = 0 and is not.
            if (chainageRange.FirstOrDefault() * 10 % 5 != 0)
            {
                valuesInterval.Add(Math.Round(chainageRange.FirstOrDefault(), 3).ToString("0.000"));
            }

            // The loop stops two short of the end, so the last two values never get an inner
            // label. An inner value is labelled only when ten times it is exactly whole in
            // floating point, and it lies more than 0.03 from the first value and more than 0.04
            // from the last. A value 0.02 past the first therefore stays blank even if it is a
            // multiple of 0.1.
            for (int i = 0; i < chainageRange.Count() - 2; i++)
            {
                if ((chainageRange[i] * 10) % 1 ==0 && (Math.Abs(chainageRange[i] - chainageRange.FirstOrDefault()) > 0.03) && (Math.Abs(chainageRange[i] - chainageRange.Last()) > 0.04))
                {
                    valuesInterval.Add(Math.Round(chainageRange[i], 3).ToString("0.000"));
                }
                else
                { 
                    valuesInterval.AddBlank();
                }
            }

            // The last value is labelled only when it is not a multiple of 0.1: 12.345 gives
            // 123.45 % 1 = 0.45 and is labelled, while 12.5 gives 125 % 1 = 0 and is not.
            if (chainageRange.Last() * 10 % 1 != 0)
            {
                valuesInterval.Add(Math.Round(chainageRange.Last(), 3).ToString("0.000"));               
            }
        }

        /// <summary>
        /// Returns the records as one list when there are at most 401. Otherwise it returns windows
        /// of at most 401 records starting every 400, so each window begins with the last record of
        /// the previous one. For example, 1000 records give windows of 401, 401 and 200; 801
        /// records give 401, 401 and a single record. An empty record list yields one empty chunk.
        /// </summary>
        private List<List<ReportObject>> SplitDataByChainage()
        {
            List<List<ReportObject>> chunks = new List<List<ReportObject>>();
            List<ReportObject> reportObjectSplittedList = reportcontent.RecordList.ToList();

            if (reportObjectSplittedList.Count() > chainageDivisionIndex)
            {
                int startIndex = 0;
                while (startIndex < reportObjectSplittedList.Count())
                {
                    // The length is capped by the remaining count so the final GetRange stays
                    // inside the list.
                    chunks.Add(reportObjectSplittedList.GetRange(startIndex, Math.Min(chainageDivisionIndex, reportcontent.RecordList.Count() - startIndex)));
                    startIndex = startIndex + chainageDivisionIndex - 1; // subtract 1 to make sure there is overlap between chunks if needed
                }
            }
            else
            {
                chunks.Add(reportObjectSplittedList);
            }

            return chunks;
        }

        /// <summary>
        /// For each index it takes the larger of designed plus measured and designed plus
        /// threshold, keeps the largest, and rounds up. The running maximum starts at 0, so the
        /// result is never below 0, and empty arrays give 0. For example, designed [1.2, 3.4],
        /// measured [0.5, -2] and threshold 4 give candidates 5.2 and 7.4 and a result of 8.
        /// </summary>
        private double CalculateMaxValue(double[] designedValues, double[] measuredValues, double threshold)
        {
            double maxValue = 0;
            double tmp = 0;

            for (int i = 0; i < designedValues.Count(); i++)
            {
                if (designedValues[i] + measuredValues[i] > designedValues[i] + threshold)
                {
                    tmp = designedValues[i] + measuredValues[i];
                }
                else
                {
                    tmp = designedValues[i] + threshold;
                }

                if (maxValue < tmp)
                {
                    maxValue = tmp;
                }
            }

            return Math.Ceiling(maxValue);
        }

        /// <summary>
        /// Mirror of CalculateMaxValue, called with the lower threshold. It takes the smaller of
        /// designed plus measured and designed plus threshold, starts from 0 and rounds down, so
        /// the result is never above 0. With the same data and threshold -4 the candidates are -2.8
        /// and -0.6, and the result is -3.
        /// </summary>
        private double CalculateMinValue(double[] designedValues, double[] measuredValues, double threshold)
        {
            double minValue = 0;
            double tmp = 0;

            for (int i = 0; i < designedValues.Count(); i++)
            {
                if (designedValues[i] + measuredValues[i] < designedValues[i] + threshold)
                {
                    tmp = designedValues[i] + measuredValues[i];
                }
                else
                {
                    tmp = designedValues[i] + threshold;
                }

                if (minValue > tmp)
                {
                    minValue = tmp;
                }
            }

            return Math.Floor(minValue);
        }
    }
}
