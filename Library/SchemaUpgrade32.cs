/*
 * Brings a database up to schema version 32 through the same IDataUpgrade contract as the other
 * upgrades. Apply does any work only for projects on the default platform that are not
 * TRACKSURVEY. There it runs three steps, and each step is skipped when
 * DatabaseSchemaHelper.HasColumn finds its column already present. Statements are built from
 * StringTable texts with literal values appended. Some are executed with a bound empty-string
 * parameter instead. An exception stops the remaining steps and is kept as LastError.
 */
using System;
using System.Data.SQLite;
using System.Globalization;

using System.Data.Common;
using AlneLor;
using AlneLor.Data.Configuration;

internal class SchemaUpgrade32 : BreakingChangeUpgradeBase, IDataUpgrade
{
    NumberFormatInfo forNo;
    public SchemaUpgrade32(NumberFormatInfo forNo)
    {
        this.forNo = forNo;
    }

    int version = 32;
    string exMessage = "";

    public bool IsApplicableTo(int currentVersion, OpenConfiguration configuration)
    {
        return currentVersion < TargetVersion;
    }

    public bool Apply(DbCommand command, OpenConfiguration configuration)
    {
        ProjectType projectType = configuration.ProjectType;
        ProjectPlatform platform = configuration.Platform;
        exMessage = "";
        // The bare number is formatted with forNo, and prefixedNumber puts a StringTable prefix in
        // front of it. Statement pairs receive these two values in that order.
        string numberText = 1E+08.ToString(forNo);
        string prefixedNumber = StringTable.pao(86742) + numberText;
        try
        {
            // Both conditions gate all three steps, so other platforms and TRACKSURVEY projects
            // get a successful result with no statements run.
            if (platform == default(ProjectPlatform) && projectType != ProjectType.TRACKSURVEY)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86764), StringTable.pao(86756)) &&
                    projectType != ProjectType.TRACKSURVEY)
                {
                    // Runs sixteen pairs. Each even-position id gets prefixedNumber and each
                    // odd-position id gets numberText.
                    ExecuteStatementPairs(command, new[]
                    {
                        86752, 87326, 87332, 87362, 87400, 87430, 87468, 87498,
                        87504, 87054, 87060, 87090, 87128, 87158, 87196, 87226,
                        87232, 87294, 87812, 87842, 87880, 87910, 87948, 87978,
                        87984, 88046, 88052, 87570, 87608, 87638, 87676, 87706
                    }, prefixedNumber, numberText);
                    // Three plain statements alternate with three parameterised ones. Each
                    // parameterised statement runs right after the plain statement before it.
                    command.CommandText = StringTable.pao(87712);
                    command.ExecuteNonQuery();
                    ExecuteWithEmptyParameter(command, StringTable.pao(87764));
                    command.CommandText = StringTable.pao(92429);
                    command.ExecuteNonQuery();
                    ExecuteWithEmptyParameter(command, StringTable.pao(92449));
                    command.CommandText = StringTable.pao(92481);
                    command.ExecuteNonQuery();
                    ExecuteWithEmptyParameter(command, StringTable.pao(92533));
                }
                // Uses the same StringTable text for its first HasColumn argument as the first
                // step but checks a different second argument. When that column is missing, it
                // runs two fixed statements.
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86764), StringTable.pao(92565)) &&
                    projectType != ProjectType.TRACKSURVEY)
                {
                    command.CommandText = StringTable.pao(92560);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(92608);
                    command.ExecuteNonQuery();
                }
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(92644), StringTable.pao(92668)) &&
                    projectType != ProjectType.TRACKSURVEY)
                {
                    // Runs two pairs with the same values as the first step, then four fixed
                    // statements in order.
                    ExecuteStatementPairs(command, new[] { 92664, 92182, 92220, 92250 }, prefixedNumber, numberText);
                    command.CommandText = StringTable.pao(92256);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(92305);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(92342);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(92393);
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            // Returns false without rethrowing. Callers read the exception text from LastError.
            exMessage = ex.ToString();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the ids in pairs on the shared command: pao(textIds[i])+firstValue, then pao(textIds[i
    /// + 1])+secondValue. The array length must be even.
    /// </summary>
    private static void ExecuteStatementPairs(DbCommand command, int[] textIds, string firstValue, string secondValue)
    {
        for (int i = 0; i < textIds.Length; i += 2)
        {
            command.CommandText = StringTable.pao(textIds[i]) + firstValue;
            command.ExecuteNonQuery();
            command.CommandText = StringTable.pao(textIds[i + 1]) + secondValue;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Sets the command text, adds a SQLiteParameter named from StringTable with an empty-string
    /// value, and executes. The statement therefore receives its empty string through a bound
    /// parameter rather than appended text.
    /// </summary>
    private static void ExecuteWithEmptyParameter(DbCommand command, string commandText)
    {
        command.CommandText = commandText;
        command.Parameters.Add(new SQLiteParameter(StringTable.pao(87796), ""));
        command.ExecuteNonQuery();
    }

    public string LastError => exMessage;

    public int TargetVersion => version;
}
