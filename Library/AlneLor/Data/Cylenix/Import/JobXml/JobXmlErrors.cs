/*
 * Pairs integer error codes with the message texts used for job XML import. The codes run from 1
 * to 4, and each code constant is followed by its text constant.
 */
namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public class JobXmlErrors
	{
		public const int BacksightsDeactivated = 1;
		public const string txtBacksightsDeactivated = "Inconsistent reference coordinates were found for one or more backsights. The backsights have been disabled and must be checked before use.";

		public const int UnableToDetectProjectType = 2;
		public const string txtUnableToDetectProjectType = "Unable to detect ProjectType";

		public const int WrongProjectTypeStakeout = 3;
		public const string txtProjectTypeStakeout = "Stakeout project data cannot be loaded in CYLENIX Rec";

		public const int WrongProjectTypeRec = 4;
		public const string txtProjectTypeRec = "CYLENIX Rec project data cannot be loaded in Stakeout";
	}
}
