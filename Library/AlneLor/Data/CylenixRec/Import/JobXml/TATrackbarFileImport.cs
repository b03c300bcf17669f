/*
 * Imports a trackbar job XML file, building on BasicTAJobFileImport and turning off its
 * trolley-data requirement. DoClassification sorts point records by name prefix and by method,
 * survey method and classification into topo-prefix, construction, trolley-mode, topo and unclear
 * maps, and flags whether the alignment needs a trolley. ParseSpecial runs the base step, loads
 * the trackbar models and creates a trolley for the first model. It builds a SurveyExporter
 * collection from the construction and prefixed topo records, applies orientations and then
 * inclinations, and imports it. Finally it dispatches the trolley-mode records to
 * PointImportDispatcher. ClearRecords resets the classification state between parses.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Interfaces.Import;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
  /// <summary>
  /// Parser for TA+ TAJobFile XML
  /// </summary>
  public class TATrackbarFileImport : BasicTAJobFileImport, IJobXmlImport
  {
    #region fields	------------------------------------------------------------------

    /// <summary>
    /// Filled with records whose dx custom type is TrolleyCtrl and later handed to
    /// PointImportDispatcher.
    /// </summary>
    Dictionary<StrID, XmlElement> m_mapPointRecordsTrolleyMode = new Dictionary<StrID, XmlElement>();

    /// <summary>
    /// Keyed by point name, so a repeated name keeps only the last record.
    /// </summary>
    Dictionary<StrName, XmlElement> _dictPtrecTopos = new Dictionary<StrName, XmlElement>();
    Dictionary<StrName, XmlElement> _dictPtrecConstrs = new Dictionary<StrName, XmlElement>();
    Dictionary<StrName, TrackbarModel> _dictTrackbarModels = new Dictionary<StrName, TrackbarModel>();
    /// <summary>
    /// Set when a prefixed topo record's name starts with either of the last two prefixes checked;
    /// it is passed to BuildCollection.
    /// </summary>
    bool _bAlignmentNeedsTrolley = false;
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
      _ImportSettings = importSettings;
      if (string.IsNullOrEmpty(pathImportFile))
        return false;
      if (!File.Exists(pathImportFile))
        return false;

      m_datafactory = datafactory;

      try
      {
        using (new GroupUpdate(datafactory))
        {
          ParseFile(pathImportFile, RecMeasDataSource.REC, importSettings.DeleteNoLinePointStations);
        }
      }
      catch (Exception)
      {
        if (System.Diagnostics.Debugger.IsAttached)
          System.Diagnostics.Debugger.Break();
        throw;
      }

      return true;
    }

    #endregion //public methods. --------------------------------------------------------------

    #region protected methods ----------------------------------------------------------------

    /// <summary>
    /// Overridden to false for this format, which turns off the base class's trolley-data
    /// requirement.
    /// </summary>
    protected override bool NeedTrolleyData => false;

    protected override void ParseSpecial(XmlDocument xmlJob)
    {
      base.ParseSpecial(xmlJob);

      // The models are replaced on every parse rather than cleared in ClearRecords.
      _dictTrackbarModels = TrackbarModelLoader.LoadModels(xmlJob);

      // Only the first trackbar model is used to create the trolley for the collection.
      AlneLor.Data.Cylenix.Trolley trolley = JobImporter.CreateTrolleyFor(JobImporter.GetFirstModel(_dictTrackbarModels), m_datafactory);
      SurveyExporter tmp = JobImporter.BuildCollection(m_datafactory, _dictPtrecConstrs, _dictPtrecTopos, m_mapSetups, m_mapTargets,
                                    trolley, _bAlignmentNeedsTrolley);

      // Orientations are applied before inclinations are updated from the settings' cant base, and
      // both happen before the collection is imported.
      TrolleyOrientationCalculator.ApplyOrientations(tmp, m_datafactory, _ImportSettings.AdaptFixSide);

      TrolleyOrientationCalculator.UpdateInclinations(tmp, _ImportSettings.CantBase);

      SurveyImport.ImportAll(tmp, m_datafactory);
      // Trolley-mode records are dispatched only after the survey collection has been imported.
      PointImportDispatcher.ImportPoints(m_datafactory,
                                         m_mapPointRecordsTrolleyMode,
                                         m_mapSetups, m_mapTargets,
                                         m_mapTrolleys,
                                         TrolleyOrientations,
                                         _XmlVersion);
    }

    protected override void ClearRecords()
    {
      base.ClearRecords();

      // Resets the trolley flag and the trolley-mode, topo and construction maps; the trackbar
      // models are rebuilt on each parse instead.
      _bAlignmentNeedsTrolley = false;
      m_mapPointRecordsTrolleyMode.Clear();
      _dictPtrecTopos.Clear();
      _dictPtrecConstrs.Clear();
    }

    protected override bool DoClassification(StrID xmlId, string strPointName, string strMethod,
                                                        string strSurveyMethod, string strClassification, XmlElement elemPointRecord)
    {
      // The name-prefix test comes first; a prefixed record that is not REALTIME/OBSERVATION/RAW
      // falls through to the later tests.
      if (strPointName.StartsWith("Ô") || strPointName.StartsWith("PREFIX_2") ||
          strPointName.StartsWith("Ó") || strPointName.StartsWith("Õ"))
      {
        if (strMethod == "REALTIME" && strSurveyMethod == "OBSERVATION" && strClassification == "RAW")
        {
          _dictPtrecTopos[(StrName)strPointName] = elemPointRecord;

          // Only two of the four prefixes set the trolley flag.
          if (strPointName.StartsWith("Ó") || strPointName.StartsWith("Õ"))
          {
            _bAlignmentNeedsTrolley = true;
          }
          return true;
        }
      }

      // ADJUSTMENT observations are taken as construction records, whatever their name.
      if (strMethod == "ADJUSTMENT" && strSurveyMethod == "OBSERVATION" && strClassification == "RAW")
      {
        _dictPtrecConstrs[(StrName)strPointName] = elemPointRecord;
        return true;
      }

      // This is the same triple as the prefixed case, so only records whose names lack those
      // prefixes get here.
      if (strMethod == "REALTIME" && strSurveyMethod == "OBSERVATION" && strClassification == "RAW")
      {
        XmlNodeList lstPointRecords = elemPointRecord.SelectNodes("dx");
        // A record with no dx children is treated as a plain topo record.
        if (lstPointRecords.Count == 0)
        {
          m_mapPointRecordsTopo[xmlId] = elemPointRecord;
          return true;
        }


        bool bCountedAsSomething = false;
        foreach (XmlElement elemBracketedTryption in lstPointRecords)
        {
          StrID strCustomType = (StrID)XmlValues.GetInnerXml(elemBracketedTryption["uA"]);
          elemBracketedTryption.SelectSingleNode("uA/Y:");

          string strCustomTypeName;
          bool bXmlCustomTypeFound = m_mapCustomTypes.TryGetValue(strCustomType, out strCustomTypeName);
          // An unknown type key or any other type name leaves the child uncounted.
          if (bXmlCustomTypeFound && strCustomTypeName == "TrolleyCtrl")
          {
            m_mapPointRecordsTrolleyMode[xmlId] = elemPointRecord;
            bCountedAsSomething = true;
          }
          if (bXmlCustomTypeFound && strCustomTypeName == "DisplyRefPt")
          {
            m_mapPointRecordsTopo[xmlId] = elemPointRecord;
            bCountedAsSomething = true;
          }
        }

        // Unlike TAJobFileImport, a record whose children all have unknown types is filed as
        // unclear here.
        if (!bCountedAsSomething)
          m_mapPointRecordsUnclear[(StrName)strPointName] = elemPointRecord;

        // Every REALTIME/OBSERVATION/RAW record is reported as handled, even when it is filed as
        // unclear.
        return true;
      }

      return false;
    }


    #endregion //protected methods	----------------------------------------------------------------
  }
}
