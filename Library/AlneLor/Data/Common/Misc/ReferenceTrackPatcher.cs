/*
 * Gives each reference track that has no reference point list a new one, created through the
 * factory's GeoData and named after the track plus "-Referenzpunkte". Tracks that already have a
 * list are left unchanged.
 */
using System.Collections.Generic;

using SGGEN = AlneLor.Data.Helper;
using SCG = System.Collections.Generic;

namespace AlneLor.Data.Common.Misc
{
	public class ReferenceTrackPatcher
	{
		public static void ReferenceTrackFillRefpoints(DataFactory df, List<ReferenceTrack> referenceList)
		{
			// A null list throws in the foreach loop. Null entries inside it are ignored by the
			// single-track overload.
			foreach (ReferenceTrack track in referenceList)
			{
				ReferenceTrackFillRefpoints(df, track);
			}
		}

		/// <summary>
		/// Does nothing when the factory or the track is null.
		/// </summary>
		public static void ReferenceTrackFillRefpoints(DataFactory df, ReferenceTrack referenceTrack)
		{
			if (df != null)
			{
				if (referenceTrack != null)
				{
					if (referenceTrack.RefpointList == null)
					{
						var refpList = df.GeoData.CreateRefPointList();
						refpList.Init(referenceTrack.Name + "-Referenzpunkte");
						referenceTrack.RefpointList = refpList;
					}
				}
			}
		}
	}
}
