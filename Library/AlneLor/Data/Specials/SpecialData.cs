/*
 * Abstract factory that creates PSR jobs and records and exposes the list of existing PSR jobs.
 */
using System.Collections.Generic;
using AlneLor.Data.Specials.Psr;

namespace AlneLor.Data.Specials
{
    public abstract class SpecialData
    {
        public abstract PsrJob CreatePsrJob();
        public abstract PsrDataRecord CreatePsrRecord();
        public abstract List<PsrJob> PsrJobs { get; }
    }
}
