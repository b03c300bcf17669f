/*
 * Declares an abstract record for a PSR point with a name, two chainages, height, lateral and cant
 * deltas, gauge and point type. It also declares an abstract Init that fills it under a job, and
 * Delete. The copy overload reads each property of another record and passes it to that Init.
 */
using AlneLor.Data.Specials.Psr.Mem;

namespace AlneLor.Data.Specials.Psr
{
    public abstract partial class PsrDataRecord
    {
        public abstract void Init(PsrJob job, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double dCant, double gauge, VorsysPointType pointType);
        public abstract void Delete();

        /// <summary>
        /// Copies all values from another record; in the database variant this inserts a new row
        /// under the given job.
        /// </summary>
        public void Init(PsrJob job, PsrDataRecord record)
        {
            // The arguments follow the abstract Init's parameter order, and most are doubles, so
            // swapping two would still compile but would put values in the wrong fields.
            Init(job, record.Name, record.Chainage, record.GlobalChainage, 
                record.DeltaHeight, record.DeltaLateral, record.DeltaCant, record.Gauge, record.PointType);
        }
        
        public abstract string Name { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaCant { get; set; }
        public abstract double Gauge { get; set; }
        public abstract VorsysPointType PointType { get; set; }
    }
}
