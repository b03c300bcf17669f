/*
 * Reports whether a point lies inside, outside or on a polygon.
 */
namespace Brimeto.Rw.Core.Trees.BspTree
{
    public enum PointPosition
    {
        Inside,
        Outside,
        OnThePolygon
    }
}
