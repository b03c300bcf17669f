/*
 * Keeps one row of a SQLite table of per-section track and measurement values in memory and writes
 * every change straight through to that row. A record comes into being in one of two ways.
 * FromReader hydrates it from a query result through the full constructor without touching the
 * database. Alternatively, the short constructor is followed by Init, which inserts a new row and
 * reads its rowid back into Id. Each property setter compares the new value with the cached field;
 * only on a change does it push an UPDATE that restores the old value onto the undo stack, store
 * the new value, and run a matching UPDATE keyed on Id. All database access follows the pattern
 * context.DbManager Open, execute, Close, and undo entries exist only when the record was built
 * with undo enabled.
 */
using AlneLor;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

internal partial class TrackSectionRecord : TucRecord, IIdentifiable
{
  /// <summary>
  /// Supplies the DbManager used for every command and the NumberFormat used to write doubles into
  /// SQL text.
  /// </summary>
  private DatabaseContext context;
  /// <summary>
  /// Fixed at construction; when false, undoStack stays null and no setter touches it.
  /// </summary>
  protected bool undoEnabled;
  /// <summary>
  /// Collects the SQL statements that restore earlier values, one per changed property, each built
  /// before the field is overwritten.
  /// </summary>
  protected DbUndoStack undoStack;
  /// <summary>
  /// Row id of this record; 0 until InitRecord reads back last_insert_rowid or FromReader supplies
  /// column 0, and used in the WHERE clause of every UPDATE.
  /// </summary>
  private int mId;
  /// <summary>
  /// Id of the owning run, taken from the Tuc passed to Init, or 0 when that object is not
  /// IIdentifiable; written to the column named by GetTableName.
  /// </summary>
  private int mRunId;
  /// <summary>
  /// Bit set read and changed through GetFlag, SetFlag and UpdateFlags; a new record starts from
  /// Flags(), a loaded one from reader column 35.
  /// </summary>
  private int mFlags;
  /// <summary>
  /// Chainage and global chainage are separate values, each with its own column and setter;
  /// changing one never adjusts the other.
  /// </summary>
  private double mChainage;
  private double mGlobalChainage;
  private string mElemTypeInfo;
  private string mElemTypeHor;
  private string mElemTypeVert;
  /// <summary>
  /// Design values prefixed Track and measured values prefixed Meas are held side by side, and
  /// nothing in this class ties one to the other.
  /// </summary>
  private double mTrackEast;
  private double mTrackNorth;
  private double mTrackElevation;
  private double mTrackCant;
  private double mMeasEast;
  private double mMeasNorth;
  private double mMeasElevationLeft;
  private double mMeasElevationRight;
  private double mMeasCant;
  /// <summary>
  /// Lateral, the delta elevations, twists, versines and gauges are cached as delivered; no member
  /// of this class computes them from other fields.
  /// </summary>
  private double mLateral;
  private double mDeltaElevationLeft;
  private double mDeltaElevationRight;
  private double mTwist2_5m;
  private double mTwist3m;
  private double mTwist5m;
  private double mTwist10m;
  private double mMeasHorVersine10m;
  private double mDesignedHorVersine10m;
  private double mMeasHorVersine20m;
  private double mDesignedHorVersine20m;
  private double mDiffToPrevHorVersine;
  private double mMeasVertVersine;
  private double mDesignedVertVersine;
  private double mGauge;
  private double mAverageGauge;
  /// <summary>
  /// Stored in the hRef column as its integer value via Convert.ToInt32 and read back through
  /// Enum.ToObject in FromReader.
  /// </summary>
  private Side mHRef;
  /// <summary>
  /// Starts as an empty string rather than null; the Name setter and InitRecord pass incoming names
  /// through DataChecker before they land here.
  /// </summary>
  private string mName = "";
  private string mCode = "";


  /// <summary>
  /// Builds an empty record bound to a database; callers follow it with Init to insert a row, or
  /// the full constructor chains here to load one. The undo stack is created on context.DbManager,
  /// so restoring statements target the same database as the updates.
  /// </summary>
  public TrackSectionRecord(DatabaseContext aDictationDb, bool aUndoEnabled)
  {
    context = aDictationDb;
    undoEnabled = aUndoEnabled;

    // Only an undo-enabled record owns a stack; every setter checks undoEnabled before using it,
    // so the null stack is never dereferenced.
    if (aUndoEnabled) {
      undoStack = new DbUndoStack(context.DbManager);
    }

    // Sets mId to 0 so a record that has been neither inserted nor loaded has a defined id;
    // UPDATEs issued in that state name id 0 in their WHERE clause.
    Init();
  }


