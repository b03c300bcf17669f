/*
 * Abstract entry point to stakeout-book storage: it lists reports, creates new reports and
 * entries, gets or deletes a report's entries by origin, reads stakeout and topo points from a
 * job, and checks a report's track against an alignment.
 */
using System.Collections.Generic;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.Common;

namespace AlneLor.Data.StakeoutBook
{
	public abstract class StakeoutBookData
	{
		public abstract List<StakeoutBookReport> StakeoutBookReports { get; }
		public abstract StakeoutBookReport GetNewReport(string reportName,string projectName);
		/// <summary>
		/// Entry class and type default to None and NONE when left out.
		/// </summary>
		public abstract StakeoutBookEntry GetNewEntry(StakeoutBookEntryOrigin origin,StakeoutBookEntryClass entryClass = StakeoutBookEntryClass.None,StakeoutBookEntryType type = StakeoutBookEntryType.NONE);
		public abstract void DeleteReportEntriesByOrigin(StakeoutBookEntryOrigin origin,StakeoutBookReport report);
		public abstract List<SurveyStakeoutPoint> GetStakeoutPointsFromJob(Job job);
		public abstract List<SurveyTopoPoint> GetTopoPointsFromJob(Job job);
		public abstract List<StakeoutBookEntry> GetReportEntriesByOrigin(StakeoutBookEntryOrigin origin,StakeoutBookReport report);
		public abstract bool HasTrackChanged(StakeoutBookReport report,Alignment alignment);
	}
}
