using System.Collections.Generic;

namespace AlneLor.Data.QualityReport.Comparer
{
    /// <summary>
    /// A comparer for <see cref="MksRecord"/>
    /// </summary>
    public class MksSortByChainage : IComparer<MksRecord>
    {
        /// <inheritdoc />
        public int Compare( MksRecord pointA,  MksRecord pointB)
        {
            // Only the sign of the difference is returned, sorting ascending by chainage; a null
            // record throws.
            var delta = pointA.Chainage - pointB.Chainage;

            // A bigger Chainage (pointA.Chainage) means greater  
            // means return 1 
            if (delta > 0) return 1;
            // With a NaN chainage both tests fail and 0 is returned, so such records do not sort
            // consistently.
            if (delta < 0) return -1;

            return 0;
        }
    }
}