  /// <summary>
  /// Rebuilds a record from stored values, as FromReader does, by assigning fields directly: no
  /// setter runs, so nothing is written to the database and no undo entry is pushed. Unlike
  /// InitRecord, name and code are kept exactly as passed, without DataChecker. The parameter order
  /// places the vertical versines before aDiffToPrevHorVersine, which differs from the order Init
  /// uses.
  /// </summary>
  public TrackSectionRecord(int aId,
                            int aRunId,
                            double aChainage,
                            double aGlobalChainage,
                            string aName,
                            string aCode,
                            string aElemTypeInfo,
                            string aElemTypeHor,
                            string aElemTypeVert,
                            double aTrackEast,
                            double aTrackNorth,
                            double aTrackElevation,
                            double aTrackCant,
                            double aMeasEast,
                            double aMeasNorth,
                            double aMeasElevationLeft,
                            double aMeasElevationRight,
                            double aMeasCant,
                            double aLateral,
                            double aDeltaElevationLeft,
                            double aDeltaElevationRight,
                            double aTwist2_5m,
                            double aTwist3m,
                            double aTwist5m,
                            double aTwist10m,
                            double aMeasHorVersine10m,
                            double aDesignedHorVersine10m,
                            double aMeasHorVersine20m,
                            double aDesignedHorVersine20m,
                            double aMeasVertVersine,
                            double aDesignedVertVersine,
                            double aDiffToPrevHorVersine,
                            double aGauge,
                            double aAverageGauge,
                            Side aHRef,
                            int aFlags,
                            DatabaseContext aDictationDb,
                            bool aUndoEnabled)
    : this(aDictationDb, aUndoEnabled)
  {
    // Runs after the chained constructor, so it overwrites the 0 that Init put into mId.
    mId = aId;
    mRunId = aRunId;
    mChainage = aChainage;
    mGlobalChainage = aGlobalChainage;
    mName = aName;
    mCode = aCode;
    mElemTypeInfo = aElemTypeInfo;
    mElemTypeHor = aElemTypeHor;
    mElemTypeVert = aElemTypeVert;
    mTrackEast = aTrackEast;
    mTrackNorth = aTrackNorth;
    mTrackElevation = aTrackElevation;
    mTrackCant = aTrackCant;
    mMeasEast = aMeasEast;
    mMeasNorth = aMeasNorth;
    mMeasElevationLeft = aMeasElevationLeft;
    mMeasElevationRight = aMeasElevationRight;
    mMeasCant = aMeasCant;
    mLateral = aLateral;
    mDeltaElevationLeft = aDeltaElevationLeft;
    mDeltaElevationRight = aDeltaElevationRight;
    mTwist2_5m = aTwist2_5m;
    mTwist3m = aTwist3m;
    mTwist5m = aTwist5m;
    mTwist10m = aTwist10m;
    mMeasHorVersine10m = aMeasHorVersine10m;
    mDesignedHorVersine10m = aDesignedHorVersine10m;
    mMeasHorVersine20m = aMeasHorVersine20m;
    mDesignedHorVersine20m = aDesignedHorVersine20m;
    mDiffToPrevHorVersine = aDiffToPrevHorVersine;
    mMeasVertVersine = aMeasVertVersine;
    mDesignedVertVersine = aDesignedVertVersine;
    mGauge = aGauge;
    mAverageGauge = aAverageGauge;
    mHRef = aHRef;
    // SetFlags only stores the bits; unlike UpdateFlags it issues no UPDATE and no undo entry.
    SetFlags(aFlags);
  }


  /// <summary>
  /// Parameterless overload reached from the short constructor; it is distinct from the public Init
  /// overload that inserts a row.
  /// </summary>
  private void Init()
  {
    mId = 0;
  }

