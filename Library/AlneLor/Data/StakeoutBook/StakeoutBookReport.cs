/*
 * Abstract stakeout-book report: header text fields, measurement and creation dates, the reference
 * track with a hash, access to its entries, and a DataAlreadyExists check next to Insert, Update
 * and Delete.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.StakeoutBook
{
	public abstract class StakeoutBookReport
	{
		public abstract string Name { get; set; }
		public abstract string Title { get; set; }
		public abstract string Project { get; set; }
		public abstract string TrackName { get; set; }
		public abstract string Section { get; set; }
		public abstract string ChainageLine { get; set; }
		public abstract DateTime MeasurementDate { get; set; }
		public abstract string Reference { get; set; }
		public abstract string Base { get; set; }
		public abstract string Alignment { get; set; }
		public abstract string Gradient { get; set; }
		public abstract DateTime CreateDate { get; set; }
		public abstract ReferenceTrack Track { get; set; }
		public abstract string TrackHash { get; set; }
		/// <summary>
		/// Returns a List, the same shape StakeoutBookData.GetReportEntriesByOrigin returns for a
		/// single origin.
		/// </summary>
		public abstract List<StakeoutBookEntry> GetEntries();
		public abstract bool DataAlreadyExists();
		public abstract void Insert();
		public abstract void Update();
		public abstract void Delete();
	}
}
