/*
 * Copies tamp projects from a source data factory into a destination factory, taking each
 * project's undeleted tamp points and, if asked, its elevation and lateral ramp points; it can
 * also merge one project into another. The constructor builds a hash list of the destination's
 * reference tracks. Each imported project's reference track is matched against that list,
 * preferring a match with the same name. A track is imported only when no hash matches, then added
 * to the list so later projects reuse it. Imports run inside a GroupUpdate on the destination, and
 * the source settings are copied over when a particular setting is missing.
 */
using AlneLor.Data.Common;
using AlneLor.Data.Common.Import;
using AlneLor.Data.Common.Misc;
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.CylenixTamp.Misc;
using System.Collections.Generic;

namespace AlneLor.Data.CylenixTamp.Import
{
	/// <summary>
	/// 捣固数据导入
	/// </summary>
	public class ImportTampData
	{
		private DataFactory importFromDataFactory;

		private DataFactory importToDataFactory;

		/// <summary>
		/// Holds hash and destination track pairs in a list rather than a dictionary, so several
		/// tracks can share one hash.
		/// </summary>
		private List<KeyValuePair<string, ReferenceTrack>> hashToObjDict;

		private ImportReferenceTrackDataFactory refTrackImporter;

		public ImportTampData(DataFactory fromDf, DataFactory toDf)
		{
			importFromDataFactory = fromDf;
			importToDataFactory = toDf;
			refTrackImporter = new ImportReferenceTrackDataFactory(importToDataFactory);
			hashToObjDict = new List<KeyValuePair<string, ReferenceTrack>>();
			// Must run after hashToObjDict is created, because it clears and fills that list.
			CreateDictOfReferenceTracks();
		}

		/// <summary>
		/// 创建对象哈希表
		/// </summary>
		private void CreateDictOfReferenceTracks()
		{
			hashToObjDict.Clear();
			foreach (ReferenceTrack item in importToDataFactory.GeoData.ReferenceTracks)
			{
				string key = ReferenceTrackHash.CalcReferenceTrackHash(item);
				hashToObjDict.Add(new KeyValuePair<string, ReferenceTrack>(key, item));
			}
		}

		/// <summary>
		/// 全量导入
		/// </summary>
		/// <param name="withRamps">是否包含坡道点</param>
		public bool Import(bool withRamps)
		{
			List<CylenixTampProject> sourceProjects = GetSourceProjects();
			return Import(sourceProjects, withRamps);
		}

		/// <summary>
		/// Returns the destination track with the source track's hash: a same-named one if there is
		/// one, otherwise the first with that hash. With no hash match it imports the track into
		/// the destination and records it.
		/// </summary>
		private ReferenceTrack GetReferencedRefernceTrack(ReferenceTrack referenceTrack)
		{
			bool flag = true;
			ReferenceTrack referenceTrack2 = null;
			string hashVal = ReferenceTrackHash.CalcReferenceTrackHash(referenceTrack);
			List<KeyValuePair<string, ReferenceTrack>> list = hashToObjDict.FindAll((KeyValuePair<string, ReferenceTrack> a) => hashVal == a.Key);
			if (list.Count > 0)
			{
				foreach (KeyValuePair<string, ReferenceTrack> item in list)
				{
					if (item.Value.Name == referenceTrack.Name)
					{
						referenceTrack2 = item.Value;
						flag = false;
						break;
					}
				}
				if (flag)
				{
					referenceTrack2 = list[0].Value;
					flag = false;
				}
			}
			if (flag)
			{
				referenceTrack2 = refTrackImporter.ImportReferenceTrack(referenceTrack, false);
				// Registering the new track lets later projects with an equal hash reuse it
				// instead of importing a duplicate.
				hashToObjDict.Add(new KeyValuePair<string, ReferenceTrack>(hashVal, referenceTrack2));
			}
			return referenceTrack2;
		}

		/// <summary>
		/// 部分导入
		/// </summary>
		public bool Import(List<CylenixTampProject> importList, bool withRamps)
		{
			// Nothing in this method sets result to false, so any failure shows up as an exception
			// instead.
			bool result = true;
			using (new GroupUpdate(importToDataFactory))
			{
				// Settings are checked once per call, before any project is created.
				CheckSettings();
				foreach (CylenixTampProject import in importList)
				{
					result = true;
					CylenixTampProject cylenixTampProject = importToDataFactory.CylenixTampData.CreateCylenixTampProject();
					cylenixTampProject.Init(import, true);
					foreach (TampPoint validTampPoint in import.ValidTampPointList)
					{
						// Points marked as deleted in the source are left out of the copy.
						if (!validTampPoint.Deleted)
						{
							importToDataFactory.CylenixTampData.CreateTampPoint().Init(cylenixTampProject, validTampPoint);
						}
					}
					if (withRamps)
					{
						List<RampPoint> rampPointList = import.GetRampPointList(RampPointType.ELEVATION);
						List<RampPoint> rampPointList2 = import.GetRampPointList(RampPointType.LATERAL);
						foreach (RampPoint item in rampPointList)
						{
							importToDataFactory.CylenixTampData.CreateRampPoint().Init(cylenixTampProject, item);
						}
						foreach (RampPoint item2 in rampPointList2)
						{
							importToDataFactory.CylenixTampData.CreateRampPoint().Init(cylenixTampProject, item2);
						}
					}
					if (import.ReferenceTrack != null)
					{
						cylenixTampProject.ReferenceTrack = GetReferencedRefernceTrack(import.ReferenceTrack);
					}
				}
			}
			return result;
		}

		private void CheckSettings()
		{
			if (!importToDataFactory.Settings.TryGetSetting(StringTable.pao(124474), out double _))
			{
				importToDataFactory.Settings.Init(importFromDataFactory.Settings);
			}
		}

		/// <summary>
		/// 项目数据合并
		/// </summary>
		public bool Import(CylenixTampProject fromProject, CylenixTampProject toProject, TampDataAppendMode appendMode)
		{
			bool result = true;
			using (new GroupUpdate(importToDataFactory))
			{
				// Merger takes the target project first and the source project second.
				new Merger(importToDataFactory).Merge(toProject, fromProject, appendMode);
				// The source's track replaces the target's only when the target has none or
				// CLEAROLD mode drops the old data; a source without a track leaves the target's
				// as it is.
				if ((toProject.ReferenceTrack == null || appendMode == TampDataAppendMode.CLEAROLD) && fromProject.ReferenceTrack != null)
				{
					toProject.ReferenceTrack = GetReferencedRefernceTrack(fromProject.ReferenceTrack);
				}
			}
			return result;
		}
		public List<CylenixTampProject> GetSourceProjects()
		{
			// With no source factory this returns an empty list, so callers can loop over it
			// without a null check.
			if (importFromDataFactory != null)
			{
				return importFromDataFactory.CylenixTampData.CylenixTampProjects;
			}
			return new List<CylenixTampProject>();
		}
		public List<CylenixTampProject> GetDestinationProjects()
		{
			if (importToDataFactory != null)
			{
				return importToDataFactory.CylenixTampData.CylenixTampProjects;
			}
			return new List<CylenixTampProject>();
		}
	}
}
