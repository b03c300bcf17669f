/*
 * Runs a fixed series of statements on the given command, but only for audit projects. Each
 * statement's text is joined from StringTable fragments looked up by numeric id and two shared
 * strings. One of those strings is a fragment followed by 100000000 formatted with the caller's
 * NumberFormatInfo.
 */
using System.Data.Common;
using System.Globalization;
using System.Text;

using AlneLor;

internal class AuditSchemaUpgrade
{
    public static void CreateAuditObjects(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
        // Any other project type returns before anything runs, so the command's text is left as
        // the caller set it.
        if (projectType != ProjectType.Audit)
            return;

        var numbered = StringTable.pao(69963) + 100000000d.ToString(numberFormat);
        var part = StringTable.pao(69953);

        Run(command, 69974, part, 70084, part, 70104, part, 70123, part, 70112, part, 70131);
        Run(command, 70128, part, 70453, part, 70489);
        Run(command, 70487);
        Run(command, 70616, numbered, 70356, numbered, 70378, numbered, 70368, numbered, 71012, numbered, 71034, part, 71089, part, 70489);
        Run(command, 71162, part, 70489);
        Run(command, 71556, part, 70489);
        Run(command, 71400, part, 70489);
        Run(command, 75965);
        Run(command, 76673);
        Run(command, 76443, part, 70123, part, 70489);
        Run(command, 77309);
        Run(command, 76858, part, 70104, part, 76961, part, 70131);
        Run(command, 76979);
        Run(command, 77364);
        Run(command, 74156);
        Run(command, 74212, part, 70131);
    }

    private static void Run(DbCommand command, params object[] parts)
    {
        var text = new StringBuilder();
        foreach (var part in parts)
            text.Append(part is int id ? StringTable.pao(id) : (string)part);
        command.CommandText = text.ToString();
        command.ExecuteNonQuery();
    }
}
