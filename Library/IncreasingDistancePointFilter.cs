/*
 * Keeps every non-TACHYMETER point and only those TACHYMETER points whose Distance exceeds every
 * later TACHYMETER point's, in input order. It scans backwards, tracking the largest kept
 * distance, then reverses. Example: distances 5, 3, 4, 2 keep 5, 4, 2; 3 drops because 4 follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlneLor;
using AlneLor.Data.Vorsys;
using AlneLor.Interfaces.Vorsys.Filter;

internal class IncreasingDistancePointFilter : IVorsysPointFilter
{
    public List<VorsysPoint> Filter(List<VorsysPoint> vorsysPointsList)
    {
        var retVal = new List<VorsysPoint>();
        var maxDistance = -1d;
        for (var currentIdx = vorsysPointsList.Count() - 1; currentIdx >= 0; currentIdx--)
        {
           var vorsysPoint = vorsysPointsList[currentIdx];
           switch (vorsysPoint.PointType)
           {
                case VorsysPointType.TACHYMETER:
                    if (vorsysPoint.Distance > maxDistance)
                    {
                        maxDistance = vorsysPoint.Distance;
                        retVal.Add(vorsysPoint);
                    }
                    break;
                default:
                    retVal.Add(vorsysPoint);
                    break;
            }
        }
        retVal.Reverse();
        
        return retVal;
    }
}
