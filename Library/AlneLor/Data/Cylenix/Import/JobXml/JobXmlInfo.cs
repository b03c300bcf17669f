/*
 * Carries the summary of an analysed job XML file and answers questions about it. It counts the
 * Rec import project types, checks for a given type, for station setups and for alignment values,
 * and tests the cant base and gauge against project settings.
 */
using System.Collections.Generic;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public class JobXmlInfo
	{
		public double CantBase { get; set; }
		public double ReferenceGauge { get; set; }
		public List<string> StationList { get; set; }
		public bool ContainsGnssPoints { get; set; }

		public int CountDifferentRecProjectTypes()
		{
			var counter = 0;
			// Counts each entry for which Utils.IsTARecImportProjectType is true, so duplicates in
			// the list would each count.
			foreach (var item in ProjectTypes)
			{
				if (Utils.IsTARecImportProjectType(item))
				{
					counter++;
				}
			}
			return counter;
		}

		public string Filename { get; set; }

		public bool IsTAJob { get; set; }
		public List<ProjectType> ProjectTypes { get; set; }
		/// <summary>
		/// False when ProjectTypes is null or empty; otherwise a plain membership test.
		/// </summary>
		public bool ContainsProjectData(ProjectType projectType)
		{
			if (ProjectTypes != null)
			{
				if (ProjectTypes.Count > 0)
				{
					return ProjectTypes.Contains(projectType);
				}
			}
			return false;
		}
		public JobXmlVersion JobXmlVersion { get; set; }

		public bool ContainsTotalstationSetups()
		{
			return StationList != null && StationList.Count > 0;
		}

		public bool ContainsAlignmentRecord()
		{
			return !Values.IsNan(ReferenceGauge) && !Values.IsNan(CantBase);
		}

		/// <summary>
		/// Both values must pass CheckTrackParam, with the stored value as the first argument.
		/// </summary>
		public bool IsProjectSettingsOk(double cantBase, double refGauge)
		{
			return TrackConstants.CheckTrackParam(CantBase, cantBase) && TrackConstants.CheckTrackParam(ReferenceGauge, refGauge);
		}
	}
}
