/*
 * Runs three statements in order on the given command, but only when the platform value is 0;
 * every other platform returns at once. Each statement joins StringTable fragments with shared
 * strings: one ends in 100000000, and another ends in the tick count of DateTime.MinValue. A
 * failing statement throws and stops the rest.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;

using AlneLor;

internal class FlagSchemaUpgrade
{
    public static void CreatePlatformFlags(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
        if (platform != 0)
            return;

        var numbered = StringTable.pao(73983) + 100000000d.ToString(numberFormat);
        var part = StringTable.pao(73973);
        // DateTime.MinValue.Ticks is 0, so stamped is fragment 73983 followed by "0". It shares
        // that prefix with numbered, but it is formatted with the current culture instead of the
        // supplied provider. Only the second statement uses it.
        var stamped = StringTable.pao(73983) + DateTime.MinValue.Ticks.ToString();

        Run(command, 74506, part, 74593, part, 74612, numbered, 74636, numbered, 74628, numbered, 74652, numbered, 74644, numbered, 74668, numbered, 74660, numbered, 74684, numbered, 74676, part, 74697, numbered, 74689, numbered, 74713, numbered, 74705, numbered, 74729, numbered, 74721, numbered, 74745, numbered, 74737, numbered, 74249, numbered, 74241, numbered, 74264, numbered, 74287, numbered, 74279, numbered, 74302, part, 74291, part, 74312, part, 74332, part, 74351);
        Run(command, 74349, part, 74416, numbered, 74705, numbered, 74697, numbered, 74287, numbered, 74729, numbered, 74668, numbered, 74458, numbered, 74684, numbered, 74737, numbered, 74660, numbered, 74450, part, 74471, part, 74492, part, 74481, part, 75039, part, 75053, numbered, 75064, numbered, 75086, part, 75073, part, 75094, stamped, 74302, part, 75114);
        Run(command, 75111, part, 75213, part, 74416, numbered, 74705, numbered, 74684, numbered, 74737, numbered, 74492, part, 74302, part, 74351);
    }

    /// <summary>
    /// Each call overwrites CommandText and executes immediately. An int part is looked up in
    /// StringTable, a string part is appended, and null adds nothing.
    /// </summary>
    private static void Run(DbCommand command, params object[] parts)
    {
        var text = new StringBuilder();
        foreach (var part in parts)
            text.Append(part is int id ? StringTable.pao(id) : (string)part);
        command.CommandText = text.ToString();
        command.ExecuteNonQuery();
    }
}
