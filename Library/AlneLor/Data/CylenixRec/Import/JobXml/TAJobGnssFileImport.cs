/*
 * Imports a GNSS job XML file into a DataFactory without a shared base class. Import validates the
 * path and runs ParseFile inside a GroupUpdate. ParseFile loads the XML, resolves the job name,
 * checks the file's alignment parameters against the project's cant base and reference gauge,
 * creates the job, and loads codes, targets, trolleys and, for older file versions, reflectors.
 * DoSpecialFiltering then sorts the OR elements into orientation-type, topo and attribute maps.
 * Station setups are read next, followed by topo points and line points, and the stations are
 * cleaned up and renamed last. The maps are fields, so these steps share state through them and
 * must run in this order.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using AlneLor.Exceptions.Import;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.CylenixRec;
using AlneLor.Error;
using AlneLor.Interfaces.Import;

using Station = AlneLor.Data.CylenixRec.Station;
using StationHelper = AlneLor.Data.CylenixRec.Misc.StationHelper;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
	/// <summary>
	/// Parser for TA+ TAJobGNSSFile XML
	/// </summary>
	public class TAJobGnssFileImport : IJobXmlImport
	{
		#region fields ----------------------------------------------------------------

    JobXmlImportSettings m_importSettings;
    JobXmlVersion m_curXmlVersion = new JobXmlVersion("");
    Dictionary<StrID, Target> m_mapTargets = new Dictionary<StrID, Target>();
    Dictionary<StrID, BasicStationSetup> m_mapSetups = new Dictionary<StrID, BasicStationSetup>();
    Dictionary<StrID, string> m_mapCustomTypes = new Dictionary<StrID, string>();

    /// <summary>
    /// Keyed by the OR element's n value and filled by DoSpecialFiltering; StationXmlReader
    /// receives this same dictionary.
    /// </summary>
    Dictionary<StrName, XmlElement> m_mapOrientationTypes = new Dictionary<StrName, XmlElement>();
    /// <summary>
    /// Topo and attribute records are keyed by the OR element's i attribute.
    /// </summary>
    Dictionary<StrID, XmlElement> m_mapTopos = new Dictionary<StrID, XmlElement>();
    Dictionary<StrID, XmlElement> m_mapAttributes = new Dictionary<StrID, XmlElement>();
    Dictionary<StrID, XmlElement> m_mapAlignments = new Dictionary<StrID, XmlElement>();

    Dictionary<StrID, Trolley> m_mapTrolleys = new Dictionary<StrID, Trolley>();
		Dictionary<StrID, SideConfiguration> m_mapSideConfigurations = new Dictionary<StrID, SideConfiguration>();
		List<XmlElement> m_list = new List<XmlElement>();

		protected DataFactory m_datafactory;
    protected Job m_job;

		/// <summary>
		/// Exposed through Errors; nothing shown here adds entries.
		/// </summary>
		ErrorContainer m_errors = new ErrorContainer();
		public ErrorContainer Errors
		{
			get { return m_errors; }
		}

		#endregion //fields ---------------------------------------------------------------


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
			m_importSettings = importSettings;
			if (string.IsNullOrEmpty(pathImportFile))
				return false;
			if (!File.Exists(pathImportFile))
				return false;

			m_datafactory = datafactory;

      try
      {
        using (new GroupUpdate(datafactory))
        {

          // Parse failures, including the ImportException cases in ParseFile, propagate out of
          // Import through the rethrow below.
          ParseFile(pathImportFile, importSettings.DeleteNoLinePointStations);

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

		#region private methods	----------------------------------------------------------------

		private void ParseFile(string strPathXmlJob, bool deleteEmptyStations)
		{
			string s = File.ReadAllText(strPathXmlJob);
			XmlDocument xmlJob = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			xmlJob.XmlResolver = null;
			xmlJob.LoadXml(s);

			string strJobName = "job";

			// Job name precedence: a non-empty JobName in the settings, then the file's JobInfo
			// name, otherwise "job".
			if ((m_importSettings != null) && (!string.IsNullOrEmpty(m_importSettings.JobName)))
				strJobName = m_importSettings.JobName;
			else
			{
				JobInfo jobInfo = JobInfoReader.ReadJobInfo(xmlJob);
				if (jobInfo != null && !string.IsNullOrEmpty(jobInfo.JobName))
					strJobName = jobInfo.JobName;
			}

			// The reference point list is found or created before the project settings are
			// validated, so it can exist even when the import then throws.
			RefPointImporter.FindOrCreateRefPointList(m_datafactory, strJobName);
			m_curXmlVersion = JobXmlVersionParser.ParseJobInfo(xmlJob, "REC_jobDescrXMLver");
			AlignmentParams projectsettings = AlignmentReader.ReadFirstAlignment(xmlJob);
			// A missing alignment element or a cant base / reference gauge mismatch aborts the
			// import before any job is created.
			if (projectsettings == null)
				throw new ImportException(ImportErrorType.FILE_CORRUPT, "projectsettings element is invalid");
			BasicProjectSettings basicprojsettings = m_datafactory.Settings.BasicProjectSettings;
			if (!projectsettings.MatchesTrackParams(basicprojsettings.CantBase, basicprojsettings.RefGauge))
				throw new ImportException(ImportErrorType.WRONG_PROJECT_SETTINGS);


      double dReferenceGauge = 1e+08;

			if (projectsettings != null)
				dReferenceGauge = projectsettings.ReferenceGauge;

			// The job is created only after the alignment parameters have been validated.
			m_job = m_datafactory.CylenixRecData.MeasureData.CreateJob(strJobName, RecMeasDataSource.REC);

			m_mapCustomTypes = CodeReader.ReadCodes(m_datafactory, xmlJob);
			m_mapTargets = TargetImporter2.LoadZeroHeightTargets(m_datafactory, xmlJob);

			m_mapTrolleys = TrolleyImporter.LoadTrolleys(m_datafactory, xmlJob, dReferenceGauge);
			// Reflectors load only for major version 1 or lower. Otherwise the side configurations
			// keep their earlier value, which is empty on a fresh instance.
			if (m_curXmlVersion.Major <= 1)
				m_mapSideConfigurations = ReflectorImporter.LoadReflectors(m_datafactory, xmlJob);

			// At least one trolley is required, so a file without trolley data throws.
			if (m_mapTrolleys.Count < 1)
				throw new ImportException(ImportErrorType.MISSING_TROLLEY_DATA);


			// Filtering must run before StationXmlReader is built, because the reader uses
			// m_mapOrientationTypes, and before the topo and line point imports, which use the
			// maps it fills.
			DoSpecialFiltering(xmlJob);

			List<Station> m_liStationsMap;
			{
				StationXmlReader parser = new StationXmlReader(m_datafactory, m_job, m_mapOrientationTypes,
																							m_mapTargets);

				m_mapSetups = parser.ReadStationSetups(xmlJob);
				m_liStationsMap = parser.Stations;
			}

      GnssTopoPointParser.ParseAllTopoPoints(m_datafactory,
                                             m_mapTopos,
                                             m_mapSetups, m_mapTargets);

      // Line points are imported only when the filter found at least one attribute record.
      if (m_mapAttributes.Count > 0)
			LinePointImporter.ImportLinePoints(m_datafactory,
																					m_mapAttributes,
																					m_mapSetups,
																					m_mapTargets,
																					m_mapTrolleys,
																					m_mapSideConfigurations,
																					m_curXmlVersion);

			// Empty stations may be removed first (depending on the setting), and the remaining
			// stations are then renamed against the job's station list.
			StationHelper.RenameStations(StationHelper.CleanupStations(m_liStationsMap, deleteEmptyStations), m_job.Stations);
		}

		private void DoSpecialFiltering(XmlDocument xmlJob)
		{
			// The maps are cleared so that a repeated parse does not mix in records from the
			// previous file.
			m_mapOrientationTypes.Clear();
			m_mapAttributes.Clear();
			m_mapAlignments.Clear();
			m_mapTopos.Clear();

			// Only direct OR children of the document element are examined.
			XmlNodeList oPntLst = xmlJob.DocumentElement.SelectNodes("OR");
			foreach (XmlElement node in oPntLst)
			{
				StrID iid = (StrID)node.GetAttribute("i");
				int iidAsInt32 = Convert.ToInt32((string)iid, 16);
				StrName n = (StrName)XmlValues.GetInnerXml(node["n"]);
				// Entries without a name, or for which XmlValueReader.boq returns true, are
				// skipped entirely.
				if (string.IsNullOrEmpty((string)n) || XmlValueReader.boq(node))
					continue;

				m_list.Add(node);
				// If two entries share a name, the later one replaces the earlier in the
				// orientation-type map.
				m_mapOrientationTypes[n] = node;

				string xmlMode = XmlValues.GetInnerXml(node["usg"]);
				string xmlClass = XmlValues.GetInnerXml(node["uc"]);
				string xmlPntType = XmlValues.GetInnerXml(node["bt"]);

				// The mjt mode matches only the two spellings shown, while emm is matched in lower
				// case only.
				bool bIsMJTTopo = (xmlMode == "mjt" || xmlMode == "MJT");
				bool bIsEmm = (xmlMode == "emm");
				// Any uc value containing "r" qualifies, since the other three substrings also
				// contain "r". For example, "tr" and "xr" both count as measured.
				bool bIsClassMeasured = (bIsMJTTopo || bIsEmm) &&
				                        (xmlClass.Contains("r") || xmlClass.Contains("tr") || xmlClass.Contains("er") || xmlClass.Contains("ter"));
				bool bIsPntTypeLin = (xmlPntType == "Lin");

				// Measured mjt entries whose bt is "Lin" become attribute (line point) records,
				// and the continue keeps them out of the topo map.
				if (bIsMJTTopo && bIsClassMeasured && bIsPntTypeLin)
				{
					m_mapAttributes[iid] = node;
					continue;
				}

				// Measured emm entries become topo records; mjt entries with another bt, or
				// unmeasured entries, go into neither map.
				if (bIsEmm && bIsClassMeasured)
					m_mapTopos[iid] = node;
			}
		}

		#endregion //private methods	----------------------------------------------------------------
	}
}
