/*
 * Holds a track sample, meaning a parametric location with the position and direction there, plus
 * an Unset sentinel whose location is Double.MaxValue and whose vectors are undefined.
 */
using System;
using Brimeto.Rw.Core.VectorMath;

internal struct TrackSample
{
    internal readonly double ParametricLocation;
    internal readonly Point3D Position;
    internal readonly Vector3D Direction;



    // is created in static constructor only
    private TrackSample(double value)
    {
        // Only Double.MaxValue is accepted, so this constructor can build only the Unset sentinel,
        // and any other value throws.
        if (!value.Equals(Double.MaxValue))
        {
            throw new NotSupportedException();
        }

        ParametricLocation = value;
        Position = Point3D.Undefined;
        Direction = Vector3D.Undefined;
    }


    internal TrackSample(double parametricLocation, Point3D position, Vector3D direction)
    {
        ParametricLocation = parametricLocation;
        Position = position;
        Direction = direction;
    }


    internal static TrackSample Unset = new TrackSample(Double.MaxValue);

}
