using System;

namespace AlneLor.Data.TrackSurvey.Import.Parser
{
    /// <summary>
    /// The warranty check of a job file refused it: EProblem says which rule failed, for the whole
    /// job (Job_*) or for one point record (Record_*, with the record's id).
    /// </summary>
    public class LicenseException : Exception
    {
        public enum EProblem
        {
            Job_Generic,
            Job_MissingEntries,
            Job_GuidMismatch,
            Job_TrackSetMismatch,
            Job_WarrantyExpired,
            Job_LicenseDigestIncomplete,
            Job_ExceptionDuringWarrantyCheck,
            Record_GuidMismatch,
            Record_ChainageMismatch,
            Record_TimestampMismatch,
            Record_WarrantyExpired,
        }

        public EProblem Problem { get; }

        public string RecordId { get; }

        public LicenseException(EProblem problem)
            : base(problem.ToString())
        {
            Problem = problem;
        }

        public LicenseException(EProblem problem, Exception innerException)
            : base(problem.ToString(), innerException)
        {
            Problem = problem;
        }

        public LicenseException(EProblem problem, string recordId)
            : base(problem + " (" + recordId + ")")
        {
            Problem = problem;
            RecordId = recordId;
        }
    }
}
