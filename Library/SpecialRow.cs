/// <summary>
/// The condition PersistentTrackMaster appends to the WHERE clause of its deletes to leave special
/// rows alone. No table of the code base holds such rows, so the condition adds nothing.
/// </summary>
internal static class SpecialRow
{
    internal const string c_szSelectExpect = "";
}
