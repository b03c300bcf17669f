/*
 * Loads a job XML file once and condenses it into a JobXmlInfo. That summary covers the job-info
 * flag, the cant base and reference gauge of the first alignment block, the project types, the
 * station setup names, whether any station has a GNSS solution, and the version. Project-type
 * problems go into the Errors container instead of being thrown, so callers check Errors after
 * AnalyzeJob. Each static parser runs its own XPath query from /TrackProject and can also be used
 * alone on a loaded document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Error;

namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public class JobXmlAnalyzer
	{
		/// <summary>
		/// The container lives as long as the analyzer, so errors from repeated AnalyzeJob calls on
		/// one instance accumulate.
		/// </summary>
		protected ErrorContainer _ErroContainer = new ErrorContainer();

		public ErrorContainer Errors => _ErroContainer;

		public JobXmlInfo AnalyzeJob(string filename,
			ProjectType currentProjectType = ProjectType.GEDOREC)
		{
			// These defaults are returned unchanged when the file does not exist. No error is
			// recorded in that case, the lists stay empty, and the version, built from an empty
			// string, is invalid.
			var isTaJob = false;
			var cantBase = 1e8;
			var referenceGauge = 1e8;

			var stationList = new List<string>();
			var containsGnssPoints = false;
			List <ProjectType> projectTypeList = new List<ProjectType>();
			JobXmlVersion jobXmlVersion = new JobXmlVersion("");

			if (File.Exists(filename))
			{
				var xDoc = new XmlDocument();
				// A null resolver keeps Load from fetching external DTDs or entities.
				xDoc.XmlResolver = null;
				xDoc.Load(filename);
				var jobInfo = JobInfoReader.ReadJobInfo(xDoc);

				if (jobInfo != null &&
					!string.IsNullOrEmpty(jobInfo.JobName))
				{
					// The job counts as TA only when both the name and the product are non-empty.
					isTaJob = !string.IsNullOrEmpty(jobInfo.JobName) &&
						!string.IsNullOrEmpty(jobInfo.Product);
				}

				var trackProject = AlignmentReader.ReadFirstAlignment(xDoc);

				if (trackProject != null)
				{
					cantBase = trackProject.CantBase;
					referenceGauge = trackProject.ReferenceGauge;
				}

				projectTypeList = ParseProjectTypes(xDoc);
				stationList = ParseStationList(xDoc);
				containsGnssPoints = ParseGnssPoints(xDoc).Count > 0;
				var version =
					JobXmlVersionParser.ParseJobInfo(xDoc, JobXmlVersionParser.SoftwareIdCylenixTrack);
				jobXmlVersion = version;

				// No recognised type records an error. A single TRACKSURVEY type records one when
				// the caller is GEDOREC. Two or more types record nothing here.
				if (projectTypeList == null ||
					projectTypeList.Count == 0)
				{
					_ErroContainer.Add(new Error.Error("Unable to detect ProjectType", JobXmlErrors.UnableToDetectProjectType));
				}
				else if (projectTypeList.Count == 1)
				{
					if(currentProjectType == ProjectType.GEDOREC &&
						projectTypeList[0] == ProjectType.TRACKSURVEY)
					{
						_ErroContainer.Add(new Error.Error("Stakeout project data cannot be loaded in CYLENIX Rec", JobXmlErrors.UnableToDetectProjectType));
					}
				}
			}
			return new JobXmlInfo
			{
				Filename = filename,
				CantBase = cantBase,
				ReferenceGauge = referenceGauge,
				IsTAJob = isTaJob,
				StationList = stationList,
				ContainsGnssPoints = containsGnssPoints,
				ProjectTypes = projectTypeList,
				JobXmlVersion = jobXmlVersion
			};
		}

		internal static List<ProjectType> ParseProjectTypes(XmlDocument xDoc)
		{
			// The HashSet collapses repeated ProjectType elements of the same kind into one entry;
			// HashSet enumeration order is not documented, so list order may not follow the
			// document.
			var list = new HashSet<ProjectType>();
			var projectNode =
				xDoc.DocumentElement.SelectNodes("/TrackProject/ProjectType");
			if (projectNode != null)
			{
				foreach (XmlElement node in projectNode)
				{
					var strProjectType = XmlValues.GetNodeValue(node["ProjectType"]);

					if (string.IsNullOrEmpty(strProjectType))
					{
						continue;
					}
					// The value is lower-cased and trimmed before matching, and values that match
					// no tag are ignored.
					switch (strProjectType.ToLower().Trim())
					{
						case ProjectTypeTags.CylenixTrack:
							list.Add(ProjectType.GEDOTRACK);
							break;
						case ProjectTypeTags.CylenixRec:
							list.Add(ProjectType.GEDOREC);
							break;
						case ProjectTypeTags.TrackSurvey:
							list.Add(ProjectType.TRACKSURVEY);
							break;
					}
				}
			}

			// TRACKBAR comes from the presence of at least one TrackbarRecord, not from a
			// ProjectType element.
			if (xDoc.DocumentElement.SelectSingleNode("/TrackProject/Trackbar/TrackbarRecords/TrackbarRecord") != null)
			{
				list.Add(ProjectType.TRACKBAR);
			}

			return list.ToList();
		}

		internal static List<string> ParseStationList(XmlDocument xDoc)
		{
			var list = new List<string>();
			// Every Serialize element adds its Name value, whatever that value is.
			foreach (XmlElement node in xDoc.DocumentElement.SelectNodes("/TrackProject/SetupSerialize/Serialize"))
			{
				var stationName = XmlValues.GetNodeValue(node["Name"]);
				list.Add(stationName);
			}

			return list;
		}

		internal static List<string> ParseGnssPoints(XmlDocument xDoc)
		{
			List<string> list = new List<string>();

			// Only Station elements without an Empty attribute are checked, and a point is listed
			// when its SolutionType text contains "GNSS".
			var xNodeList = xDoc.DocumentElement.SelectNodes("/TrackProject/Station[not(@Empty)]");
			foreach (XmlElement node in xNodeList)
			{
				if (XmlValues.GetNodeValue(node["SolutionType"]).Contains("GNSS"))
				{
					var name = XmlValues.GetNodeValue(node["Point"]);
					list.Add(name);
				}
			}

			return list;
		}
	}
}
