namespace Brimeto.Rw.WELTAREL.Transforms;

/// <summary>
/// Latitude and longitude in radians, height in metres.
/// </summary>
public readonly struct GeodeticCoordinateLLH(double latitude, double longitude, double height)
{
    public double Latitude { get; } = latitude;
    public double Longitude { get; } = longitude;
    public double Height { get; } = height;
}

/// <summary>
/// Earth-centred, earth-fixed X, Y and Z in metres.
/// </summary>
public readonly struct GeodeticCoordinateECEF(double x, double y, double z)
{
    public double GeocentricX { get; } = x;
    public double GeocentricY { get; } = y;
    public double GeocentricZ { get; } = z;
}

/// <summary>
/// Grid northing, easting and elevation.
/// </summary>
public readonly struct GeodeticCoordinateENE(double northing, double easting, double elevation)
{
    public double Northing { get; } = northing;
    public double Easting { get; } = easting;
    public double Elevation { get; } = elevation;
}
