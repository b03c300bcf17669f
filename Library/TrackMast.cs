/*
 * Keeps one row of a mast table in a SQLite database in step with a set of cached fields, and
 * writes every change to the row at once. An instance is built in one of three ways: empty with
 * defaults, from values a caller has already read (FromReader), or by loading a row by id
 * (LoadFromDb). InitInternal, reached through the Init overloads and Clone, inserts a new row and
 * then takes its id. Each property setter first compares the new value with the cached field, then
 * pushes an SQL statement that restores the old value onto the DbUndoStack, then updates the
 * field, then runs an update between DbManager.Open and Close. Linked objects such as the back
 * sight, trolley, tribrach, orientation and calibration are kept as ids, and their objects are
 * loaded lazily the first time they are read. Three boolean flags are packed into the integer
 * Attributes column.
 */
using System;
using System.Text;
using System.Resources;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Vorsys;
using AlneLor.Undo;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Equality and the hash code rest on the row id alone, so two instances built from the same row
/// are equal even if their cached fields differ.
/// </summary>
internal class TrackMast : Mast, IIdentifiable
{
  /// <summary>Create new instance of <see cref="TrackMast"/>.</summary>
  public TrackMast(DatabaseContext parent)
  {
    // Every database access in this class goes through this context's DbManager, and every double
    // written into SQL text is formatted with its NumberFormat.
    this.m_parent = parent;
    // Undo recording is on by default, so every setter pushes a reverse statement before it
    // writes.
    this.UndoEnabled = true;
    // The undo stack is built on the same DbManager, so its statements run against the same
    // database as the writes below.
    this.UndoStack = new DbUndoStack(this.m_parent.DbManager);
    // InitializeDefaults is virtual and is called from this constructor, so an override in a
    // derived class runs before that class's own constructor body.
    this.InitializeDefaults();
  }

  /// <summary>Create new isntance of <see cref="TrackMast"/>.</summary>
  public TrackMast(
    int id,
    int job_id,
    string Name,
    double Chainage,
    double GlobalChainage,
    double Lateral,
    double Cant,
    double Height,
    double DeltaLateral,
    double DeltaCant,
    double DeltaHeight,
    double East,
    double North,
    double Elevation,
    double OrientationAngle,
    double DeltaStation,
    MastType MastType,
    Side ReferenceHeightRef,
    int attributes,
    int trol_id,
    int tribrach_id,
    int ori_trolley_id,
    int trol_cal_id,
    int back_sight_id,
    int alignment_id,
    int ref_track_id,
    DatabaseContext parent
    ) : this(parent)
  {
    // This constructor does no database access. It only copies values that were already read,
    // which is how FromReader uses it.
    this.RowId = id;
    this.ChainageValue = Chainage;
    this.GlobalChainageValue = GlobalChainage;
    this.PointName = Name;
    this.LateralValue = Lateral;
    this.CantValue = Cant;
    this.HeightValue = Height;
    this.DeltaLateralValue = DeltaLateral;
    this.DeltaCantValue = DeltaCant;
    this.DeltaHeightValue = DeltaHeight;
    this.EastValue = East;
    this.NorthValue = North;
    this.ElevationValue = Elevation;
    this.OrientationAngleValue = OrientationAngle;
    this.DeltaStationValue = DeltaStation;
    this.MastTypeValue = MastType;
    this._ReferenceHeightRef = ReferenceHeightRef;
    // The packed attribute integer is split into the three flags here, and the raw value is kept
    // in FlagBits so that SetAttDb has a baseline to compare against.
    this.SetAttributes(attributes);
    this.BackSightId = back_sight_id;
    // Each linked object cache is set to null while its id is stored, so the matching property
    // getter loads the object from its id on first access.
    this._back_sight = null;
    this.TrolleyOrientationId = ori_trolley_id;
    this._ori_trolley = null;
    this.TribrachId = tribrach_id;
    this._tribrach = null;
    this._trol_id = trol_id;
    this._trol = null;
    this.TrolleyCalibrationId = trol_cal_id;
    this._trol_cal = null;
  }

  /// <summary>Create initial instance with defined mast ID.</summary>
  public TrackMast(int mast_id, DatabaseContext parent) : this(parent)
  {
    // RowId is set before loading because LoadFromDb and the later setters all address the row
    // through it.
    this.RowId = mast_id;
    this._back_sight = null;
    this._ori_trolley = null;
    this._trol = null;
    this._trol_cal = null;
    this._tribrach = null;

    // If no row has this id, nothing is read and the fields keep their defaults. Database errors
    // propagate to the caller.
    this.LoadFromDb(mast_id);
  }

  /// <summary>Load attribut from DB table.</summary>
  private void LoadFromDb(int id)
  {
    // Open(true) hands out a command that the using block disposes. The matching DbManager.Close
    // is called separately after the block.
    using (DbCommand cmd = this.m_parent.DbManager.Open(true))
    {
      try
      {
        this.RowId = id;

        // The reader below uses ordinal positions, so the order of the columns in this select must
        // match the GetInt32 and GetDouble indexes that follow.
        cmd.CommandText = "select Name, Chainage, GlobalChainage, Lateral, Cant, Height, DeltaLateral"
        + ", DeltaCant, DeltaHeight, East, North, Elevation, OrientationAngle, DeltaStation, MastType"
        + ", ReferenceHeightRef, Attributes, trol_id, trol_cal_id, ori_trolley_id, tribrach_id"
        + ", job_id, ref_track_id, alignment_id, backsight_id from " + this.TableName
        + " where " + "_id" + " = " + this.RowId.ToString() + ";";

        using (DbDataReader reader = cmd.ExecuteReader())
        {
          // When no row matches, the loop body never runs and every field keeps the value it had
          // before the call.
          while (reader.Read())
          {
            this.PointName = reader.GetString(0); 
            this.ChainageValue = reader.GetDouble(1);
            this.GlobalChainageValue = reader.GetDouble(2);
            this.LateralValue = reader.GetDouble(3); 
            this.CantValue = reader.GetDouble(4);
            this.HeightValue = reader.GetDouble(5); 
            this.DeltaLateralValue = reader.GetDouble(6);
            this.DeltaCantValue = reader.GetDouble(7); 
            this.DeltaHeightValue = reader.GetDouble(8);
            this.EastValue = reader.GetDouble(9); 
            this.NorthValue = reader.GetDouble(10); 
            this.ElevationValue = reader.GetDouble(11);
            this.OrientationAngleValue = reader.GetDouble(12);
            this.DeltaStationValue = reader.GetDouble(13);

            // Enum.ToObject does not check that the stored integer is a defined member, so an
            // unknown number becomes an undefined MastType value rather than an exception.
            this.MastTypeValue = (MastType)Enum.ToObject(typeof(MastType), reader.GetInt32(14));
            this._ReferenceHeightRef = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(15));

            // Column 16 holds the packed flags. SetAttributes sets DeletedFlag, ChordEndFlag and
            // OriCorrectionFlag from bits 0 to 2.
            this.SetAttributes(reader.GetInt32(16));

            this._trol_id = reader.GetInt32(17);
            this.TrolleyCalibrationId = reader.GetInt32(18);
            this.TrolleyOrientationId = reader.GetInt32(19);
            this.TribrachId = reader.GetInt32(20);
            // backsight_id is the last selected column, ordinal 24.
            this.BackSightId = reader.GetInt32(24);
          } // while (reader.Read())
        } // using (DbDataReader reader = cmd.ExecuteReader())

      }
      catch (Exception)
      {
        // On failure the manager is marked for rollback and closed before the exception is
        // rethrown. The throw leaves the method, so the Close after the using block is not reached
        // on this path.
        this.m_parent.DbManager.RollBack = true;
        this.m_parent.DbManager.Close();
        throw;
      }
    } // using (DbCommand cmd = this.m_parent.DbManager.Open(true))

