using System.Collections.Generic;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// A comparer for <see cref="TravelChordRecord"/>
    /// </summary>
    public class TCSortByGlobalChainage : IComparer<TravelChordRecord>
    {
        /// <inheritdoc />
        public int Compare( TravelChordRecord pointA,  TravelChordRecord pointB)
        {
            // Ascending by global chainage; pick TCSortByChainage to sort by local chainage
            // instead.
            var delta = pointA.GlobalChainage - pointB.GlobalChainage;

            // A bigger Chainage (pointA.GlobalChainage) means greater  
            // means return 1 
            if( delta > 0 ) return 1;
            // NaN fails both comparisons and returns 0, so it compares equal to every record.
            if( delta < 0 ) return -1;

            return 0;
        }
    }
}
