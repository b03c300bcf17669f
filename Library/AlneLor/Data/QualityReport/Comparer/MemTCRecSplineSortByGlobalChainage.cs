using System.Collections.Generic;
using AlneLor.Data.QualityReport.Mem;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// Sorts by global chainage
    /// </summary>
    public class MemTCRecSplineSortByGlobalChainage : IComparer<MemTravelChordRecordSpline>
    {
        /// <inheritdoc />
        public int Compare( MemTravelChordRecordSpline recA,  MemTravelChordRecordSpline recB)
        {
            // Subtraction is on the chainage values and only the sign is used, so differences of
            // any size map to -1, 0 or 1.
            var delta = recA.GlobalChainage - recB.GlobalChainage;

            // A bigger Chainage (recA.Chainage) means greater  
            // means return 1 
            if (delta > 0) return 1;
            // A NaN chainage fails both tests and compares equal to everything, which breaks a
            // consistent sort order.
            if (delta < 0) return -1;

            return 0;
        }
    }
}
