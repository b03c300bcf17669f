/*
 * Brings a project's database to schema version 29 through the caller's command, following the
 * same pattern of blocks guarded by DatabaseSchemaHelper.HasColumn that run table-string
 * statements. Two blocks run for every project, four more only for GEDOREC projects, and three
 * only on X64 for any project type except TRACKSURVEY. Statements end in one of three definition
 * strings, a formatted number or an enum value. One block also binds a SQLiteParameter to three of
 * its statements. Any exception stops the sequence and is kept for LastError.
 */
using System;
using System.Data.SQLite;
using System.Data.Common;
using System.Globalization;

using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Gestore dell'upgrade del progetto alla versione 29
/// </summary>
internal class DatabaseUpgrade29 : BreakingChangeUpgradeBase, IDataUpgrade
{
    #region Private members

    /// <summary>
    /// Numero della versione
    /// </summary>
    private int mNumber = 29;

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
            // Empty after success, and the full exception text after a failed Apply. It is reset
            // at the start of every Apply call.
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
            // Fixed at 29; IsApplicableTo uses it as the exclusive upper bound on the current
            // version.
            return mNumber;
        }
    }

    #endregion


    #region Constructors

    /// <summary>
    /// Keeps the provider used only to format the number that Apply appends to statements.
    /// </summary>
    public DatabaseUpgrade29(NumberFormatInfo milliseconds2TicksProvider) : base()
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
        // Only the version decides: a project at 28 qualifies, and one at 29 does not. The
        // configuration is not read.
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
        // Cleared first so that an earlier failure does not linger in LastError.
        mErrorMessage = "";

        // Three separate definition strings. The first is used by two GEDOREC blocks, the second
        // by the second common block, and the third by a single GEDOREC block.
        var columnDefinition = StringTable.pao(88570);
        var secondColumnDefinition = StringTable.pao(88079);
        var thirdColumnDefinition = StringTable.pao(88066);

        // converto i ms in ticks
        var MilliTicks1 = (1E8.ToString(mMilliseconds2TicksProvider));
        // MilliTicks1 is the text 100000000 produced from 1E8, and MilliTicksDefault puts a
        // table-string prefix in front of it.
        var MilliTicksDefault = StringTable.pao(88085) + MilliTicks1;

        try
        {
            // Both statements end with the integer value of Side.NONE.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88107), StringTable.pao(88101)))
            {
                command.CommandText = StringTable.pao(88097) + System.Convert.ToInt32(Side.NONE).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(88150) + System.Convert.ToInt32(Side.NONE).ToString();
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88190), StringTable.pao(88182)))
            {
                command.CommandText = StringTable.pao(88179) + secondColumnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(88211);
                command.ExecuteNonQuery();
            }
            // GEDOREC-only group. Its four checks share two first strings, each paired with
            // different second strings, and each check is evaluated on its own.
            if (projectType == ProjectType.GEDOREC)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88247), StringTable.pao(88269)))
                {
                    command.CommandText = StringTable.pao(88264) + columnDefinition;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88289);
                    command.ExecuteNonQuery();
                }
                // Runs three pairs, each ending in the prefixed number and then the bare number.
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88247), StringTable.pao(88835)))
                {
                    command.CommandText = StringTable.pao(88862) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88889) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88924) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88952) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88988) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89016) + MilliTicks1;
                    command.ExecuteNonQuery();
                }
                // Appends thirdColumnDefinition, the only use of that string, and then runs a
                // standalone statement.
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89052), StringTable.pao(89044)))
                {
                    command.CommandText = StringTable.pao(89071) + thirdColumnDefinition;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88589);
                    command.ExecuteNonQuery();
                }
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89052), StringTable.pao(88623)))
                {
                    command.CommandText = StringTable.pao(88618) + columnDefinition;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88645);
                    command.ExecuteNonQuery();
                }
            }
            // X64-only group. Here the project-type test sits after HasColumn, so the query runs
            // even for a TRACKSURVEY project, but the block is then skipped.
            if (platform == ProjectPlatform.X64)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88681), StringTable.pao(88672)) && projectType != ProjectType.TRACKSURVEY)
                {
                    command.CommandText = StringTable.pao(88701) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88731) + MilliTicks1;
                    command.ExecuteNonQuery();
                }
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(88737), StringTable.pao(88763)) && projectType != ProjectType.TRACKSURVEY)
                {
                    // Runs three rounds of a standalone statement followed by a second statement
                    // that has a parameter bound to it before it executes.
                    command.CommandText = StringTable.pao(88760);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88815);
                    // The parameter is a System.Data.SQLite type, so this branch relies on the
                    // passed command being a SQLite command that accepts it. The parameter's name
                    // comes from a table string, and the same name is used in each round.
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(88818), ""));
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89355);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89378);
                    // Added to the same command parameter collection as the previous round's
                    // parameter. Nothing in this method removes parameters before the next
                    // statement runs.
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(88818), ""));
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89413);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89467);
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(88818), ""));
                    command.ExecuteNonQuery();
                }
                // Runs four pairs, each ending in the prefixed number and then the bare number.
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(89501), StringTable.pao(89493)) && projectType != ProjectType.TRACKSURVEY)
                {
                    command.CommandText = StringTable.pao(89489) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89551) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89557) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89587) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89113) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89143) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89181) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(89211) + MilliTicks1;
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            // errore nella creazione tabelle
            mErrorMessage = ex.ToString();
            // Returns false with LastError set. Nothing in this method reverts the work done
            // before the exception.
            rc = false;
        }

        // return
        return rc;
    }

    #endregion
}
