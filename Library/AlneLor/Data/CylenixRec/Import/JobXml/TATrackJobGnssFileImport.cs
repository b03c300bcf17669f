/*
 * Imports a GNSS track job XML file into a new TRACK job. It resolves the job name and checks the
 * file's first alignment against the project's cant base and reference gauge. It then loads codes,
 * zero-height targets, trolleys and reflectors before any point data. ParseSpecial sorts point
 * records into per-id maps for UEBERFAHRUNG and topo points, which feed the topo and tilt-aware
 * importers together with the station setups read afterwards. Member dictionaries carry this state
 * between steps, so Parse must keep its order, and the stations created are cleaned up and renamed
 * at the end.
 */
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Error;
using AlneLor.Exceptions.Import;
using AlneLor.Interfaces.Import;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using AlneLor.Data.CylenixRec.Misc;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
    public class TATrackJobGnssFileImport : IJobXmlImport
    {
        private JobXmlVersion m_version = new JobXmlVersion("");
        private Dictionary<StrID, Target> m_mapTargets = new Dictionary<StrID, Target>();
        private Dictionary<StrID, BasicStationSetup> m_mapSetups = new Dictionary<StrID, BasicStationSetup>();
        private Dictionary<StrID, string> m_mapTelegram = new Dictionary<StrID, string>();
        /// <summary>
        /// Keyed by point name, so a later record with the same name replaces an earlier one; it is
        /// handed to StationXmlReader.
        /// </summary>
        private readonly Dictionary<StrName, XmlElement> m_mapXmlTargets = new Dictionary<StrName, XmlElement>(); // NodeName --> Node
        /// <summary>
        /// UEBERFAHRUNG records with a GNSS survey method and classification none;
        /// TiltAwarePointImporter consumes them.
        /// </summary>
        private readonly Dictionary<StrID, XmlElement> m_mapXmlPoints = new Dictionary<StrID, XmlElement>(); // ID (i_d-Atttribut) --> Node.
        private readonly Dictionary<StrID, XmlElement> m_mapXmlTopoPoints = new Dictionary<StrID, XmlElement>(); // ID (i_d-Atttribut) --> Node.
        private readonly Dictionary<StrID, XmlElement> m_mapXmlStations = new Dictionary<StrID, XmlElement>(); // ID --> Node
        private Dictionary<StrID, Trolley> m_mapTrollies = new Dictionary<StrID, Trolley>();
        private Dictionary<StrID, SideConfiguration> m_mapReflectors = new Dictionary<StrID, SideConfiguration>();
        private readonly List<XmlElement> m_xmlReferences = new List<XmlElement>();
        protected DataFactory m_datafactory;
        protected Job m_job;
        private JobXmlImportSettings m_importSettings;
        private readonly ErrorContainer m_errors = new ErrorContainer();

        /// <summary>
        /// Fehler beim Import
        /// </summary>
        public ErrorContainer Errors => m_errors;
        /// <summary>
        /// Importiert die angegebene XML-Datei.
        /// </summary>
        /// <param name="pathImportFile">Pfad der gewünschten Xml-Datei.</param>
        /// <param name="datafactory">Die Datenfabrik, deren Datenbank die Datei importiert werden soll.</param>
        /// <param name="importSettings">Einstellungen für den Import. Enthält u. A. den Namen des neuen Jobs</param>
        public bool Import(string pathImportFile, DataFactory datafactory, JobXmlImportSettings importSettings)
        {
            m_importSettings = importSettings;
            if (string.IsNullOrEmpty(pathImportFile) || !File.Exists(pathImportFile))
                return true;
            m_datafactory = datafactory;
            try
            {
                // Parsing runs in a GroupUpdate scope that is disposed on success or failure.
                // Exceptions pass through the catch and are rethrown unchanged after an optional
                // debugger break.
                using (new GroupUpdate(datafactory))
                {
                    Parse(pathImportFile, importSettings.DeleteNoLinePointStations);
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }

            return true;
        }

        private void Parse(string xmlFile, bool deleteNoLinePointStations)
        {
            var xmlText = File.ReadAllText(xmlFile);
            // Setting XmlResolver to null keeps the loader from resolving external DTDs or
            // entities.
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xmlText);


            // The job name is taken in this order: a non-empty name from the settings, else a
            // non-empty name from the file's job info, else the placeholder.
            string jobName = "<unbekannt>";
            if (m_importSettings != null && !string.IsNullOrEmpty(m_importSettings.JobName))
            {
                jobName = m_importSettings.JobName;
            }
            else
            {
                var job = JobInfoReader.ReadJobInfo(doc);
                if (job != null && !string.IsNullOrEmpty(job.JobName))
                {
                    jobName = job.JobName;
                }
            }
            
            RefPointImporter.FindOrCreateRefPointList(m_datafactory, jobName);
            m_version = JobXmlVersionParser.ParseJobInfo(doc, "TrackXmlExport");

            AlignmentParams info4Height = AlignmentReader.ReadFirstAlignment(doc);
            // The first alignment is required. Without it the file counts as corrupt, and with it
            // its track parameters must match the project's cant base and reference gauge.
            if (info4Height == null) throw new ImportException(ImportErrorType.FILE_CORRUPT, "TopoInitPar4HeightInfo missing!");

            var projectSettings = m_datafactory.Settings.BasicProjectSettings;
            if (!info4Height.MatchesTrackParams(projectSettings.CantBase, projectSettings.RefGauge))
            {
                throw new ImportException(ImportErrorType.WRONG_PROJECT_SETTINGS);
            }

            // info4Height is non-null past the check above, so the offset given to the trolley
            // loader is always its ReferenceGauge.
            var heightOffsetGNSS = 1e8;
            if (info4Height != null)
            {
                heightOffsetGNSS = info4Height.ReferenceGauge;
            }

            m_job = m_datafactory.CylenixRecData.MeasureData.CreateJob(jobName, RecMeasDataSource.TRACK);

            // Codes, targets, trolleys and reflectors are loaded into member maps here because the
            // point importers below look records up in them.
            m_mapTelegram = CodeReader.ReadCodes(m_datafactory, doc);
            m_mapTargets = TargetImporter2.LoadZeroHeightTargets(m_datafactory, doc);
            m_mapTrollies = TrolleyImporter.LoadTrolleys(m_datafactory, doc, heightOffsetGNSS);
            m_mapReflectors = ReflectorImporter.LoadReflectors(m_datafactory, doc);
            if (m_mapTrollies.Count < 1)
            {
                throw new ImportException(ImportErrorType.MISSING_TROLLEY_DATA);
            }


            // Fills the point maps before stations are read, since StationXmlReader is given the
            // name map built here.
            ParseSpecial(doc);

            var listBeforeCleanUp = m_job.Stations; // Merken zum Geu-Bereich-Ändern

            var parser = new StationXmlReader(m_datafactory, m_job, m_mapXmlTargets, m_mapTargets);
            // Station setups keyed by id feed both the topo and the tilt-aware import, so they
            // must be read before either runs.
            m_mapSetups = parser.ReadStationSetups(doc);
            List<Station> createdStations = parser.Stations;

            GnssTopoPointParser.ParseAllTopoPoints(m_datafactory, m_mapXmlTopoPoints, m_mapSetups, m_mapTargets);

            // The tilt-aware import runs only when ParseSpecial found at least one qualifying
            // UEBERFAHRUNG record.
            if (m_mapXmlPoints.Count > 0)
            {
                TiltAwarePointImporter.ImportTiltAwarePoints(m_datafactory, m_mapXmlPoints, m_mapSetups, m_mapTargets, m_mapTrollies, m_mapReflectors);
            }

            // Cleanup is limited to stations created by this import; its result and the station
            // list taken before reading are passed to RenameStations.
            var removableStations = StationHelper.CleanupStations(createdStations, deleteNoLinePointStations);
            StationHelper.RenameStations(removableStations, listBeforeCleanUp);
        }

        private void ParseSpecial(XmlDocument doc)
        {
            m_mapXmlTargets.Clear();
            m_mapXmlStations.Clear();
            m_mapXmlPoints.Clear();
            m_mapXmlTopoPoints.Clear();

            foreach (XmlElement element in doc.DocumentElement.SelectNodes(GnssTrackAndLinkJobXMLConst.XPATH_JOB_DATA_POINTRECORD))
            {
                StrID xmlId = (StrID)element.GetAttribute(GnssTrackAndLinkJobXMLConst.XML_ATTR_ID);
                // An id that Convert cannot read as a base-16 Int32 throws here, which aborts the
                // import through the rethrow in Import.
                var s = Convert.ToInt32((string)xmlId, 16);   // Convert.ToInt32("1e", 16) == 30

                StrName strPointName = (StrName)XmlValues.GetNodeValue(element[GnssTrackAndLinkJobXMLConst.XML_ELEMENT_NAME]);
                // Records without a name, or for which XmlValueReader.boq returns true, are
                // skipped before they reach any map.
                if (string.IsNullOrEmpty((string)strPointName) || XmlValueReader.boq(element)) continue;

                m_xmlReferences.Add(element);

                m_mapXmlTargets[strPointName] = element;

                string strMethod = XmlValues.GetNodeValue(element[GnssTrackAndLinkJobXMLConst.XML_POINTRECORD_SELECT_METHOD]);
                string strSurveyMethod = XmlValues.GetNodeValue(element[GnssTrackAndLinkJobXMLConst.XML_POINTRECORD_SELECT_SURVEYMETHOD]);
                string strClassification = XmlValues.GetNodeValue(element[GnssTrackAndLinkJobXMLConst.XPATH_MESSUNG_CLASSIFICATION]);
                // UEBERFAHRUNG and UEBERFAHRUNG_GNSS records with a GNSS survey method and
                // classification none go to the tilt-aware map and skip the topo test. TOPO
                // records with a GNSS survey method go to the topo map. All others stay only in
                // the name map.
                if ((strMethod == GnssTrackAndLinkJobXMLConst.XML_ATTR_VALUE_UEBERFAHRUNG ||
                        strMethod == GnssTrackAndLinkJobXMLConst.XML_ATTR_VALUE_UEBERFAHRUNG_GNSS) &&
                        ContainsGnssSurveyMethod(strSurveyMethod) &&
                        strClassification == GnssTrackAndLinkJobXMLConst.XML_ATTR_VALUE_NONE)
                {
                    m_mapXmlPoints[xmlId] = element;
                    continue;
                }

                if (strMethod == GnssTrackAndLinkJobXMLConst.XML_ATTR_VALUE_TOPO && ContainsGnssSurveyMethod(strSurveyMethod))
                {
                    m_mapXmlTopoPoints[xmlId] = element;
                }
            }
        }

        /// <summary>
        /// A substring test that is true as soon as any entry of GNSS_SURVEY_METHODS occurs
        /// anywhere in the given string, so combined method strings match; it returns false when
        /// the list is empty.
        /// </summary>
        private static bool ContainsGnssSurveyMethod(string strSurveyMethod)
        {
            foreach (string surveyMethod in GnssTrackAndLinkJobXMLConst.GNSS_SURVEY_METHODS)
            {
                if (strSurveyMethod.Contains(surveyMethod)) return true;
            }
            return false;
        }
    }
}
