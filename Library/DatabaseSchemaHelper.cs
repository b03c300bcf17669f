/*
 * Runs schema checks through a command the caller supplies: each check overwrites the command
 * text, executes it, reduces the answer to true or false and swallows any exception.
 */
using System;
using System.Data.Common;

internal static class DatabaseSchemaHelper
{
    public static bool TableExists(DbCommand command, string tableName)
    {
        try
        {
            // Single quotes in the name are doubled before formatting, so a'b becomes a''b, and a
            // null name formats as empty text.
            command.CommandText = string.Format(StringTable.pao(125218), tableName?.Replace("'", "''"));
            var num = Convert.ToInt32(command.ExecuteScalar());
            return num > 0;
        }
        catch
        {
        }
        // Reached only when the query throws, so a failed check reports the table as present.
        return true;
    }

    public static bool HasColumn(DbCommand command, string tableName, string columnName) => ColumnDefinedInSchema(command, tableName, columnName);

    private static bool ColumnDefinedInSchema(DbCommand command, string tableName, string columnName)
    {
        try
        {
            // Reads the first column of the first row as text. The column counts if its name
            // appears between either of two fixed prefix and suffix pairs, compared ordinally, so
            // case matters; no row or any exception gives false.
            command.CommandText = string.Format(StringTable.pao(125316), tableName?.Replace("'", "''"));
            using (var dbDataReader = command.ExecuteReader())
            {
                if (!dbDataReader.Read())
                {
                    dbDataReader.Close();
                    return false;
                }
                var sql = dbDataReader.GetString(0);
                var found = sql.IndexOf(StringTable.pao(125376) + columnName + StringTable.pao(125406),
                    StringComparison.Ordinal) >= 0;
                if (!found)
                    found = sql.IndexOf(StringTable.pao(125404) + columnName + StringTable.pao(125406),
                        StringComparison.Ordinal) >= 0;
                dbDataReader.Close();
                return found;
            }
        }
        catch
        {
        }
        return false;
    }
}
