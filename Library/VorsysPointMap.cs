/*
 * Pairs each source VorsysPoint with its destination copy so profiler points can be relinked
 * during import; GetMappedPoint returns null for a null key without searching.
 */
using AlneLor.Data.Vorsys;
using AlneLor.BralaTia;

class VorsysPointMap
{
    private TupelList<VorsysPoint> srcVorsysPoints = new TupelList<VorsysPoint>();

    public VorsysPoint GetMappedPoint(VorsysPoint vorsysPoint)
    {
        VorsysPoint _retVal = null;
        if (vorsysPoint != null)
        {
            _retVal = srcVorsysPoints.Find(vorsysPoint);
        }

        return _retVal;
    }

    public void AddMapping(VorsysPoint vorsysPointA, VorsysPoint vosysPointB)
    {
        srcVorsysPoints.Add(vorsysPointA, vosysPointB);
    }

    public int PointCount => srcVorsysPoints.Count;

    public void Clear()
    {
        srcVorsysPoints.Clear();
    }
}
