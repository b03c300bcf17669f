/*
 * Declares the observation kind that belongs to a SetupBacksight. Its copy overload takes the
 * readings, face, round and timestamp from any Observation and attaches them to the given
 * backsight.
 */
using System;

namespace AlneLor.Data.Cylenix {
    public abstract class SetupObservation : Observation {
        public abstract void Init(SetupBacksight backsight, double hz, double v, double sd, double rawHz, double rawV, Face face, int round, DateTime timestamp);

        public void Init(SetupBacksight backsight, Observation observation) {
            this.Init(backsight, observation.Hz, observation.V, observation.Sd, observation.RawHz, observation.RawV, observation.Face, observation.Round, observation.Timestamp);
        }
    }
}
