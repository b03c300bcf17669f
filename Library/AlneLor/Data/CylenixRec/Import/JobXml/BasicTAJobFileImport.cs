/*
 * Reads a job XML file into a new job. It loads codes, targets, directions and trolleys, sorts the
 * point records into control and topographic maps, builds station setups and turns each one into a
 * station, then adds topographic and control measure points to those stations. ParseFile runs this
 * whole sequence and keeps the intermediate results in fields, so derived classes can read the
 * protected ones from the DoClassification and ParseSpecial hooks. The shared IPointSource sees
 * each record during sorting, is handed to setup creation, and is told when all records and all
 * stations have been found. Errors from setup parsing are collected in Errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using AlneLor.Conversions;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.CylenixRec.Misc;
using AlneLor.Exceptions.Import;
using AlneLor.Error;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
	public class BasicTAJobFileImport
	{
		/// <summary>
		/// Holds an empty version until ParseFile parses the real one; the version check before
		/// loading reflectors reads it.
		/// </summary>
		protected JobXmlVersion _XmlVersion = new JobXmlVersion("");

		/// <summary>
		/// Targets keyed by their record ID, which point records refer to through TargetRecRef.
		/// </summary>
		protected Dictionary<StrID, Target> m_mapTargets = new Dictionary<StrID, Target>();
		/// <summary>
		/// Holds parsed setups at first; ParseFile then replaces it with the same keys mapped to
		/// the created Station objects.
		/// </summary>
		protected Dictionary<StrID, BasicStationSetup> m_mapSetups = new Dictionary<StrID, BasicStationSetup>();
		protected Dictionary<StrID, string> m_mapCustomTypes = new Dictionary<StrID, string>();
		internal Dictionary<StrID, DirectionReader.DirectionRecord> ExtraPoints = new Dictionary<StrID, DirectionReader.DirectionRecord>();
		/// <summary>
		/// Topographic point records keyed by PtRecID, filled by CategorizePointRecords.
		/// </summary>
		protected Dictionary<StrID, XmlElement> m_mapPointRecordsTopo = new Dictionary<StrID, XmlElement>();
		/// <summary>
		/// Control point records keyed by PtRecID; the two record classifications routed here are
		/// checked in CategorizePointRecords.
		/// </summary>
		protected Dictionary<StrID, XmlElement> m_mapPointRecordsControl = new Dictionary<StrID, XmlElement>();
		/// <summary>
		/// Nothing in this class adds to this map; CategorizePointRecords only checks whether it
		/// holds entries.
		/// </summary>
		protected Dictionary<StrName, XmlElement> m_mapPointRecordsUnclear = new Dictionary<StrName, XmlElement>();
		protected Dictionary<StrID, Trolley> m_mapTrolleys = new Dictionary<StrID, Trolley>();
		/// <summary>
		/// Filled from the global reflector data only when the XML major version is 1 or lower, or
		/// when ParseCustomTrolleyOrientations is true.
		/// </summary>
		internal Dictionary<StrID, SideConfiguration> TrolleyOrientations = new Dictionary<StrID, SideConfiguration>();

		/// <summary>
		/// Every named record that gets past the first filter, whatever its class; it is passed to
		/// the control point parser to find linked points.
		/// </summary>
		private List<XmlElement> m_lstPointRecords = new List<XmlElement>();
		/// <summary>
		/// Receives per-record classification calls, then FoundAllRecords, then FoundAllStations,
		/// in that order within ParseFile.
		/// </summary>
		private IPointSource m_pointSource = new IPointSource();

		private List<StrName> m_lstStationNames = new List<StrName>();
		/// <summary>
		/// Stations created by CreateStations; the same list is handed to
		/// StationHelper.CleanupStations at the end of ParseFile.
		/// </summary>
		private List<Station> m_lstStations = new List<Station>();

		protected JobXmlImportSettings _ImportSettings;
		protected DataFactory m_datafactory;
		protected Job m_job;
		/// <summary>
		/// Gathers errors from sub-importers and is exposed through Errors.
		/// </summary>
		protected AlneLor.Error.ErrorContainer _ErroContainer = new AlneLor.Error.ErrorContainer();

		/// <summary>
		/// Imports data from a file.
		/// </summary>
		/// <param name="strFile">Source file.</param>
		/// <param name="datasource">Data source.</param>
		/// <param name="deleteNoLinePointStations">Delete stations without line points?</param>
		protected void ParseFile(string strFile, RecMeasDataSource datasource, bool deleteNoLinePointStations)
		{
			string strXml = File.ReadAllText(strFile);
			XmlDocument xmlJob = new XmlDocument();
			// With no resolver set, references to external resources in the document are not
			// fetched while loading.
			xmlJob.XmlResolver = null;
			xmlJob.LoadXml(strXml);
			// Fallback job name from the string table, used when neither the import settings nor
			// the job info supply a non-empty name.
			string strJobName = StringTable.Get(149338);
			if (_ImportSettings != null && !String.IsNullOrEmpty(_ImportSettings.JobName))
			{
				strJobName = _ImportSettings.JobName;
			}
			else
			{
				JobInfo jobInfo = JobInfoReader.ReadJobInfo(xmlJob);
				if (jobInfo != null
					&& !String.IsNullOrEmpty(jobInfo.JobName))
				{
					strJobName = jobInfo.JobName;
				}
			}

			// The reference point list is looked up or created under the same job name as the job
			// created below.
			RefPointList refPointList = RefPointImporter.FindOrCreateRefPointList(m_datafactory, strJobName);

			_XmlVersion = JobXmlVersionParser.ParseJobInfo(xmlJob, StringTable.Get(149334));

			double resTrlMax = 100000000;

			m_job = m_datafactory.CylenixRecData.MeasureData.CreateJob(
				strJobName, 
				datasource);
			
			m_mapCustomTypes = CodeReader.ReadCodes(m_datafactory, xmlJob);
			
			m_mapTargets = TargetImporter2.LoadTargets(m_datafactory, xmlJob);

			ExtraPoints = DirectionReader.ReadDirections(xmlJob);
			
			m_mapTrolleys = TrolleyImporter.LoadTrolleys(m_datafactory, xmlJob, resTrlMax);

			// Old files (major version 1 or lower) carry globally measured orientations; newer
			// files only load them when a derived class turns ParseCustomTrolleyOrientations on.
			if (_XmlVersion.Major <= 1 || ParseCustomTrolleyOrientations)
			{
				//Global measured trolley orientations.
				TrolleyOrientations = ReflectorImporter.LoadReflectors(m_datafactory, xmlJob);
			}

			// With the default NeedTrolleyData of true, a file that yields no trolleys aborts the
			// import before any point or station is created.
			if (NeedTrolleyData && m_mapTrolleys.Count < 1)
			{
				throw new ImportException(ImportErrorType.MISSING_TROLLEY_DATA);
			}

			m_lstStationNames = JobStationImporter.ReadNames(xmlJob);

			// Categorization runs before setups are built, so m_pointSource has already seen every
			// record and FoundAllRecords by the time it is passed to CreateStationSetups.
			CategorizePointRecords(xmlJob);

			var setupParser = new StationSetupImporter();
			m_mapSetups = setupParser.CreateStationSetups(
				xmlJob, 
				m_mapTargets, 
				m_pointSource, 
				m_datafactory);

			_ErroContainer.Add(setupParser.Errors);

 
			// From here on setup lookups by InstSetupRecRef resolve to Station objects, which the
			// point adders need.
			m_mapSetups = CreateStations();
			MeasurePointAdder.AddTopoPoints(
				m_datafactory, 
				m_mapPointRecordsTopo, 
				m_mapSetups, 
				m_mapTargets);
			ControlPointParser.ParseAllControlPoints(
				m_datafactory,
				m_mapPointRecordsControl,
				m_mapSetups,
				m_mapTargets,
				m_lstPointRecords);

			// Derived classes get a chance to read extra content after all built-in points have
			// been added and before the point source is finalized.
			ParseSpecial(xmlJob);

			m_pointSource.FoundAllStations(m_datafactory, refPointList);

			// Runs last so that cleanup sees stations with all their topographic and control
			// points attached.
			StationHelper.CleanupStations(m_lstStations, deleteNoLinePointStations);
		}

		/// <summary>
		/// Derived classes override this to false to allow jobs without trolley data.
		/// </summary>
		protected virtual bool NeedTrolleyData
		{
			get { return true; }
		}

		protected void CategorizePointRecords(XmlDocument xmlJob)
		{
			// Only the control and topographic maps are reset; the record list and the unclear map
			// keep what they held.
			ClearRecords();
 
			
			// Matches Detail elements under a Meas element that sits under any child of the root
			// element.
			foreach (XmlElement xmlPointRecord in xmlJob.DocumentElement.SelectNodes("*/Meas/Detail"))
			{
				StrID xmlId = (StrID) xmlPointRecord.GetAttribute("PtRecID");
				// The record ID is parsed as hexadecimal, so an ID that is not valid hexadecimal
				// throws and stops the whole categorization.
				int iXmlId = Convert.ToInt32(xmlId, 16);

				StrName pointName = (StrName) XmlValues.GetNodeValue(xmlPointRecord["PtName"]);
				// Records without a name, or for which XmlValueReader.boq is true, are dropped
				// entirely and never reach the record list used for linking.
				if (String.IsNullOrEmpty(pointName) || XmlValueReader.boq(xmlPointRecord))
				{
					continue;
				}

				m_lstPointRecords.Add(xmlPointRecord);

				#region Point Classification

				string strMethod = XmlValues.GetNodeValue(xmlPointRecord["Method"]);
				string strSurveyMethod = XmlValues.GetNodeValue(xmlPointRecord["SurveyMethod"]);
				string strClassification = XmlValues.GetNodeValue(xmlPointRecord["MeasClass"]);

				// The virtual hook runs first; because of the short-circuit, the point source
				// never sees a record the hook already handled.
				if (
					DoClassification(
						xmlId, 
						pointName, 
						strMethod, 
						strSurveyMethod, 
						strClassification, 
						xmlPointRecord) 
					|| m_pointSource.DoClassification(
						xmlId, 
						pointName, 
						strMethod, 
						strSurveyMethod, 
						strClassification, 
						xmlPointRecord))
				{
					continue;
				}

				// Named records with undefined survey method and class are kept in the record list
				// but go into neither map.
				if (strMethod == "Named" 
					&& strSurveyMethod == "NotDefined" 
					&& strClassification == "NotDefined")
				{
					continue;
				}

				// A coordinate-based tap record that starts a station is treated as a control
				// point.
				if (strMethod == "NotNamed_Coords" 
					&& strSurveyMethod == "Tap" 
					&& strClassification == "StationStart")
				{
					m_mapPointRecordsControl[xmlId] = xmlPointRecord;
					continue;
				}

				// An unnamed tap record of undefined class is also routed to control; any other
				// combination becomes topographic, and a later record with the same ID replaces
				// the earlier one.
				if (strMethod == "NotNamed" && strSurveyMethod == "Tap" && strClassification == "NotDefined")
				{
					if (System.Diagnostics.Debugger.IsAttached)
					{
						System.Diagnostics.Debugger.Break();
					}
					m_mapPointRecordsControl[xmlId] = xmlPointRecord;
				}
				else
				{
					m_mapPointRecordsTopo[xmlId] = xmlPointRecord;
				}
			

				#endregion
			}
			// Breaks into an attached debugger if a derived class has filled the unclear map.
			if (m_mapPointRecordsUnclear.Count > 0 && System.Diagnostics.Debugger.IsAttached)
			{
				System.Diagnostics.Debugger.Break();
			}

			// Called once after the loop, so the point source has received every classification
			// before it is told the records are complete.
			m_pointSource.FoundAllRecords(xmlJob);
		}

		/// <summary>
		/// Clears the categorized point records.
		/// </summary>
		protected virtual void ClearRecords()
		{
			// Derived classes that keep their own record maps can override this to reset them as
			// well.
			m_mapPointRecordsControl.Clear();
			m_mapPointRecordsTopo.Clear();
		}

		/// <summary>
		/// Perform classification on xmlPointRecord.
		/// </summary>
		/// <returns>true if the point record has been handled and shouldn't be classified any more,
		/// false otherwise</returns>
		protected virtual bool DoClassification(
			StrID xmlId, 
			string strPointName, 
			string strMethod, 
			string strSurveyMethod, 
			string strClassification, 
			XmlElement elemPointRecord)
		{
			// Returning false lets every record continue to the point source and the built-in
			// rules.
			return false;
		}


		/// <summary>
		/// This method parses some special content out of the xmlJob DOM object.
		/// </summary>
		/// <param name="xmlJob">Source XML object</param>
		protected virtual void ParseSpecial(XmlDocument xmlJob)
		{
		}

		/// <summary>
		/// Errors that happened during parsing
		/// </summary>
		public AlneLor.Error.ErrorContainer
			Errors
		{
			get { return _ErroContainer; }
		}

		protected bool IsStationName(StrName strPointName)
		{
			// Looks up the station names read in ParseFile; before ParseFile runs the list is
			// empty and this returns false.
			return m_lstStationNames.Contains(strPointName);
		}

		protected bool AreAllValuesEqual(Dictionary<string, string> mapValues)
		{
			// True only when exactly one distinct value exists, e.g. {a:"x", b:"x"} gives 1 and
			// true; an empty dictionary gives 0 and false.
			HashSet<string> hsValues = new HashSet<string>(mapValues.Values);

			return hsValues.Count == 1;
		}

		protected string GetFirstValue(Dictionary<string, string> mapValues)
		{
			// Returns the value that comes first in the dictionary's enumeration, or String.Empty
			// when the dictionary is empty.
			foreach (var val in mapValues.Values)
			{
				return val;
			}
			return String.Empty;
		}

		/// <summary>
		/// This method builds the point summary.
		/// </summary>
		/// <param name="xmlJob">Source XML object</param>
		protected string BuildPointSummary(XmlDocument xmlJob)
		{
			Dictionary<string, string> mapStrings
			= new Dictionary<string, string>();

			try
			{
				#region Instrument Setups
				// Each setup line is keyed by its SetupRecID, so setups with the same ID keep only
				// the last line.
				foreach (XmlElement xmlSetup in xmlJob.DocumentElement.SelectNodes("Meas/InstSetup"))
				{
					List<string> lstText = new List<string>();
					lstText.Add(xmlSetup.Name);
					lstText.Add("ID=" + xmlSetup.GetAttribute("SetupRecID"));
					lstText.Add(XmlValues.GetNodeValue(xmlSetup["RecordEvent"]));
					lstText.Add(XmlValues.GetNodeValue(xmlSetup["Timestamp"]));
					lstText.Add(XmlValues.GetNodeValue(xmlSetup["Info"]));

					mapStrings[xmlSetup.GetAttribute("SetupRecID")] 
						= String.Join("\t", lstText);
				}
				#endregion

				#region Point Records
				foreach (XmlElement xmlPointRecord in xmlJob.DocumentElement.SelectNodes("Meas/Detail"))
				{
					List<string> lstText = new List<string>();
					// Point record lines are keyed by the SetupRecID attribute in the same map as
					// the setups, so a point line replaces any earlier line with that key.
					string strId = xmlPointRecord.GetAttribute("SetupRecID");

					lstText.Add(xmlPointRecord.Name);
					lstText.Add("ID=" + xmlPointRecord.GetAttribute("SetupRecID"));
					lstText.Add(XmlValues.GetNodeValue(xmlPointRecord["Method"]));
					lstText.Add(XmlValues.GetNodeValue(xmlPointRecord["SurveyMethod"]));
					lstText.Add(XmlValues.GetNodeValue(xmlPointRecord["MeasClass"]));
					lstText.Add(XmlValues.GetNodeValue(xmlPointRecord["PtName"]));

					lstText.Add((XmlValueReader.boq(xmlPointRecord)) ? "ShotPt" : "");

					lstText.Add(xmlPointRecord.GetAttribute("InstSetupRecRef"));
					
					string strPlummet = XmlValues.GetNodeValue(xmlPointRecord["PlumH"]);
					string strPole = XmlValues.GetNodeValue(xmlPointRecord["PoleH"]);
					// A missing PlumH or PoleH adds null, which String.Join writes as an empty
					// field, keeping the tab columns aligned.
					lstText.Add(
						(strPlummet == null) ? null : "ID=" + strPlummet
						);
					lstText.Add(
						(strPole == null) ? null : "ID=" + strPole
						);

					lstText.Add(
						xmlPointRecord["SimpleMeasurement"] == null 
						? "" : "SimpleMeasurement");
					lstText.Add(
						xmlPointRecord["CodedPoint"] == null
						? "" : "CodedPoint");

					lstText.Add(
						xmlPointRecord["AllJoints"] == null
						? "" : "AllJoints");

					lstText.Add(
						xmlPointRecord["ZeroTPMeasure"] == null
							? ""
							: "ZeroTPMeasure");




					mapStrings[strId] = String.Join("\t", lstText);
				}

				#endregion

				string strPointSummary = String.Empty;

				List<string> lstKeys = new List<string>(mapStrings.Keys);
				// Sorted with the default string comparison, so "10" comes before "9".
				lstKeys.Sort();
				foreach (string strKey in lstKeys)
				{
					strPointSummary += mapStrings[strKey] + Environment.NewLine;
				}

				return strPointSummary;
			}
			catch
			{
				// Any exception while building the summary yields an empty string instead of
				// propagating.
				return "";
			}
		}

		/// <summary>
		/// Returning true makes ParseFile load global reflector orientations even for files newer
		/// than major version 1.
		/// </summary>
		public virtual bool ParseCustomTrolleyOrientations
		{
			get { return false; }
		}

		private Dictionary<StrID, BasicStationSetup> CreateStations()
		{
			var mapSetups = new Dictionary<StrID, BasicStationSetup>();

			// Cleared first so that a repeated parse does not keep stations from the previous one.
			m_lstStations.Clear();


			foreach (var kvpSetup in m_mapSetups)
			{
				var station = CreateStation(m_datafactory, m_job, kvpSetup.Value);
				m_lstStations.Add(station);
				// The new map uses the same keys as the setup map, so record references by setup
				// ID keep resolving.
				mapSetups.Add(kvpSetup.Key, station);
			}

			return mapSetups;
		}

		private static Station CreateStation(
			DataFactory datafactory, 
			Job job, 
			BasicStationSetup setup)
		{
			// A null setup or job yields null, and CreateStations stores that null in both its
			// list and its map.
			if (setup is null || job is null)
			{
				return null;
			}

			Weather weather = null;

			// A weather object is created and initialized only when the setup carries weather
			// data; otherwise the station gets null.
			if (setup.Weather != null)
			{
				weather = datafactory.Cylenix.CreateWeather();
				weather.Init(setup.Weather);
			}

			var station = datafactory.CylenixRecData.MeasureData.CreateStation();
			// Numeric setup values are converted with ToDb before being handed to the station.
			station.Init(
				job,
				setup.Name,
				setup.StationCode,
				setup.Date,
				setup.InstrumentHeight.ToDb(),
				setup.ResecType,
				setup.ElevComp,
				setup.ScaleType,
				setup.ScaleFactor.ToDb(),
				setup.ProjectionScale.ToDb(),
				setup.HzOrientation.ToDb(), 
				setup.East.ToDb(),
				setup.North.ToDb(), 
				setup.RawElevation.ToDb(),
				setup.Elevation.ToDb(),
				weather,
				false);

			// Each back sight of the setup becomes a new back sight object initialized against the
			// new station.
			foreach (var bs in setup.BackSights)
			{
				var backSight = datafactory.Cylenix.CreateBackSight();
				backSight.Init(station, bs);
			}

			return station;
		}
    }
}
