/// <summary>
/// Table name of the profile measure points (StoredMeasurePoint2).
/// </summary>
internal static class CYLENIX_Object
{
    public const string C_TABLE_PROFILEMEASUREPOINT = "PROFILE_MEASURE_POINT";
}