  /// <summary>
  /// Write-through property: the setter keeps the cached field and the chainage column of row mId
  /// in step.
  /// </summary>
  public override double Chainage {
    get => mChainage;

    set
    {
      // Values.IsEqual decides what counts as a change, so a new value it treats as equal leaves
      // the field and the database untouched and pushes no undo entry.
      bool lEqual = Values.IsEqual(value, mChainage);

      if (!lEqual) {
        // The undo statement is built from mChainage before the assignment below, so it records
        // the old value: with id 7 and an old chainage of 12.5 rendered by NumberFormat as 12.5,
        // the entry reads UPDATE <TableName> SET chainage = 12.5 WHERE id = 7.
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET chainage = " + mChainage.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        // The field changes before the command runs; if ExecuteNonQuery throws, the field and the
        // undo stack already hold the new state while the row does not, and the Close call after
        // the using block is not reached.
        mChainage = value;

        // Each setter pairs this Open with the DbManager.Close that follows the using block; the
        // using block itself disposes only the command.
        using (DbCommand lCommand = context.DbManager.Open(true)) {
          // The double is spliced in as a SQL literal formatted with context.NumberFormat rather
          // than bound as a parameter, so that format must produce text SQLite parses as a number.
          lCommand.CommandText = "UPDATE " + TableName +
                                 " SET chainage = " + mChainage.ToString(context.NumberFormat) +
                                 " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Same write-through scheme as Chainage, targeting the globalChainage column.
  /// </summary>
  public override double GlobalChainage {
    get => mGlobalChainage;

    set
    {
      bool lEqual = Values.IsEqual(value, mGlobalChainage);

      if (!lEqual) {
        if (undoEnabled) {
          // Restores the previous global chainage when replayed; it is pushed only when undo is
          // enabled, while the update below runs either way.
          undoStack.PushBack("UPDATE " + TableName +
                             " SET globalChainage = " + mGlobalChainage.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mGlobalChainage = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                 " SET globalChainage = " + mGlobalChainage.ToString(context.NumberFormat) +
                                 " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  public override string Name {
    get => mName;

    set
    {
      // The incoming raw value is compared with the stored, already sanitized name, so a value
      // that differs only in what DataChecker would change still counts as a change and is
      // written.
      bool lEqual = (value == mName);

      if (!lEqual) {
        // The undo entry carries its own SQLiteParameter holding the old name, captured before the
        // field is replaced.
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET name = @value" +
                             " WHERE id = " + mId.ToString(),
                             new SQLiteParameter("@value", mName));
        }

        // The database receives the sanitized name, not the raw value, and the getter returns the
        // same sanitized text.
        mName = DataChecker.CreateValidPointName(value);

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET name = @value" +
                                  " WHERE id = " + mId.ToString();
          // The parameter belongs to this command object only, which is why the undo entry above
          // carries a separate parameter instance.
          lCommand.Parameters.Add(new SQLiteParameter("@value", mName));
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Mirrors Name, but cleans the input with DataChecker.CreateValidCode before it is cached and
  /// written to the code column.
  /// </summary>
  public override string Code {
    get => mCode;

    set
    {
      bool lEqual = (value == mCode);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET code = @value" +
                             " WHERE id = " + mId.ToString(),
                             new SQLiteParameter("@value", mCode));
        }

        // As with Name, the sanitized code is both what the UPDATE stores and what the getter
        // later returns.
        mCode = DataChecker.CreateValidCode(value);

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET code = @value" +
                                  " WHERE id = " + mId.ToString();
          lCommand.Parameters.Add(new SQLiteParameter("@value", mCode));
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  public override string ElemTypeInfo {
    get => mElemTypeInfo;

    set
    {
      // Plain string equality: null and the empty string are distinct, so switching between them
      // counts as a change and is written.
      bool lEqual = (value == mElemTypeInfo);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET elemTypeInfo = @value" +
                             " WHERE id = " + mId.ToString(),
                             new SQLiteParameter("@value", mElemTypeInfo));
        }

        mElemTypeInfo = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET elemTypeInfo = @value" +
                                  " WHERE id = " + mId.ToString();
          lCommand.Parameters.Add(new SQLiteParameter("@value", mElemTypeInfo));
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Horizontal counterpart of ElemTypeInfo, with the same parameterised update, here of the
  /// elemTypeHor column.
  /// </summary>
  public override string ElemTypeHor {
    get => mElemTypeHor;

    set
    {
      bool lEqual = (value == mElemTypeHor);

      if (!lEqual) {
        // Skipped when undo is disabled; the update below still runs, so the change is applied but
        // cannot be reverted through the stack.
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET elemTypeHor = @value" +
                             " WHERE id = " + mId.ToString(),
                             new SQLiteParameter("@value", mElemTypeHor));
        }

        mElemTypeHor = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET elemTypeHor = @value" +
                                  " WHERE id = " + mId.ToString();
          lCommand.Parameters.Add(new SQLiteParameter("@value", mElemTypeHor));
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Vertical counterpart, writing the elemTypeVert column; the three element type strings change
  /// independently of one another.
  /// </summary>
  public override string ElemTypeVert {
    get => mElemTypeVert;

    set
    {
      bool lEqual = (value == mElemTypeVert);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET elemTypeVert = @value" +
                             " WHERE id = " + mId.ToString(),
                             new SQLiteParameter("@value", mElemTypeVert));
        }

        mElemTypeVert = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET elemTypeVert = @value" +
                                  " WHERE id = " + mId.ToString();
          lCommand.Parameters.Add(new SQLiteParameter("@value", mElemTypeVert));
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }


  /// <summary>
  /// The setter writes only trackEast, so moving a design point fully needs separate TrackNorth and
  /// TrackElevation assignments, each with its own undo entry and database round trip.
  /// </summary>
  public override double TrackEast {
    get => mTrackEast;

    set
    {
      bool lEqual = Values.IsEqual(value, mTrackEast);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET trackEast = " + mTrackEast.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTrackEast = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET trackEast = " + mTrackEast.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes trackNorth in the same order as the other numeric setters: compare, push undo, assign,
  /// update, close.
  /// </summary>
  public override double TrackNorth {
    get => mTrackNorth;

    set
    {
      bool lEqual = Values.IsEqual(value, mTrackNorth);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET trackNorth = " + mTrackNorth.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTrackNorth = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET trackNorth = " + mTrackNorth.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// The equality check is the only gate; there is no range check, so any double, including a
  /// negative elevation, is cached and written.
  /// </summary>
  public override double TrackElevation {
    get => mTrackElevation;

    set
    {
      bool lEqual = Values.IsEqual(value, mTrackElevation);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET trackElevation = " + mTrackElevation.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTrackElevation = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET trackElevation = " + mTrackElevation.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes trackCant only; the measured cant lives in its own column behind MeasCant.
  /// </summary>
  public override double TrackCant {
    get => mTrackCant;

    set
    {
      bool lEqual = Values.IsEqual(value, mTrackCant);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET trackCant = " + mTrackCant.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTrackCant = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET trackCant = " + mTrackCant.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Measured counterpart of TrackEast; this setter changes only the measured value and leaves the
  /// design coordinates as they are.
  /// </summary>
  public override double MeasEast {
    get => mMeasEast;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasEast);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measEast = " + mMeasEast.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasEast = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measEast = " + mMeasEast.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes measNorth; like every numeric setter it leaves Lateral unchanged even though both
  /// describe position.
  /// </summary>
  public override double MeasNorth {
    get => mMeasNorth;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasNorth);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measNorth = " + mMeasNorth.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasNorth = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measNorth = " + mMeasNorth.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// The left and right measured elevations live in separate columns and are updated one at a time.
  /// </summary>
  public override double MeasElevationLeft {
    get => mMeasElevationLeft;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasElevationLeft);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measElevationLeft = " + mMeasElevationLeft.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasElevationLeft = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measElevationLeft = " + mMeasElevationLeft.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes measElevationRight; DeltaElevationRight is not refreshed when this value changes.
  /// </summary>
  public override double MeasElevationRight {
    get => mMeasElevationRight;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasElevationRight);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measElevationRight = " + mMeasElevationRight.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasElevationRight = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measElevationRight = " + mMeasElevationRight.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes measCant independently of the two measured elevations.
  /// </summary>
  public override double MeasCant {
    get => mMeasCant;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasCant);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measCant = " + mMeasCant.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasCant = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measCant = " + mMeasCant.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Stored value only; nothing here recomputes it when the track or measured coordinates change.
  /// </summary>
  public override double Lateral {
    get => mLateral;

    set
    {
      bool lEqual = Values.IsEqual(value, mLateral);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET lateral = " + mLateral.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mLateral = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET lateral = " + mLateral.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Held as given, like Lateral; changing MeasElevationLeft or TrackElevation does not update this
  /// column.
  /// </summary>
  public override double DeltaElevationLeft {
    get => mDeltaElevationLeft;

    set
    {
      bool lEqual = Values.IsEqual(value, mDeltaElevationLeft);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET deltaElevationLeft = " + mDeltaElevationLeft.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDeltaElevationLeft = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET deltaElevationLeft = " + mDeltaElevationLeft.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Right-side counterpart of DeltaElevationLeft, written to deltaElevationRight.
  /// </summary>
  public override double DeltaElevationRight {
    get => mDeltaElevationRight;

    set
    {
      bool lEqual = Values.IsEqual(value, mDeltaElevationRight);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET deltaElevationRight = " + mDeltaElevationRight.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDeltaElevationRight = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET deltaElevationRight = " + mDeltaElevationRight.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// The four twist values are independent columns, and each setter updates exactly one of them.
  /// </summary>
  public override double Twist2_5m {
    get => mTwist2_5m;

    set
    {
      bool lEqual = Values.IsEqual(value, mTwist2_5m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET twist2_5m = " + mTwist2_5m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTwist2_5m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET twist2_5m = " + mTwist2_5m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes twist3m alone; the other twist columns keep their values.
  /// </summary>
  public override double Twist3m {
    get => mTwist3m;

    set
    {
      bool lEqual = Values.IsEqual(value, mTwist3m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET twist3m = " + mTwist3m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTwist3m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET twist3m = " + mTwist3m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes twist5m through the same compare-and-write path.
  /// </summary>
  public override double Twist5m {
    get => mTwist5m;

    set
    {
      bool lEqual = Values.IsEqual(value, mTwist5m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET twist5m = " + mTwist5m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTwist5m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET twist5m = " + mTwist5m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes twist10m; like the other twists it is never derived from the elevations in this class.
  /// </summary>
  public override double Twist10m {
    get => mTwist10m;

    set
    {
      bool lEqual = Values.IsEqual(value, mTwist10m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET twist10m = " + mTwist10m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mTwist10m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET twist10m = " + mTwist10m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Measured and designed versines are stored in pairs but set separately, so a caller updating
  /// both issues two UPDATEs and pushes two undo entries.
  /// </summary>
  public override double MeasHorVersine10m {
    get => mMeasHorVersine10m;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasHorVersine10m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measHorVersine10m = " + mMeasHorVersine10m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasHorVersine10m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measHorVersine10m = " + mMeasHorVersine10m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Designed partner of MeasHorVersine10m, written to designedHorVersine10m.
  /// </summary>
  public override double DesignedHorVersine10m {
    get => mDesignedHorVersine10m;

    set
    {
      bool lEqual = Values.IsEqual(value, mDesignedHorVersine10m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET designedHorVersine10m = " + mDesignedHorVersine10m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDesignedHorVersine10m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET designedHorVersine10m = " + mDesignedHorVersine10m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// 20 m measured versine, in a column separate from the 10 m one.
  /// </summary>
  public override double MeasHorVersine20m {
    get => mMeasHorVersine20m;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasHorVersine20m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measHorVersine20m = " + mMeasHorVersine20m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasHorVersine20m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measHorVersine20m = " + mMeasHorVersine20m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Designed partner of MeasHorVersine20m, written to designedHorVersine20m.
  /// </summary>
  public override double DesignedHorVersine20m {
    get => mDesignedHorVersine20m;

    set
    {
      bool lEqual = Values.IsEqual(value, mDesignedHorVersine20m);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET designedHorVersine20m = " + mDesignedHorVersine20m.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDesignedHorVersine20m = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET designedHorVersine20m = " + mDesignedHorVersine20m.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Stored as given; the record holds no reference to other rows, so nothing here recomputes this
  /// value when a neighbouring record's versine changes.
  /// </summary>
  public override double DiffToPrevHorVersine {
    get => mDiffToPrevHorVersine;

    set
    {
      bool lEqual = Values.IsEqual(value, mDiffToPrevHorVersine);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET diffToPrevHorVersine = " + mDiffToPrevHorVersine.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDiffToPrevHorVersine = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET diffToPrevHorVersine = " + mDiffToPrevHorVersine.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes measVertVersine; in the reader this is column 29, ahead of diffToPrevHorVersine.
  /// </summary>
  public override double MeasVertVersine {
    get => mMeasVertVersine;

    set
    {
      bool lEqual = Values.IsEqual(value, mMeasVertVersine);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET measVertVersine = " + mMeasVertVersine.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mMeasVertVersine = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET measVertVersine = " + mMeasVertVersine.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes designedVertVersine, reader column 30.
  /// </summary>
  public override double DesignedVertVersine {
    get => mDesignedVertVersine;

    set
    {
      bool lEqual = Values.IsEqual(value, mDesignedVertVersine);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET designedVertVersine = " + mDesignedVertVersine.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mDesignedVertVersine = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET designedVertVersine = " + mDesignedVertVersine.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Writes gauge only; AverageGauge is a separate column that this setter does not refresh.
  /// </summary>
  public override double Gauge {
    get => mGauge;

    set
    {
      bool lEqual = Values.IsEqual(value, mGauge);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET gauge = " + mGauge.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mGauge = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET gauge = " + mGauge.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Independent column, set directly by the caller rather than computed from Gauge.
  /// </summary>
  public override double AverageGauge {
    get => mAverageGauge;

    set
    {
      bool lEqual = Values.IsEqual(value, mAverageGauge);

      if (!lEqual) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET averageGauge = " + mAverageGauge.ToString(context.NumberFormat) +
                             " WHERE id = " + mId.ToString());
        }

        mAverageGauge = value;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                  " SET averageGauge = " + mAverageGauge.ToString(context.NumberFormat) +
                                  " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (!lEqual)
    }
  }

  /// <summary>
  /// Enum property persisted as its underlying integer through Convert.ToInt32, matching the
  /// integer FromReader reads from column 34.
  /// </summary>
  public override Side HRef {
    get => mHRef;

    set
    {
      Side lHRef = value;
      Side lOldHRef = mHRef;

      // Enum values compare exactly, so unlike the double setters there is no tolerance check.
      if (lHRef != lOldHRef) {
        if (undoEnabled) {
          undoStack.PushBack("UPDATE " + TableName +
                             " SET hRef = " + Convert.ToInt32(mHRef) +
                             " WHERE id = " + mId.ToString());
        }

        // Assigned before the update, so the command text reads the new value from mHRef.
        mHRef = lHRef;

        using (DbCommand lCommand = context.DbManager.Open(true)) {
          lCommand.CommandText = "UPDATE " + TableName +
                                 " SET hRef = " + Convert.ToInt32(mHRef) +
                                 " WHERE id = " + mId.ToString();
          lCommand.ExecuteNonQuery();
        } // using (DbCommand lCommand ...

        context.DbManager.Close();
      } // if (lHRef != lOldHRef)
    }
  }


  /// <summary>
  /// Creates the database row for a new record. Call it once after the short constructor, because
  /// each call inserts another row and moves Id to it. The parameter order puts
  /// aDiffToPrevHorVersine before the vertical versines, unlike the full constructor.
  /// </summary>
  public override void Init(Tuc aOldTuc,
                            double aChainage,
                            double aGlobalChainage,
                            string aName,
                            string aCode,
                            string aElemTypeInfo,
                            string aElemTypeHor,
                            string aElemTypeVert,
                            double aTrackEast,
                            double aTrackNorth,
                            double aTrackElevation,
                            double aTrackCant,
                            double aMeasEast,
                            double aMeasNorth,
                            double aMeasElevationLeft,
                            double aMeasElevationRight,
                            double aMeasCant,
                            double aLateral,
                            double aDeltaElevationLeft,
                            double aDeltaElevationRight,
                            double aTwist2_5m,
                            double aTwist3m,
                            double aTwist5m,
                            double aTwist10m,
                            double aMeasHorVersine10m,
                            double aDesignedHorVersine10m,
                            double aMeasHorVersine20m,
                            double aDesignedHorVersine20m,
                            double aDiffToPrevHorVersine,
                            double aMeasVertVersine,
                            double aDesignedVertVersine,
                            double aGauge,
                            double aAverageGauge,
                            Side aHRef)
  {
    // Forwards every argument, in the same order, to InitRecord, which does the work.
    InitRecord(aOldTuc,
               aChainage,
               aGlobalChainage,
               aName,
               aCode,
               aElemTypeInfo,
               aElemTypeHor,
               aElemTypeVert,
               aTrackEast,
               aTrackNorth,
               aTrackElevation,
               aTrackCant,
               aMeasEast,
               aMeasNorth,
               aMeasElevationLeft,
               aMeasElevationRight,
               aMeasCant,
               aLateral,
               aDeltaElevationLeft,
               aDeltaElevationRight,
               aTwist2_5m,
               aTwist3m,
               aTwist5m,
               aTwist10m,
               aMeasHorVersine10m,
               aDesignedHorVersine10m,
               aMeasHorVersine20m,
               aDesignedHorVersine20m,
               aDiffToPrevHorVersine,
               aMeasVertVersine,
               aDesignedVertVersine,
               aGauge,
               aAverageGauge,
               aHRef);
  }

  /// <summary>
  /// Fills the fields directly, bypassing the setters so that no per-column UPDATE or undo entry is
  /// produced. It then writes all values in a single INSERT and stores the new rowid in mId. No
  /// undo entry is pushed for the insert itself.
  /// </summary>
  private void InitRecord(Tuc aOldTuc,
                          double aChainage,
                          double aGlobalChainage,
                          string aName,
                          string aCode,
                          string aElemTypeInfo,
                          string aElemTypeHor,
                          string aElemTypeVert,
                          double aTrackEast,
                          double aTrackNorth,
                          double aTrackElevation,
                          double aTrackCant,
                          double aMeasEast,
                          double aMeasNorth,
                          double aMeasElevationLeft,
                          double aMeasElevationRight,
                          double aMeasCant,
                          double aLateral,
                          double aDeltaElevationLeft,
                          double aDeltaElevationRight,
                          double aTwist2_5m,
                          double aTwist3m,
                          double aTwist5m,
                          double aTwist10m,
                          double aMeasHorVersine10m,
                          double aDesignedHorVersine10m,
                          double aMeasHorVersine20m,
                          double aDesignedHorVersine20m,
                          double aDiffToPrevHorVersine,
                          double aMeasVertVersine,
                          double aDesignedVertVersine,
                          double aGauge,
                          double aAverageGauge,
                          Side aHRef)
  {
    // The run id comes from the previous Tuc only when it implements IIdentifiable; a null Tuc or
    // one without that interface yields run id 0.
    IIdentifiable lOldTuc = aOldTuc as IIdentifiable;
    if (lOldTuc != null) {
      mRunId = lOldTuc.Id;
    }
    else {
      mRunId = 0;
    }
    mChainage = aChainage;
    mGlobalChainage = aGlobalChainage;
    // Name and code are cleaned here just as in their setters, so inserted rows and later updates
    // follow the same rules.
    mName = DataChecker.CreateValidPointName(aName);
    mCode = DataChecker.CreateValidCode(aCode);
    mElemTypeInfo = aElemTypeInfo;
    mElemTypeHor = aElemTypeHor;
    mElemTypeVert = aElemTypeVert;
    mTrackEast = aTrackEast;
    mTrackNorth = aTrackNorth;
    mTrackElevation = aTrackElevation;
    mTrackCant = aTrackCant;
    mMeasEast = aMeasEast;
    mMeasNorth = aMeasNorth;
    mMeasElevationLeft = aMeasElevationLeft;
    mMeasElevationRight = aMeasElevationRight;
    mMeasCant = aMeasCant;
    mLateral = aLateral;
    mDeltaElevationLeft = aDeltaElevationLeft;
    mDeltaElevationRight = aDeltaElevationRight;
    mTwist2_5m = aTwist2_5m;
    mTwist3m = aTwist3m;
    mTwist5m = aTwist5m;
    mTwist10m = aTwist10m;
    mMeasHorVersine10m = aMeasHorVersine10m;
    mDesignedHorVersine10m = aDesignedHorVersine10m;
    mMeasHorVersine20m = aMeasHorVersine20m;
    mDesignedHorVersine20m = aDesignedHorVersine20m;
    mDiffToPrevHorVersine = aDiffToPrevHorVersine;
    mMeasVertVersine = aMeasVertVersine;
    mDesignedVertVersine = aDesignedVertVersine;
    mGauge = aGauge;
    mAverageGauge = aAverageGauge;
    mHRef = aHRef;
    // Flags() returns 0, so every inserted row starts with no flag bits set.
    mFlags = Flags();

    // The insert and the rowid read share one command and one Open and Close pair.
    using (DbCommand lCommand = context.DbManager.Open(true)) {
      // The column list and the value list must stay in the same order. FromReader reads the
      // columns back by position: id at 0, run id at 1, then these columns in sequence, ending
      // with hRef at 34 and flags at 35. The first column name comes from GetTableName and
      // receives mRunId.
      lCommand.CommandText = "INSERT INTO " + TableName +
                             " (" +
                             GetTableName() + "," +
                             "chainage," +
                             "globalChainage," +
                             "name," +
                             "code," +
                             "elemTypeInfo," +
                             "elemTypeHor," +
                             "elemTypeVert," +
                             "trackEast," +
                             "trackNorth," +
                             "trackElevation," +
                             "trackCant," +
                             "measEast," +
                             "measNorth," +
                             "measElevationLeft," +
                             "measElevationRight," +
                             "measCant," +
                             "lateral," +
                             "deltaElevationLeft," +
                             "deltaElevationRight," +
                             "twist2_5m," +
                             "twist3m," +
                             "twist5m," +
                             "twist10m," +
                             "measHorVersine10m," +
                             "designedHorVersine10m," +
                             "measHorVersine20m," +
                             "designedHorVersine20m," +
                             "measVertVersine," +
                             "designedVertVersine," +
                             "diffToPrevHorVersine," +
                             "gauge," +
                             "averageGauge," +
                             "hRef," +
                             "flags" +
                             ")" +
                             " VALUES (" +
                             mRunId.ToString() + "," +
                             mChainage.ToString(context.NumberFormat) + "," +
                             mGlobalChainage.ToString(context.NumberFormat) + "," +
                             "@name," +
                             "@code," +
                             "@elemTypeInfo," +
                             "@elemTypeHor," +
                             "@elemTypeVert," +
                             mTrackEast.ToString(context.NumberFormat) + "," +
                             mTrackNorth.ToString(context.NumberFormat) + "," +
                             mTrackElevation.ToString(context.NumberFormat) + "," +
                             mTrackCant.ToString(context.NumberFormat) + "," +
                             mMeasEast.ToString(context.NumberFormat) + "," +
                             mMeasNorth.ToString(context.NumberFormat) + "," +
                             mMeasElevationLeft.ToString(context.NumberFormat) + "," +
                             mMeasElevationRight.ToString(context.NumberFormat) + "," +
                             mMeasCant.ToString(context.NumberFormat) + "," +
                             mLateral.ToString(context.NumberFormat) + "," +
                             mDeltaElevationLeft.ToString(context.NumberFormat) + "," +
                             mDeltaElevationRight.ToString(context.NumberFormat) + "," +
                             mTwist2_5m.ToString(context.NumberFormat) + "," +
                             mTwist3m.ToString(context.NumberFormat) + "," +
                             mTwist5m.ToString(context.NumberFormat) + "," +
                             mTwist10m.ToString(context.NumberFormat) + "," +
                             mMeasHorVersine10m.ToString(context.NumberFormat) + "," +
                             mDesignedHorVersine10m.ToString(context.NumberFormat) + "," +
                             mMeasHorVersine20m.ToString(context.NumberFormat) + "," +
                             mDesignedHorVersine20m.ToString(context.NumberFormat) + "," +
                             mMeasVertVersine.ToString(context.NumberFormat) + "," +
                             mDesignedVertVersine.ToString(context.NumberFormat) + "," +
                             mDiffToPrevHorVersine.ToString(context.NumberFormat) + "," +
                             mGauge.ToString(context.NumberFormat) + "," +
                             mAverageGauge.ToString(context.NumberFormat) + "," +
                             Convert.ToInt32(mHRef).ToString() + "," +
                             mFlags.ToString() +
                             ")";

      // Only the five text values are parameters; the numbers and the enum are spliced into the
      // text above as literals.
      lCommand.Parameters.Add(new SQLiteParameter("@name", mName));
      lCommand.Parameters.Add(new SQLiteParameter("@code", mCode));
      lCommand.Parameters.Add(new SQLiteParameter("@elemTypeInfo", mElemTypeInfo));
      lCommand.Parameters.Add(new SQLiteParameter("@elemTypeHor", mElemTypeHor));
      lCommand.Parameters.Add(new SQLiteParameter("@elemTypeVert", mElemTypeVert));

      lCommand.ExecuteNonQuery();
      // In SQLite, last_insert_rowid is tracked per connection, so it is read on this same command
      // before Close. The FROM clause with LIMIT 1 returns it once, although the table holds many
      // rows; the parameters still attached are not referenced by this SELECT.
      lCommand.CommandText = "SELECT last_insert_rowid() FROM " + TableName + " LIMIT 1";
      // Convert.ToInt32 narrows the 64-bit rowid and throws OverflowException above int.MaxValue;
      // from here on, Id and every setter's WHERE clause refer to the new row.
      mId = Convert.ToInt32(lCommand.ExecuteScalar());
    } // using (DbCommand lCommand ...

    context.DbManager.Close();
  }


  /// <summary>
  /// IIdentifiable member, the same interface InitRecord queries on the Tuc it receives to find a
  /// run id.
  /// </summary>
  public int Id => mId;


  /// <summary>
  /// Used on the loading path: stores the bits without a database write or undo entry.
  /// </summary>
  private void SetFlags(int aFlags)
  {
    mFlags = aFlags;
  }


  /// <summary>
  /// Initial flag bits for a newly inserted record; it returns 0, so no bit is set.
  /// </summary>
  private int Flags()
  {
    return 0;
  }


  /// <summary>
  /// Write-through counterpart of SetFlags, following the property setters' order: compare, push
  /// the old bits for undo, assign, update the flags column. The comparison is on the whole int, so
  /// several bits changed on a copy with SetFlag cost one UPDATE.
  /// </summary>
  private void UpdateFlags(int aFlags)
  {
    int lFlags = aFlags;
    int lOldFlags = mFlags;

    if (lFlags != lOldFlags) {
      if (undoEnabled) {
        // The undo entry holds the previous bits as a decimal integer, captured before mFlags is
        // overwritten.
        undoStack.PushBack("UPDATE " + TableName +
                           " SET flags = " + mFlags.ToString() +
                           " WHERE id = " + mId.ToString());
      }

      mFlags = aFlags;

      using (DbCommand lCommand = context.DbManager.Open(true)) {
        lCommand.CommandText = "UPDATE " + TableName +
                               " SET flags = " + mFlags.ToString() +
                               " WHERE id = " + mId.ToString();
        lCommand.ExecuteNonQuery();
      } // using (DbCommand lCommand ...

      context.DbManager.Close();
    } // if (lFlags != lOldFlags)
  }

  /// <summary>
  /// Tests one bit: with aFlags 5 (binary 101), bit 0 gives true and bit 1 gives false. C# masks an
  /// int shift count to its low five bits, so aBitPos 32 tests bit 0 again.
  /// </summary>
  private bool GetFlag(int aFlags, int aBitPos)
  {
    return ((aFlags & (1 << aBitPos)) != 0);
  }

  /// <summary>
  /// Sets or clears one bit in place through ref, touching neither mFlags nor the database: from 5,
  /// setting bit 1 gives 7, and clearing bit 0 of 7 gives 6. Setting bit 31 makes the int negative.
  /// </summary>
  private void SetFlag(ref int aFlags, bool aState, int aBitPos)
  {
    if (aState) {
      aFlags = aFlags | (1 << aBitPos);
    }
    else {
      aFlags = aFlags & (~(1 << aBitPos));
    }
  }


  /// <summary>
  /// Returns RunIdName, which InitRecord uses as the name of the column that receives mRunId.
  /// </summary>
  internal static string GetTableName()
  {
    return RunIdName;
  }

  /// <summary>
  /// Turns the current row of an already advanced reader into a record through the full
  /// constructor, without any database write. Columns are read strictly by position, so the query
  /// must return them in the INSERT order with id first; each Get call expects its column to hold
  /// the matching type.
  /// </summary>
  public static TrackSectionRecord FromReader(DbDataReader aReader, DatabaseContext aDictationDb, bool aUndoEnabled)
  {
    if (aReader != null) {
      // Column 34 holds the enum's integer; Enum.ToObject does not validate, so an integer with no
      // named Side member passes through unchanged.
      Side lHRef = (Side)Enum.ToObject(typeof(Side), aReader.GetInt32(34));

      // Arguments 2 to 33 follow the constructor's parameter order, with columns 29 and 30 as the
      // vertical versines and 31 as diffToPrevHorVersine.
      return new TrackSectionRecord(aReader.GetInt32(0),
                                    aReader.GetInt32(1),
                                    aReader.GetDouble(2),
                                    aReader.GetDouble(3),
                                    aReader.GetString(4),
                                    aReader.GetString(5),
                                    aReader.GetString(6),
                                    aReader.GetString(7),
                                    aReader.GetString(8),
                                    aReader.GetDouble(9),
                                    aReader.GetDouble(10),
                                    aReader.GetDouble(11),
                                    aReader.GetDouble(12),
                                    aReader.GetDouble(13),
                                    aReader.GetDouble(14),
                                    aReader.GetDouble(15),
                                    aReader.GetDouble(16),
                                    aReader.GetDouble(17),
                                    aReader.GetDouble(18),
                                    aReader.GetDouble(19),
                                    aReader.GetDouble(20),
                                    aReader.GetDouble(21),
                                    aReader.GetDouble(22),
                                    aReader.GetDouble(23),
                                    aReader.GetDouble(24),
                                    aReader.GetDouble(25),
                                    aReader.GetDouble(26),
                                    aReader.GetDouble(27),
                                    aReader.GetDouble(28),
                                    aReader.GetDouble(29),
                                    aReader.GetDouble(30),
                                    aReader.GetDouble(31),
                                    aReader.GetDouble(32),
                                    aReader.GetDouble(33),
                                    lHRef,
                                    aReader.GetInt32(35),
                                    aDictationDb,
                                    aUndoEnabled);
    }
    // A null reader yields null rather than an exception, so callers must check the result before
    // use.
    return null;
  }
}
