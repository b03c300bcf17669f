using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using AlneLor;
using AlneLor.Data.Common.Mem;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.CylenixRec.Import.JobXml;
using AlneLor.Exceptions.Import;
using AlneLor.Interfaces.Import;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class TaJobXmlTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alncyl_" + Path.GetRandomFileName() + ".xml");

        /// <summary>
        /// The in-memory equipment factory with an in-memory reference point store.
        /// </summary>
        private class GeoFactory : MemFactory
        {
            public GeoFactory() { m_GeoData = new MemGeoData(); }
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        // A TA job file is detected as such, its project type read; the TA import takes the job
        // name of the settings, finds or makes the job's reference point list and stops at the
        // hidden path of the job file's version.
        [Fact]
        public void TaJobImportRunsToTheHiddenVersionPath()
        {
            File.WriteAllText(_file, "<TrackProject><Info name=\"BRIMETO_ACCESS\"/>" +
                "<ProjectType><ProjectType>CylenixRec</ProjectType></ProjectType></TrackProject>");
            Assert.Equal(JobXmlType.TA_Rec, JobXmlDetector.GetJobXmlType(_file));
            var doc = new System.Xml.XmlDocument();
            doc.Load(_file);
            Assert.Equal(ProjectType.GEDOREC, Assert.Single(JobXmlAnalyzer.ParseProjectTypes(doc)));

            var e = Assert.Throws<XPathException>(() => new TAJobFileImport().Import(_file, new GeoFactory(), new JobXmlImportSettings("J1", 0.15, false, false)));
            Assert.Contains("JobXmlVersionParser.ParseJobInfo", e.StackTrace);
        }

        // the GNSS imports refuse a file without its first alignment (cant base, reference gauge)
        // before they make a job
        [Theory]
        [InlineData(typeof(TAJobGnssFileImport))]
        [InlineData(typeof(TATrackJobGnssFileImport))]
        public void GnssImportsRefuseAFileWithoutAnAlignment(Type import)
        {
            File.WriteAllText(_file, "<TrackProject><Info name=\"BRIMETO_ACCESS\"/><TrackCombo Empty=\"true\"/></TrackProject>");
            var importer = (IJobXmlImport)Activator.CreateInstance(import);
            var e = Assert.Throws<ImportException>(() => importer.Import(_file, new GeoFactory(), new JobXmlImportSettings("J1", 0.15, false, false)));
            Assert.Equal(ImportErrorType.FILE_CORRUPT, e.ErrorType);
        }

        // The point source reads the coordinate records it claims with the job's point record
        // parser; its element names are hidden, so the backsight is kept under the record's name
        // with undefined coordinates (neither coordinate element is found)
        [Fact]
        public void PointSourceKeepsACoordinateRecordUpToItsHiddenNames()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<PointRecord><PtName>P1</PtName></PointRecord>");
            var source = new IPointSource();
            Assert.True(source.DoClassification((StrID)"1", (StrName)"P1", "Named_Coords", "", "", doc.DocumentElement));
            source.FoundAllRecords(doc);
            Backsight backsight = Assert.Single(source.FindPointWithName("P1").Items);
            Assert.True(double.IsNaN(backsight.Northing) && double.IsNaN(backsight.Easting));
        }

        // a station without the job's combined scale factor takes the height record with the next
        // lower hex id
        [Theory]
        [InlineData("1F", "10")]
        [InlineData("FF", "20")]
        [InlineData("0A", null)]
        public void StationScaleFallsBackToTheNextLowerHexId(string id, string expected)
        {
            var heights = new Dictionary<StrID, HeightLoader.HeightRecord>();
            foreach (string key in new[] { "20", "0A", "10" })
                heights[(StrID)key] = new HeightLoader.HeightRecord { Id = (StrID)key };
            var importer = new JobStationImporter(new Dictionary<StrID, Totalstation>(), new Dictionary<StrID, Weather>(), null,
                new Dictionary<StrID, DirectionReader.DirectionRecord>(), heights);
            StrID previous = importer.FindPreviousId((StrID)id);
            Assert.Equal(expected, previous == null ? null : (string)previous);
        }
    }
}
