/*
 * Abstract job summary: a name, lists of mast field and mast infos, and an internal test against a
 * Job.
 */
using System.Collections.Generic;
namespace AlneLor.Data.Vorsys.Info
{
	public abstract class JobInfo
	{
		public abstract string Name { get; set; }
		public abstract List<MastFieldInfo> MastFieldList { get; set; }
		public abstract List<MastInfo> MastList { get; set; }

		internal abstract bool MatchesJob(Job job);
	}
}
