/*
 * Brings a project's database to schema version 28 through the caller's command. Apply runs a
 * sequence of blocks, each guarded by DatabaseSchemaHelper.HasColumn, whose table-string
 * statements end in a column definition, a formatted number or the integer value of an enum
 * member. Several blocks run for every project; after them come a group only for VORSYS projects
 * and a larger group only on X64, which has inner checks by project type. Each block is checked on
 * its own, so one may run while another is skipped. An exception stops the sequence and is kept
 * for LastError, and this class does not override GetUpgradeInfos.
 */
using System;
using System.Data.SQLite;
using System.Data.Common;
using System.Globalization;

using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Gestore dell'upgrade del progetto alla versione 28
/// </summary>
internal class DatabaseUpgrade28 : BreakingChangeUpgradeBase, IDataUpgrade
{
    #region Private members

    /// <summary>
    /// Numero della versione
    /// </summary>
    private int mNumber = 28;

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
            // Empty after a successful Apply; after a failure it holds the full exception text,
            // including the stack trace, because Apply stores ex.ToString().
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
            // Fixed at 28; IsApplicableTo compares the project's current version against this
            // value.
            return mNumber;
        }
    }

    #endregion


    #region Constructors

    /// <summary>
    /// Stores the provider used only to format the number appended to the time-related statements
    /// in Apply; if it is null, that formatting uses the current culture.
    /// </summary>
    public DatabaseUpgrade28(NumberFormatInfo milliseconds2TicksProvider) : base()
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
        // Any version below 28 qualifies. A project at 26 therefore qualifies for both this
        // upgrade and version 27, and nothing here orders the two. The configuration is ignored.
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
        // Reset at the start so LastError describes only this call.
        mErrorMessage = "";

        // The single definition string appended to every statement in this method that ends in
        // columnDefinition.
        string columnDefinition = StringTable.pao(85685);

        // converto i ms in ticks
        string MilliTicks1 = (1E8.ToString(mMilliseconds2TicksProvider));
        // As in the other upgrades, 1E8 formats as 100000000. The bare text is appended to some
        // statements, and the prefixed form to the ones paired before them.
        string MilliTicksDefault = StringTable.pao(85706) + MilliTicks1;

        // All blocks share one try, so the first exception abandons every block after it.
        // Statements that already ran are not reverted by this method.
        try
        {
            // The largest block. It runs three pairs that each end in the prefixed number and then
            // the bare number, then four statements that carry enum values, then three pairs that
            // each end in columnDefinition followed by a standalone statement.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85696), StringTable.pao(85719)))
            {
                command.CommandText = StringTable.pao(85716) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(85746) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82200) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82230) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82268) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82298) + MilliTicks1;
                command.ExecuteNonQuery();
                // Convert.ToInt32 yields the enum member's underlying integer, and ToString
                // renders it as decimal digits. Each of the two Unknown members is appended to two
                // consecutive statements.
                command.CommandText = StringTable.pao(82304) + Convert.ToInt32(ProfilerPointType.Unknown).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82355) + Convert.ToInt32(ProfilerPointType.Unknown).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82393) + Convert.ToInt32(ProfilerPointDestination.Unknown).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(81932) + Convert.ToInt32(ProfilerPointDestination.Unknown).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(81938) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(81998);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82003) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82063);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82068) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82096);
                command.ExecuteNonQuery();
            }
            // Has its own check and runs two more pairs, each ending in the prefixed number and
            // then the bare number.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(82133), StringTable.pao(82159)))
            {
                command.CommandText = StringTable.pao(82156) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82701) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82710) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82743) + MilliTicks1;
                command.ExecuteNonQuery();
            }
            // This check and the next three reuse the first string of the opening check with a
            // different second string. Each is evaluated independently, so any of them can run
            // even when the opening block was skipped.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85696), StringTable.pao(82752)))
            {
                // Both statements end with the integer value of RailTrackPosition.Unknown.
                command.CommandText = StringTable.pao(82781) + Convert.ToInt32(RailTrackPosition.Unknown).ToString();
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82800) + Convert.ToInt32(RailTrackPosition.Unknown).ToString();
                command.ExecuteNonQuery();
            }
            // This block and the next two each run a columnDefinition statement followed by a
            // standalone one.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85696), StringTable.pao(82838)))
            {
                command.CommandText = StringTable.pao(82835) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82895);
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85696), StringTable.pao(82900)))
            {
                command.CommandText = StringTable.pao(82897) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82445);
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(85696), StringTable.pao(82450)))
            {
                command.CommandText = StringTable.pao(82479) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82507);
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(82512), StringTable.pao(82536)))
            {
                // Both statements are used exactly as the table returns them, with nothing
                // appended.
                command.CommandText = StringTable.pao(82533);
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82585);
                command.ExecuteNonQuery();
            }
            // This check and the one after it share their first table string. The second of the
            // two runs two number pairs rather than a definition pair.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(82621), StringTable.pao(82639)))
            {
                command.CommandText = StringTable.pao(82636) + columnDefinition;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82658);
                command.ExecuteNonQuery();
            }
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(82621), StringTable.pao(83202)))
            {
                command.CommandText = StringTable.pao(83230) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(83254) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(83286) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(83343) + MilliTicks1;
                command.ExecuteNonQuery();
            }
            // Runs two more pairs, each ending in the prefixed number and then the bare number,
            // under its own check.
            if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83344), StringTable.pao(83369)))
            {
                command.CommandText = StringTable.pao(83365) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(83396) + MilliTicks1;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(83435) + MilliTicksDefault;
                command.ExecuteNonQuery();
                command.CommandText = StringTable.pao(82955) + MilliTicks1;
                command.ExecuteNonQuery();
            }
            // VORSYS-only group. For any other project type, neither inner HasColumn query is
            // made.
            if (projectType == ProjectType.VORSYS)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(82963), StringTable.pao(82991)))
                {
                    command.CommandText = StringTable.pao(82988) + columnDefinition;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83021);
                    command.ExecuteNonQuery();
                }
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83031), StringTable.pao(83027)))
                {
                    // Both statements end with the integer value of VorsysPointStatus.OK.
                    command.CommandText = StringTable.pao(83024) + Convert.ToInt32(VorsysPointStatus.OK).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83080) + Convert.ToInt32(VorsysPointStatus.OK).ToString();
                    command.ExecuteNonQuery();
                }
            }
            // X64-only group. On other platforms, none of the checks or statements below run.
            if (platform == ProjectPlatform.X64)
            {
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83091), StringTable.pao(83116)))
                {
                    // The first two statements end in the value of Side.NONE. The last two are
                    // built from the same table strings with LEFT and RIGHT placed on either side
                    // of a separator string, the second statement being the first with the two
                    // values exchanged.
                    command.CommandText = StringTable.pao(83113) + Convert.ToInt32(Side.NONE).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83166) + Convert.ToInt32(Side.NONE).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83166) + Convert.ToInt32(Side.LEFT).ToString() + StringTable.pao(83174) + Convert.ToInt32(Side.RIGHT).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83166) + Convert.ToInt32(Side.RIGHT).ToString() + StringTable.pao(83174) + Convert.ToInt32(Side.LEFT).ToString();
                    command.ExecuteNonQuery();
                }
                // Within the X64 group this also requires a GEDOIMS project. HasColumn is
                // evaluated last, so the query runs only when both other conditions hold.
                if (platform == ProjectPlatform.X64 && projectType == ProjectType.GEDOIMS && !DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83194), StringTable.pao(83186)))
                {
                    // Runs one number pair, then the same NONE, LEFT/RIGHT and RIGHT/LEFT pattern
                    // as the block above, then a columnDefinition statement followed by a
                    // standalone one.
                    command.CommandText = StringTable.pao(83727) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83758) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83765) + Convert.ToInt32(Side.NONE).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83816) + Convert.ToInt32(Side.NONE).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83816) + Convert.ToInt32(Side.LEFT).ToString() + StringTable.pao(83854) + Convert.ToInt32(Side.RIGHT).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83816) + Convert.ToInt32(Side.RIGHT).ToString() + StringTable.pao(83854) + Convert.ToInt32(Side.LEFT).ToString();
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83841) + columnDefinition;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83901);
                    command.ExecuteNonQuery();
                }
                // Covers GEDOREC, GEDOIMS and GEDOTRACK on X64. A GEDOIMS project can therefore
                // run both this block and the one before it, in that order.
                if (platform == ProjectPlatform.X64 && (projectType == ProjectType.GEDOREC || projectType == ProjectType.GEDOIMS || projectType == ProjectType.GEDOTRACK))
                {
                    if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83907), StringTable.pao(83932)))
                    {
                        // Repeats the NONE, NONE, LEFT/RIGHT, RIGHT/LEFT statement pattern with
                        // its own table strings.
                        command.CommandText = StringTable.pao(83929) + Convert.ToInt32(Side.NONE).ToString();
                        command.ExecuteNonQuery();
                        command.CommandText = StringTable.pao(83470) + Convert.ToInt32(Side.NONE).ToString();
                        command.ExecuteNonQuery();
                        command.CommandText = StringTable.pao(83470) + Convert.ToInt32(Side.LEFT).ToString() + StringTable.pao(83478) + Convert.ToInt32(Side.RIGHT).ToString();
                        command.ExecuteNonQuery();
                        command.CommandText = StringTable.pao(83470) + Convert.ToInt32(Side.RIGHT).ToString() + StringTable.pao(83478) + Convert.ToInt32(Side.LEFT).ToString();
                        command.ExecuteNonQuery();
                    }
                }
                // Runs on X64 for every project type. The block executes three statements ending
                // in the bare number, eight standalone statements, and then two pairs that each
                // end in the prefixed number and then the bare number.
                if (!DatabaseSchemaHelper.HasColumn(command, StringTable.pao(83497), StringTable.pao(83490)))
                {
                    command.CommandText = StringTable.pao(83519) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83528) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83537) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83578);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83600);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83638);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83692);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(83698);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88360);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88398);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88420);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88458) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88490) + MilliTicks1;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88498) + MilliTicksDefault;
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.pao(88530) + MilliTicks1;
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            // errore nella creazione tabelle
            mErrorMessage = ex.ToString();
            // The caller learns of the failure only through this false result; statements executed
            // before the exception stay as they left the database, as far as this method is
            // concerned.
            rc = false;
        }

        // return
        return rc;
    }

    #endregion
}
