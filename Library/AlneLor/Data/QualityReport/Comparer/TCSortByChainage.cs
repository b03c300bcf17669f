using System.Collections.Generic;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// A comparer for <see cref="TravelChordRecord"/>
    /// </summary>
    public class TCSortByChainage : IComparer<TravelChordRecord>
    {
        /// <inheritdoc />
        public int Compare( TravelChordRecord pointA,  TravelChordRecord pointB)
        {
            // Ascending by local chainage; equal chainages return 0 and keep no defined order in
            // List.Sort.
            var delta = pointA.Chainage - pointB.Chainage;

            // A bigger Chainage (pointA.Chainage) means greater  
            // means return 1 
            if (delta > 0) return 1;
            // A NaN chainage fails both tests, so it compares equal to every record.
            if (delta < 0) return -1;

            return 0;
        }
    }
}
