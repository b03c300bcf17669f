/*
 * Abstract summary of a mast field by name and timestamp; IsSame treats two summaries as equal
 * when both match.
 */
using System;

namespace AlneLor.Data.Vorsys.Info
{
	public abstract class MastFieldInfo
	{
		public abstract string Name { get; set; }

		public abstract DateTime Timestamp { get; set; }

		internal abstract bool MatchesMastField(MastField ml);

		public bool IsSame(MastFieldInfo mlInfo)
		{
			// DateTime == compares ticks only, so equal times with a different Kind still count as
			// the same.
			return this.Name.Equals(mlInfo.Name) && this.Timestamp == mlInfo.Timestamp;
		}
	}
}
