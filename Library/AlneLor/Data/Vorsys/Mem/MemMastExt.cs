/*
 * Extends the in-memory mast with four extra values: a local chainage, two lateral references and
 * a reference position side.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Vorsys.Mem
{
    public class MemMastExt : MemMast
    {
        /// <summary>
        /// Runs the base Init first, which sets IsChordEndPoint to false and clears Deleted, then
        /// stores the four extra values. chainageLocal and referencePos sit between the shared
        /// arguments, so the argument order differs from the base overload.
        /// </summary>
        public void Init(Job job, String name, Double chainage, Double globalChainage, Double chainageLocal, Double lateral, Double cant, Double height, Double refLateralNearestRail, Double refLateralFK, Double deltaLateral, Double deltaCant, Double deltaHeight, Double east, Double north, Double elevation, Double oriAngle, Double dStation, Boolean isCorrectionEnabled, MastType mastType, Side referenceHeight, Side referencePos, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight, AlneLor.Data.Common.ReferenceTrack referenceTrack)
        {
            Init(job, name, chainage, globalChainage, lateral, cant, height, deltaLateral, deltaCant, deltaHeight, east, north, elevation, oriAngle, dStation, isCorrectionEnabled, mastType, referenceHeight, trolley, tribrach, trolleyOri, trolleyCalib, backSight, referenceTrack);
            RefLateralNearestRail = refLateralNearestRail;
            RefLateralFK = refLateralFK;
            ChainageLocal = chainageLocal;
            ReferencePosRef = referencePos;
        }
        /// <summary>
        /// These four values stay at their defaults unless this Init runs.
        /// </summary>
        public Double ChainageLocal { get; set; }
	    public Double RefLateralNearestRail { get; set; }
        public Double RefLateralFK { get; set; }
        public Side ReferencePosRef { get; set; }
    }
}
