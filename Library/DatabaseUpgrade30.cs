/*
 * Brings a project's database to schema version 30 through the caller's command, using blocks
 * guarded by DatabaseSchemaHelper.HasColumn that run table-string statements. Three blocks run for
 * every project, and a fourth only on X64 for project types other than TRACKSURVEY. The appended
 * values are a number formatted through the constructor's provider, a literal zero, or the integer
 * values of enum members. An exception stops the remaining blocks and is kept for LastError.
 */
using System;
using System.Data.SQLite;
using System.Data.Common;
using System.Globalization;

using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Gestore dell'upgrade del progetto alla versione 30
/// </summary>
internal class DatabaseUpgrade30 : BreakingChangeUpgradeBase, IDataUpgrade
{
    #region Private members

    /// <summary>
    /// Numero della versione
    /// </summary>
    private int mNumber = 30;

    /// <summary>
    /// Messaggio d'errore
    /// </summary>
    private string mErrorMessage = "";

    /// <summary>
    /// Per convertire millisecondi in ticks
    /// </summary>
    private NumberFormatInfo mMilliseconds2TicksProvider;

    #endregion

    #region Properties

    /// <summary>
    /// Ritorna il messaggio d'errore
    /// </summary>
    public string LastError
    {
        get
        {
            // Holds the exception text from the most recent failed Apply, and is empty after a
            // successful one.
            return mErrorMessage;
        }
    }

    /// <summary>
    /// Numero dell'upgrade
    /// </summary>
    public int TargetVersion
    {
        get
        {
            // Fixed at 30, the version this class upgrades to.
            return mNumber;
        }
    }

    #endregion


    #region Constructors

    /// <summary>
    /// Stores the provider used only when Apply formats 1E8 into text; if it is null, the current
    /// culture is used.
    /// </summary>
    public DatabaseUpgrade30(NumberFormatInfo milliseconds2TicksProvider) : base()
    {
        // milliseconds 2 ticks provider
        mMilliseconds2TicksProvider = milliseconds2TicksProvider;
    }

    #endregion

    #region IDataUpgrade methods

    /// <summary>
    /// Ritorna il booleano che definisce se è richiesto l'update corrente sul progetto
    /// </summary>
    /// <param name="current"></param>
    /// <param name="configuration"></param>
    public bool IsApplicableTo(int current, OpenConfiguration configuration)
    {
        // A project at 29 qualifies, and one at 30 or higher does not. The configuration plays no
        // part.
        return current < TargetVersion;
    }

    /// <summary>
    /// Aggiorna l'schema dei database
    /// </summary>
    /// <param name="command"></param>
    /// <param name="configuration"></param>
    public bool Apply(DbCommand command, OpenConfiguration configuration)
    {
        // localite
        ProjectType projectType = configuration.ProjectType;
        ProjectPlatform platform = configuration.Platform;

        // init
        bool rc = true;
        // Reset so that LastError reflects only this call.
        mErrorMessage = "";

        // converto i ms in ticks
        var MilliTicks1 = (1E8.ToString(mMilliseconds2TicksProvider));
        // As in the other upgrades, MilliTicks1 is 100000000 and MilliTicksDefault is that text
        // behind a table-string prefix.
        var MilliTicksDefault = StringTable.pao(89217) + MilliTicks1;

        try
        {
            // Runs one pair ending in the prefixed number and then the bare number, followed by
            // two statements ending in zero.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89239), StringTable.pao(89262)))
            {
                command.CommandText = StringTable.pao(89256) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89283) + MilliTicks1;
                command.ExecuteNonQuery();
                // Convert.ToInt32(0).ToString() simply yields the text 0.
                command.CommandText = StringTable.pao(89318) + System.Convert.ToInt32(0).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89882) + System.Convert.ToInt32(0).ToString();
                command.ExecuteNonQuery();
            }

            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89889), StringTable.pao(89915)))
            {
                // Both statements end with the integer value of AlignTrackType.DEFAULT.
                command.CommandText = StringTable.pao(89911) + System.Convert.ToInt32(AlignTrackType.DEFAULT).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89964) + System.Convert.ToInt32(AlignTrackType.DEFAULT).ToString();
                command.ExecuteNonQuery();
            }

            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89972), StringTable.pao(89997)))
            {
                // Two statements ending in the integer value of ToggleState.Off, followed by two
                // standalone statements.
                command.CommandText = StringTable.pao(89994) + System.Convert.ToInt32(ToggleState.Off).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(90047) + System.Convert.ToInt32(ToggleState.Off).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(90055);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(90107);
                command.ExecuteNonQuery();
            }

            // The checks run left to right: the platform first, then the HasColumn query, then the
            // project type. On X64 the query is therefore still made for TRACKSURVEY, but the
            // block is skipped. The block runs four pairs, each ending in the prefixed number and
            // then the bare number.
            if (platform == ProjectPlatform.X64 && !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89602), StringTable.pao(89626)) && projectType != ProjectType.TRACKSURVEY)
            {
                command.CommandText = StringTable.pao(89622) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89652) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89690) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89720) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89758) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89788) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89794) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(89824) + MilliTicks1;
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            // errore nella creazione tabelle
            mErrorMessage = ex.ToString();
            // Failures are reported through this false result and LastError, and statements
            // already run are not reverted by this method.
            rc = false;
        }

        // return
        return rc;
    }

    #endregion
}
