/*
 * Orders INI entries by ascending name using string CompareTo, and treats any pair that contains
 * null as equal.
 */
using System.Collections.Generic;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles.Comparer
{
	public class INIEntrySortByNameAsc : IComparer<INIEntry>
	{
		#region IComparer<INIEntry> Member

		public int Compare(INIEntry entry1, INIEntry entry2)
		{
			if (entry1 != null && entry2 != null)
				return entry1.Name.CompareTo(entry2.Name);
			else
				return 0;
		}

		#endregion
	}
}
