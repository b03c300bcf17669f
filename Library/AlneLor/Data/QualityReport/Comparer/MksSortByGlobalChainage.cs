using System.Collections.Generic;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// A comparer for <see cref="MksRecord"/>
    /// </summary>
    public class MksSortByGlobalChainage : IComparer<MksRecord>
    {
        /// <inheritdoc />
        public int Compare( MksRecord pointA,  MksRecord pointB)
        {
            // Sorts ascending by global chainage, not the local chainage used by
            // MksSortByChainage.
            var delta = pointA.GlobalChainage - pointB.GlobalChainage;

            // A bigger Chainage (pointA.GlobalChainage) means greater  
            // means return 1 
            if( delta > 0 ) return 1;
            // A NaN global chainage yields 0 against every record, which can make the sort order
            // inconsistent.
            if( delta < 0 ) return -1;

            return 0;
        }
    }
}
