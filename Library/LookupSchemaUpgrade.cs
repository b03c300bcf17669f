/*
 * Runs the lookup-table statements on the given command for every project type and platform;
 * neither argument is read. The text joins StringTable fragments with two shared fragments and a
 * fragment followed by 100000000 formatted with the supplied NumberFormatInfo. Several statements
 * also embed the integer values of particular enum members. The statements run in the listed
 * order, and an exception from any of them stops the rest and propagates to the caller.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;

using AlneLor;

internal class LookupSchemaUpgrade
{
    public static void CreateLookupTables(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
        // Formatting 100000000d through a provider with no format string yields "100000000", so
        // numbered is fragment 95238 followed by those digits.
        var numbered = StringTable.pao(95238) + 100000000d.ToString(numberFormat);
        var part1 = StringTable.pao(95260);
        var part2 = StringTable.pao(95279);

        Run(command, 95268, numbered, 95378, numbered, 95398, numbered, 95418, numbered, 95438, numbered, 95427, numbered, 95448, numbered, 95468, numbered, 95458, part2, 95476, numbered, 96009, numbered, 96030, numbered, 96020, numbered, 96040, numbered, 96060, numbered, 96048, part1, 96071, part2, 96089);
        Run(command, 96086, part2, 96181, numbered, 96202, numbered, 96223, numbered, 96213, numbered, 96235, numbered, 96225, numbered, 96247, numbered, 95757, numbered, 95747, part2, 96089);
        Run(command, 95767, part1, 96223, part1, 95903, part1, 96213, part1, 95893, part1, 95913, part1, 96089);
        Run(command, 95935, part2, 67841, part2, 67860, part2, 67878, part2, 67896, part2, 67916);
        Run(command, 67914, part1, 68019, part1, 68042, part1, 68033, part1, 68056, part1, 68079, part2, 68067, part2, 68087, part2, 67595, part2, 67615, part2, 95747, part2, 67916);
        Run(command, 67602, numbered, 67719, numbered, 67916);
        Run(command, 67740, part2, 67833, part2, 68365, numbered, 68033, numbered, 68056, numbered, 68374, numbered, 68397, numbered, 68388, numbered, 68411, numbered, 68402, numbered, 68425, numbered, 68416, numbered, 68439, numbered, 68462, numbered, 68019, numbered, 68453, part2, 68473, part2, 67916);
        // Convert.ToInt32 of an enum member gives its underlying integer, written here with the
        // current culture. If the value of TargetTypeRw.Target_Default changes, the statement text
        // changes with it.
        Run(command, 68493, Convert.ToInt32(TargetTypeRw.Target_Default).ToString(), 68581, part1, 68599, part1, 68105, part1, 68126, part2, 67916);
        Run(command, 68113);
        Run(command, 68933);
        // Three enum members are placed in one statement, each as its integer value; renumbering
        // any of them alters this text.
        Run(command, 69056, part2, 68640, part2, 68660, numbered, 68818, numbered, 68841, numbered, 68832,
            Convert.ToInt32(ProfilerPointType.Unknown).ToString(), 69396,
            Convert.ToInt32(ProfilerPointDestination.Unknown).ToString(), 69439,
            Convert.ToInt32(RailTrackPosition.Unknown).ToString(), 69450,
            part2, 69470, part2, 69458, part2, 69478, part2, 69498, part2, 69518, part2, 69506, part2, 69526, part2, 69546, part2, 67916);
        Run(command, 69567);
        Run(command, 69156, part1, 65885, part1, 65874, part1, 65895, part1, 65916, part1, 65905, part1, 65926, part1, 65947, part1, 65936, part1, 65957, part1, 65978, part1, 65999, part1, 65988);
        // TrolleyAdapterPosition.CENTER is inserted as its integer value between two fragments,
        // the same way as the other enum values.
        Run(command, 66046, Convert.ToInt32(TrolleyAdapterPosition.CENTER).ToString(), 65652);
        Run(command, 65670);
        Run(command, 66358, numbered, 67916);
        Run(command, 66531, part2, 66166);
        Run(command, 66185, numbered, 66900, numbered, 66923, part2, 67002, part2, 66166);
        Run(command, 67061, part1, 95913, part1, 66677, part1, 66699, part1, 65652);
        Run(command, 66689, part2, 66786, part2, 66806, numbered, 67341, numbered, 67333, numbered, 67356, numbered, 66900, numbered, 67346, part2, 67366, part2, 67386, part2, 69546, part2, 67916);
        Run(command, 67406);
    }

    /// <summary>
    /// Each call replaces CommandText and executes it immediately. An int part is looked up in
    /// StringTable, a string part is appended, a null part adds nothing, and any other type throws
    /// InvalidCastException.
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
