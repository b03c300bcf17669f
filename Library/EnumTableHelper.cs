/// <summary>
/// Mirrors a C# enum into a database table of Value and Text rows, optionally with a Description
/// from a caller's delegate. Both public entry points resolve the table name. When
/// DbMisc.CommandHasValue reports true for that name, they only top up members missing from the
/// table; otherwise they run a procedure definition and then insert every member. One DbCommand is
/// shared by all steps, and each step overwrites its CommandText and, where it binds values, clears
/// its Parameters first. The casts to int require the enum's underlying type to be int.
/// </summary>
internal class EnumTableHelper
{
    /// <summary>
    /// A null tableName falls back to the name derived by ResolveTableName. The procedure text runs
    /// before the member loop, and the members come from Enum.GetValues.
    /// </summary>
    public static void CreateEnumTable<TEnum>(System.Data.Common.DbCommand command, string tableName = null) where TEnum : System.Enum
    {
        tableName = ResolveTableName<TEnum>(tableName);

        // When this check is true, nothing is created and only missing members are inserted.
        if (AlneLor.Data.TrackSurvey.Ado.DbMisc.CommandHasValue(command, tableName))
        {
            InsertMissingValues<TEnum>(command, tableName);
            return;
        }

        command.CommandText =
                                "CREATE PROC " + tableName + " (\n" +
                                "  @Value INTEGER,\n" +
                                "  @Text TEXT\n" +
                                ")\n" +
                                "\n" +
                                "BEGIN\n" +
                                "\n" +
                                "  INSERT\n" +
                                "  OR\n" +
                                "  IGNORE\n" +
                                "  INTO\n" +
                                "  " + tableName + "(\n" +
                                "    Value,\n" +
                                "    Text\n" +
                                "  )\n" +
                                "  VALUES (\n" +
                                "    $Value,\n" +
                                "    $Text\n" +
                                "  );\n" +
                                "END\n";

        command.ExecuteNonQuery();

        // Each named member becomes one row holding its numeric value and its ToString name.
        foreach (TEnum val in System.Enum.GetValues(typeof(TEnum)))
        {
            InsertValue<TEnum>(command, tableName, val);
        }
    }

    /// <summary>
    /// Same flow as CreateEnumTable with a third Description column; a null getDescription leaves
    /// every description null.
    /// </summary>
    public static void CreateEnumTableWithLabels<TEnum>(System.Data.Common.DbCommand command, System.Func<TEnum, string> getDescription, string tableName = null) where TEnum : System.Enum
    {
        tableName = ResolveTableName<TEnum>(tableName);

        if (AlneLor.Data.TrackSurvey.Ado.DbMisc.CommandHasValue(command, tableName))
        {
            InsertMissingValuesWithLabels<TEnum>(command, getDescription, tableName);
            return;
        }

        command.CommandText =
                                "CREATE PROC " + tableName + " (\n" +
                                "  @Value INTEGER,\n" +
                                "  @Text TEXT,\n" +
                                "  @Description TEXT\n" +
                                ")\n" +
                                "\n" +
                                "BEGIN\n" +
                                "\n" +
                                "  INSERT\n" +
                                "  OR\n" +
                                "  IGNORE\n" +
                                "  INTO\n" +
                                "  " + tableName + "(\n" +
                                "    Value,\n" +
                                "    Text,\n" +
                                "    Description\n" +
                                "  )\n" +
                                "  VALUES (\n" +
                                "    $Value,\n" +
                                "    $Text,\n" +
                                "    $Description\n" +
                                "  );\n" +
                                "END\n";

        command.ExecuteNonQuery();

        foreach (TEnum val in System.Enum.GetValues(typeof(TEnum)))
        {
            InsertValueWithLabel<TEnum>(command, getDescription, tableName, val);
        }
    }

