/*
 * Abstract stakeout-book entry holding survey coordinates, station, point text and track-geometry
 * values, tied to one report, with Insert, Update and Delete supplied by an implementation.
 * Origin, class and type are read-only, so an implementation fixes them, for example from the
 * arguments passed to StakeoutBookData.GetNewEntry.
 */
using System.Collections.Generic;

namespace AlneLor.Data.StakeoutBook
{
	public abstract class StakeoutBookEntry
	{
		/// <summary>
		/// Columns of a stored entry, in the order the report reads them.
		/// </summary>
		public static string GetDataFieldsString()
		{
			// The two literals join into one comma-separated list of 22 names; the first ends with
			// ", " so no separator is needed at the join.
			return "id, internalstation, easting, northing, elevation, pointname, description, code, distancetoaxis, startcurvature, endcurvature, " +
				"heightdifferencegradient, cant, drift, uplift, cantdifference, heightstakeoutpoint, heightgradient, origin, entryclass, entrytype, isactive";
		}

		/// <summary>
		/// Origin is also the key StakeoutBookData uses when it gets or deletes a report's entries.
		/// </summary>
		public abstract StakeoutBookEntryOrigin Origin { get; }
		public abstract StakeoutBookEntryClass Class { get; }
		public abstract StakeoutBookEntryType Type { get; }
		public abstract double Easting { get; set; }
		public abstract double Northing { get; set; }
		public abstract double Elevation { get; set; }
		public abstract double InternalStation { get; set; }
		public abstract double LocalStation { get; set; }
		public abstract string GlobalStation { get; set; }
		public abstract string PointName { get; set; }
		public abstract string Description { get; set; }
		public abstract string Code { get; set; }
		public abstract double DistanceToAxis { get; set; }
		public abstract double StartCurvature { get; set; }
		public abstract double EndCurvature { get; set; }
		public abstract double HeightDifferenceGradient { get; set; }
		public abstract double Cant { get; set; }
		public abstract double HeightStakeoutPoint { get; set; }
		public abstract double HeightGradient { get; set; }
		public abstract double Drift { get; set; }
		public abstract double Uplift { get; set; }
		public abstract double CantDifference { get; set; }
		public abstract bool IsActive { get; set; }
		public abstract List<StakeoutBookEntryType> MergedTypes { get; }
		public abstract StakeoutBookReport Report { get; set; }
		public abstract void Insert();
		public abstract void Update();
		public abstract void Delete();
	}
}
