namespace AlneLor.Data.SQliteFunctions
{
    /// <summary>
    /// The SQLite function PersistentSlabTrackPoint reads the id of its new row with.
    /// </summary>
    internal static class SQLiteLastInsertRowId
    {
        internal const string FunctionName = "last_insert_rowid";
    }
}
