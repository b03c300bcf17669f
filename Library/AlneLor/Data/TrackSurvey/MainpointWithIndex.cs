/*
 * Pairs a main point type with an index and the class of element it belongs to, plus helpers for
 * lists of such pairs.
 */
using System.Collections.Generic;

namespace AlneLor.Data.TrackSurvey
{
	public class MainpointWithIndex
	{
		private readonly MainPointType mMainpointType;
		private readonly int mMainpointIndex;
		private readonly MainPointClass mMainPointClass;

		/// <summary>
		/// int.MinValue serves as the marker for no index.
		/// </summary>
		public static int InvalidIndex => int.MinValue;

		public MainPointType MainpointType => mMainpointType;

		public int MainpointIndex => mMainpointIndex;

		/// <remarks>
		/// Gibt die Art des Elementes an, zu den der Hauptpunkt gehört: Horizontal, Cant, etc
		/// </remarks>
		public MainPointClass MainpointClass => mMainPointClass;

		public MainpointWithIndex(MainPointType eMainpointType, int iMainpointIndex)
		{
			mMainpointType = eMainpointType;
			mMainpointIndex = iMainpointIndex;

			// Derives the class in two lookups, type to element class to main point class: RA
			// gives Cant then CANT, and any unmapped type ends as UNDEF.
			mMainPointClass = Enums.GetMainPointClass(Enums.GetMainpointKind(eMainpointType));
		}

		public MainpointWithIndex(MainPointType eMainpointType, int iMainpointIndex, MainPointClass eClass)
		{
			mMainpointType = eMainpointType;
			mMainpointIndex = iMainpointIndex;
			mMainPointClass = eClass;
		}

		/// <summary>
		/// Matches by type only, ignoring index; a null list throws.
		/// </summary>
		public static bool Contains(List<MainpointWithIndex> list, MainPointType eType) => (list.Find(a => a.MainpointType == eType) != null);

		public static List<MainpointWithIndex> GetListWithSingleElement(MainPointType eType, int iIndex)
		{
			var listResult = new List<MainpointWithIndex>
			{
				new MainpointWithIndex(eType, iIndex)
			};
			return listResult;
		}
	}//class
}//namespace
