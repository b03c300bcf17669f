/*
 * Tests the job XML helpers. The cases cover type detection from the Info name attribute, the
 * analyzer's lists of project types, stations and GNSS points, the first alignment, the
 * weather-corrected slope distance, sorting of gauge calibration results by time, and reading an
 * observation record's grid. Most tests parse an inline string through Doc; the detector test
 * reads a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Comparer;
using AlneLor.Data.Cylenix.Calibration.Mem;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Mem;
using Xunit;

namespace Tests.AlneLorCylenix
{
    public class JobXmlTests
    {
        private static XmlDocument Doc(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// CYLENIX_REC and BRIMETO_ACCESS map to their job types. Any other name, or a missing name
        /// attribute (null case), gives Unknown.
        /// </summary>
        [Theory]
        [InlineData("CYLENIX_REC", JobXmlType.CYLENIX_Rec)]
        [InlineData("BRIMETO_ACCESS", JobXmlType.TA_Rec)]
        [InlineData("OTHER", JobXmlType.Unknown)]
        [InlineData(null, JobXmlType.Unknown)]
        public void DetectorClassifiesAJobByItsSoftwareName(string software, JobXmlType expected)
        {
            string info = software == null ? "<Info/>" : "<Info name=\"" + software + "\"/>";
            string file = Path.Combine(Path.GetTempPath(), "alncyl_" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<TrackProject>" + info + "</TrackProject>");
            Assert.Equal(expected, JobXmlDetector.GetJobXmlType(file));
        }

        [Fact]
        public void AnalyzerReadsProjectTypesStationsGnssPointsAndAlignment()
        {
            // Type entries are trimmed and matched without case, so both CylenixTrack spellings
            // give one GEDOTRACK, the empty entry adds none, and the Trackbar record adds
            // TRACKBAR. Of the stations, only the unmarked one with a GNSS fixed solution yields a
            // point (G1). The first TrackCombo is marked Empty, so the alignment comes from the
            // second.
            XmlDocument doc = Doc(@"<TrackProject>
  <ProjectType><ProjectType> CylenixTrack </ProjectType></ProjectType>
  <ProjectType><ProjectType>tracksurvey</ProjectType></ProjectType>
  <ProjectType><ProjectType>cylenixtrack</ProjectType></ProjectType>
  <ProjectType><ProjectType/></ProjectType>
  <Trackbar><TrackbarRecords><TrackbarRecord/></TrackbarRecords></Trackbar>
  <SetupSerialize><Serialize><Name>S1</Name></Serialize><Serialize><Name>S2</Name></Serialize></SetupSerialize>
  <Station><SolutionType>GNSS fixed</SolutionType><Point>G1</Point></Station>
  <Station Empty=""true""><SolutionType>GNSS</SolutionType><Point>G2</Point></Station>
  <Station><SolutionType>Resection</SolutionType><Point>T1</Point></Station>
  <TrackCombo Empty=""true""><TrackComboData><TrackComboElement><Measured>1.0</Measured></TrackComboElement></TrackComboData></TrackCombo>
  <TrackCombo><TrackComboData><TrackComboElement><Measured>1.435</Measured><Reduced>1.5</Reduced><DirectReading>true</DirectReading></TrackComboElement></TrackComboData></TrackCombo>
</TrackProject>");
            var types = JobXmlAnalyzer.ParseProjectTypes(doc);
            // Sorted because the test does not rely on the order in which the analyzer returns the
            // types.
            types.Sort();
            // Four named entries give three distinct types; the repeated spelling is not listed
            // twice.
            Assert.Equal(new List<ProjectType> { ProjectType.GEDOTRACK, ProjectType.TRACKBAR, ProjectType.TRACKSURVEY }, types);
            Assert.Equal(new[] { "S1", "S2" }, JobXmlAnalyzer.ParseStationList(doc));
            Assert.Equal(new[] { "G1" }, JobXmlAnalyzer.ParseGnssPoints(doc));

            AlignmentParams alignment = AlignmentReader.ReadFirstAlignment(doc);
            Assert.Equal(1.435, alignment.ReferenceGauge);
            Assert.Equal(1.5, alignment.CantBase);
            Assert.True(alignment.IsEnabled);
            // a missing height is the 1e8 "not read" value
            Assert.Equal(1e8, alignment.Tolerance);

            var info = new JobXmlInfo { ProjectTypes = types };
            // For these three types the count of different rec project types is 2.
            Assert.Equal(2, info.CountDifferentRecProjectTypes());
        }

        /// <summary>
        /// Only the weather's ppm changes the distance. No weather, or a weather without ppm,
        /// leaves 100.0 as is; ppm 20 gives 100 × (1 + 20e-6) = 100.002, compared to 9 decimals.
        /// </summary>
        [Fact]
        public void CorrectedSlopeDistanceAppliesOnlyAUserPpm()
        {
            Assert.Equal(100.0, Utils.GetCorrectedSD(100.0, null));
            var weather = new MemWeather();
            // the short Init leaves ppm unset
            weather.Init(1013.0, 20.0, RefractionType.NONE, 1.0, 0.13, true);
            Assert.Equal(100.0, Utils.GetCorrectedSD(100.0, weather));
            weather.Ppm = 20.0;
            Assert.Equal(100.002, Utils.GetCorrectedSD(100.0, weather), 9);
        }

        [Fact]
        public void CalibrationResultsSortByTimestamp()
        {
            // The two results differ only in their timestamps, so the order after sorting depends
            // on the comparer alone: the earlier one comes first.
            var late = new MemGaugeCalibrationResult("s", new DateTime(2020, 5, 2), 0, 0, 1, 1.435, 0, 1.435, 1.5);
            var early = new MemGaugeCalibrationResult("s", new DateTime(2019, 1, 1), 0, 0, 1, 1.435, 0, 1.435, 1.5);
            var list = new List<GaugeCalibrationResult> { late, early };
            list.Sort(new GaugeCalibResultTimeComparer());
            Assert.Same(early, list[0]);
        }

        // a point record's grid position is read from its coordinate child "P", as the job's
        // backsight and reference point records keep theirs
        [Fact]
        public void ObservationRecordReadsItsGridFromTheCoordinateChild()
        {
            XmlDocument doc = Doc("<PointRecord><P><East>10.5</East><North>20.25</North><Elevation>3</Elevation></P></PointRecord>");
            var grid = ObservationRecordReader.ReadObservationRecord(doc.DocumentElement).Grid;
            // The elevation written as 3 in the XML is compared as the double 3.0.
            Assert.Equal(new[] { 10.5, 20.25, 3 }, new[] { grid.East, grid.North, grid.Elevation });
        }
    }
}
