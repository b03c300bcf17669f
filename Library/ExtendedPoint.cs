/*
 * Basic point that carries one extra number, set to 1e+08 whenever a constructor is not given one.
 */
using AlneLor.Data.Basic;

internal class ExtendedPoint : BasicPoint                     // Basic point with an extra value
{
    protected double extraValue;

    public ExtendedPoint() : base()
    {
        extraValue = 1e+08;
    }

    public ExtendedPoint(double east, double north, double elevation) : base(east, north, elevation)
    {
        extraValue = 1e+08;
    }

    /// <summary>
    /// Copies the name and coordinates from any VelreRo point.
    /// </summary>
    public ExtendedPoint(VelreRo point) : this(point.Name, point.East, point.North, point.Elevation, 1e+08)
    { }

    public ExtendedPoint(VelreRo point, double extra) : this(point.Name, point.East, point.North, point.Elevation, extra)
    {
    }

    public ExtendedPoint(string name, double east, double north, double elevation, double extra) : base(east, north, elevation, name)
    {
        extraValue = extra;
    }

    public double ExtraValue
    {
        get { return extraValue; }
        set { extraValue = value; }
    }
}
