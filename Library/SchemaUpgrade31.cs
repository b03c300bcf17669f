/*
 * Brings a database up to schema version 31. IsApplicableTo accepts any store below that version,
 * and Apply then runs guarded steps on the caller's DbCommand. Each step first checks
 * DatabaseSchemaHelper.HasColumn and runs its statements only while that column is missing, so
 * running Apply again on a partly upgraded store skips the finished steps. Statement texts come
 * from StringTable with literal values appended, and any failure is reported through LastError
 * rather than thrown.
 */
using System;
using System.Data.SQLite;
using System.Globalization;

using System.Data.Common;
using AlneLor;
using AlneLor.Data.Configuration;

internal class SchemaUpgrade31 : BreakingChangeUpgradeBase, IDataUpgrade
{
    /// <summary>
    /// Formats the numeric literal that is written into statement text, so its decimal separator
    /// follows this format and not the thread's current culture.
    /// </summary>
    NumberFormatInfo forNo;
    public SchemaUpgrade31(NumberFormatInfo forNo)
    {
        this.forNo = forNo;
    }

    /// <summary>
    /// Read by TargetVersion. IsApplicableTo is true for any current version below it, for example
    /// 30 but not 31.
    /// </summary>
    int version = 31;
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
        string suffixText = StringTable.pao(86278);
        // 1E+08 formatted with forNo. Most statement pairs append the prefixed form to their first
        // statement and this bare form to their second.
        string numberText = 1E+08.ToString(forNo);
        string prefixedNumber = StringTable.pao(86299) + numberText;
        string prefixedTicks = StringTable.pao(86299) + DateTime.MinValue.Ticks.ToString();
        try
        {
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86289), StringTable.pao(86313)))
            {
                ExecuteStatementPairs(command, new[] { 86310, 86341 }, prefixedNumber, numberText);
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86380), StringTable.pao(86374)))
            {
                ExecuteStatementPairs(command, new[] { 86368, 86427 }, suffixText, Convert.ToInt32(0).ToString());
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86433), StringTable.pao(86457)))
            {
                ExecuteStatementPairs(command, new[] { 86454, 86485 }, prefixedNumber, numberText);
            }
            // Runs only for GEDOIMS projects. It executes two fixed statements, then a pair that
            // both receive the integer value of ImuPointUsageType.AnalysisOverview as text.
            if (projectType == ProjectType.GEDOIMS &&
                !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86524), StringTable.pao(86519)))
            {
                command.CommandText = StringTable.pao(86516) + suffixText;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(86035);
                command.ExecuteNonQuery();
                string usageType = Convert.ToInt32(ImuPointUsageType.AnalysisOverview).ToString();
                ExecuteStatementPairs(command, new[] { 86076, 86099 }, usageType, usageType);
            }
            if (platform == default(ProjectPlatform) && projectType != ProjectType.TRACKSURVEY)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86141), StringTable.pao(86132)))
                {
                    command.CommandText = StringTable.pao(86128) + suffixText;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(86186);
                    command.ExecuteNonQuery();
                }
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(86222), StringTable.pao(86214)) &&
                    projectType != ProjectType.TRACKSURVEY)
                {
                    // Runs eight pairs, with prefixedNumber on each even-position id and
                    // numberText on each odd one. Two statements then append DateTime.MinValue
                    // ticks, the first of them after the same prefix.
                    ExecuteStatementPairs(command, new[]
                    {
                        86211, 86242, 86793, 86824, 86863, 86894, 86901, 86932,
                        86971, 87002, 87009, 86528, 86567, 86598, 86637, 86668
                    }, prefixedNumber, numberText);
                    command.CommandText = StringTable.pao(86675) + prefixedTicks;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(86735) + DateTime.MinValue.Ticks.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            // Statements that already ran before the exception are not undone here. The full
            // exception text becomes LastError.
            exMessage = ex.ToString();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs statements two at a time on the shared command. For { a, b } it executes
    /// pao(a)+firstValue, then pao(b)+secondValue. textIds needs an even length, or textIds[i + 1]
    /// throws after the last full pair has run.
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

    public string LastError => exMessage;

    public int TargetVersion => version;
}
