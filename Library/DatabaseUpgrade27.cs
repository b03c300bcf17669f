/*
 * Brings a project's database to schema version 27 by running a fixed series of table-string
 * statements through the caller's command. Apply groups the statements into blocks and checks each
 * block with DatabaseSchemaHelper.HasColumn, running it only when that check returns false. Two
 * blocks also depend on the project type or platform in the configuration. The provider passed to
 * the constructor formats the number appended to some statements, and any exception ends the run
 * and is kept for LastError. GetUpgradeInfos separately reports a breaking change for one pairing
 * of project type and platform.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Gestore dell'upgrade del progetto alla versione 27
/// </summary>
internal class DatabaseUpgrade27 : BreakingChangeUpgradeBase, IDataUpgrade
{
    #region Private members

    /// <summary>
    /// Numero della versione
    /// </summary>
    private int mNumber = 27;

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
            // Holds the full exception text from the latest failing Apply call. After a successful
            // call it is empty, because Apply clears it before doing anything else.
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
            // Fixed at 27. IsApplicableTo compares against this value and GetUpgradeInfos stamps
            // it on each entry it creates.
            return mNumber;
        }
    }

    #endregion


    #region Constructors

    /// <summary>
    /// Init the class with a NumberFormatInfo to convert from milliseconds to ticks
    /// </summary>
    /// <param name="milliseconds2TicksProvider"></param>
    public DatabaseUpgrade27(NumberFormatInfo milliseconds2TicksProvider) : base()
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
        // The configuration is not consulted, so only the version number decides: a project at 26
        // gets this upgrade, and one at 27 or higher does not.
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
        // Cleared first so that a success following an earlier failure leaves LastError empty
        // rather than showing the old error.
        mErrorMessage = "";

        // Table strings appended to later statements. columnDefinition is shared by the last four
        // blocks; secondColumnDefinition is used only in the second block.
        string columnDefinition = StringTable.pao(84994);
        string secondColumnDefinition = StringTable.pao(85015);

        // converto i ms in ticks
        string MilliTicks1 = (1E8.ToString(mMilliseconds2TicksProvider));
        // Under the default general format, 1E8 renders as the digits 100000000, with no exponent,
        // sign or separator. MilliTicks1 is therefore that text, and MilliTicksDefault is the same
        // text behind a table-string prefix. A null provider would make the formatting fall back
        // to the current culture.
        string MilliTicksDefault = StringTable.pao(85034) + MilliTicks1;

        // This method opens no transaction. If a statement throws, the statements this call
        // already executed are not undone here, and every later block is skipped.
        try
        {
            // Runs the statement ending in MilliTicksDefault and then the one ending in the bare
            // number, in that order. Both are skipped when HasColumn returns true for this pair of
            // strings.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85024), StringTable.pao(85044)))
            {
                command.CommandText = StringTable.pao(85042) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85102) + MilliTicks1;
                command.ExecuteNonQuery();
            }
            // Four statements that alternate between one ending in secondColumnDefinition and a
            // standalone one.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85106), StringTable.pao(85132)))
            {
                command.CommandText = StringTable.pao(85128) + secondColumnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85160);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85197) + secondColumnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85230);
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85236), StringTable.pao(85766)))
            {
                command.CommandText = StringTable.pao(85762) + columnDefinition;
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85815), StringTable.pao(85839)))
            {
                command.CommandText = StringTable.pao(85836) + columnDefinition;
                command.ExecuteNonQuery();
            }
            // Because && short-circuits, HasColumn is queried only for VORSYS projects. The block
            // then runs three pairs, each a columnDefinition statement followed by a standalone
            // one.
            if (projectType == ProjectType.VORSYS && !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85864), StringTable.pao(85886)))
            {
                command.CommandText = StringTable.pao(85882) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85907);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85942) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85972);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(86012) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85531);
                command.ExecuteNonQuery();
            }
            // Follows the same pattern as the VORSYS block but is gated on the X64 platform
            // instead of the project type, and runs two pairs.
            if (platform == ProjectPlatform.X64 && !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85540), StringTable.pao(85564)))
            {
                command.CommandText = StringTable.pao(85559) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85585);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85621) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85648);
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            // errore nella creazione tabelle
            mErrorMessage = ex.ToString();
            // Failures inside the try are reported through this false result and LastError rather
            // than thrown, so the caller must check the return value.
            rc = false;
        }

        // return
        return rc;
    }

    /// <summary>
    /// Ritorna lista di breaking changes di questo aggiornamento
    /// </summary>
    /// <param name="configuration"></param>
    public override List<BreakingChangeUpgradeInfo> GetUpgradeInfos(OpenConfiguration configuration)
    {
        // init
        List<BreakingChangeUpgradeInfo> retVal = new List<BreakingChangeUpgradeInfo>();

        // params
        var pojType = configuration.ProjectType;

        // trasformazione a 64 bit : 27
        if (pojType == ProjectType.GEDOREC && configuration.Platform == ProjectPlatform.X64)
        {
            // Only a GEDOREC project on X64 gets an entry, tagged with version 27. Every other
            // configuration yields an empty list, never null.
            retVal.Add(new BreakingChangeUpgradeInfo(BreakingChangesUpgrade.TransformationNew, TargetVersion));
        }

        // return
        return retVal;
    }

    #endregion
}
