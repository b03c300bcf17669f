/*
 * Writes axis, cant, gauge extension, vertical alignment and reference point files from in-memory
 * elements into a fresh temp directory, then compares the lines read back against fixed-width
 * text. Each file type has its own column widths and decimal separator. A second test checks that
 * an empty element list makes the axis and cant writers return false and create no file.
 */
using System.Collections.Generic;
using System.IO;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class WriterTests
    {
        /// <summary>
        /// The name is random, so runs never share a directory. The tests do not delete it.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "alncyl_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void WritersSaveAxisCantGaugeVerticalAndRefPointFilesInTheirFormats()
        {
            string dir = TempDir();
            var axis = new List<AxisElement> {
                new MemAxisElement(AxisType.STRAIGHTLINE, 0.0, 1000.0, 2000.0, 50.0, 100.0, 0.0, 0.0, 0.0, 0.0),
                new MemAxisElement(AxisType.CHAINAGEJUMP, 100.0, 1070.71, 2070.71, 50.0, 0.0, 0.0, 0.0, 0.0, 150.0) };
            Assert.True(new AxisWriter(axis, "A1").Save(dir));
            string[] axs = File.ReadAllLines(Path.Combine(dir, "A1.axs"));
            // Two elements give three lines, so the first line is not an element and the elements
            // start at index 1.
            Assert.Equal(3, axs.Length);
            // The element's type is written as its integer value in the fifth column, between the
            // direction and the length.
            Assert.Equal("     0.000000;   1000.000000;   2000.000000;  50.00000000;" + (int)AxisType.STRAIGHTLINE + ";  100.000000;     0.0000;     0.0000", axs[1]);
            // a chainage jump writes its new chainage in the length column
            Assert.Equal("  150.000000", axs[2].Split(';')[5]);

            var cantElement = new MemCantElement();
            cantElement.Init(null, 12.5, -0.75, 0.0125, 0.75, 0.0, 80.0, RampType.LINEAR);
            string cnt = Path.Combine(dir, "c.cnt");
            Assert.True(new CantWriter(new List<CantElement> { cantElement }, "c").Save(cnt));
            // This file uses a comma as decimal separator, while the axis file uses a point. The
            // 80.0 given to Init does not appear in the line.
            Assert.Equal("     12,500000;-0,7500; 0,0125; 0,7500; 0,0000;" + (int)RampType.LINEAR, File.ReadAllLines(cnt)[0]);

            var gauge = new MemGaugeExt();
            new MemGaugeExtElement().Init(gauge, 5.0, 0.01, 0.02);
            string ges = Path.Combine(dir, "g.ges");
            Assert.True(new GaugeExtWriter(gauge.Elements, "g").Save(ges));
            // One element gives exactly one line, with four decimals per value.
            Assert.Equal(new[] { "      5.0000; 0.0100; 0.0200" }, File.ReadAllLines(ges));

            var vertical = new MemVertAlign();
            foreach (double[] v in new[] { new[] { 0.0, 100.0, 0.0 }, new[] { 50.0, 101.0, 5000.0 }, new[] { 100.0, 100.5, 0.0 } })
                new MemVertAlignElement().Init(vertical, v[0], v[1], v[2]);
            string v06 = Path.Combine(dir, "v.v06");
            Assert.True(new VerticalAlignmentWriter(vertical.Elements, "v").Save(v06));
            string[] lines = File.ReadAllLines(v06);
            // Three elements give a first line of "2".
            Assert.Equal("2", lines[0]);
            Assert.Equal("      50.000000;      101.000000;    5000.000000", lines[2]);
            // the last element has no radius: 999 stands in its place
            Assert.Equal("     999.000000", lines[3].Split(';')[2]);

            var refPoints = new MemRefPointList();
            // RP1 has NaN as one coordinate and the code "K7".
            new MemRefPoint().Init(refPoints, "RP1", "K7", "", 0.0, 10.0, double.NaN, 3.25, true);
            new MemRefPoint().Init(refPoints, "RP2", "", "", 0.0, 1.0, 2.0, 3.0, true);
            string rpt = Path.Combine(dir, "r.txt");
            // The factor 1000 scales the values, so 10.0 is written as 10000,000 and 3.25 as
            // 3250,000. The bool array selects points by position, so RP2, marked false, is not
            // written.
            Assert.True(new RefPointListWriter(refPoints, 1000.0, ";", ",").SaveRefPoints(rpt, new[] { true, false }));
            // a NaN coordinate keeps its column empty, the code follows, unchecked points are left out
            Assert.Equal(new[] { "RP1;10000,000;;3250,000;K7" }, File.ReadAllLines(rpt));
        }

        [Fact]
        public void WritersWriteNoFileForAnEmptyList()
        {
            string file = Path.Combine(TempDir(), "empty.axs");
            // Both writers are given the same path, and neither may create it.
            Assert.False(new AxisWriter(new List<AxisElement>(), "empty").Save(file));
            Assert.False(new CantWriter(new List<CantElement>(), "empty").Save(file));
            Assert.False(File.Exists(file));
        }
    }
}
