/*
 * Imports an XML job file into the data factory. It loads the document, checks its version, reads
 * the track, reference, target and name data, and creates the job. Each point element is then
 * sorted into a per-kind dictionary by its flag triple and its instruments, and each dictionary
 * goes to its own parser together with the setups and targets. Setups with no imported points are
 * deleted, the database is compacted, and control-point results are built from same-named
 * backsights. A failure at any step deletes the partly built job and rethrows.
 */
using System;
using System.IO;
using System.Xml;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Import.Parser;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Linq;
using AlneLor.Data.TrackSurvey.Util;
using AlneLor.Data.Cylenix;
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.TrackSurvey.Import
{
	public class JobFileImport
	{
		/// <summary>
		/// Set by Import before ImportFile runs; every loader below writes through this factory.
		/// </summary>
		protected DataFactory m_datafactory;
		/// <summary>
		/// Created by JobLoader in ImportFile; it is the object Import deletes when any later step
		/// throws.
		/// </summary>
		protected Job m_job;
		protected FileVersion m_version;

		/// <summary>
		/// Targets keyed by id, read before classification and handed to every point parser that
		/// resolves sightings.
		/// </summary>
		private Dictionary<StrID, Cylenix.Target> mapTargets = new Dictionary<StrID, Cylenix.Target>();
		/// <summary>
		/// Setups keyed by id from ImportSetups; point parsers attach to these, and
		/// RemoveEmptySetups later walks the same set.
		/// </summary>
		private Dictionary<StrID, TotalstationSetup> mapStations = new Dictionary<StrID, TotalstationSetup>();
		/// <summary>
		/// Maps a record id to an instrument-type string; ClassifyPoints uses it to route
		/// topo-flagged points that carry child records.
		/// </summary>
		private Dictionary<StrID, string> mapInstrumentType = new Dictionary<StrID, string>();
		/// <summary>
		/// Shared point source: it sees the whole document, then every point header, then the
		/// setups, in that order.
		/// </summary>
		private IPointSource jParser = new IPointSource();
		/// <summary>
		/// Every named point element that passed the first filter, keyed by name; a later element
		/// with the same name replaces the earlier one.
		/// </summary>
		private Dictionary<StrName, XmlElement> xmlPoints = new Dictionary<StrName, XmlElement>();
		/// <summary>
		/// Buckets filled by ClassifyPoints, keyed by id or by name as declared; a later element
		/// with the same key overwrites the earlier entry.
		/// </summary>
		private Dictionary<StrID, XmlElement> xmlStakeoutPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrID, XmlElement> xmlBuiltTopoPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrID, XmlElement> xmlTopoPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrID, XmlElement> xmlControlPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrID, XmlElement> xmlReadingPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrName, XmlElement> xmlUnresolvedPoints = new Dictionary<StrName, XmlElement>();
		private Dictionary<StrName, XmlElement> xmlRefPoints = new Dictionary<StrName, XmlElement>();
		private Dictionary<StrID, XmlElement> xmlOtherPoints = new Dictionary<StrID, XmlElement>();
		private Dictionary<StrName, XmlElement> xmlListedPoints = new Dictionary<StrName, XmlElement>();

		/// <summary>
		/// Names from the document's name list; a point with one of these names goes to
		/// xmlListedPoints before any flag test.
		/// </summary>
		private List<StrName> listedNames = new List<StrName>();
		/// <summary>
		/// Setups that kept at least one point after RemoveEmptySetups, exposed through
		/// ImportedStations.
		/// </summary>
		private List<TotalstationSetup> ImportedTSSs = new List<TotalstationSetup>();

		/// <summary>
		/// Set by ReadFileVersion; a Major delta throws there, so after a successful import this
		/// holds a smaller delta.
		/// </summary>
		private FileVersion.EDelta compatibilityMissmatch;
		public FileVersion.EDelta CompatibilityMissmatch {
			get => compatibilityMissmatch;
			private set => compatibilityMissmatch = value;
		}

		/// <summary>
		/// Passed on to the warranty-date lookup and to the record validator.
		/// </summary>
		private bool dontCheckLicence = false;

		/// <summary>
		/// Only a non-empty path to an existing file is read; exceptions from the import propagate
		/// to the caller after cleanup.
		/// </summary>
		public bool Import(string pathImportFile, DataFactory datafactory,
				bool bDontCheckLicence) {
			if (string.IsNullOrEmpty(pathImportFile) == false
					&& File.Exists(pathImportFile)) {
				m_datafactory = datafactory;
				dontCheckLicence = bDontCheckLicence;
				try {
					ImportFile(pathImportFile);
				} catch(Parser.LicenseException) {
					// A failing Delete is swallowed so the caller sees the original exception. If
					// the failure came before LoadJob, m_job may still be null, and that error is
					// swallowed too.
					try {
						m_job.Delete();
					} catch { }
					throw;
				} catch(Exception) {
					if(System.Diagnostics.Debugger.IsAttached)
						System.Diagnostics.Debugger.Break();
					try {
						m_job.Delete();
					} catch { }
					throw;
				}
			}
			return true;
		}

		/// <summary>
		/// The order matters: lookups that classification needs come first, setups come after
		/// classification, and the point parsers run only once mapStations exists.
		/// </summary>
		private void ImportFile(string pathImportFile) {
			var data = File.ReadAllText(pathImportFile);
			var xml = new XmlDocument();
			xml.LoadXml(data);
			// The version is checked before the job is loaded, so a missing, mixed or
			// major-incompatible version stops the import early.
			var version = ReadFileVersion(xml);
			var trackData = TrackDataLoader.ReadTrackData(this.m_datafactory, xml);
			// Read here but only used later, when the stakeout validator is built.
			var warrantyDate = LicenseChecker.GetWarrantyDate(xml, this.dontCheckLicence);
			var refPoints = RefPointListImporter.CreateRefPointList(this.m_datafactory, xml);
			this.m_job = JobLoader.LoadJob(this.m_datafactory.TrackSurveyData, xml, version, trackData, refPoints);
			// Must be filled before ClassifyPoints, which routes topo points by these types.
			this.mapInstrumentType = IdNameLoader.LoadIdNames(this.m_datafactory, xml);
			this.mapTargets = TargetImporter.ReadTargets(this.m_datafactory, xml);
			this.listedNames = TrackSurveyImporter.ReadNameList(xml);
			// The point source must see the whole document before ClassifyPoints asks it, through
			// DoClassification, which points it already covers.
			this.jParser.FoundAllRecords(xml);
			ClassifyPoints(xml);
			// Runs after classification; the resulting setups feed all the point parsers below.
			this.mapStations = TrackSurveyImporter.ImportSetups(this.m_datafactory, xml, this.m_job, this.jParser);
			this.jParser.FoundAllStations(this.m_datafactory, refPoints);
			var validator = new RecordWarrantyValidator(LicenseChecker.ReadLicenseOwner(xml), this.dontCheckLicence, warrantyDate);
			TopoPointParser.ParseAllTopoPoints(this.m_datafactory, this.xmlTopoPoints, this.mapStations, this.mapTargets);
			TopoPointLoader.BuildTopoPoints(this.m_datafactory, this.xmlBuiltTopoPoints, this.mapStations, this.mapTargets);
			ReadingLoader.LoadReadings(this.m_datafactory, this.xmlReadingPoints);
			PointControlParser.ParseAllControlPoints(this.m_datafactory, this.xmlControlPoints, this.mapStations, this.mapTargets);
			StakeoutPointImporter.ImportStakeoutPoints(this.m_datafactory, this.xmlStakeoutPoints, this.mapStations, this.mapTargets, validator);
			RefPointListImporter.ImportRefPoints(this.m_datafactory, this.xmlRefPoints, refPoints);
			// Runs after all point imports because it counts the points already attached to each
			// setup.
			RemoveEmptySetups();
			m_job.CompactDatabase();
			// Runs last, so it sees only the setups that RemoveEmptySetups kept.
			CreateControlPointResults();
		}

		/// <summary>
		/// Returns the id attribute and the name and three flag child values of a point element as
		/// (id, name, flags1, flags2, utmflags).
		/// </summary>
		private static
				(StrID, StrName, string, string, string)
				ReadPointHeader(XmlElement e) {
			var id = (StrID)e.GetAttribute(StringTable.pao(32320));
			var name = (StrName)XmlValues.GetNodeValue(e[StringTable.pao(32349)]);
			var flags1 = XmlValues.GetNodeValue(e[StringTable.pao(32344)]);
			var flags2 = XmlValues.GetNodeValue(e[StringTable.pao(32337)]);
			var utmflags = XmlValues.GetNodeValue(e[StringTable.pao(32356)]);
			return (id, name, flags1, flags2, utmflags);
		}

		/// <summary>
		/// Routes each point element into at most one bucket per rule. The point source is asked
		/// first, then the name list, then the flag triples in order, and the first match wins.
		/// </summary>
		private void ClassifyPoints(XmlDocument xml) {
			this.xmlPoints.Clear();
			this.xmlRefPoints.Clear();
			this.xmlOtherPoints.Clear();
			this.xmlListedPoints.Clear();
			this.xmlStakeoutPoints.Clear();
			this.xmlBuiltTopoPoints.Clear();
			this.xmlReadingPoints.Clear();
			this.xmlControlPoints.Clear();
			this.xmlTopoPoints.Clear();
			var xmfr = xml.DocumentElement.SelectNodes(StringTable.pao(32373));
			foreach(XmlElement jnode in xmfr) {
				var tup = ReadPointHeader(jnode);
				var id = tup.Item1;
				var name = tup.Item2;
				var flags1 = tup.Item3;
				var flags2 = tup.Item4;
				var utmflags = tup.Item5;
				// Unnamed elements and those for which boq returns true are skipped entirely and
				// land in no dictionary.
				if(string.IsNullOrEmpty((string)name) == false && !XmlValueReader.boq(jnode)) {
					this.xmlPoints[name] = jnode;
					// If the point source reports the point as covered, no other bucket receives
					// it.
					bool covered = this.jParser.DoClassification(id, name, flags1, flags2, utmflags, jnode);
					if(!covered) {
						if(IsListedName(name)) {
							this.xmlListedPoints[name] = jnode;
						}else if(flags1 == StringTable.pao(32406) && flags2 == StringTable.pao(32428) && utmflags == StringTable.pao(32420)) {
							this.xmlListedPoints[name] = jnode;
						}else if(flags1 == StringTable.pao(32445) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(32420)) {
							// For this triple the element's child records decide the bucket. Each
							// record's id is looked up in mapInstrumentType, so one point can land
							// in the stakeout, built-topo and reading buckets at once.
							var el_thvalue = jnode.SelectNodes(StringTable.pao(32459));
							if(el_thvalue.Count == 0) {
								// With no child records it is a plain topo point keyed by id.
								this.xmlTopoPoints[id] = jnode;
							}else {
								var any = false;
								foreach(XmlElement el_thvalue1 in el_thvalue) {
									var targetId = (StrID)XmlValues.GetNodeValue(el_thvalue1[StringTable.pao(32472)]);
									string instrumentType;
									var found_mode = this.mapInstrumentType.TryGetValue(targetId, out instrumentType);
									if(found_mode && instrumentType == StringTable.pao(32503)) {
										this.xmlStakeoutPoints[id] = jnode;
										any = true;
									}
									if(found_mode && instrumentType == StringTable.pao(28936)) {
										this.xmlBuiltTopoPoints[id] = jnode;
										any = true;
									}
									if(found_mode && instrumentType == StringTable.pao(28957)) {
										this.xmlReadingPoints[id] = jnode;
										any = true;
									}
								}
								// Child records exist, but none had a known matching type.
								if(!any) {
									this.xmlUnresolvedPoints[name] = jnode;
								}
							}
						}else if(flags1 == StringTable.pao(28971) && flags2 == StringTable.pao(32428) && utmflags == StringTable.pao(32420)) {
							// Two different flags1 values with the same flags2/utmflags both count
							// as reference points, keyed by name.
							this.xmlRefPoints[name] = jnode;
						}else if(flags1 == StringTable.pao(28991) && flags2 == StringTable.pao(32428) && utmflags == StringTable.pao(32420)) {
							this.xmlRefPoints[name] = jnode;
						}else if(flags1 == StringTable.pao(32445) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(28979)) {
							this.xmlOtherPoints[id] = jnode;
						}else if(flags1 == StringTable.pao(32445) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(29001)) {
							// Two distinct triples both map to control points.
							this.xmlControlPoints[id] = jnode;
						}else if(flags1 == StringTable.pao(28971) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(28995)) {
							this.xmlControlPoints[id] = jnode;
						}else if(!(flags1 == StringTable.pao(29019) && flags2 == StringTable.pao(32428) && utmflags == StringTable.pao(32420))
								&& !(flags1 == StringTable.pao(29010) && flags2 == StringTable.pao(29054) && utmflags == StringTable.pao(32420))
								&& !(flags1 == StringTable.pao(29043) && flags2 == StringTable.pao(29054) && utmflags == StringTable.pao(32420))
								&& !(flags1 == StringTable.pao(29059) && flags2 == StringTable.pao(32428) && utmflags == StringTable.pao(32420))
								&& !(flags1 == StringTable.pao(29079) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(29095))
								&& !(flags1 == StringTable.pao(32445) && flags2 == StringTable.pao(32463) && utmflags == StringTable.pao(29091))) {
							System.Diagnostics.Debugger.Break();
						}
					}
				}
			}
			if(this.xmlUnresolvedPoints.Count > 0) {
				System.Diagnostics.Debugger.Break();
			}
		}

		private bool IsListedName(StrName name) {
			return listedNames.Contains(name);
		}

		/// <summary>
		/// For each setup it adds up stakeout, topo-record and control-point counts. With 0 + 0 + 2
		/// = 2 the setup is kept; only a total of 0 deletes it.
		/// </summary>
		private void RemoveEmptySetups() {
			foreach(var setup in this.mapStations.Values) {
				var lsSPs = m_datafactory.TrackSurveyData.GetSurveyStakeoutPoints(setup);
				var lsNCPs = m_datafactory.TrackSurveyData.GetSurveyTopoPointRecords(setup);
				var lsCPs = m_datafactory.TrackSurveyData.GetSurveyControlPoints(setup);
				if(lsSPs.Count + lsNCPs.Count + lsCPs.Count == 0) {
					// don't import empty setups
					setup.Delete();
				}else {
					ImportedTSSs.Add(setup);
				}
			}
		}
		public List<TotalstationSetup> ImportedStations => ImportedTSSs;

		private void UpdateOrientations() {
			foreach(var setup in this.mapStations.Values) {
				var orientation = BacksightManager.CalculateOrientation(setup);
				setup.Orientation = orientation;
			}
		}

		/// <summary>
		/// Only setups with imported control points are considered. Each control point is paired
		/// with a backsight, and a result is created only when the resulting delta is valid.
		/// </summary>
		private void CreateControlPointResults() {
			foreach(var setup in m_datafactory.TrackSurveyData.GetTotalstationSetups(m_job)) {
				var importedCoordinatedPoints = m_datafactory.TrackSurveyData.GetSurveyControlPoints(setup);
				if(importedCoordinatedPoints.Count == 0) {
					continue;
				}
				var lsSighOnPoints = setup.GetBacksights();
				foreach(var importedCoordinatedPoint in importedCoordinatedPoints) {
					var sighOnPoint = FindBacksight(importedCoordinatedPoint, lsSighOnPoints);
					var obsDelta = new Util.ObservationDelta(importedCoordinatedPoint, sighOnPoint);
					if(obsDelta.IsValid) {
						var result = m_datafactory.TrackSurveyData.CreateControlpointResult();
						result.Init(obsDelta);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first backsight in list order whose Name equals the point's name; later
		/// duplicates are ignored, and the result is null when none matches.
		/// </summary>
		private static
				Cylenix.SetupBacksight
				FindBacksight(
				SurveyControlPoint importedCoordinatedPoint,
				List<Cylenix.SetupBacksight> SighOnPoints) {
			var matchingPoints = SighOnPoints.Where(p => importedCoordinatedPoint.Name == p.Name);
			foreach(var sighOnPoint in matchingPoints) {
				return sighOnPoint;
			}
			return null;
		}

		private static
				AlneLor.Data.Basic.Observation
				adapt_observation(Cylenix.SetupBacksight w) {
			foreach(var o in w.GetObservations()) {
				return new AlneLor.Data.Basic.Observation(o.Hz, o.V, o.Sd);
			}
			return null;
		}

		/// <summary>
		/// Counts distinct values. Three entries holding two different strings give 2, so the check
		/// fails.
		/// </summary>
		private bool HasSingleVersion(Dictionary<string, string> lsd) {
			var validVersions = new HashSet<string>(lsd.Values);
			return validVersions.Count == 1;
		}

		/// <summary>
		/// Returns the first value in enumeration order. After HasSingleVersion all values are
		/// equal, so the order does not matter; an empty dictionary gives an empty string.
		/// </summary>
		private string GetFirstVersion(Dictionary<string, string> a) {
			foreach(string o in a.Values) {
				return o;
			}
			return string.Empty;
		}

		/// <summary>
		/// Rejects an empty lookup, then one with more than one distinct value, then a major
		/// difference from the current version. Otherwise it stores and returns the version.
		/// </summary>
		private FileVersion ReadFileVersion(XmlDocument xml) {
			var dict_version = IdNameLoader.LoadNameLookup(xml);
			if(dict_version.Count == 0) {
				throw (new FileVersion.NoVersionDataException());
			}
			if(!HasSingleVersion(dict_version)) {
				throw (new FileVersion.InconsistentVersionDataException());
			}
			var defVersion = GetFirstVersion(dict_version);
			this.m_version = new FileVersion(defVersion);
			this.CompatibilityMissmatch = FileVersion.GetDifferenceToCurrentVersion(this.m_version);
			if(CompatibilityMissmatch == FileVersion.EDelta.Major) {
				throw (new FileVersion.IncompatibleVersionException());
			}
			return this.m_version;
		}

		private string BuildDescription(XmlDocument xml) {
			var dictDesc = new Dictionary<string, string>();
			try {
				foreach(XmlElement jxp in xml.DocumentElement.SelectNodes(StringTable.pao(29114))) {
					string name = jxp.GetAttribute(StringTable.pao(29145));

					string curdesc = string.Empty;
					curdesc += string.Format(StringTable.pao(29142), jxp.Name);
					curdesc += string.Format(StringTable.pao(29164), StringTable.pao(29154) + jxp.GetAttribute(StringTable.pao(29145)));
					curdesc += string.Format(StringTable.pao(29183), XmlValues.GetNodeValue(jxp[StringTable.pao(29173)]));
					curdesc += string.Format(StringTable.pao(29142), StringTable.pao(28681) + XmlValues.GetNodeValue(jxp[StringTable.pao(28676)]));
					curdesc += string.Format(StringTable.pao(28710), StringTable.pao(28732) + XmlValues.GetNodeValue(jxp[StringTable.pao(28727)]));

					dictDesc[name] = curdesc;
				}
				foreach(XmlElement jxp in xml.DocumentElement.SelectNodes(StringTable.pao(28767))) {
					string name = jxp.GetAttribute(StringTable.pao(29145));

					string curdesc = string.Empty;
					var ang = XmlValues.GetNodeValue(jxp[StringTable.pao(28768)]);
					var rad = XmlValues.GetNodeValue(jxp[StringTable.pao(28790)]);

					curdesc += string.Format(StringTable.pao(29142), jxp.Name);
					curdesc += string.Format(StringTable.pao(29164), StringTable.pao(29154) + jxp.GetAttribute(StringTable.pao(29145)));
					curdesc += string.Format(StringTable.pao(29183), XmlValues.GetNodeValue(jxp[StringTable.pao(28813)]));
					curdesc += string.Format(StringTable.pao(29142), XmlValues.GetNodeValue(jxp[StringTable.pao(28808)]));
					curdesc += string.Format(StringTable.pao(28710), XmlValues.GetNodeValue(jxp[StringTable.pao(28801)]));
					curdesc += string.Format(StringTable.pao(29183), XmlValues.GetNodeValue(jxp[StringTable.pao(28820)]));
					curdesc += string.Format(StringTable.pao(28710), XmlValueReader.boq(jxp) ? StringTable.pao(28837) : "");
					curdesc += string.Format(StringTable.pao(28861), jxp.GetAttribute(StringTable.pao(28851)));
					curdesc += string.Format(StringTable.pao(29164), (ang == null) ? StringTable.pao(28873) : (StringTable.pao(29154) + ang));
					curdesc += string.Format(StringTable.pao(29164), (rad == null) ? StringTable.pao(28873) : (StringTable.pao(29154) + rad));
					curdesc += string.Format(StringTable.pao(29164), (jxp[StringTable.pao(28870)] == null) ? StringTable.pao(28873) : StringTable.pao(28870));
					curdesc += string.Format(StringTable.pao(28895), (jxp[StringTable.pao(28885)] == null) ? StringTable.pao(28873) : StringTable.pao(28885));
					curdesc += string.Format(StringTable.pao(29164), (jxp[StringTable.pao(28904)] == null) ? StringTable.pao(28873) : StringTable.pao(28904));
					curdesc += string.Format(StringTable.pao(28899), (jxp[StringTable.pao(28921)] == null) ? StringTable.pao(28873) : StringTable.pao(28921));

					dictDesc[name] = curdesc;
				}
				var desc = string.Empty;

				var keys = new List<string>(dictDesc.Keys);
				keys.Sort();
				foreach(var key in keys) {
					desc = desc + dictDesc[key] + Environment.NewLine;
				}

				return desc;
			}catch(Exception) {
				return "";
			}
		}
	}
}
