/*
 * Defines one schema upgrade step per target database version, from 19 to 26, for a database
 * reached through System.Data.SQLite. Each class implements IDataUpgrade: IsApplicableTo compares
 * an incoming version with TargetVersion, and Apply runs statements through the single DbCommand
 * it receives, overwriting CommandText before each ExecuteNonQuery. Most blocks are guarded by
 * DatabaseSchemaHelper.HasColumn, so they run only while that check returns false, and many are
 * limited to a ProjectType or to the Windows platform taken from OpenConfiguration. Apply does not
 * throw: it catches exceptions, returns false and keeps exc.ToString() for LastError.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using AlneLor;
using AlneLor.Data.Configuration;

#region Migration da 25 a 26

/// <summary>
/// Upgrade step for version 26; every command text comes from StringTable.pao and runs in the fixed
/// order written below.
/// </summary>
internal class SchemaUpgrade26 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 26;
  /// <summary>
  /// Text of the last caught exception; Apply resets it to empty on entry, so it describes only the
  /// most recent call.
  /// </summary>
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  /// <summary>
  /// The format info is kept in _nfo; in the classes for 19, 21 and 22, Apply uses it to turn a
  /// number into command text.
  /// </summary>
  public SchemaUpgrade26(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore di <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Strict comparison: an incoming version of 25 gives true and 26 gives false, so an already
    // upgraded database is skipped.
    return oldVersion < TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// Runs the project-type blocks first and the Windows block last, all inside one try, so the
  /// first exception stops every later statement.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var platform    = configuration.Platform;
    var ret = true;
    // Cleared so that a successful call leaves LastError empty even if an earlier call failed.
    _lastError = "";
    // Shared tail text appended to the first command of most guarded blocks below.
    var sqlFragment = StringTable.pao(84208);
    // DateTime.MinValue.Ticks is 0, so this text always ends in "0"; it replaces sqlFragment in
    // the first Windows block.
    var minTimestamp = StringTable.pao(84741) + DateTime.MinValue.Ticks.ToString();

    try
    {
      // Only for GEDOIMS projects, and only when the HasColumn check is false; the second command
      // runs after the first, reusing the same cmd.
      if (projectType == ProjectType.GEDOIMS && !DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84763), StringTable.pao(84758)))
      {
        cmd.CommandText = StringTable.pao(84754) + sqlFragment;
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(84784);
        cmd.ExecuteNonQuery();
      }

      // GEDOREC block: each guard pairs a prefix plus sqlFragment with a follow-up command, and
      // the pairs run in this order.
      if (projectType == ProjectType.GEDOREC)
      {
        #region GEDOREC
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84824), StringTable.pao(84816)))
        {
          cmd.CommandText = StringTable.pao(84842) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84867);
          cmd.ExecuteNonQuery();
        }
        // Guard and commands use the same strings as the block after it; when the first pass
        // succeeds, the HasColumn check of the next block is expected to find the column and skip.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84902), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(84922) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84949);
          cmd.ExecuteNonQuery();
        }
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84902), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(84922) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84949);
          cmd.ExecuteNonQuery();
        }
        // Same column string as the previous guards with a different first string, so each of
        // these blocks is checked on its own.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84986), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(84976) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84523);
          cmd.ExecuteNonQuery();
        }
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84528), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(84548) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84605);
          cmd.ExecuteNonQuery();
        }
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84608), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(84627) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84683);
          cmd.ExecuteNonQuery();
        }
        // Checks a different second string on the same first string as the next block; the two are
        // independent and either may run alone.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84717), StringTable.pao(84704)))
        {
          cmd.CommandText = StringTable.pao(84730) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(85294);
          cmd.ExecuteNonQuery();
        }
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84717), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(85324) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(85348);
          cmd.ExecuteNonQuery();
        }
        #endregion
      }

      // Runs for every project type when the platform is Windows, after any project-specific
      // changes above.
      if (platform == ProjectPlatform.Windows)
      {
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(85382), StringTable.pao(85406)))
        {
          // Uses minTimestamp instead of sqlFragment, so the executed text ends in the tick count
          // 0.
          cmd.CommandText = StringTable.pao(85403) + minTimestamp;
          cmd.ExecuteNonQuery();
          // Appends the tick count again; with DateTime.MinValue this is always "0".
          cmd.CommandText = StringTable.pao(85431) + DateTime.MinValue.Ticks.ToString();
          cmd.ExecuteNonQuery();
        }
        // Second Windows guard; it is evaluated after the first block, so it can see what the
        // first one changed.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(85382), StringTable.pao(84924)))
        {
          cmd.CommandText = StringTable.pao(85470) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(85499);
          cmd.ExecuteNonQuery();
        }
      }
    }
    catch(Exception exc)
    {
      // Statements executed before the exception are not undone by this method; the caller gets
      // only false and this text.
      _lastError = exc.ToString();
      ret        = false;
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 24 a 25

/// <summary>
/// Upgrade step for version 25; it mixes an unconditional first block with blocks limited by
/// platform and project type.
/// </summary>
internal class SchemaUpgrade25 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 25;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade25(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore di <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Strict comparison: 24 gives true, 25 gives false.
    return oldVersion < TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// All blocks share one try, so an exception in any block skips every block after it.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var platform    = configuration.Platform;
    var ret = true;
    _lastError = "";
    // Tail text appended to the first command of the GEDOIMS second block.
    var sqlFragment = StringTable.pao(46925);

    try
    {
      // Not limited by project type or platform: the only check is the HasColumn guard.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46936), StringTable.pao(46930)))
      {
        cmd.CommandText = StringTable.pao(46958);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46980);
        // Binds a parameter with an empty string value before the second command; parameters added
        // to cmd stay in its Parameters collection for later commands here, since nothing shown
        // clears them.
        cmd.Parameters.Add(new SQLiteParameter(StringTable.pao(47013), ""));
        cmd.ExecuteNonQuery();
      }

      // Needs both the Windows platform and a GEDOIMS project, plus a false HasColumn result.
      if (platform == ProjectPlatform.Windows && projectType == ProjectType.GEDOIMS && !DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(47037), StringTable.pao(47030)))
      {
        cmd.CommandText = StringTable.pao(47025);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(47074);
        cmd.ExecuteNonQuery();
      }

      // GEDOIMS block: the first guard uses the same empty-string parameter pattern as the opening
      // block.
      if (projectType == ProjectType.GEDOIMS)
      {
        #region GEDOIMS
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46599), StringTable.pao(46595)))
        {
          cmd.CommandText = StringTable.pao(46622);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(46644);
          // Adds a parameter with the same name string as the one added earlier in this method.
          cmd.Parameters.Add(new SQLiteParameter(StringTable.pao(47013), ""));
          cmd.ExecuteNonQuery();
        }
        // Same first string as the previous guard, different second string; the two checks are
        // evaluated one after the other.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46599), StringTable.pao(46678)))
        {
          cmd.CommandText = StringTable.pao(46674) + sqlFragment;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(46705);
          cmd.ExecuteNonQuery();
        }
        #endregion
      }

      // VORSYS block with two guarded blocks, each binding the empty-string parameter before its
      // second command.
      if (projectType == ProjectType.VORSYS)
      {
        #region VORSYS
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46746), StringTable.pao(46595)))
        {
          cmd.CommandText = StringTable.pao(46736);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(46784);
          cmd.Parameters.Add(new SQLiteParameter(StringTable.pao(47013), ""));
          cmd.ExecuteNonQuery();
        }
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46844), StringTable.pao(46595)))
        {
          cmd.CommandText = StringTable.pao(46840);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84270);
          cmd.Parameters.Add(new SQLiteParameter(StringTable.pao(47013), ""));
          cmd.ExecuteNonQuery();
        }
        #endregion
      }

      // Runs only when both conditions hold; a GEDOREC project on another platform gets none of
      // these changes.
      if (platform == ProjectPlatform.Windows && projectType == ProjectType.GEDOREC)
      {
        #region GEDOREC
        // When the check is false, eight commands run in sequence with no checks between them, so
        // a failure partway leaves the earlier ones applied.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46844), StringTable.pao(84272)))
        {
          cmd.CommandText = StringTable.pao(84297);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84347);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84353);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84407);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84417);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84470);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(83999);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84022);
          cmd.ExecuteNonQuery();
        }
        // Second guarded sequence for the same condition; its commands run in the order shown.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(84033), StringTable.pao(84272)))
        {
          cmd.CommandText = StringTable.pao(84054);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84097);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84128);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(84206);
          cmd.ExecuteNonQuery();
          cmd.ExecuteNonQuery();
        }
        #endregion
      }
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 23 a 24

/// <summary>
/// Upgrade step for version 24; several command texts embed integer values of enums.
/// </summary>
internal class SchemaUpgrade24 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 24;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade24(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore di <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Strict comparison: 23 gives true, 24 gives false.
    return oldVersion < TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// Only ProjectType is read; none of these blocks depends on the platform.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var ret = true;
    _lastError = "";
    // Tail text placed between a prefix and the pao(46169) suffix in the first block.
    var sqlFragment = StringTable.pao(46085);

    try
    {
      // Runs for every project type when the HasColumn check is false; four commands follow in
      // order.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46096), StringTable.pao(46121)))
      {
        // Convert.ToInt32 gives the enum's underlying integer, so the text holds a number, not the
        // enum name; renumbering TargetTypeRw changes what is written.
        cmd.CommandText = StringTable.pao(46117) + Convert.ToInt32(TargetTypeRw.Target_Default).ToString() + StringTable.pao(46169);
        cmd.ExecuteNonQuery();
        // Reuses the same Target_Default integer as the previous command, so both statements use
        // one value.
        cmd.CommandText = StringTable.pao(46167) + Convert.ToInt32(TargetTypeRw.Target_Default).ToString();
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46206) + sqlFragment + StringTable.pao(46169);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46236);
        cmd.ExecuteNonQuery();
      }

      // Same prefix-value-suffix pattern with TrolleyAdapterPosition.CENTER as the integer.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46244), StringTable.pao(46268)))
      {
        cmd.CommandText = StringTable.pao(46265) + Convert.ToInt32(TrolleyAdapterPosition.CENTER).ToString() + StringTable.pao(46169);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46317) + Convert.ToInt32(TrolleyAdapterPosition.CENTER).ToString();
        cmd.ExecuteNonQuery();
      }

      #region VORSYS

      // Only VORSYS projects, and only while the HasColumn check is false.
      if(projectType == ProjectType.VORSYS && !DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46324), StringTable.pao(46320)))
      {
        cmd.CommandText = StringTable.pao(46861);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46883);
        cmd.ExecuteNonQuery();
      }
      #endregion
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 22 a 23

/// <summary>
/// Upgrade step for version 23; unlike 24 to 26, its applicability test includes the equal version.
/// </summary>
internal class SchemaUpgrade23 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 23;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade23(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore o uguale a <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Inclusive comparison: an incoming version of 23 gives true, so this step also runs for a
    // database already at 23; 24 gives false.
    return oldVersion <= TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// One try covers all blocks; the Windows block runs after the VORSYS one and is skipped if that
  /// block throws.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var platform    = configuration.Platform;
    var ret = true;
    _lastError = "";
    // Tail text placed between a prefix and the pao(46378) suffix.
    var sqlFragment = StringTable.pao(45777);

    try
    {
      // Runs for every project type while the HasColumn check is false.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(45820), StringTable.pao(45811)))
      {
        cmd.CommandText = StringTable.pao(46351) + sqlFragment + StringTable.pao(46378);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46376);
        cmd.ExecuteNonQuery();
      }

      #region VORSYS

      // VORSYS only; the added text comes before the two updates that store side values.
      if(projectType == ProjectType.VORSYS && !DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46412), StringTable.pao(46408)))
      {
        cmd.CommandText = StringTable.pao(46403) + sqlFragment + StringTable.pao(46378);
        cmd.ExecuteNonQuery();
        // Each side is stored as the integer value of AlneLor.Side. The two updates write RIGHT
        // first and then LEFT for the rows matched by the trailing condition.
        cmd.CommandText = StringTable.pao(46434) + Convert.ToInt32(AlneLor.Side.RIGHT).ToString();
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46434) + Convert.ToInt32(AlneLor.Side.LEFT).ToString() + StringTable.pao(46475);
        cmd.ExecuteNonQuery();
      }
      #endregion

      // No HasColumn guard on the first two commands, so on Windows they run on every call of
      // Apply.
      if (platform == ProjectPlatform.Windows)
      {
        // Embeds LEFT then RIGHT; the next command embeds the same two values in the reverse
        // order, and the two run in this sequence.
        cmd.CommandText = StringTable.pao(46494) + Convert.ToInt32(AlneLor.Side.LEFT).ToString() + StringTable.pao(46502) + Convert.ToInt32(AlneLor.Side.RIGHT).ToString();
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46494) + Convert.ToInt32(AlneLor.Side.RIGHT).ToString() + StringTable.pao(46502) + Convert.ToInt32(AlneLor.Side.LEFT).ToString();
        cmd.ExecuteNonQuery();

        // Guarded block inside the Windows branch; it runs after the two unguarded commands.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(46522), StringTable.pao(46514)))
        {
          // TrackPosition.Axis is written as its integer value, once in this command and again in
          // the next one.
          cmd.CommandText = StringTable.pao(46541) + Convert.ToInt32(TrackPosition.Axis).ToString() + StringTable.pao(46378);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(46560) + Convert.ToInt32(TrackPosition.Axis).ToString();
          cmd.ExecuteNonQuery();
        }
      }
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 21 a 22

/// <summary>
/// Upgrade step for version 22; its three blocks each have their own try, so a failure in one does
/// not stop the next.
/// </summary>
internal class SchemaUpgrade22 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 22;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade22(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore o uguale a <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Inclusive comparison: 22 gives true, 23 gives false.
    return oldVersion <= TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// ret becomes false as soon as any block fails and stays false; _lastError keeps the text of the
  /// latest failure.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var platform = configuration.Platform;
    var ret      = true;
    _lastError = "";
    var sqlFragment = StringTable.pao(45303);
    // Integer turned into text and appended to command strings below.
    var tableLayer = 100000000;
    // Int32.ToString with a format provider uses the general format with no group separators, so
    // the text is "100000000" under any NumberFormatInfo.
    var tableLayerVal = (tableLayer).ToString(_nfo);
    // With the value above, this is the pao(45836) text followed by "100000000".
    var movementTable = StringTable.pao(45836) + tableLayerVal;

    try
    {
      // First independent block: two pairs of a prefix plus sqlFragment plus suffix, each followed
      // by a second command.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(45826), StringTable.pao(45852)))
      {
        cmd.CommandText = StringTable.pao(45846) + sqlFragment + StringTable.pao(45874);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45872);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45909) + sqlFragment + StringTable.pao(45874);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45939);
        cmd.ExecuteNonQuery();
      }
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }

    try
    {
      // Runs even when the first block threw, because it has its own try.
      if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(45978), StringTable.pao(45970)))
      {
        // Three pairs follow, each using movementTable in the first command and tableLayerVal
        // alone in the second.
        cmd.CommandText = StringTable.pao(45997) + movementTable + StringTable.pao(45874);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46027) + tableLayerVal;
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(46032) + movementTable + StringTable.pao(45874);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45582) + tableLayerVal;
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45587) + movementTable + StringTable.pao(45874);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45617) + tableLayerVal;
        cmd.ExecuteNonQuery();
      }
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }

    try
    {
      // Windows only; also runs whatever happened in the two blocks above.
      if (platform == ProjectPlatform.Windows)
      {
        bool checkFailed = false;
        // The outcome of this command decides the next step: any exception here is caught and only
        // sets checkFailed.
        try
        {
          cmd.CommandText = StringTable.pao(45654);
          cmd.ExecuteNonQuery();
        }
        catch
        {
          // The exception is discarded, not written to _lastError, so a failed probe alone does
          // not make Apply return false.
          checkFailed = true;
        }

        // The two commands below run only when the probe command threw.
        if(checkFailed)
        {
          cmd.CommandText = StringTable.pao(45665);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45696);
          cmd.ExecuteNonQuery();
        }
        // Runs whether or not the probe failed.
        cmd.CommandText = StringTable.pao(45759);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45768);
        cmd.ExecuteNonQuery();
      }
    }
    catch(Exception exc)
    {
      _lastError = exc.ToString();
      ret        = false;
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 20 a 21

/// <summary>
/// Upgrade step for version 21; it changes only VORSYS databases.
/// </summary>
internal class SchemaUpgrade21 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 21;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade21(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore o uguale a <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Inclusive comparison: 21 gives true, 22 gives false.
    return oldVersion <= TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// For any project type other than VORSYS, no command runs and the result is true.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var ret = true;
    _lastError = "";
    var tableLayer = 100000000;
    // As in version 22, the general format gives "100000000" for any NumberFormatInfo.
    var tableLayerVal = (tableLayer).ToString(_nfo);
    // Built before the project check, though only the VORSYS block uses it.
    var movementTable = StringTable.pao(45244) + tableLayerVal;
    if (projectType == ProjectType.VORSYS)
    {
      try
      {
        #region VORSYS

        // One guarded pair: a prefix plus movementTable plus suffix, then a second command.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(45234), StringTable.pao(45262)))
        {
          cmd.CommandText = StringTable.pao(45259) + movementTable + StringTable.pao(45295);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45293);
          cmd.ExecuteNonQuery();
        }

        #endregion

      }
      catch(Exception exc)
      {
        _lastError = exc.ToString();
        ret        = false;
      }
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 19 a 20

/// <summary>
/// Upgrade step for version 20; it has a VORSYS block and a Windows block with a fallback command.
/// </summary>
internal class SchemaUpgrade20 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 20;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade20(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore o uguale a <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Inclusive comparison: 20 gives true, 21 gives false.
    return oldVersion <= TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// The VORSYS block and the Windows block have separate error handling, so a VORSYS failure does
  /// not skip the Windows block.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var platform = configuration.Platform;
    var ret      = true;
    _lastError = "";
    // Tail text placed between a prefix and the pao(48877) suffix in each VORSYS pair.
    var sqlFragment = StringTable.pao(48808);

    if (projectType == ProjectType.VORSYS)
    {
      try
      {
        #region VORSYS

        // When the check is false, seven pairs run in sequence, each a prefix plus sqlFragment
        // plus suffix followed by a second command.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(48819), StringTable.pao(48847)))
        {
          cmd.CommandText = StringTable.pao(48844) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48875);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48885) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45334);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45344) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45376);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45417) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45450);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45460) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45493);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45535) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45561);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45084) + sqlFragment + StringTable.pao(48877);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(45110);
          cmd.ExecuteNonQuery();
        }
        #endregion

      }
      catch(Exception exc)
      {
        _lastError = exc.ToString();
        ret        = false;
      }
    }

    // HasColumn is called only on Windows, because the platform test comes first in the condition.
    try
    {
      // Any exception from the check or from either command leads to the fallback below instead of
      // being recorded.
      if (platform == ProjectPlatform.Windows && !DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(45145), StringTable.pao(45137)))
      {
        cmd.CommandText = StringTable.pao(45167);
        cmd.ExecuteNonQuery();
        cmd.CommandText = StringTable.pao(45196);
        cmd.ExecuteNonQuery();
      }
    }
    catch
    {
      // Fallback command: the first exception is discarded, and an error is recorded only if this
      // command also fails.
      try
      {
        cmd.CommandText = StringTable.pao(45203);
        cmd.ExecuteNonQuery();
      }
      catch(Exception exc)
      {
        // Here _lastError holds the fallback's exception, not the one that triggered the fallback.
        _lastError = exc.ToString();
        ret        = false;
      }
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion

#region Migration da 18 a 19

/// <summary>
/// Upgrade step for version 19; it has a GEDOREC block and a Windows block, each with its own try.
/// </summary>
internal class SchemaUpgrade19 : BreakingChangeUpgradeBase, IDataUpgrade

{
  /// <summary>
  /// Fixed version number returned by TargetVersion and used by IsApplicableTo.
  /// </summary>
  private readonly int _version = 19;
  private          string         _lastError = "";
  private readonly NumberFormatInfo _nfo;

  public SchemaUpgrade19(NumberFormatInfo _Nfo)
  {
    this._nfo = _Nfo;
  }

  /// <summary>
  ///   Indica se la migrazione va eseguita: versione del database minore o uguale a <see cref="TargetVersion"/>
  /// </summary>
  /// <param name="oldVersion">Versione del database in ingresso</param>
  /// <param name="configuration"><see cref="OpenConfiguration"/></param>
  /// <returns><value>true</value> se la migrazione va eseguita</returns>
  public bool IsApplicableTo(int oldVersion, OpenConfiguration configuration)
  {
    // Inclusive comparison: 19 gives true, 20 gives false.
    return oldVersion <= TargetVersion;
  }

  /// <summary>
  ///   Versione supportata da questa release
  /// </summary>
  public int TargetVersion => _version;

  /// <summary>
  /// A GEDOREC failure is recorded but does not stop the Windows block; both can set ret to false.
  /// </summary>
  public bool Apply(DbCommand cmd, OpenConfiguration configuration)
  {
    var projectType = configuration.ProjectType;
    var platform    = configuration.Platform;
    var ret = true;
    _lastError = "";
    var tableLayer = 100000000;
    // As in the later steps, this gives "100000000" whatever the NumberFormatInfo.
    var tableLayerVal = (tableLayer).ToString(_nfo);
    // The pao(48220) text followed by "100000000", used by both pairs in the GEDOREC block.
    var movementTable = StringTable.pao(48220) + tableLayerVal;

    if (projectType == ProjectType.GEDOREC)
    {
      try
      {
        #region GEDOREC
        // When the check is false, two pairs run: a prefix plus movementTable plus suffix, then a
        // command ending in tableLayerVal.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(48210), StringTable.pao(48232)))
        {
          cmd.CommandText = StringTable.pao(48228) + movementTable + StringTable.pao(48257);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48287) + tableLayerVal;
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48291) + movementTable + StringTable.pao(48257);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48320) + tableLayerVal;
          cmd.ExecuteNonQuery();
        }
        #endregion
      }
      catch(Exception exc)
      {
        _lastError = exc.ToString();
        ret        = false;
      }
    }

    // Windows block for every project type; the GEDOREC or GEDOTRACK part inside shares its try.
    if (platform == ProjectPlatform.Windows)
    {
      try
      {
        // When the check is false, twelve commands run in sequence; an exception partway skips the
        // rest and the project-specific block below.
        if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(48356), StringTable.pao(48383)))
        {
          cmd.CommandText = StringTable.pao(48381);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48896);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48937);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48972);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48981);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49016);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49025);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49060);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49101);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49104);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(49145);
          cmd.ExecuteNonQuery();
          cmd.CommandText = StringTable.pao(48668);
          cmd.ExecuteNonQuery();
        }

        // Runs after the general Windows block, and only for GEDOREC or GEDOTRACK projects.
        if (projectType == ProjectType.GEDOREC || projectType == ProjectType.GEDOTRACK)
        {
          // Guarded sequence of four commands that run in order while the HasColumn check is
          // false.
          if(!DatabaseSchemaHelper.HasColumn(cmd, StringTable.pao(48677), StringTable.pao(48703)))
          {
            cmd.CommandText = StringTable.pao(48700);
            cmd.ExecuteNonQuery();
            cmd.CommandText = StringTable.pao(48733);
            cmd.ExecuteNonQuery();
            cmd.CommandText = StringTable.pao(48738);
            cmd.ExecuteNonQuery();
            cmd.CommandText = StringTable.pao(48771);
            cmd.ExecuteNonQuery();
          }
        }
      }
      catch(Exception exc)
      {
        _lastError = exc.ToString();
        ret        = false;
      }
    }
    return ret;
  }

  /// <summary>
  /// Empty after a successful Apply, because Apply clears it first.
  /// </summary>
  public string LastError{ get { return _lastError; } }
}

#endregion