    /// <summary>
    /// Only a null name is derived: the enum type's name loses a leading lowercase "t" and gains
    /// "tbl". So tStatus and Status both give tblStatus, while TStatus gives tblTStatus.
    /// </summary>
    private static string ResolveTableName<TEnum>(string tableName) where TEnum : System.Enum
    {
        if (tableName == null)
        {
            string name = typeof(TEnum).Name;
            string text = name;
            if (text.Substring(0, 1) == "t")
            {
                text = text.Substring(1);
            }

            tableName = "tbl" + text;
        }

        return tableName;
    }

    private static void InsertMissingValues<TEnum>(System.Data.Common.DbCommand command, string tableName) where TEnum : System.Enum
    {
        // The count check comes first and saves one lookup per member when nothing is missing.
        System.Array values = System.Enum.GetValues(typeof(TEnum));
        if (HasAllValues<TEnum>(command, tableName, values))
        {
            return;
        }
        foreach (TEnum text in System.Enum.GetValues(typeof(TEnum)))
        {
            // Unboxing to int throws InvalidCastException when the enum's underlying type is not
            // int.
            int value = (int)((object)text);
            if (!ValueExists(command, tableName, value))
            {
                InsertValue<TEnum>(command, tableName, text);
            }
        }
    }

    private static void InsertMissingValuesWithLabels<TEnum>(System.Data.Common.DbCommand command, System.Func<TEnum, string> getDescription, string tableName) where TEnum : System.Enum
    {
        System.Array values = System.Enum.GetValues(typeof(TEnum));
        if (HasAllValues<TEnum>(command, tableName, values))
        {
            return;
        }

        // Unlike InsertMissingValues, this reuses the values array instead of calling GetValues
        // again.
        foreach (TEnum val in values)
        {
            int value = (int)((object)val);
            if (!ValueExists(command, tableName, value))
            {
                InsertValueWithLabel<TEnum>(command, getDescription, tableName, val);
            }
        }
    }

    private static bool HasAllValues<TEnum>(System.Data.Common.DbCommand command, string tableName, System.Array values) where TEnum : System.Enum
    {
        int length = values.Length;
        // Compares the row count with the member count. For a three-member enum with two rows it
        // returns false, and the caller then checks the members one by one.
        command.CommandText = "SELECT Count(*) FROM " + tableName + " ORDER BY Value DESC LIMIT 1;";
        // SQLite returns Count(*) as a 64-bit integer, hence the unbox to long before comparing.
        return (long)command.ExecuteScalar() == length;
    }

    private static void InsertValue<TEnum>(System.Data.Common.DbCommand command, string tableName, TEnum value) where TEnum : System.Enum
    {
        int num = (int)((object)value);
        string name = value.ToString();
        // Parameters on the shared command are cleared here before this call's values are added,
        // so earlier values are not carried over.
        command.CommandText = "$usp_" + tableName + "($Value, $Text)";
        command.Parameters.Clear();
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Value", num));
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Text", name));
        // Prepares the statement with the two fresh parameters before running it; Value is the
        // enum's integer and Text its member name.
        command.Prepare();
        command.ExecuteNonQuery();
    }

    private static void InsertValueWithLabel<TEnum>(System.Data.Common.DbCommand command, System.Func<TEnum, string> getDescription, string tableName, TEnum value) where TEnum : System.Enum
    {
        // Stays null when no delegate was given, so the Description parameter is bound as null.
        string text = null;
        if (getDescription != null)
        {
            text = getDescription(value);
        }
        int num = (int)((object)value);
        string name = value.ToString();
        command.CommandText = "$usp_" + tableName + "($Value, $Text, $Description)";
        command.Parameters.Clear();
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Value", num));
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Text", name));
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Description", text));
        command.Prepare();
        command.ExecuteNonQuery();
    }

    private static bool ValueExists(System.Data.Common.DbCommand command, string tableName, int value)
    {
        // Looks up one value with a bound parameter; the parameters are cleared first because the
        // shared command still holds the previous call's ones.
        command.CommandText = "SELECT Count(*) FROM " + tableName + " Where Value=$Value";
        command.Parameters.Clear();
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("$Value", value));
        command.Prepare();

        // Any count above zero counts as present, so duplicate rows for a value still read as
        // existing.
        return (long)command.ExecuteScalar() > 0L;
    }
}
