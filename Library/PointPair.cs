/*
 * Pairs two Point3D values, fixed at construction since both properties are get-only.
 */
using Brimeto.Rw.Core.VectorMath;

internal sealed class PointPair
{
    public PointPair(Point3D first, Point3D second)
    {
        this.First = first;
        this.Second = second;
    }

    public Point3D First { get; }

    public Point3D Second { get; }
}
