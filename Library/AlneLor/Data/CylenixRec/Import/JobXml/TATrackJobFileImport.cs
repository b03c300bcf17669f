/*
 * Imports a track job XML file by handing parsing to the inherited ParseFile with the TRACK data
 * source, and refines how the base classifies point records. Records with the UEBERFAHRUNG method,
 * an offline survey method and no classification are sorted by their station result references
 * into topo, layer or unclear maps. The layer map is emptied together with the base records. It is
 * handed to AlternatePointImporter after the base's ParseSpecial step has run.
 */
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Interfaces.Import;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
    /// <summary>
    /// Soll: Liest den Inhalt einer vom TALinkServer exportierten xml-Datei (Trajektorie, Trolleyposition)
    /// in die Datenbank.
    /// </summary>
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    public class TATrackJobFileImport : BasicTAJobFileImport, IJobXmlImport
    {
        /// <summary>
        /// Point records keyed by xml id whose result reference resolves to the Bohrbild result
        /// type; only DoClassification fills it.
        /// </summary>
        private readonly Dictionary<StrID, XmlElement> m_mapPointRecordsLayer = new Dictionary<StrID, XmlElement>(); // Layer = einem festen Arbeitsgang zugeordnet



        /// <summary>
        /// Importiert die angegebene XML-Datei.
        /// </summary>
        /// <param name="pathImportFile">Pfad der gewünschten Xml-Datei.</param>
        /// <param name="datafactory">Die Datenfabrik, deren Datenbank die Datei importiert werden soll.</param>
        /// <param name="importSettings">Einstellungen für den Import. Enthält u. A. den Namen des neuen Jobs</param>
        public bool Import(string pathImportFile, DataFactory datafactory, JobXmlImportSettings importSettings)
        {
            _ImportSettings = importSettings;
            // The settings are stored before this check, but a missing or empty path returns true
            // without touching the database.
            if (string.IsNullOrEmpty(pathImportFile) || !File.Exists(pathImportFile)) return true;
            m_datafactory = datafactory;
            try
            {
                // Parsing runs inside a GroupUpdate scope on the data factory, which is disposed
                // whether ParseFile finishes or throws.
                using (new GroupUpdate(datafactory))
                {
                    ParseFile(pathImportFile, RecMeasDataSource.TRACK, importSettings.DeleteNoLinePointStations);
                }
            }
            catch (Exception)
            {
                // This only stops in an attached debugger; the bare throw hands the original
                // exception and its stack trace on to the caller.
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }

            return true;
        }


        /// <param name="xmlJob">Das Xml-Dokument des gesamten Jobs</param>
        protected override void ParseSpecial(XmlDocument xmlJob)
        {
            base.ParseSpecial(xmlJob);
            // The alternate point import receives the layer records together with the inherited
            // setup, target and trolley maps and the trolley orientations.
            AlternatePointImporter.ImportAlternatePoints(m_datafactory, m_mapPointRecordsLayer, m_mapSetups, m_mapTargets, m_mapTrolleys, TrolleyOrientations); //m_mapPointRecordsLayer ist in dieser Klasse nur belegt.
        }

        protected override void ClearRecords()
        {
            base.ClearRecords();
            // The layer map is reset along with the base records so entries from an earlier parse
            // do not carry into the next import.
            m_mapPointRecordsLayer.Clear();
        }

        /// <summary>
        /// Returns true when the record matches the UEBERFAHRUNG, offline, unclassified case and
        /// was handled here, and false for every other record.
        /// </summary>
        protected override bool DoClassification(StrID xmlId, string strPointName, string strMethod, string strSurveyMethod,
            string strClassification, XmlElement elemPointRecord)
        {
            if (strMethod == TAConstJobXMLConst.XML_ATTR_VALUE_UEBERFAHRUNG &&
                strSurveyMethod == TAConstJobXMLConst.XML_ATTR_VALUE_OFFLINE && strClassification == TAConstJobXMLConst.XML_ATTR_VALUE_NONE)
            {
                if (elemPointRecord.SelectNodes(TAConstJobXMLConst.XPATH_RESULTREF_STATIONERGEBNIS).Count == 0) // Nur Stationen ohne Ergebnis auf ein Layout setzen
                {
                    m_mapPointRecordsTopo[xmlId] = elemPointRecord;
                }
                else
                {
                    XmlNodeList resultrefNodes = elemPointRecord.SelectNodes(TAConstJobXMLConst.XPATH_RESULTREF_STATIONERGEBNIS);
                    bool done = false;
                    // Each result reference is looked up in m_mapCustomTypes and skipped if its id
                    // is not found there. A record whose references are all unknown therefore
                    // lands in no map, yet the method still returns true.
                    foreach (XmlElement resultrefNode in resultrefNodes)
                    {
                        StrID xmlIdRef = (StrID)XmlValues.GetNodeValue(resultrefNode[TAConstJobXMLConst.XML_ATTR_ID_REF]);
                        XmlNode attrSetRef = resultrefNode.SelectSingleNode(TAConstJobXMLConst.XPATH_SETTINGREF_ZIELPUNKTGRUPPE);
                        if (m_mapCustomTypes.TryGetValue(xmlIdRef, out string strType))
                        {
                            switch (strType)
                            {
                                case TAConstJobXMLConst.XML_ATTR_TYPE_RESULT_BOHRBILD:
                                    {
                                        m_mapPointRecordsLayer[xmlId] = elemPointRecord;
                                        done = true;
                                    }
                                    break;

                                // Custom result types mark the record as handled without storing
                                // it in any map.
                                case TAConstJobXMLConst.XML_ATTR_TYPE_RESULT_CUSTOM1:
                                case TAConstJobXMLConst.XML_ATTR_TYPE_RESULT_CUSTOM2:
                                    {
                                        done = true;
                                    }
                                    break;


                                case TAConstJobXMLConst.XML_ATTR_TYPE_RESULT_TOPO:
                                    {
                                        m_mapPointRecordsTopo[xmlId] = elemPointRecord;
                                        done = true;
                                    }
                                    break;
                            }
                            // done is not reset between references, so once any reference has
                            // matched a known case, a later reference of another type no longer
                            // sends the record to the unclear map. That map is keyed by point
                            // name, so duplicate names overwrite.
                            if(!done) m_mapPointRecordsUnclear[(StrName)strPointName] = elemPointRecord;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overrides the inherited flag so it is on for every track import, whatever the file
        /// contains.
        /// </summary>
        public override bool ParseCustomTrolleyOrientations => true;
    }
}
