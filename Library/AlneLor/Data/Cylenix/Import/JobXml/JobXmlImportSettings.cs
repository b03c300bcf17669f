/*
 * Holds the options for one job XML import: a job name, a cant base and two flags. The constructor
 * sets all four, and every property stays writable afterwards.
 */
namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public class JobXmlImportSettings
	{
		#region Construction
		public JobXmlImportSettings(string jobName, double cantBase, bool adaptFixSide, bool deleteNoLinePointStations)
		{
			JobName = jobName;
			AdaptFixSide = adaptFixSide;
			CantBase = cantBase;
			DeleteNoLinePointStations = deleteNoLinePointStations;
		}
		#endregion

		#region Properties
		public string JobName { get; set; }
		public bool AdaptFixSide { get; set; }
		public double CantBase { get; set; }
		public bool DeleteNoLinePointStations { get; set; }
		#endregion
	}
}
