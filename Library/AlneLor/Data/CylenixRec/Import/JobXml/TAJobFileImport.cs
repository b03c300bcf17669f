/*
 * Imports a job XML file into a DataFactory, building on the shared parsing in
 * BasicTAJobFileImport and overriding three of its hooks. Import stores the settings and factory,
 * then runs ParseFile inside a GroupUpdate. During parsing, DoClassification picks out TOPO/CLOS
 * backsight records and sorts them by their custom type into the topo, geod or unclear maps.
 * ClearRecords resets the geod map together with the base records. ParseSpecial runs the base step
 * first and then passes the geod records, with the base setup, target and trolley maps, to
 * PointImportDispatcher.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using AlneLor.Data.CylenixRec;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Interfaces.Import;

using StationHelper = AlneLor.Data.CylenixRec.Misc.StationHelper;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
  /// <summary>
  /// Parser for TA+ TAJobFile XML
  /// </summary>
  public class TAJobFileImport : BasicTAJobFileImport, IJobXmlImport
  {
    #region fields	------------------------------------------------------------------

    Dictionary<StrID, XmlElement> m_mapPointRecordsGeod = new Dictionary<StrID, XmlElement>();

    #endregion //fields. --------------------------------------------------------------

    #region public methods	------------------------------------------------------------------

    /// <summary>
    /// Import job file from TA
    /// </summary>
    /// <param name="pathImportFile">Path to xml file</param>
    /// <param name="datafactory">DataFactory where data is stored</param>
    /// <param name="importSettings">JobXmlImportSettings object - specifies changes made to job at import</param>
    /// <returns>true if imported successfully</returns>
    public bool Import(string pathImportFile,
                       DataFactory datafactory,
                       JobXmlImportSettings importSettings)
		{
			// The settings are stored before the path checks, so they stay set even when Import
			// returns false.
			_ImportSettings = importSettings;
			if (string.IsNullOrEmpty(pathImportFile))
				return false;
			if (!File.Exists(pathImportFile))
				return false;

			// The factory must be set before ParseFile, because the overridden hooks below read
			// m_datafactory.
			m_datafactory = datafactory;
      try
      {
        // The using block disposes the GroupUpdate even when parsing throws.
        using (new GroupUpdate(datafactory)){
        ParseFile(pathImportFile, RecMeasDataSource.REC, importSettings.DeleteNoLinePointStations);
        }
      }
      catch (Exception)
      {
        if (System.Diagnostics.Debugger.IsAttached)
          System.Diagnostics.Debugger.Break();
        // The rethrow keeps the stack trace, so false is returned only for a null, empty or
        // missing path; parse errors reach the caller.
        throw;
      }

			return true;
    }

    #endregion //public methods. --------------------------------------------------------------

    	#region protected methods ----------------------------------------------------------------

		protected override void ParseSpecial(XmlDocument xmlJob)
		{
			base.ParseSpecial(xmlJob);
			
			// This runs after base.ParseSpecial and hands the dispatcher the records that
			// DoClassification put into m_mapPointRecordsGeod.
			PointImportDispatcher.ImportPoints(m_datafactory,
																						 m_mapPointRecordsGeod,
																						 m_mapSetups,
																						 m_mapTargets,
																						 m_mapTrolleys,
																						 TrolleyOrientations,
																						 _XmlVersion);
		}

		protected override void ClearRecords()
		{
			base.ClearRecords();
			// Clearing here keeps one parse's geod records out of the next parse on the same
			// instance.
			m_mapPointRecordsGeod.Clear();
		}

		protected override bool DoClassification(StrID xmlId, string strPointName, string strMethod,
																						 string strSurveyMethod, string strClassification, XmlElement elemPointRecord)
		{
			// Only TOPO/CLOS backsight records are handled; any other combination returns false,
			// meaning the record was not classified here.
			if ((strMethod == "TOPO") && (strSurveyMethod == "CLOS"))
			{
				if (strClassification == "BACKSIGHT")
				{
					XmlNodeList lstPointRecords = elemPointRecord.SelectNodes("p2");
					// A backsight record with no p2 children is treated as a plain topo record.
					if (lstPointRecords.Count == 0)
					{
						m_mapPointRecordsTopo[xmlId] = elemPointRecord;
						return true;
					}

          bool bTopsNodeFound = false;
          foreach (XmlElement elemPoints2 in lstPointRecords)
          {
            // The inner text of each p2's dx child is the key into m_mapCustomTypes; an unknown
            // key leaves that child unclassified without marking the record unclear.
            StrID strCustomType = (StrID)XmlValues.GetInnerXml(elemPoints2["dx"]);
            elemPoints2.SelectSingleNode("dx/dn");

            string strCustomTypeName;
            if (m_mapCustomTypes.TryGetValue(strCustomType, out strCustomTypeName))
            {
              if (strCustomTypeName == "GEOD")
              {
                m_mapPointRecordsGeod[xmlId] = elemPointRecord;
                bTopsNodeFound = true;
              }
              else if (strCustomTypeName == "CUSTOM_TYPE_1" || strCustomTypeName == "CUSTOM_TYPE_2")
              {
                bTopsNodeFound = true;
              }
              else if (strCustomTypeName == "TOPS")
              {
                m_mapPointRecordsTopo[xmlId] = elemPointRecord;
                bTopsNodeFound = true;
              }

              // The flag is never reset inside the loop, so once a child matches, later children
              // never mark the record unclear. With children [other, GEOD], the first pass files
              // the record as unclear and the second as geod, so it ends up in both maps.
              if (!bTopsNodeFound)
                m_mapPointRecordsUnclear[(StrName)strPointName] = elemPointRecord;
            }
          }

          // Any backsight record counts as handled, even when no child type was known.
          return true;
				}
			}
			return false;
		}

		#endregion //protected methods	----------------------------------------------------------------
	}
}
