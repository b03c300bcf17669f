/*
 * Declares the observation kind whose Init takes no backsight; all values flow through one
 * abstract Init.
 */
using System;
using AlneLor.Data.Basic;

namespace AlneLor.Data.Cylenix {
    public abstract class SingleObservation : Observation  {
        public abstract void Init(double hz, double v, double sd, double rawHz, double rawV, Face face, int round, DateTime timestamp);

        public void Init(Observation observation) {
            this.Init(observation.Hz, observation.V, observation.Sd, observation.RawHz, observation.RawV, observation.Face, observation.Round, observation.Timestamp);
        }

        /// <summary>
        /// For readings without face or round data, it defaults to Face.Face1 and round 0.
        /// </summary>
        public void Init(double hz, double v, double sd, double rawHz, double rawV, DateTime timestamp) {
            this.Init(hz, v, sd, rawHz, rawV, Face.Face1, 0, timestamp);
        }
    }
}
