/*
 * Writes the measurement body of the report into the document's last section: a paragraph listing
 * the tolerance ranges for the chosen speed, then a nine-column table with one row per
 * ReportObject. Each measured value arrives in metres, is shown in millimetres to one decimal, and
 * is printed in red when it lies outside its tolerance from ThresholdElement. Null or NaN values
 * print as a dash. DefineTables drives both parts in order and needs the section built by
 * PdfDocumentCreator.
 */
using System;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

namespace OBVALIA
{
    internal class PdfTable
    {
        internal PdfTable(ReportContent reportcontent, ThresholdElement thresholdValues)
        {
            this.thresholdElement = thresholdValues;
            this.reportcontent = reportcontent;
        }

        private ReportContent reportcontent;
        private ThresholdElement thresholdElement = new ThresholdElement();

        internal void DefineTables(Document document, string title)
        {
            // The body opens with an empty centered paragraph before the tolerance text.
            document.LastSection.AddParagraph().Format.Alignment = ParagraphAlignment.Center;
            var p = document.LastSection.AddParagraph();

            AddBasicInformation(p);
            AddTable(document, reportcontent);
        }

        private void AddBasicInformation(Paragraph p)
        {
            p.AddFormattedText($"Tolerancje parametrów dla prędkości: {reportcontent.Speed.ToString()} km/h", "Heading3");
            p.AddLineBreak();

            // Gauge tolerance is asymmetric: narrowing is printed as a negative lower bound and
            // widening as the upper bound, so narrowing 5 and widening 10 read as -5 < ... < 10.
            p.AddFormattedText($"-{thresholdElement.NarrowingThreshold.ToString()} < Szerokość < {thresholdElement.WideningThreshold.ToString()}", "Heading4");
            p.AddLineBreak();

            // The cant line appears only when a cant tolerance exists; the table uses the same
            // condition to decide whether cant cells are checked.
            if (thresholdElement.RelativeCantThreshold != null)
            {
                p.AddFormattedText($"-{thresholdElement.RelativeCantThreshold.ToString()} < Przechyłka < {thresholdElement.RelativeCantThreshold.ToString()}", "Heading4");
                p.AddLineBreak();
            }

            // The remaining parameters share one symmetric bound, printed as -x < name < x.
            p.AddFormattedText($"-{thresholdElement.VerticalWavinessThreshold.ToString()} < Nierówność pionowa < {thresholdElement.VerticalWavinessThreshold.ToString()}", "Heading4");
            p.AddLineBreak();

            p.AddFormattedText($"-{thresholdElement.HorizontalWavinessThreshold.ToString()} < Nierówność pozioma < {thresholdElement.HorizontalWavinessThreshold.ToString()}", "Heading4");
            p.AddLineBreak();

            p.AddFormattedText($"-{thresholdElement.TwistThreshold.ToString()} < Wichrowatość < {thresholdElement.TwistThreshold.ToString()}", "Heading4");
            p.AddLineBreak();

            p.AddFormattedText($"-{thresholdElement.GradientThreshold.ToString()} < Gradient toru < {thresholdElement.GradientThreshold.ToString()}", "Heading4");
            p.AddLineBreak();

            p.AddText("\n");
        }

