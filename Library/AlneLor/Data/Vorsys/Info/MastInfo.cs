/*
 * Abstract summary of a mast by name and timestamp, with an internal test against a Mast and a
 * name-and-timestamp equality check.
 */
using System;

namespace AlneLor.Data.Vorsys.Info
{
	public abstract class MastInfo
	{
		public abstract string Name { get; set; }

		public abstract DateTime Timestamp { get; set; }

		internal abstract bool MatchesMast(Mast m);

		public bool IsSame(MastInfo mlInfo)
		{
			return this.Name.Equals(mlInfo.Name) && this.Timestamp == mlInfo.Timestamp;
		}
	}
}
