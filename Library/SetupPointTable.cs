/// <summary>
/// Table and column names of the total station setup points (TotalstationSetupPointMeasurement),
/// spelt like the backsight columns of cylenix_backsight.
/// </summary>
internal static class SetupPointTable
{
    /// <summary>
    /// Being const, each string is compiled into every assembly that reads it, so renaming a column
    /// here also needs those callers rebuilt.
    /// </summary>
    public const string LocalTable = "cylenix_setup_point";
    public const string Id = "id";
    public const string SetupId = "setup_id";
    public const string Name = "name";
    public const string Code = "code";
    public const string East = "east";
    public const string North = "north";
    public const string Elevation = "elevation";
    /// <summary>
    /// The ref_ and measured_ref_ names each repeat the east, north and elevation suffixes, so the
    /// three coordinate sets line up column by column.
    /// </summary>
    public const string RefEast = "ref_east";
    public const string RefNorth = "ref_north";
    public const string RefElevation = "ref_elevation";
    public const string MeasuredRefEast = "measured_ref_east";
    public const string MeasuredRefNorth = "measured_ref_north";
    public const string MeasuredRefElevation = "measured_ref_elevation";
    public const string TargetId = "target_id";
    public const string ObservationId = "observation_id";
    public const string PointType = "point_type";
    public const string E = "e";
}