        private void AddTable(Document document, ReportContent reportcontent)
        {
            Table table = document.LastSection.AddTable();
            table.Borders.Visible = true;

            // Widths in points: column 0 is 75, columns 3 to 6 (left and right waviness) are 35,
            // the rest 60, for 455 in total.
            for (int i = 0; i < 9; i++)
            {
                var column = table.AddColumn(i);
                column.Format.Alignment = ParagraphAlignment.Center;
                column.Width = 60;

                if (i == 0)
                {
                    column.Width = 75;
                }

                if (i >= 3 && i <= 6)
                {
                    column.Width = 35;
                }
            }

            table.Rows.Height = 10;
            // Two header rows: single-value columns merge down across both, while each waviness
            // heading spans a left and a right sub-column in the second row.
            var row = table.AddRow();
            var row2 = table.AddRow();

            row.VerticalAlignment = VerticalAlignment.Center;

            row.Borders.Width = 0.7;
            row2.Borders.Width = 0.7;
            row.Shading.Color = new Color(192, 192, 192);
            row2.Shading.Color = new Color(192, 192, 192);
            // HeadingFormat repeats both header rows at the top of each page the table continues
            // onto.
            row.HeadingFormat = true;
            row2.HeadingFormat = true;
            row.Format.Font.Name = "Arial";
            row2.Format.Font.Name = "Arial";
            row.Format.Font.Bold = true;
            row2.Format.Font.Bold = true;
            row.Format.Font.Size = 8;
            row2.Format.Font.Size = 8;

            row.Cells[0].AddParagraph("Kilometraż\n[km]");
            row.Cells[0].MergeDown = 1;

            row.Cells[1].AddParagraph("Szerokość\n[mm]");
            row.Cells[1].MergeDown = 1;
            row.Cells[2].AddParagraph("Przechyłka [mm]");
            row.Cells[2].MergeDown = 1;

            // MergeRight = 1 makes cell 3 span columns 3-4 and cell 5 span columns 5-6, above the
            // left/right labels.
            row.Cells[3].MergeRight = 1;
            row.Cells[5].MergeRight = 1;

            row.Cells[3].AddParagraph("Nierówność pionowa [mm]\n");
            row2.Cells[3].AddParagraph("Lewa");
            row2.Cells[4].AddParagraph("Prawa");

            row.Cells[5].AddParagraph("Nierówność pozioma [mm]");
            row2.Cells[5].AddParagraph("Lewa");
            row2.Cells[6].AddParagraph("Prawa");

            row.Cells[7].AddParagraph("Wichrowatość [‰]");
            row.Cells[7].MergeDown = 1;

            row.Cells[8].AddParagraph("Gradient [mm]");
            row.Cells[8].MergeDown = 1;

            // Iterates the field; DefineTables passes that same object as the parameter.
            foreach (ReportObject reportObject in this.reportcontent.RecordList)
            {
                var row3 = table.AddRow();
                // Row indices are zero-based and include the two header rows, so the first data
                // row (index 2) is shaded, then every second row after it.
                if (row3.Index % 2 == 0)
                {
                    row3.Shading.Color = new Color(236, 236, 236);
                }

                row3.Format.Font.Size = 8;
                row3.VerticalAlignment = VerticalAlignment.Center;
                // Chainage is in metres and printed as kilometres to four decimals, e.g. 12345.6 m
                // becomes 12.3456; N4 also adds culture-specific group separators.
                string szane =  (Math.Round(reportObject.Chainage / 1000, 4).ToString("N4"));
                row3.Cells[0].AddParagraph(szane);
                // Gauge has its own check because its bounds differ by direction.
                AddGaugeCell(row3, reportObject.DeltaGauge, 1, thresholdElement.WideningThreshold, thresholdElement.NarrowingThreshold);

                if (thresholdElement.RelativeCantThreshold != null)
                {
                    AddCell(row3, reportObject.DeltaCant, 2, (double)thresholdElement.RelativeCantThreshold);
                }
                else
                {
                    // Without a cant tolerance the cell is formatted unchecked; a null DeltaCant
                    // is shown as "-", as in AddCell.
                    var szane2 = reportObject.DeltaCant == null ? "-" : (Math.Round((double)reportObject.DeltaCant * 1000, 1).ToString("N1"));
                    row3.Cells[2].AddParagraph(szane2);
                }

                AddCell(row3, reportObject.VerticalVersaineDeviationLeft, 3, thresholdElement.VerticalWavinessThreshold);
                AddCell(row3, reportObject.VerticalVersaineDeviationRight, 4, thresholdElement.VerticalWavinessThreshold);
                AddCell(row3, reportObject.HorizontalVersaineDeviationLeft, 5, thresholdElement.HorizontalWavinessThreshold);
                AddCell(row3, reportObject.HorizontalVersaineDeviationRight, 6, thresholdElement.HorizontalWavinessThreshold);
                AddCell(row3, reportObject.Twist, 7, thresholdElement.TwistThreshold);
                AddCell(row3, reportObject.Gradient, 8, thresholdElement.GradientThreshold);
            }
        }

        /// <summary>
        /// Writes one value into a cell in millimetres: the metre value is multiplied by 1000,
        /// rounded to one decimal and coloured red when its magnitude exceeds the threshold. Every
        /// column uses this scaling, twist included. E.g. threshold 6: 0.0061 gives 6.1 in red,
        /// 0.0059 gives 5.9 in black.
        /// </summary>
        private static void AddCell(Row row, double? value, int cellNumber, double thresholdValue)
        {
            if (value == null)
            {
                row.Cells[cellNumber].AddParagraph("-");
                return;
            }

            // Without this check NaN would compare false against the threshold and be printed as
            // text.
            if (double.IsNaN((double)value))
            {
                row.Cells[cellNumber].AddParagraph("-");
                return;
            }

            if (Math.Abs((double)value * 1000) > thresholdValue)
            {
                var szane = Math.Round((double)value * 1000, 1).ToString("N1"); // from [m] to [mm]
                row.Cells[cellNumber].AddParagraph(szane).Format.Font.Color = Colors.Red;
            }
            else
            {
                var szane2 = Math.Round((double)value * 1000, 1).ToString("N1"); // from [m] to [mm]
                row.Cells[cellNumber].AddParagraph(szane2);
            }
        }

        /// <summary>
        /// Like AddCell but with separate bounds: red when the millimetre value is above the
        /// widening threshold or below minus the narrowing threshold. E.g. widening 10, narrowing
        /// 5: 0.008 gives 8.0 in black, -0.006 gives -6.0 in red.
        /// </summary>
        private static void AddGaugeCell(Row row, double? value, int cellNumber, double thresholdWideningValue, double thresholdNarrowingValue)
        {
            if (value == null)
            {
                row.Cells[cellNumber].AddParagraph("-");
                return;
            }

            if (double.IsNaN((double)value))
            {
                row.Cells[cellNumber].AddParagraph("-");
                return;
            }

            if ((double)value * 1000 > thresholdWideningValue || (double)value * 1000 < thresholdNarrowingValue * -1)
            {
                var szane = Math.Round((double)value * 1000, 1).ToString("N1"); // from [m] to [mm]
                row.Cells[cellNumber].AddParagraph(szane).Format.Font.Color = Colors.Red;
            }
            else
            {
                var szane2 = Math.Round((double)value * 1000, 1).ToString("N1"); // from [m] to [mm]
                row.Cells[cellNumber].AddParagraph(szane2);
            }
        }
    }
}
