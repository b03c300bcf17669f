/*
 * Declares the abstract base of a single angle and distance reading: face, round and timestamp,
 * the Hz, V and Sd values, and raw Hz and V beside them. SetupObservation and SingleObservation
 * derive from it.
 */
using AlneLor.Data.Basic;
using System;

namespace AlneLor.Data.Cylenix {
    public abstract class Observation {
        public abstract Face Face { get; set; }

        public abstract double Hz { get; set; }

        public abstract double V { get; set; }

        public abstract double Sd { get; set; }

        public abstract double RawHz { get; set; }

        public abstract double RawV { get; set; }

        public abstract int Round { get; set; }

        public abstract DateTime Timestamp { get; set; }

        public abstract void Delete();
    }
}
