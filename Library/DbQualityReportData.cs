/*
 * Loads quality-report objects from a database and creates new, empty database-backed ones for the
 * QualityReportData base class. Each list property runs one SELECT against its table and turns
 * every row into a report object, either through a static FromReader/FromDataReader method or by
 * passing typed column values to a constructor. All members share the DatabaseContext and
 * IncludeDeleted flag given to the constructor and pass the context, and nearly always the flag,
 * to every object they build. Nothing is cached: each read of a list property opens a command
 * through the context's DbManager, runs the query again, closes the manager and returns a new
 * list. On failure the manager is marked for rollback and closed; four lists then throw, while the
 * other eight return the rows read before the failure.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.QualityReport;

/// <summary>
/// The overridden base members map each abstract report type to a concrete database-backed type, so
/// adding a report type means adding both a Create method and a list property here.
/// </summary>
class DbQualityReportData: AlneLor.Data.QualityReport.QualityReportData
{
  /// <summary>
  /// The source of the DbManager used by every list query, also handed to each object built here so
  /// it can reach the same database.
  /// </summary>
  private DatabaseContext databaseContext;
  /// <summary>
  /// Set from the constructor's pTest argument and passed unchanged to the built objects; no query
  /// in this class filters on it, since none of the SELECTs has a WHERE clause.
  /// </summary>
  protected bool IncludeDeleted;

  #region  Constructor(s)
  /// <summary>
  /// Constructor
  /// </summary>
  public DbQualityReportData(bool pTest, DatabaseContext pSqlite)
  {
    // Neither argument is checked for null, so a null context fails only at the first list read or
    // at a later use by a created object.
    databaseContext = pSqlite;
    IncludeDeleted = pTest;
  }
  #endregion

  #region  Public properties
  /// <summary>
  /// List of TravelChord
  /// </summary>
  public override List<TravelChord> TravelChordList
  {
    get
    {
      // Every list property follows the same pattern: open a command, set its text, read all rows
      // into the list, dispose the command in finally, then close the manager once more before
      // returning.
      List<TravelChord> _vlist = new List<TravelChord>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // FromReader reads Id and then the columns that GetColumnList names, so the two must stay
        // in step if a column is added or removed.
        _dbCom.CommandText = "SELECT Id, " + DbTravelChord.GetColumnList() + " FROM TravelChord ORDER BY Name";

        // The reader is disposed by the using block before finally disposes the command, so the
        // reader never outlives its command.
        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((TravelChord)DbTravelChord.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception)
      {
        // The exception is swallowed here, so the caller cannot tell a failed query from a short
        // table.
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      // Runs on both the success path and the swallowed-error path, so after an error Close is
      // called twice.
      databaseContext.DbManager.Close();

      // Holds only the rows mapped before any failure; for example, if the third row throws, two
      // objects are returned.
      return _vlist;
    }
  }

  /// <summary>
  /// List of TravelChord Spline
  /// </summary>
  public override List<TravelChordSpline> TravelChordSplineList
  {
    get
    {
      List<TravelChordSpline> _vlist = new List<TravelChordSpline>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // This query reads the table new spline records are inserted into, id first and then the
        // spline record's column list, as FromReader expects.
        _dbCom.CommandText = "SELECT id, " + TravelChordSplineRecord.GetColumnList() + " FROM " + StringTable.pao(38242) + " ORDER BY name";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((TravelChordSpline)TravelChordSplineRecord.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// List of Mks
  /// </summary>
  public override List<Mks> MksList
  {
    get
    {
      List<Mks> _vlist = new List<Mks>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // There is no separate Id prefix here, so MksColumnNames alone sets the ordinals that
        // MksSettingsStore.FromReader reads from, starting at ordinal 0.
        _dbCom.CommandText = "SELECT " + MksSettingsStore.MksColumnNames() + " FROM Mks ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((Mks)MksSettingsStore.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// List of SpeedRaiser
  /// </summary>
  public override List<SpeedRaiser> SpeedRaiserList
  {
    get
    {
      List<SpeedRaiser> _vlist = new List<SpeedRaiser>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // The constructor below reads columns by ordinal, so this select list order (Id,
        // Description, DefectCode, Length, OffSet) must not change without changing those
        // ordinals.
        _dbCom.CommandText = "SELECT Id, Description, DefectCode, Length, OffSet FROM SpeedRaisers ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((SpeedRaiser)new SpeedRaiserEntry(_dr.GetInt32(0), _dr.GetString(1), _dr.GetString(2), _dr.GetInt32(3),
                                                         _dr.GetInt32(4), IncludeDeleted, databaseContext));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }


  /// <summary>
  /// List of TucRail
  /// </summary>
  public override List<Tuc> TucList
  {
    get
    {
      List<Tuc> _vlist = new List<Tuc>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // Same five columns and ordinals as the speed-raiser query, but read from TucRails.
        _dbCom.CommandText = "SELECT Id, Description, DefectCode, Length, OffSet FROM TucRails ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((Tuc)new SqliteTuc(_dr.GetInt32(0), _dr.GetString(1), _dr.GetString(2), _dr.GetInt32(3),
                                          _dr.GetInt32(4), IncludeDeleted, databaseContext));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new TravelChord
  /// </summary>
  /// <returns></returns>
  public override TravelChord CreateTravelChord()
  {
    // Each Create method returns a new unsaved object bound to the shared context; none of them
    // touches the database here.
    return new DbTravelChord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TravelChordRecord
  /// </summary>
  /// <returns></returns>
  public override TravelChordRecord CreateTravelChordRecord()
  {
    return new TravelChordEntry(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TravelChordSpline
  /// </summary>
  /// <returns></returns>
  public override TravelChordSpline CreateTravelChordSpline()
  {
    return new TravelChordSplineRecord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TravelChordRecordSpline
  /// </summary>
  /// <returns></returns>
  public override TravelChordRecordSpline CreateTravelChordRecordSpline()
  {
    return new ChordPointRecord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new RelativeTravelChord
  /// </summary>
  /// <returns></returns>
  public override RelativeTravelChord CreateRelativeTravelChord()
  {
    // Unlike most Create methods, the relative travel chord types receive only the context, not
    // IncludeDeleted.
    return new SqlRelativeTravelChord(databaseContext);
  }

  /// <summary>
  /// Function to create a new RelativeTravelChordRecord
  /// </summary>
  /// <returns></returns>
  public override RelativeTravelChordRecord CreateRelativeTravelChordRecord()
  {
    return new DbTravelChordRecord(databaseContext);
  }

  /// <summary>
  /// List of RelativeTravelChord
  /// </summary>
  public override List<RelativeTravelChord> RelativeTravelChordList
  {
    get
    {
      List<RelativeTravelChord> _vlist = new List<RelativeTravelChord>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // Eleven columns whose positions match the constructor arguments below: ordinals 0 and 10
        // are integers, 1 and 2 strings, and 3 to 9 doubles, so here Length is read as a double.
        _dbCom.CommandText = "SELECT Id, Description, DefectCode, MaxAmplitude, Length, MinAmplitude, MinLimitAmplitude, " +
                             "MinLimitLength, MaxWaveLength, MinWaveLength, OffSet FROM RelativeTravelChords " +
                             "ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((RelativeTravelChord)new SqlRelativeTravelChord(_dr.GetInt32(0), _dr.GetString(1), _dr.GetString(2), _dr.GetDouble(3),
                                                                       _dr.GetDouble(4), _dr.GetDouble(5), _dr.GetDouble(6),
                                                                       _dr.GetDouble(7), _dr.GetDouble(8), _dr.GetDouble(9), _dr.GetInt32(10), databaseContext));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new Mks
  /// </summary>
  /// <returns></returns>
  public override Mks CreateMks()
  {
    return new MksSettingsStore(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new MksRecord
  /// </summary>
  /// <returns></returns>
  public override MksRecord CreateMksRecord()
  {
    return new TrackPointRecord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new SpeedRaiser
  /// </summary>
  /// <returns></returns>
  public override SpeedRaiser CreateSpeedRaiser()
  {
    return new SpeedRaiserEntry(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new SpeedRaiserRecord
  /// </summary>
  /// <returns></returns>
  public override SpeedRaiserRecord CreateSpeedRaiserRecord()
  {
    return new PersistentSpeedRaiserRecord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TucRail
  /// </summary>
  /// <returns></returns>
  public override Tuc CreateTucRail()
  {
    return new SqliteTuc(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TucRailRecord
  /// </summary>
  /// <returns></returns>
  public override TucRecord CreateTucRailRecord()
  {
    // The argument order here is context first, then IncludeDeleted, unlike the flag-first order
    // used by most other Create methods.
    return new TrackSectionRecord(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// Function to create a new SlabTrack
  /// </summary>
  /// <returns></returns>
  public override SlabTrack CreateSlabTrack()
  {
    return new PersistentSlabTrack(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new SlabTrackRecord
  /// </summary>
  /// <returns></returns>
  public override SlabTrackRecord CreateSlabTrackRecord()
  {
    return new PersistentSlabTrackPoint(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// List of SlabTrack
  /// </summary>
  public override List<SlabTrack> SlabTrackList
  {
    get
    {
      List<SlabTrack> _vlist = new List<SlabTrack>();
      var _dbCom = databaseContext.DbManager.Open(true);
      int _n = 0;

      try
      {
        // Reads the same SlabTracksRil2018 table as SlabTrackRil2018List, but with
        // PersistentSlabTrack's column list and mapping.
        _dbCom.CommandText = "SELECT " + PersistentSlabTrack.GetColumnList() + " FROM SlabTracksRil2018 ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((SlabTrack)PersistentSlabTrack.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception _e)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
        // The original exception's full text, including its stack trace, is wrapped in a new
        // Exception; the finally block still disposes the command, while the Close after finally
        // is skipped because Close already ran above.
        throw new Exception(_n.ToString() + " ___ " + _e.ToString());
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new SlabTrackRil2018
  /// </summary>
  /// <returns></returns>
  public override SlabTrackRil2018 CreateSlabTrackRil2018()
  {
    return new SlabTrackReport(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new SlabTrackRil2018Record
  /// </summary>
  /// <returns></returns>
  public override SlabTrackRil2018Record CreateSlabTrackRil2018Record()
  {
    return new SlabTrackPointRecord(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// List of SlabTrackRil2018
  /// </summary>
  public override List<SlabTrackRil2018> SlabTrackRil2018List
  {
    get
    {
      List<SlabTrackRil2018> _vlist = new List<SlabTrackRil2018>();
      var _dbCom = databaseContext.DbManager.Open(true);
      int _n = 0;

      try
      {
        // GetTablePrefix supplies the leading select-list text and OriginalId is appended last, so
        // SlabTrackReport.FromDataReader must expect OriginalId after those columns.
        _dbCom.CommandText = "SELECT " + SlabTrackReport.GetTablePrefix() + ", OriginalId FROM SlabTracksRil2018 ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((SlabTrackRil2018)SlabTrackReport.FromDataReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception _e)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
        // As with SlabTrackList, this list reports failures by throwing rather than returning a
        // partial list.
        throw new Exception(_n.ToString() + " ___ " + _e.ToString());
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new TrackMaster
  /// </summary>
  /// <returns></returns>
  public override TrackMaster CreateTrackMaster()
  {
    return new PersistentTrackMaster(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// Function to create a new TrackMasterRecord
  /// </summary>
  /// <returns></returns>
  public override TrackMasterRecord CreateTrackMasterRecord()
  {
    return new TrackMasterEntry(IncludeDeleted, databaseContext);
  }

  /// <summary>
  /// List of TrackMaster
  /// </summary>
  public override List<TrackMaster> TrackMasterList
  {
    get
    {
      List<TrackMaster> _vlist = new List<TrackMaster>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // Thirteen columns in constructor order: ordinals 0, 3 and 12 are integers, 1 and 2
        // strings, and 4 to 11 doubles; the column name TwistSlop must match the table as written.
        _dbCom.CommandText = "SELECT Id, Description, DefectCode, Length, Gradient, GradientAlarm, VerticalAlarm, TwistAlarm, " +
                             "GradientSlope, VerticalSlope, TwistSlop, Speed, OffSet FROM TrackMasters ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
          {
            // IncludeDeleted and the context come after the thirteen column values, in that order.
            _vlist.Add((TrackMaster)new PersistentTrackMaster(_dr.GetInt32(0), _dr.GetString(1), _dr.GetString(2), _dr.GetInt32(3), _dr.GetDouble(4),
                                                              _dr.GetDouble(5), _dr.GetDouble(6), _dr.GetDouble(7), _dr.GetDouble(8), _dr.GetDouble(9),
                                                              _dr.GetDouble(10), _dr.GetDouble(11), _dr.GetInt32(12), IncludeDeleted, databaseContext));
          }
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new Ril8838100
  /// </summary>
  /// <returns></returns>
  public override Ril8838100 CreateRil8838100()
  {
    // Takes the context first and the flag second, as in CreateTucRailRecord.
    return new TrackSection(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// List of Ril8838100
  /// </summary>
  public override List<Ril8838100> Ril8838100List
  {
    get
    {
      List<Ril8838100> _vlist = new List<Ril8838100>();
      var _dbCom = databaseContext.DbManager.Open(true);

      try
      {
        // GetTableName holds column definitions, not a column list, so all columns are selected;
        // FromReader reads them by position.
        _dbCom.CommandText = "SELECT * FROM Ril8838100s ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          // Because every column is selected, the order of columns in the Ril8838100s table itself
          // sets which value TrackSection.FromReader finds at each ordinal, so changing the table
          // layout changes the mapping.
          while (_dr.Read())
            _vlist.Add((Ril8838100)TrackSection.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new PolishTravelChordJob
  /// </summary>
  /// <returns></returns>
  public override PolishTravelChordJob CreatePolishTravelChordJob()
  {
    // The polish job and record types also take the context before IncludeDeleted.
    return new StoredPolishTravelChordJob(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// Function to create a new PolishTravelChordRecord
  /// </summary>
  /// <returns></returns>
  public override PolishTravelChordRecord CreatePolishTravelChordRecord()
  {
    return new PolishTravelChordEntry(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// List of PolnishTravelChordJob
  /// </summary>
  public override List<PolishTravelChordJob> PolnishTravelChordJobList
  {
    get
    {
      List<PolishTravelChordJob> _vlist = new List<PolishTravelChordJob>();
      var _dbCom = databaseContext.DbManager.Open(true);
      int _n = 0;

      try
      {
        // The column list comes from StoredPolishTravelChordJob, so its FromDataReader must read
        // the columns in that same order.
        _dbCom.CommandText = "SELECT " + StoredPolishTravelChordJob.GetColumnList() + " FROM PolishTravelChordJobs ORDER BY Description";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((PolishTravelChordJob)StoredPolishTravelChordJob.FromDataReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception _e)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
        // Failures throw here, so callers of this property must be ready for an exception instead
        // of an empty list.
        throw new Exception(_n.ToString() + " ___ " + _e.ToString());
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }

  /// <summary>
  /// Function to create a new IsvProRailJob
  /// </summary>
  /// <returns></returns>
  public override IsvProRailJob CreateIsvProRailJob()
  {
    // The IsvProRail job and record types take the context before IncludeDeleted, like the polish
    // types.
    return new StoredJob(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// Function to create a new IsvProRailRecord
  /// </summary>
  /// <returns></returns>
  public override IsvProRailRecord CreateIsvProRailRecord()
  {
    return new RailQualityRecord(databaseContext, IncludeDeleted);
  }

  /// <summary>
  /// List of IsvProRailJob
  /// </summary>
  public override List<IsvProRailJob> IsvProRailJobList
  {
    get
    {
      List<IsvProRailJob> _vlist = new List<IsvProRailJob>();
      var _dbCom = databaseContext.DbManager.Open(true);
      int _n = 0;

      try
      {
        // Unlike the other lists, which sort by Description or name, jobs are returned in
        // JobBeginningTime order.
        _dbCom.CommandText = "SELECT " + StoredJob.ColumnList() + " FROM IsvProRailJobs ORDER BY JobBeginningTime";

        using (DbDataReader _dr = _dbCom.ExecuteReader())
        {
          while (_dr.Read())
            _vlist.Add((IsvProRailJob)StoredJob.FromReader(_dr, databaseContext, IncludeDeleted));
        }
      }
      catch (Exception _e)
      {
        databaseContext.DbManager.RollBack = true;
        databaseContext.DbManager.Close();
        // The wrapped exception carries the original text, and the rollback flag and Close have
        // already been set before it propagates.
        throw new Exception(_n.ToString() + " ___ " + _e.ToString());
      }
      finally
      {
        if (_dbCom != null)
          _dbCom.Dispose();
      }

      databaseContext.DbManager.Close();

      return _vlist;
    }
  }
  #endregion
}
