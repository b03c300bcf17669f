/*
 * Tests the file importers on small files written to fresh temporary directories. The cases cover
 * recognising a CYLENIX_REC measure file by a marker near its start, reading trolley dimensions
 * from an ini-style settings file, profiler body parameters from XML, and a trolley calibration
 * from XML only for the named trolley. Importers get a MemFactory, so the objects they create stay
 * in memory.
 */
using System.IO;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Import;
using AlneLor.Data.Cylenix.Import;
using AlneLor.Data.Cylenix.Mem;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class ImportTests
    {
        /// <summary>
        /// Each call makes its own random directory, so tests can reuse fixed file names without
        /// clashing.
        /// </summary>
        private static string Write(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), "alncyl_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// Found when the marker line directly follows the declaration. A line break inside the
        /// marker, or 50 extra blank lines before it, leaves the file unrecognised.
        /// </summary>
        [Theory]
        [InlineData("<Job><Meas>CYLENIX_REC</Meas>", 0, true)]
        [InlineData("<Job><Meas>\nCYLENIX_REC</Meas>", 0, false)]
        [InlineData("<Job><Meas>CYLENIX_REC</Meas>", 50, false)]
        public void RecMeasureFileIsKnownByItsMarkerLineInTheHead(string marker, int linesBefore, bool expected)
        {
            // With linesBefore 0 the text is the declaration, one line break, the marker line and
            // the closing tag.
            string file = Write("m.xml", "<?xml version=\"1.0\"?>" + new string('\n', linesBefore) + "\n" + marker + "</Job>");
            var importer = new CylenixRecImporter(null);
            Assert.Equal(expected, importer.OpenMeasureFile(file));
            // Closing succeeds whether or not the open recognised the file.
            Assert.True(importer.CloseMeasureFile());
        }

        [Fact]
        public void TrolleyImportReadsTheTrolleyDimensionsOfASettingsFile()
        {
            // The name is the file name without its extension (T7). Bot_High gives the fixed-side
            // horizontal offset with its trailing comment ignored, Top_High the fixed-side
            // vertical one, and Top_Stat the moving-side vertical one.
            string file = Write("T7.trl", "[Stations]\nBot_High=0.215 ; comment\nTop_High=1.805\nBot_Stat=0.1\nTop_Stat=0.9\nLow_High=0.5\nLvl_High=1.2\n[GEOCOM]\nhc=0.3\n");
            Trolley trolley = new TrolleyImport(new MemFactory()).Import(file, TrolleySystem.GEDOREC, false, null);
            Assert.Equal("T7", trolley.Name);
            Assert.Equal(0.215, trolley.FixSideHorOffset);
            Assert.Equal(1.805, trolley.FixSideVertOffset);
            Assert.Equal(0.9, trolley.MovingSideVertOffset);
        }

        [Fact]
        public void XmlProfilerImportReadsTheBodyParameters()
        {
            // The name comes from the body element. hb becomes DeltaChainage, interval
            // DeltaDistance and ha DeltaHeight, and the trolley passed in is kept.
            string file = Write("p.xml", "<profilogram><parameters><scale>1</scale><body interval=\"0.25\" ha=\"0.4\" hb=\"0.05\" hbtop=\"0.6\" draftgrip=\"0.02\"/></parameters></profilogram>");
            var trolley = new MemTrolley();
            Profiler profiler = new XmlProfilerImport(new MemFactory()).Import(file, trolley);
            Assert.Equal("body", profiler.Name);
            Assert.Equal(0.05, profiler.DeltaChainage);
            Assert.Equal(0.25, profiler.DeltaDistance);
            Assert.Equal(0.4, profiler.DeltaHeight);
            Assert.Same(trolley, profiler.Trolley);
        }

        [Fact]
        public void TrolleyCalibrationIsImportedOnlyForTheNamedTrolley()
        {
            // The file names trolley T7 and carries 0.003 as the MasterAngle of GaugeCalibration,
            // the value asserted as InclinationCalib below.
            string file = Write("c.xml", "<Trolleydata><Trolleyname>T7</Trolleyname><Inclinationsensor MasterAngle=\"0.1\" SlaveAngle=\"0.2\"/><GaugeCalibration MasterAngle=\"0.003\"/></Trolleydata>");
            var trolley = new MemTrolley { Name = "T7" };
            TrolleyCalibration calibration = new TrolleyXmlCalibImport(new MemFactory()).Import(file, trolley);
            Assert.Same(trolley, calibration.Trolley);
            Assert.Equal(0.003, calibration.InclinationCalib);
            // For a trolley with another name, the same file gives no calibration.
            Assert.Null(new TrolleyXmlCalibImport(new MemFactory()).Import(file, new MemTrolley { Name = "T8" }));
        }
    }
}