    // On success this Close pairs with the Open(true) above.
    this.m_parent.DbManager.Close();
  } // void LoadFromDb(int id)

  /// <summary>Initialize both instances.</summary>
  public override void Init(
    Job Parent, 
    string Name,
    double Chainage, 
    double GlobalChainage, 
    double Lateral, 
    double Cant, 
    double Height, 
    double DeltaLateral, 
    double DeltaCant, 
    double DeltaHeight, 
    double East, 
    double North, 
    double Elevation, 
    double OrientationAngle, 
    double DeltaStation,
    bool IsOriCorrectionEnabled,
    MastType MastType,
    Side ReferenceHeightRef,
    Trolley trol,
    Tribrach tribrach,
    TrolleyOrientation ori_trolley,
    TrolleyCalibration trol_cal,
    BackSight backsight,
    ReferenceTrack track)
  {
    // This shorter overload passes false for the chord end point flag and forwards everything else
    // unchanged.
    this.Init(Parent, Name, Chainage, GlobalChainage, Lateral, Cant, Height, DeltaLateral, DeltaCant, DeltaHeight,
      East, North, Elevation, OrientationAngle, DeltaStation, IsOriCorrectionEnabled, false,
      MastType, ReferenceHeightRef, trol, tribrach, ori_trolley, trol_cal, backsight, track);
  } // void Init(...)

  /// <summary>Initialize both instances.</summary>
  public override void Init(
    Job Parent,
    string Name,
    double Chainage,
    double GlobalChainage,
    double Lateral,
    double Cant,
    double Height,
    double DeltaLateral,
    double DeltaCant,
    double DeltaHeight,
    double East,
    double North,
    double Elevation,
    double OrientationAngle,
    double DeltaStation,
    bool IsOriCorrectionEnabled,
    bool IsChordEndPoint,
    MastType MastType,
    Side ReferenceHeightRef,
    Trolley trol,
    Tribrach tribrach,
    TrolleyOrientation ori_trolley,
    TrolleyCalibration trol_cal,
    BackSight backsight,
    ReferenceTrack track)
  {
    // The public Init only delegates. InitInternal is private so that Clone can call it on a new
    // instance without going through the virtual override.
    this.InitInternal(Parent, Name, Chainage, GlobalChainage, Lateral, Cant, Height, DeltaLateral, DeltaCant, DeltaHeight,
      East, North, Elevation, OrientationAngle, DeltaStation, IsOriCorrectionEnabled, IsChordEndPoint,
      MastType, ReferenceHeightRef, trol, tribrach, ori_trolley, trol_cal, backsight, track);
  } // void Init(...)

  /// <summary>Stores a new data row and initializes this instance with it.</summary>
  private void InitInternal(
    Job Parent,
    string Name,
    double Chainage,
    double GlobalChainage,
    double Lateral,
    double Cant,
    double Height,
    double DeltaLateral,
    double DeltaCant,
    double DeltaHeight,
    double East,
    double North,
    double Elevation,
    double OrientationAngle,
    double DeltaStation,
    bool IsOriCorrectionEnabled,
    bool IsChordEndPoint,
    MastType MastType,
    Side ReferenceHeightRef,
    Trolley trol,
    Tribrach tribrach,
    TrolleyOrientation ori_trolley,
    TrolleyCalibration trol_cal,
    BackSight backsight,
    ReferenceTrack track)
  {
    // The reference height side is stored before the SQL is built, because the insert statement
    // reads the field and not the parameter.
    this._ReferenceHeightRef = ReferenceHeightRef;
    
    // Each link id is reset to 0 first. A null argument, or one of a type that carries no id, then
    // stores 0, and the getters treat 0 as "nothing to load".
    this.BackSightId = 0;
    // Only a BackSightRecord provides a record id. Any other BackSight implementation leaves the
    // id at 0 and is not cached.
    BackSightRecord bs = backsight as BackSightRecord;
    if (bs != null)
    {
      this.BackSightId = bs.RecordId;
      this._back_sight = bs;
    } // if (backsight != null)

    this.TrolleyOrientationId = 0;
    // The orientation, trolley, calibration and tribrach links are accepted only when the object
    // implements IIdentifiable, because that interface supplies the id written to the row.
    IIdentifiable orio = ori_trolley as IIdentifiable;
    if (orio != null)
    {
      this.TrolleyOrientationId = orio.Id;
      this._ori_trolley = ori_trolley;
    } // if (ori_trolley != null)

    this._trol_id = 0;
    IIdentifiable trolo = trol as IIdentifiable;
    if (trolo != null)
    {
      this._trol_id = trolo.Id;
      this._trol = trol;
    } // if (trol != null)

    this.TrolleyCalibrationId = 0;
    IIdentifiable troca = trol_cal as IIdentifiable;
    if (troca != null)
    {
      this.TrolleyCalibrationId = troca.Id;
      this._trol_cal = trol_cal;
    } // if (trol_cal != null)

    // The tribrach id is taken only when the tribrach is identifiable.
    IIdentifiable tribo = tribrach as IIdentifiable;
    if (tribo != null)
    {
      this.TribrachId = tribo.Id;
      this._tribrach = tribrach;
    } // if (tribrach != null)

    // The job id is 0 unless the parent is a SqliteJob.
    int job_id = 0;
    SqliteJob job = Parent as SqliteJob;
    if (job != null)
      job_id = job.Id;

    int reftrack_id = 0;
    int align_id = 0;
    // The alignment id is read from the track's Alignment and is written only when that object is
    // identifiable. A null track or alignment gives 0.
    if (track != null && track.Alignment != null)
    {
      IIdentifiable align = track.Alignment as IIdentifiable;
      if (align != null)
        align_id = align.Id;
    }
    // The reference track id comes from the track itself when it implements IIdentifiable, and is
    // otherwise 0.
    IIdentifiable reftrack = track as IIdentifiable;
    if (reftrack != null)
      reftrack_id = reftrack.Id;

    // The flags are set first and then packed. For example, chord end true, orientation correction
    // true and deleted false give bits 1 and 2, so FlagBits is 6 and the insert writes 6 into
    // Attributes.
    this.ChordEndFlag = IsChordEndPoint;
    this.OriCorrectionFlag = IsOriCorrectionEnabled;
    this.FlagBits = this.GetAttributes();

    // The name is validated before the insert, so both the stored row and the cached PointName
    // hold the validated form and not the raw argument.
    this.PointName = DataChecker.CreateValidPointName(Name);

    using (DbCommand cmd = this.m_parent.DbManager.Open(true))
    {
      // The values follow the order of GetColumnList, with null first and the name as the @Name
      // parameter. Numbers are written as text with the context's NumberFormat, and enums as their
      // integer values.
      cmd.CommandText = "insert into " + this.TableName + " (" + GetColumnList() + ") values (null, @Name, "
      + job_id.ToString() + "," + Chainage.ToString(this.m_parent.NumberFormat) 
      + "," + GlobalChainage.ToString(this.m_parent.NumberFormat) 
      + "," + Lateral.ToString(this.m_parent.NumberFormat) + "," + Cant.ToString(this.m_parent.NumberFormat) + "," + Height.ToString(this.m_parent.NumberFormat) 
      + "," + DeltaLateral.ToString(this.m_parent.NumberFormat) + "," + DeltaCant.ToString(this.m_parent.NumberFormat)
      + "," + DeltaHeight.ToString(this.m_parent.NumberFormat) + "," + East.ToString(this.m_parent.NumberFormat) + "," + North.ToString(this.m_parent.NumberFormat) 
      + "," + Elevation.ToString(this.m_parent.NumberFormat) + "," + OrientationAngle.ToString(this.m_parent.NumberFormat) 
      + "," + DeltaStation.ToString(this.m_parent.NumberFormat) + "," + Convert.ToInt32(MastType).ToString() 
      + "," + Convert.ToInt32(this._ReferenceHeightRef).ToString() + "," + this.FlagBits.ToString() + "," + this._trol_id.ToString() 
      + "," + this.TribrachId.ToString() + "," + this.TrolleyOrientationId.ToString() + "," + this.TrolleyCalibrationId.ToString()
      + "," + this.BackSightId.ToString() + "," + align_id.ToString() + "," + reftrack_id.ToString() + ");";

      // Only the name goes in as an SQLite parameter. All other values are already part of the
      // command text.
      cmd.Parameters.Add(new SQLiteParameter("@Name", this.PointName));

      // The new id and the numeric fields are taken only when the insert reports an affected row.
      // The link ids, flags and name above are already set either way.
      if (cmd.ExecuteNonQuery() != 0)
      {
        // Retrieve ID of newly inserted row.
        cmd.CommandText = "select max(_id) from " + this.TableName + ";";
        // The scalar is converted to the row id that later updates, undo entries, Equals and HasId
        // all rely on.
        this.RowId = Convert.ToInt32(cmd.ExecuteScalar());

        // The undo entry for an insert is a delete of the new row, pushed only after the row id is
        // known.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("delete from " + this.TableName + " where _id = " + this.RowId.ToString());

        // The numeric values are cached only after the insert succeeds, so a failed insert leaves
        // the earlier cached values in place.
        this.ChainageValue = Chainage;
        this.GlobalChainageValue = GlobalChainage;
        this.LateralValue = Lateral;
        this.CantValue = Cant;
        this.HeightValue = Height;
        this.DeltaLateralValue = DeltaLateral;
        this.DeltaCantValue = DeltaCant;
        this.DeltaHeightValue = DeltaHeight;
        this.EastValue = East;
        this.NorthValue = North;
        this.ElevationValue = Elevation;
        this.OrientationAngleValue = OrientationAngle;
        this.DeltaStationValue = DeltaStation;
        this.MastTypeValue = MastType;
      } // if (cmd.ExecuteNonQuery() != 0)
    } // using (DbCommand cmd = this.m_parent.DbManager.Open(true))

    // This Close pairs with the Open(true) of the insert. The using block has already disposed the
    // command.
    this.m_parent.DbManager.Close();
  } // void InitInternal(...)

  /// <summary>Sets the default values of a new instance.</summary>
  protected virtual void InitializeDefaults()
  {
    // A row id of 0 marks an instance that has no stored row yet, so HasId stays false until
    // InitInternal inserts one.
    this.RowId = 0;
    this.BackSightId = 0;
    this._back_sight = null;
    // The flags start cleared, so a new instance packs to an Attributes value of 0 until something
    // sets them.
    this.DeletedFlag = false;
    this.ChordEndFlag = false;
  } // void InitializeDefaults()

  #region public properties

  /// <summary>Set or get <see cref="Name"/>.</summary>
  public override string Name
  {
    get { return this.PointName; }
    set
    {
      // The comparison uses the raw value before validation. A value that differs only in a way
      // that validation removes still causes an update and an undo entry.
      if (value != this.PointName)
      {
        // The value is validated the same way as in InitInternal, so names set later follow the
        // same rules as names given at creation.
        string new_name = DataChecker.CreateValidPointName(value);

        // The undo statement captures the old name as a parameter before the field is overwritten.
        // Swapping these two steps would record the new name as the value to restore.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set Name = @Name where _id = " + this.RowId.ToString()
          , new SQLiteParameter("@Name", this.PointName));

        this.PointName = new_name;

        // The update runs with the already validated name from the field, passed as a parameter
        // and not spliced into the text.
        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName + " set Name = @Name where _id = " + this.RowId.ToString();
          cmd.Parameters.Add(new SQLiteParameter("@Name", this.PointName));
          cmd.ExecuteNonQuery();
        }
        finally
        {
          // The command is disposed even when the update throws. In that case the setter is left
          // from the finally block, and the Close below runs only after a successful update.
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public string Name

  /// <summary>Set or get <see cref="Chainage"/>.</summary>
  public override double Chainage
  {
    get { return this.ChainageValue; }
    set
    {
      // Values.IsEqual decides whether the change counts. When it reports the values as equal, no
      // SQL runs and no undo entry is pushed.
      if (!Values.IsEqual(value, this.ChainageValue))
      {
        // The undo text holds the old value, formatted with the same NumberFormat as the update,
        // so replaying it writes back exactly what the row held.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName 
            + " set Chainage = " + this.ChainageValue.ToString(this.m_parent.NumberFormat) 
            + " where _id = " + this.RowId.ToString());

        // The field changes before the update is built because the command text reads the field.
        // If the update then fails, the field keeps the new value.
        this.ChainageValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName + " set Chainage = "
            + this.ChainageValue.ToString(this.m_parent.NumberFormat) + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public double Chainage

  /// <summary>Set or get <see cref="GlobalChainage"/>.</summary>
  public override double GlobalChainage
  {
    get { return this.GlobalChainageValue; }
    set
    {
      // This follows the same compare, undo, assign and update order as Chainage, applied to the
      // GlobalChainage column.
      if (!Values.IsEqual(value, this.GlobalChainageValue))
      {
        // The reverse statement is built from the old value, before the field is overwritten.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName
            + " set GlobalChainage = " + this.GlobalChainageValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.GlobalChainageValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName + " set GlobalChainage = "
            + this.GlobalChainageValue.ToString(this.m_parent.NumberFormat) + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public double GlobalChainage

  /// <summary>Set or get <see cref="Cant"/>.</summary>
  public override double Cant
  {
    get { return this.CantValue; }
    set
    {
      // The Cant column uses the same pattern. Values.IsEqual filters out no-op writes.
      if (!Values.IsEqual(value, this.CantValue))
      {
        // The undo entry restores the previous cant value for this row id.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName 
            + " set Cant = " + this.CantValue.ToString(this.m_parent.NumberFormat) 
            + " where _id = " + this.RowId.ToString());

        this.CantValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName + " set Cant = "
            + this.CantValue.ToString(this.m_parent.NumberFormat) + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public double Cant

  /// <summary>Set or get <see cref="Lateral"/>.</summary>
  public override double Lateral
  {
    get { return this.LateralValue; }
    set
    {
      // The Lateral column uses the same pattern. The reverse statement is pushed before the field
      // is overwritten.
      if (!Values.IsEqual(value, this.LateralValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "Lateral = " + this.LateralValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.LateralValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          // The new value goes into the command text through the context NumberFormat, matching
          // the format used by the insert.
          cmd.CommandText = "update " + this.TableName
            + " set Lateral = " + this.LateralValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double Lateral

  /// <summary>Set or get <see cref="Height"/>.</summary>
  public override double Height
  {
    get { return this.HeightValue; }
    set
    {
      // The Height column uses the same pattern. Nothing is written when Values.IsEqual reports no
      // change.
      if (!Values.IsEqual(value, this.HeightValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "Height = " + this.HeightValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.HeightValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set Height = " + this.HeightValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double Height

  /// <summary>Set or get <see cref="DeltaLateral"/>.</summary>
  public override double DeltaLateral
  {
    get { return this.DeltaLateralValue; }
    set
    {
      // The DeltaLateral column uses the same pattern.
      if (!Values.IsEqual(value, this.DeltaLateralValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "DeltaLateral = " + this.DeltaLateralValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.DeltaLateralValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set DeltaLateral = " + this.DeltaLateralValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double DeltaLateral

  /// <summary>Set or get <see cref="DeltaCant"/>.</summary>
  public override double DeltaCant
  {
    get { return this.DeltaCantValue; }
    set
    {
      // The DeltaCant column uses the same pattern. The undo text captures the old value before
      // the assignment.
      if (!Values.IsEqual(value, this.DeltaCantValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "DeltaCant = " + this.DeltaCantValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.DeltaCantValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set DeltaCant = " + this.DeltaCantValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double DeltaCant

  /// <summary>Set or get <see cref="DeltaHeight"/>.</summary>
  public override double DeltaHeight
  {
    get { return this.DeltaHeightValue; }
    set
    {
      // The DeltaHeight column uses the same pattern.
      if (!Values.IsEqual(value, this.DeltaHeightValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "DeltaHeight = " + this.DeltaHeightValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.DeltaHeightValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set DeltaHeight = " + this.DeltaHeightValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double DeltaHeight

  /// <summary>Set or get <see cref="East"/>.</summary>
  public override double East
  {
    get { return this.EastValue; }
    set
    {
      // The East coordinate setter has the same compare, undo, assign and update steps as the
      // other numeric columns.
      if (!Values.IsEqual(value, this.EastValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "East = " + this.EastValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.EastValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set East = " + this.EastValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double East

  /// <summary>Set or get <see cref="North"/>.</summary>
  public override double North
  {
    get { return this.NorthValue; }
    set
    {
      // The North coordinate setter has the same steps.
      if (!Values.IsEqual(value, this.NorthValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "North = " + this.NorthValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.NorthValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set North = " + this.NorthValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double North

  /// <summary>Set or get <see cref="Elevation"/>.</summary>
  public override double Elevation
  {
    get { return this.ElevationValue; }
    set
    {
      // The Elevation setter has the same steps.
      if (!Values.IsEqual(value, this.ElevationValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "Elevation = " + this.ElevationValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.ElevationValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set Elevation = " + this.ElevationValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double Elevation

  /// <summary>Set or get <see cref="OrientationAngle"/>.</summary>
  public override double OrientationAngle
  {
    get { return this.OrientationAngleValue; }
    set
    {
      // The OrientationAngle setter has the same steps. The stored value is whatever number is
      // given, and no range is enforced here.
      if (!Values.IsEqual(value, this.OrientationAngleValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "OrientationAngle = " + this.OrientationAngleValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.OrientationAngleValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set OrientationAngle = " + this.OrientationAngleValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double OrientationAngle

  /// <summary>Set or get <see cref="DeltaStation"/>.</summary>
  public override double DeltaStation
  {
    get { return this.DeltaStationValue; }
    set
    {
      // The DeltaStation setter has the same steps.
      if (!Values.IsEqual(value, this.DeltaStationValue))
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "DeltaStation = " + this.DeltaStationValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString());

        this.DeltaStationValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set DeltaStation = " + this.DeltaStationValue.ToString(this.m_parent.NumberFormat)
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    }
  } // public double DeltaStation

  /// <summary>Set or get <see cref="MastType"/>.</summary>
  public override MastType MastType
  {
    get { return this.MastTypeValue; }
    set
    {
      // Enums are compared directly, with no tolerance. The column stores the enum's integer
      // value.
      if (value != this.MastTypeValue)
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "MastType = " + Convert.ToInt32(this.MastTypeValue).ToString()
          + " where _id = " + this.RowId.ToString());

        this.MastTypeValue = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set MastType = " + Convert.ToInt32(this.MastTypeValue).ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public MastType MastType

  /// <summary>Set or get <see cref="ReferenceHeightRef"/>.</summary>
  public override Side ReferenceHeightRef
  {
    get { return this._ReferenceHeightRef; }
    set
    {
      // The reference height side follows the same pattern, stored as the integer value of Side.
      if (value != this._ReferenceHeightRef)
      {
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set "
            + "ReferenceHeightRef = " + Convert.ToInt32(this._ReferenceHeightRef).ToString()
            + " where _id = " + this.RowId.ToString());

        this._ReferenceHeightRef = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName + " set "
            + "ReferenceHeightRef = " + Convert.ToInt32(this._ReferenceHeightRef).ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }
        this.m_parent.DbManager.Close();
      }
    } // set {}
  } // public Side ReferenceHeightRef

  /// <summary>Set or get <see cref="BackSight"/>.</summary>
  public override BackSight BackSight
  {
    // The getter loads lazily and caches the result.
    get 
    {
      if (this._back_sight == null)
      {
        // Only a positive id triggers a load, so an id of 0 returns null without touching the
        // database. The mast's UndoEnabled flag is passed along to the loaded record.
        if (this.BackSightId > 0)
          this._back_sight = BackSightRecord.LoadById(this.BackSightId, this.m_parent, this.UndoEnabled);
      } // if (this._back_sight == null)
      return this._back_sight;
    } // get
    set 
    {
      // Values that are null or not a BackSightRecord are ignored, so this setter cannot clear the
      // link. It also writes even when the same record is set again.
      BackSightRecord bs = value as BackSightRecord;
      if (bs != null)
      {
        // The undo entry restores only the stored backsight_id column. It holds SQL text and keeps
        // no reference to this instance.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "backsight_id = " + this.BackSightId.ToString()
          + " where _id = " + this.RowId.ToString());

        this._back_sight = bs;
        // The id is taken from the record after caching it, so the cache and the id always refer
        // to the same record after this setter.
        this.BackSightId = this._back_sight.RecordId;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set backsight_id = " + this.BackSightId.ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }

        this.m_parent.DbManager.Close();
      } // if (bs != null)
    } // set {}
  } // public override BackSight BackSight

  /// <summary>Set or get <see cref="TrolleyOrientation"/>.</summary>
  public override TrolleyOrientation TrolleyOri
  {
    get 
    {
      if (this._ori_trolley == null)
      {
        // A cached orientation is returned as is. Otherwise any non-zero id is resolved through
        // the context's Factory, and a null result is retried on the next read.
        if (this.TrolleyOrientationId != 0)
          this._ori_trolley = this.m_parent.Factory.GetTrolleyOrientation(this.TrolleyOrientationId);
      } // if (this._ori_trolley == null)
      return this._ori_trolley; 
    } // get
    set 
    {
      // Only identifiable values are accepted. A null value or one without an id leaves both the
      // id and the cache unchanged.
      IIdentifiable ori_trol = value as IIdentifiable;
      if (ori_trol != null)
      {
        // The old ori_trolley_id is captured for undo before the id field is replaced.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "ori_trolley_id = " + this.TrolleyOrientationId.ToString()
          + " where _id = " + this.RowId.ToString());

        this.TrolleyOrientationId = ori_trol.Id;
        this._ori_trolley = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set ori_trolley_id = " + this.TrolleyOrientationId.ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }

        this.m_parent.DbManager.Close();
      } // if (ori_trol != null)
    } // set {}
  } // public override TrolleyOrientation TrolleyOri

  /// <summary>Set or get <see cref="TrolleyCalibration"/>.</summary>
  public override TrolleyCalibration TrolleyCalibration
  {
    get 
    {
      if (this._trol_cal == null)
      {
        // The calibration is loaded lazily through the Factory when the id is non-zero and nothing
        // is cached yet.
        if (this.TrolleyCalibrationId != 0)
          this._trol_cal = this.m_parent.Factory.GetTrolleyCalibration(this.TrolleyCalibrationId);
      } // if (this._trol_cal == null)
      return this._trol_cal; 
    } // get
    set 
    {
      // The setter accepts only identifiable calibrations. Other values are ignored without any
      // database access.
      IIdentifiable trol_cal = value as IIdentifiable;
      if (trol_cal != null)
      {
        // The reverse statement restores the previous trol_cal_id of this row.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "trol_cal_id = " + this.TrolleyCalibrationId.ToString()
          + " where _id = " + this.RowId.ToString());

        this.TrolleyCalibrationId = trol_cal.Id;
        this._trol_cal = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set trol_cal_id = " + this.TrolleyCalibrationId.ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }

        this.m_parent.DbManager.Close();
      } // if (trol_cal != null)
    } // set {}
  } // public override TrolleyCalibration TrolleyCalibration

  /// <summary>Set or get <see cref="Trolley"/>.</summary>
  public override Trolley Trolley
  {
    get 
    {
      if (this._trol == null)
      {
        // The trolley is loaded lazily from its id, with 0 meaning no linked trolley.
        if (this._trol_id != 0)
          this._trol = this.m_parent.Factory.GetTrolley(this._trol_id);
      } // if (this._trol == null)
      return this._trol; 
    } // get
    set 
    {
      // The setter has the same accept-only-identifiable rule as the other link setters.
      IIdentifiable trol = value as IIdentifiable;
      if (trol != null)
      {
        // The old trol_id is recorded before _trol_id is replaced by the new object's id.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "trol_id = " + this._trol_id.ToString()
          + " where _id = " + this.RowId.ToString());

        this._trol_id = trol.Id;
        this._trol = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set trol_id = " + this._trol_id.ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }

        this.m_parent.DbManager.Close();
      } // if (trol != null)
    } // set {}
  } // public override Trolley Trolley

  /// <summary>Set or get <see cref="Tribrach"/>.</summary>
  public override Tribrach Tribrach
  {
    get 
    {
      if (this._tribrach == null)
      {
        // The tribrach is loaded lazily through the Factory when its id is non-zero.
        if (this.TribrachId != 0)
          this._tribrach = this.m_parent.Factory.GetTribrach(this.TribrachId);
      } // if (this._tribrach == null)
      return this._tribrach;
    } // get
    set 
    {
      // A tribrach without an id is ignored, so the stored link stays as it was.
      IIdentifiable tribach = value as IIdentifiable;
      if (tribach != null)
      {
        // The undo entry restores the previous tribrach_id column.
        if (this.UndoEnabled)
          this.UndoStack.PushBack("update " + this.TableName + " set " 
            + "tribrach_id = " + this.TribrachId.ToString()
            + " where _id = " + this.RowId.ToString());

        this.TribrachId = tribach.Id;
        this._tribrach = value;

        DbCommand cmd = this.m_parent.DbManager.Open(true);
        try
        {
          cmd.CommandText = "update " + this.TableName
            + " set tribrach_id = " + this.TribrachId.ToString()
            + " where _id = " + this.RowId.ToString();
          cmd.ExecuteNonQuery();
        }
        finally
        {
          if (cmd != null) cmd.Dispose(); cmd = null;
        }

        this.m_parent.DbManager.Close();
      } // if (tribach != null)
    } // set {}
  } // public override Tribrach Tribrach

  /// <summary>Set or get <see cref="Deleted"/>.</summary>
  public override bool Deleted
  {
    set
    {
      // The flag is changed first, and then GetAttributes packs all three flags again. For
      // example, with only the chord end flag set (FlagBits 2), setting Deleted to true packs to
      // 3, so SetAttDb pushes an undo entry for 2 and writes 3.
      if (value != this.DeletedFlag)
      {
        this.DeletedFlag = value;
        // Nothing is removed from the table here. Deletion is only bit 0 of Attributes, while
        // Delete removes the row.
        this.SetAttDb(this.GetAttributes());
      } // if (value != this.DeletedFlag)
    } // set {}
    get { return this.DeletedFlag; } // get
  } // public override bool Deleted

  /// <summary>Set or get <see cref="IsChordEndPoint"/>.</summary>
  public override bool IsChordEndPoint
  {
    set
    {
      if (value != this.ChordEndFlag)
      {
        // Bit 1 of Attributes changes, and the other two flags are packed again from their current
        // fields.
        this.ChordEndFlag = value;
        this.SetAttDb(this.GetAttributes());
      } // if (value != this.ChordEndFlag)
    } // set {}
    get { return this.ChordEndFlag; } // get
  } // public override bool IsChordEndPoint

  /// <summary>Set or get <see cref="IsOriCorrectionEnabled"/>.</summary>
  public override bool IsOriCorrectionEnabled
  {
    set
    {
      if (value != this.OriCorrectionFlag)
      {
        // Bit 2 of Attributes changes, with the same repacking and undo handling as the other
        // flags.
        this.OriCorrectionFlag = value;
        this.SetAttDb(this.GetAttributes());
      } // if (value != this.OriCorrectionFlag)
    } // set {}
    get { return this.OriCorrectionFlag; } // get
  } // public override bool IsOriCorrectionEnabled 

  #endregion

  /// <summary>Sets the internal private attribute to an integer value.</summary>
  private void SetAttributes(int new_att)
  {
    // Bit 0 is deleted, bit 1 is chord end and bit 2 is orientation correction. For example, 5
    // gives deleted true, chord end false and orientation correction true.
    this.DeletedFlag = this.GetBit(new_att, 0);
    this.ChordEndFlag = this.GetBit(new_att, 1);
    this.OriCorrectionFlag = this.GetBit(new_att, 2);
    // FlagBits keeps the raw integer, including any higher bits, until the next SetAttDb replaces
    // it.
    this.FlagBits = new_att;
  } // private void SetAttributes(int new_att)

  /// <summary>Get the attribute integer of all bool member dclarations.</summary>
  private int GetAttributes()
  {
    // Packing starts from 0, so only bits 0 to 2 appear in the result. Any higher bits read from
    // the database are not carried into the next write.
    int att = 0;

    this.AddAtt(ref att, this.DeletedFlag, 0);
    this.AddAtt(ref att, this.ChordEndFlag, 1);
    this.AddAtt(ref att, this.OriCorrectionFlag, 2);

    return att;
  } // private int GetAttributes()

  /// <summary>Sets attribute in table Mast, column attributes.</summary>
  private void SetAttDb(int att)
  {
    // The packed value is compared with the last written one, so repacking unchanged flags runs no
    // SQL.
    int old_attributes = this.FlagBits;
    if (att != old_attributes)
    {
      // The undo statement writes back the whole previous integer, not a single bit.
      if (this.UndoEnabled)
        this.UndoStack.PushBack("update " + this.TableName + " set Attributes"
        + " = " + this.FlagBits.ToString() + " where _id = " + this.RowId.ToString());

      // FlagBits is updated before the command text is built because the update reads the field.
      this.FlagBits = att;

      DbCommand cmd = this.m_parent.DbManager.Open(true);
      try
      {
        cmd.CommandText = "update " + this.TableName
          + " set Attributes = " + this.FlagBits.ToString()
          + " where _id = " + this.RowId.ToString();
        cmd.ExecuteNonQuery();
      }
      finally
      {
        if (cmd != null) cmd.Dispose(); cmd = null;
      }

      this.m_parent.DbManager.Close();
    } // if (att != old_attributes)
  } // private void SetAttDb(int att)

  /// <summary>Aid method to get a specified bit form an integer value.</summary>
  private bool GetBit(int x, int bit)
  {
    // The bit is tested with a shifted mask. For x = 6 and bit 1, 6 & 2 is 2, so the result is
    // true. For bit 0, 6 & 1 is 0, so the result is false.
    return (x & (1 << bit)) != 0;
  } // private bool GetBit(int x, int bit);

  /// <summary>Aid method to add an attribut to a pre-initialized integer.</summary>
  private void AddAtt(ref int x, bool att, int bit)
  {
    // The flag sets or clears one bit. Within GetAttributes the starting value is 0, so only the
    // set branch changes anything there.
    if (att) x |= 1 << bit;
    else x &= ~(1 << bit);
  } // private void AddAtt(ref int x, bool att, int bit)

  /// <summary>Deletes this mast from the database table.</summary>
  /// <returns>Always true.</returns>
  public override bool Delete()
  {
    bool result = true;
    // The check query and the delete share one opened command. The using block disposes it and the
    // Close below ends the session.
    using (DbCommand cmd = this.m_parent.DbManager.Open(true))
    {
      try
      {
        // Check if another data row belongs to this current project.
        cmd.CommandText = "select job_id from " + this.TableName
          + " where job_id = " + this.RowId.ToString() + " and _id != " + this.RowId.ToString() + ";";

        // The query looks for another row whose job_id equals this mast's row id. The row is
        // removed only when no such row exists.
        bool found_id = false;
        using (DbDataReader reader = cmd.ExecuteReader())
        {
          // One read is enough, because a single match blocks the removal.
          if (reader.Read()) found_id = true;
        } // using (DbDataReader reader = cmd.ExecuteReader())

        if (!found_id)
        {
          // Remove the now unnecessary back sight.
          if(this.BackSight != null)
            this.BackSight.Delete();

          // The row is removed by its id.
          cmd.CommandText = "delete from " + this.TableName + " where _id = " + this.RowId.ToString() + ";";
          cmd.ExecuteNonQuery();

          // After removal the row id goes back to 0, so HasId becomes false and Equals treats this
          // instance like any other unsaved mast.
          this.RowId = 0;
        } // if (!found_id)
      }
      catch (Exception)
      {
        // The exception propagates unchanged. The using block disposes the command, but the Close
        // below is skipped on this path.
        throw;
      }
    } // using (DbCommand cmd = this.m_parent.DbManager.Open(true))

    this.m_parent.DbManager.Close();

    return result;
  } // public bool Delete()

  /// <summary>Get associated undo container if available for provided <see cref="AlneLor.Undo.IUndoContainer"/> interface.</summary>
  public override IUndoContainer UndoContainer { get { return this.UndoStack; } }

  /// <summary>Returns id property of internal data model.</summary>
  public int Id { get { return this.RowId; } }
  /// <summary>Returns a true value if value of <see cref="Id"/> is valid.</summary>
  public bool HasId { get { return this.RowId > 0; } }

  /// <summary>Check for value assignment.</summary>
  public override bool Equals(object obj)
  {
    // Any object that is not a TrackMast, including null, is never equal.
    TrackMast other = obj as TrackMast;
    if (other == null) return false;
    // Only the row ids are compared. Two unsaved instances, both with id 0, compare equal.
    return other.Id == this.RowId;
  } // public override bool Equals(object obj)

  /// <summary>Overwritten, aid method used for data containers.</summary>
  public override int GetHashCode()
  {
    // The hash uses the row id alone, matching Equals.
    return this.RowId.GetHashCode();
  } // public override int GetHashCode()

  /// <summary>Creates a copy of this mast, stored for the given job.</summary>
  public override Mast Clone(Job job)
  {
    // The clone starts from the plain context constructor, so it gets its own undo stack and
    // defaults before InitInternal inserts a new row for it.
    TrackMast clone = new TrackMast(this.m_parent);
    BackSight backsight = null;
    // Reading BackSight may load it lazily. The back sight is copied as a new object, while the
    // other links are passed as the same objects.
    if (this.BackSight != null)
      backsight = this.BackSight.Clone();

    // The cached fields are passed directly, and the linked objects come through their getters,
    // which can trigger lazy loads. A null track stores 0 for the alignment and reference track
    // ids.
    clone.InitInternal(job, this.PointName, this.ChainageValue, this.GlobalChainageValue, this.LateralValue, this.CantValue,
      this.HeightValue, this.DeltaLateralValue, this.DeltaCantValue, this.DeltaHeightValue, this.EastValue, this.NorthValue,
      this.ElevationValue, this.OrientationAngleValue, this.DeltaStationValue, this.OriCorrectionFlag, this.ChordEndFlag,
      this.MastTypeValue, this._ReferenceHeightRef, this.Trolley, this.Tribrach, this.TrolleyOri, this.TrolleyCalibration,
      backsight, null);
    // The clone has its own row id whenever the insert affected a row. Otherwise its id is still 0
    // from InitializeDefaults.
    return clone;
  } // public override Mast Clone(Job job)

  /// <summary>Initialize this instance as copy of another mast.</summary>
  public override void Init(Job Parent, Mast mast, TrolleyCalibration trol_cal)
  {
    // Without a reference track, the alignment and track ids of the new row are stored as 0.
    this.Init(Parent, mast, trol_cal, null);
  } // void Init(Job, Mast, TrolleyCalibration)

  /// <summary>Initialize this instance as copy of another mast.</summary>
  public override void Init(Job Parent, Mast mast, TrolleyCalibration trol_cal, ReferenceTrack track)
  {
    // A null source returns before any insert, so this instance stays as it was.
    if (mast == null)
      return;

    // The orientation, trolley and tribrach are not shared. For each one present, a new Factory
    // object is initialized from the source's object and then linked by its own id.
    TrolleyOrientation ori_trolley = null;
    if (mast.TrolleyOri != null)
    {
      ori_trolley = this.m_parent.Factory.GetTrolleyOrientation();
      ori_trolley.Init(mast.TrolleyOri);
    } // if (mast.TrolleyOri != null)

    Trolley trol = null;
    if (mast.Trolley != null)
    {
      // The trolley copy is made the same way, and a missing source trolley stays null so the
      // trolley id is stored as 0.
      trol = this.m_parent.Factory.GetTrolley();
      trol.Init(mast.Trolley);
    } // if (mast.Trolley != null)

    Tribrach tribrach = null;
    if (mast.Tribrach != null)
    {
      tribrach = this.m_parent.Factory.GetTribrach();
      tribrach.Init(mast.Tribrach);
    } // if (mast.Tribrach != null)

    BackSight backsight = null;
    if (mast.BackSight != null)
    {
      // The back sight copy is a new record initialized from the source with no station setup. The
      // given calibration and track are used as they are, without copying.
      backsight = new BackSightRecord(this.m_parent);
      backsight.Init((BasicStationSetup)null, mast.BackSight);
    } // if (mast.BackSight != null)

    // The values are read through the source's public Mast properties, so any Mast implementation
    // can be copied, not only a TrackMast.
    this.InitInternal(Parent, mast.Name, mast.Chainage, mast.GlobalChainage, mast.Lateral, mast.Cant, mast.Height,
      mast.DeltaLateral, mast.DeltaCant, mast.DeltaHeight, mast.East, mast.North, mast.Elevation, mast.OrientationAngle,
      mast.DeltaStation, mast.IsOriCorrectionEnabled, mast.IsChordEndPoint, mast.MastType, mast.ReferenceHeightRef,
      trol, tribrach, ori_trolley, trol_cal, backsight, track);
  } // void Init(Job, Mast, TrolleyCalibration, ReferenceTrack)

  /// <summary>Returns the comma separated list of table columns.</summary>
  public static string GetColumnList()
  {
    // The column names come from the string table. InitInternal lists its values in the same
    // order, so both have to change together.
    return StringTable.pao(18020);
  } // public static string GetColumnList()

  /// <summary>Read a data set, using external SQLite datareader.</summary>
  public static TrackMast FromReader(DbDataReader reader, DatabaseContext parent)
  {
    // A null reader gives null. Otherwise the reader must be on a row, with ordinals 0 to 25 in
    // the constructor's parameter order: 0 is id, 1 is job_id, 2 is the name, 3 to 15 are the
    // doubles, 16 is the mast type, 17 is the side, 18 is the attributes and 19 to 25 are the link
    // ids.
    if (reader == null) return null;
    // No query runs here. The linked objects stay unloaded until their getters are first used.
    return new TrackMast(
      reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetDouble(3), reader.GetDouble(4),
      reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9),
      reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14),
      reader.GetDouble(15), (MastType)Enum.ToObject(typeof(MastType), reader.GetInt32(16)),
      (Side)Enum.ToObject(typeof(Side), reader.GetInt32(17)),
      reader.GetInt32(18), reader.GetInt32(19), reader.GetInt32(20), reader.GetInt32(21), reader.GetInt32(22),
      reader.GetInt32(23), reader.GetInt32(24), reader.GetInt32(25), parent);
  }

  // ------------------------------------------------------------- private fields
  /// <summary>Store row id.</summary>
  protected int RowId;
  /// <summary>Store back sight id.</summary>
  protected int BackSightId;
  /// <summary>Store trolley orientation id.</summary>
  protected int TrolleyOrientationId;
  /// <summary>Store trolley id.</summary>
  protected int _trol_id;
  /// <summary>Store trolley calibration id.</summary>
  protected int TrolleyCalibrationId;
  /// <summary>Store tribrach id.</summary>
  protected int TribrachId;
  /// <summary>Store name.</summary>
  protected string PointName;
  /// <summary>Store east.</summary>
  protected double EastValue;
  /// <summary>Store north.</summary>
  protected double NorthValue;
  /// <summary>Store elevation.</summary>
  protected double ElevationValue;
  /// <summary>Store chainage.</summary>
  protected double ChainageValue;
  /// <summary>Store global chainage.</summary>
  protected double GlobalChainageValue;
  /// <summary>Store lateral.</summary>
  protected double LateralValue;
  /// <summary>Store cant.</summary>
  protected double CantValue;
  /// <summary>Store height.</summary>
  protected double HeightValue;
  /// <summary>Store delta lateral.</summary>
  protected double DeltaLateralValue;
  /// <summary>Store delta cant.</summary>
  protected double DeltaCantValue;
  /// <summary>Store delta height.</summary>
  protected double DeltaHeightValue;
  /// <summary>Store delta station.</summary>
  protected double DeltaStationValue;
  /// <summary>Store deleted flag.</summary>
  protected bool DeletedFlag;
  /// <summary>Store orientation angle.</summary>
  protected double OrientationAngleValue;
  /// <summary>Store chord end point flag.</summary>
  protected bool ChordEndFlag;
  /// <summary>Store orientation correction flag.</summary>
  protected bool OriCorrectionFlag;
  /// <summary>Store attributes.</summary>
  protected int FlagBits;
  /// <summary>Store mast type.</summary>
  protected MastType MastTypeValue;
  /// <summary>Store reference height side.</summary>
  private Side _ReferenceHeightRef;
  /// <summary>Store database context.</summary>
  private DatabaseContext m_parent;
  /// <summary>Store back sight.</summary>
  private BackSightRecord _back_sight;
  /// <summary>Store tribrach.</summary>
  private Tribrach _tribrach;
  /// <summary>Store trolley orientation.</summary>
  private TrolleyOrientation _ori_trolley;
  /// <summary>Store trolley calibration.</summary>
  private TrolleyCalibration _trol_cal;
  /// <summary>Store trolley.</summary>
  private Trolley _trol;
  /// <summary>Store whether changes are recorded for undo.</summary>
  protected bool UndoEnabled;
  /// <summary>Store reference to DbUndoStack.</summary>
  protected DbUndoStack UndoStack;
  /// <summary>Store table name.</summary>
  protected string TableName = StringTable.pao(17045);

} // internal class TrackMast : Mast, IIdentifiable
