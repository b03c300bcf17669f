/*
 * Brings a database up to schema version 33. IsApplicableTo accepts any store below it. Apply
 * changes only GEDOIMS projects, running two fixed statements when a column is missing, and
 * reports any exception through LastError.
 */
using System;
using System.Data.SQLite;
using System.Globalization;

using System.Data.Common;
using AlneLor;
using AlneLor.Data.Configuration;

internal class SchemaUpgrade33 : BreakingChangeUpgradeBase, IDataUpgrade
{
    NumberFormatInfo forNo;
    public SchemaUpgrade33(NumberFormatInfo forNo)
    {
        this.forNo = forNo;
    }

    int version = 33;
    string exMessage = "";

    public bool IsApplicableTo(int currentVersion, OpenConfiguration configuration)
    {
        return currentVersion < TargetVersion;
    }

    public bool Apply(DbCommand command, OpenConfiguration configuration)
    {
        ProjectType projectType = configuration.ProjectType;
        exMessage = "";
        try
        {
            // Other project types, or stores that already have the column, return true without
            // running anything.
            if (projectType == ProjectType.GEDOIMS &&
                !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(92934), StringTable.pao(92929)))
            {
                command.CommandText = StringTable.pao(92958);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(92979);
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            // Cleared at the start of each Apply, so it holds only this run's failure.
            exMessage = ex.ToString();
            return false;
        }
        return true;
    }

    public string LastError => exMessage;

    public int TargetVersion => version;
}
