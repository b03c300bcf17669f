using System.Collections.Generic;
using AlneLor.Data.Vorsys;
using AlneLor.Interfaces.Vorsys.Filter;

class PassThroughPointFilter :IVorsysPointFilter
{
    /// <summary>
    /// Provides all measurements
    /// </summary>
    /// <param name="vorsysPointsList">import points</param>
    /// <returns></returns>
    public List<VorsysPoint> Filter(List<VorsysPoint> vorsysPointsList)
    {
        // Returns the same list instance, so the caller gets the source list itself, not a copy.
        return vorsysPointsList;
    }

}
