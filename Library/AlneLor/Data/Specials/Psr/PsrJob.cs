/*
 * Declares the abstract contract for a PSR job: a name, two reference tracks, a settings string
 * and a timestamp, plus operations to initialise it, delete it, and list or clear its records.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.Specials.Psr
{
    public abstract partial class PsrJob
    {
        /// <summary>
        /// Initialises a job from a name alone, with no reference tracks, empty settings and
        /// DateTime.MinValue as the timestamp.
        /// </summary>
        public void Init(string name)
        {
            Init(name, null, null, "", DateTime.MinValue);
        }

        public abstract void Init(string name, ReferenceTrack referenceTrack1, ReferenceTrack referenceTrack2, string settings, DateTime timestamp);
        public abstract void Delete();
        public abstract void ClearRecords();
        public abstract List<PsrDataRecord> GetRecords();

        public abstract string Name { get; set; }
        public abstract ReferenceTrack ReferenceTrack1 { get; set; }
        public abstract ReferenceTrack ReferenceTrack2 { get; set; }
        public abstract string Settings { get; set; }
        public abstract DateTime Timestamp { get; set; }
    }
}
