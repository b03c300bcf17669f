namespace AlneLor.Data.Cylenix.Import.JobXml
{
	/// <summary>
	/// Software names in the name attribute of the /TrackProject/Info element.
	/// </summary>
	public static class SoftwareTags
	{
		public const string CylenixRec = "CYLENIX_REC";
		public const string BrimetoAccess = "BRIMETO_ACCESS";
	}

	public static class AttributeTags
	{
		public const string Name = "name";
	}

	/// <summary>
	/// ProjectType element values, compared in lower case.
	/// </summary>
	public static class ProjectTypeTags
	{
		public const string CylenixTrack = "cylenixtrack";
		public const string CylenixRec = "cylenixrec";
		public const string TrackSurvey = "tracksurvey";
	}
}
