/// <summary>
/// Null tests written as calls: obj.IsNotNull().
/// </summary>
internal static class ObjectExtensions
{
    public static bool IsNotNull(this object obj)
    {
        return obj != null;
    }
}
