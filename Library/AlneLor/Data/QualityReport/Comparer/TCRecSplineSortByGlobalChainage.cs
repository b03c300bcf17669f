using System.Collections.Generic;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// Sorts by global chainage
    /// </summary>
    public class TCRecSplineSortByGlobalChainage : IComparer<TravelChordRecordSpline>
    {
        /// <inheritdoc />
        public int Compare( TravelChordRecordSpline recA,  TravelChordRecordSpline recB)
        {
            // Only the sign is used, so records sort ascending by global chainage; a null record
            // throws.
            var delta = recA.GlobalChainage - recB.GlobalChainage;

            // A bigger Chainage (recA.Chainage) means greater  
            // means return 1 
            if (delta > 0) return 1;
            // A NaN global chainage falls through to 0 and compares equal to every record.
            if (delta < 0) return -1;

            return 0;
        }
    }
}
