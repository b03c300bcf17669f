/*
 * Keeps a reference track in step with one row of a SQLite table. Each setter that changes a value
 * writes just its own column with an UPDATE keyed by id. The private Init writes the whole row
 * with INSERT OR REPLACE and reads back the new row id. The linked alignment, spline track and
 * reference point list are held as ids and loaded on first use through the factory or the stored
 * types' FindById. Setting an alignment removes the spline track, and setting a spline track
 * removes or unlinks the alignment. While an alignment is linked, the reference points and the
 * hash come from it rather than from the track's own fields. FindById and FromReader rebuild an
 * instance from a row read in SelectPrefix column order.
 */
using System;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Enumerations.Common;

/// <summary>
/// A reference track stored in the database. It combines an alignment, a spline track
/// and a list of reference points.
/// </summary>
internal class SqliteReferenceTrack : ReferenceTrack, IIdentifiable
{
  #region Private fields

  #region Member variables - general properties

  /// <summary>
  /// Row key used in the WHERE clause of the UPDATE and DELETE statements here; 0 until Init
  /// inserts the row, and set back to 0 by Delete and DeleteAll.
  /// </summary>
  private int                 id;
  private DatabaseContext     db;
  /// <summary>
  /// Passed on to StoredSplineTrack and StoredRefPointList whenever this class loads or creates
  /// one.
  /// </summary>
  private bool                lookUpAlignment;
  /// <summary>
  /// The track's own reference point list, loaded from refPointListId; the RefpointList accessors
  /// only use it while no alignment is linked.
  /// </summary>
  private RefPointList        rPointList;
  /// <summary>
  /// Cache for the linked alignment; alignmentId &gt; 0 with a null cache means it has not been
  /// loaded yet.
  /// </summary>
  private Alignment           alignment;
  private int                 alignmentId;
  private SplineTrack         spline;
  private int                 splineTrackId;
  /// <summary>
  /// Holds the list handed to Init, while the RefpointList getter reads rPointList and loads it
  /// from refPointListId.
  /// </summary>
  private RefPointList        initRefPointList;
  private int                 refPointListId;
  /// <summary>
  /// Written to the updateFlag column; 0 for tracks created by Init, the stored value for tracks
  /// read from a row.
  /// </summary>
  private int                 updateFlag;
  /// <summary>
  /// Backing value of SectionIndex, stored in the fieldValid column.
  /// </summary>
  private int                 fieldValid;
  private ReferenceTrackType  refTypeId;
  private JalneLinTrackType    referenceSystem;

  private string              tableName = StringTable.pao( 189527 );
  /// <summary>
  /// The track's own copy of the hash; the AlignmentHash getter prefers the linked alignment's hash
  /// when one loads.
  /// </summary>
  private string              alignmentHash = "";
  private DateTime            changes = DateTime.MinValue;
  private string              description = "";
  private string              guid   = "";

  #endregion

  #endregion

  #region Standard constructors

  /// <summary>
  /// Builds an instance from values already stored in a row and writes nothing back; FromReader
  /// passes the columns by index because this parameter order differs from the SelectPrefix column
  /// order.
  /// </summary>
  public SqliteReferenceTrack( int      i,
                               int      spl,
                               int      a,
                               string   hash,
                               string   desc,
                               JalneLinTrackType    rs,
                               ReferenceTrackType   t,
                               int      fieldVal,
                               string   gd,
                               int      p,
                               DateTime d,
                               int      copied,
                               int      by,
                               DatabaseContext db,
                               bool cr )
    : this( db, cr ) 
  {
    id          = i;
    splineTrackId      = spl;
    alignmentId = a;
    alignmentHash = hash;
    refTypeId      = t;
    fieldValid  = fieldVal;
    guid     = gd;
    changes     = d;
    description = desc;
    referenceSystem = rs;
    refPointListId = p;
    SetUpdateFlag( by );
  }

  #endregion

  #region Node constructors

  /// <summary>
  /// Creates an empty instance with id 0; no row exists until one of the Init methods runs.
  /// </summary>
  public SqliteReferenceTrack( DatabaseContext database, bool lookUp ) 
  {
    db = database;

    lookUpAlignment = lookUp;
  }

  #endregion

  #region Getter / setter methods

  /// <summary>
  /// The current alignment associated with this reference track. If the alignment is undefined, NULL is returned.
  /// </summary>
  public override Alignment Alignment {
    get
    {
      // Loads lazily only for a positive id; with alignmentId 0 this returns the cached value,
      // normally null.
      if( alignment == null && alignmentId > 0 )
        alignment = db.Factory.GetAlignment( alignmentId );
      return alignment;
    }
    set
    {
      // The link is cleared first, so assigning null, or a value that is not IIdentifiable, stores
      // alignmentId 0.
      alignmentId = 0;
      alignment   = null;

      if( value != null )
      {
        // A non-null alignment replaces the spline track, so the stored spline track is deleted
        // and its id cleared in memory.
        DeleteSplineTrack();

        if( value is IIdentifiable )
        {
          alignmentId = ( ( IIdentifiable )value ).Id;
          alignment   = value;
        }
      }

      using( var command = db.DbManager.Open( true ) )
      {
        // Only the alignmentId column is written here; the hash follows through the AlignmentHash
        // setter below.
        command.CommandText = "UPDATE " + tableName +
                              " SET alignmentId = " + alignmentId + " WHERE id = " + id;

        command.ExecuteNonQuery();
      }

      db.DbManager.Close();

      // Hash is empty without an alignment, otherwise the alignment's stored spline hash, or one
      // computed by CalcAlignmentHash when that is empty; the AlignmentHash setter writes it only
      // when it differs from the field.
      string hash = "";

      if( alignment != null )
      {
        if( !String.IsNullOrEmpty( alignment.AlignmentSplineHash ) )
          hash = alignment.AlignmentSplineHash;
        else
        {
          hash = CalcAlignmentHash( alignment );
        }
      }

      AlignmentHash = hash;
    }
  }

  public override SplineTrack ReferenceSplineTrack 
  {
    get
    {
      // Look it up if nothing is defined
      if( spline == null && splineTrackId != 0 )
        spline = StoredSplineTrack.FindById( splineTrackId, db, lookUpAlignment );

      return spline;
    }
    set
    {
      // The old spline track is always deleted, even when the new value is null. Assigning null
      // therefore removes the spline and writes splineTrackId 0. Reassigning the linked spline
      // track keeps it.
      if( value is IIdentifiable linked && splineTrackId != 0 && linked.Id == splineTrackId )
        return;
      DeleteSplineTrack();

      if( value != null )
      {
        // A new spline track replaces the alignment. That alignment is only deleted when no other
        // track references it, and the link to it is cleared in any case.
        DeleteAlignment();
        alignmentId = 0;
        alignment   = null;

        // A value that is not IIdentifiable still deletes the old spline track and unlinks the
        // alignment, leaving both ids 0.
        if( value is IIdentifiable )
        {
          splineTrackId = ( ( IIdentifiable )value ).Id;
          spline   = value;
        }
      }

      var command = db.DbManager.Open( true );

      try
      {
        // Both ids are written so the row also shows the cleared alignment link; for example, a
        // track with alignmentId 7 given a spline track with Id 12 gets splineTrackId 12 and
        // alignmentId 0.
        command.CommandText = "UPDATE " + tableName +
                              " SET splineTrackId = " + splineTrackId + ", alignmentId = " + alignmentId + " WHERE id = " + id;
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      db.DbManager.Close();
    }
  }

  /// <summary>
  /// Determines if the spline needs to be recalculated or not
  /// </summary>
  public override bool RecalculationNeeded
  {
    get
    {
      // Without a linked alignment, recalculation is needed only when no spline track is linked.
      // With an alignment, its IsSplineOk alone decides: splineTrackId 5 and an alignment whose
      // spline is not OK gives true.
      bool needed = splineTrackId == 0;

      if( alignmentId > 0 )
        needed = !Alignment.IsSplineOk();

      return needed;
    }
  }

  public override string Guid
  {
    set
    {
      // The row is written only when the value changes; the guid goes in as a parameter rather
      // than as text in the statement.
      if( !guid.Equals( value ) )
      {
        guid = value;

        var command = db.DbManager.Open( true );

        try
        {
          command.CommandText = "UPDATE " + tableName +
                                " SET guid = @guid WHERE id = " + id;

          command.Parameters.Add( new SQLiteParameter( "@guid", guid ) );
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
    get
    {
      return guid;
    }
  }

  /// <summary>
  /// The reference points of a reference track.
  /// </summary>
  public override RefPointList RefpointList 
  {
    get
    {
      // While an alignment is linked and loads, the reference points belong to it and the track's
      // own list is ignored.
      if( alignmentId > 0 && Alignment != null )
        return Alignment.RefPoints;

      if( rPointList == null && refPointListId != 0 )
        rPointList = StoredRefPointList.FindById( refPointListId, db, lookUpAlignment );

      return rPointList;
    }
    set
    {
      // The assignment goes to the alignment, and the track's row is left untouched.
      if( alignmentId > 0 && Alignment != null )
      {
        Alignment.RefPoints = value;
        return;
      }

      // A value that is not IIdentifiable, including null, keeps the previous id and cache, so the
      // UPDATE below rewrites the unchanged refPointListId.
      if( value is IIdentifiable )
      {
        refPointListId = ( ( IIdentifiable )value ).Id;
        rPointList   = value;
      }

      var command = db.DbManager.Open( true );

      try
      {
        command.CommandText = "UPDATE " + tableName +
                              " SET refpointListId = " + refPointListId + " WHERE id = " + id;

        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      db.DbManager.Close();
    }
  }

  internal override void Init( Alignment     alignment,
                               SplineTrack   spl,
                               RefPointList  refs,
                               string        guid,
                               string        desc        = "",
                               JalneLinTrackType rSystem  = JalneLinTrackType.Unknown,
                               bool      calc   = true )
  {
    // calc selects ReferenceTrackType value 1, otherwise 0. The copied flag is the inverse of
    // calc, and the section index starts at 0.
    int fv = 0;
    
    if (calc)
      fv = 1;

    var rt = (ReferenceTrackType)fv;
    
    Init( alignment, 
          spl, 
          desc, 
          rSystem,
          rt,
          0,
          guid, 
          refs, 
          !calc );
  }

  /// <summary>
  /// Copies another track into new stored objects: its spline track goes into a new
  /// StoredSplineTrack, and its alignment is rebuilt through the factory with its own copied
  /// spline. The private Init then writes the new row.
  /// </summary>
  public override void Init( ReferenceTrack t, bool calc = true )
  {
    SplineTrack s = null;

    if( t.ReferenceSplineTrack != null )
    {
      s = new StoredSplineTrack( db, lookUpAlignment );

      s.Init( t.ReferenceSplineTrack );
    }

    Alignment a = null;

    if( t.Alignment != null )
    {
      SplineTrack sp = null;

      if( t.Alignment.Spline != null )
      {
        sp = new StoredSplineTrack( db, lookUpAlignment );

        sp.Init( t.Alignment.Spline );
      }

      // Every property of the source alignment is handed over; the source's reference point list
      // is passed as it is and only linked later if it is IIdentifiable.
      a = db.Factory.GetAlignment();
      a.Init( t.Alignment.Name,
              t.Alignment.Axis,
              t.Alignment.Chainage,
              t.Alignment.VerticalAlignment,
              t.Alignment.Cant,
              t.Alignment.RefPoints,
              null,
              t.Alignment.Precamber,
              t.Alignment.GaugeExtension,
              t.Alignment.DesignSpeedList,
              t.Alignment.HeightPosReferenceList,
              t.Alignment.VertAlignRefersToChainageline,
              t.Alignment.CantAlignRefersToChainageline,
              t.Alignment.GaugeExtRefersToChainageline,
              t.Alignment.PrecamberRefersToChainageline,
              t.Alignment.IndirectCalculation,
              t.Alignment.CalculationPerpendicularToVertAlign,
              t.Alignment.CalculationPerpendicularToCantAlign,
              t.Alignment.FieldSide,
              t.Alignment.RailHeightOffset,
              sp,
              false);
    }

    Init( a,
          s,
          t.RefpointList,
          t.Guid,
          t.Description,
          t.ReferenceSystem,
          calc );
  }


  private void Init( Alignment            a,
                     SplineTrack          spl,
                     string               desc,
                     JalneLinTrackType     rs,
                     ReferenceTrackType   refType,
                     int                  fieldVal,
                     string               gd,
                     RefPointList         p,
                     bool                 copy         = false
  )
  {
    // The copy flag is stored as 0 or 1 in the copied column.
    var copy1 = copy ? 1 : 0;

    // Initialize a new database entry
    alignmentId             = 0;
    alignmentHash           = "";
    splineTrackId           = 0;
    spline                  = null;
    description             = desc;
    referenceSystem         = rs;
    refPointListId          = 0;
    initRefPointList        = null;
    guid                    = gd;
    fieldValid              = fieldVal;
    refTypeId               = refType;
    // The change time is the current local time, stored through TimestampConverter.ToLongDB.
    changes                 = DateTime.Now;
    updateFlag              = InitialUpdateFlag();

    // Only IIdentifiable objects are linked; anything else leaves its id 0. Unlike the setters,
    // Init can link an alignment and a spline track at the same time.
    if( a != null )
    {
      if (a is IIdentifiable)
      {
        alignmentId = ( ( IIdentifiable)a ).Id;
        alignment   = a;
        
        // When the alignment has no stored spline hash, it is computed here with the alignment's
        // CalcSplineHash, whereas the Alignment setter uses CalcAlignmentHash.
        if( !String.IsNullOrEmpty( alignment.AlignmentSplineHash ) )
          alignmentHash = alignment.AlignmentSplineHash;
        else
          alignmentHash = alignment.CalcSplineHash();
      }
    }

    if( spl != null )
    {
      if( spl is IIdentifiable )
      {
        splineTrackId      = ( ( IIdentifiable )spl ).Id;
        spline        = spl;
      }
    }

    // The list is kept in initRefPointList. RefpointList later loads its own copy through
    // refPointListId.
    if( p != null )
      if( p is IIdentifiable )
      {
        refPointListId = ( ( IIdentifiable )p ).Id;
        initRefPointList   = p;
      }

    // Write into DB and obtain new id if necessary
    var command = db.DbManager.Open( true );

    try
    {
      // The VALUES list must match the column list one-to-one and in order. Any column added there
      // needs a value added here.
      command.CommandText = "INSERT OR REPLACE INTO " + tableName + "( " +
                            "splineTrackId, alignmentId, alignmentHash, description, referenceSystem, refTypeId, " +
                            "fieldValid, guid, refpointListId, changes, copied, updateFlag) " +
                            "VALUES( " + splineTrackId + ", " + alignmentId + ", @alignmentHash, @description, " +
                            Convert.ToInt32( referenceSystem ) + ", " + Convert.ToInt32( refTypeId ) + ", " + fieldValid + ", @guid, " +
                            refPointListId + ", " + AlneLor.Conversions.TimestampConverter.ToLongDB( changes ) + ", " +
                            copy1 + ", " + updateFlag + ")";
      command.Parameters.Add( new SQLiteParameter( "@alignmentHash", alignmentHash ) );
      command.Parameters.Add( new SQLiteParameter( "@description", description ) );
      command.Parameters.Add( new SQLiteParameter( "@guid", guid ) );

      // The id is read back only when the statement affected a row; last_insert_rowid returns the
      // rowid of the latest insert on this connection.
      if( command.ExecuteNonQuery() != 0 )
      {
        command.CommandText = "SELECT last_insert_rowid() FROM " + tableName + StringTable.pao( 190095 );
        id                                  = Convert.ToInt32( command.ExecuteScalar() );
      }
    }
    finally
    {
      command.Dispose();
    }

    db.DbManager.Close();
  }

  /// <summary>
  /// Computes the hash through AlignmentHash.CalcAlignmentHashNoRef.
  /// </summary>
  private string CalcAlignmentHash( Alignment lalAlignment )
  {
    return AlneLor.Data.Common.Misc.AlignmentHash.CalcAlignmentHashNoRef( lalAlignment );
  }

  public override string AlignmentHash
  {
    get
    {
      // With a linked alignment that loads, its AlignmentSplineHash is returned even when empty;
      // the stored field is used otherwise.
      if( alignmentId > 0 )
        if( Alignment != null )
          return Alignment.AlignmentSplineHash;
      
      return alignmentHash;
    }

    set
    {
      // The comparison uses the field rather than the getter, so with a linked alignment the write
      // depends on the track's own stored copy.
      if( value != alignmentHash )
      {
        alignmentHash = value;

        var command = db.DbManager.Open( true );

        try
        {
          command.CommandText = "UPDATE " + tableName + " SET alignmentHash = @alignmentHash WHERE id = " + id;
          command.Parameters.Add(new SQLiteParameter("@alignmentHash", alignmentHash));
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
  }

  public override string Description
  {
    get { return description; }
    set
    {
      // Writes only on a change, passing the text as a parameter.
      if( !description.Equals( value ) )
      {
        description = value;

        var command = db.DbManager.Open( true );

        try
        {
          command.CommandText = "UPDATE " + tableName + " SET description = @description WHERE id = " + id;
          
          command.Parameters.Add( new SQLiteParameter( "@description", description ) );
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
  }

  public override JalneLinTrackType ReferenceSystem
  {
    get { return referenceSystem; }
    set
    {
      if( referenceSystem != value )
      {
        referenceSystem = value;

        var command = db.DbManager.Open( true );

        try
        {
          // The enum is stored as its integer value, which FromReader turns back into the enum.
          command.CommandText = "UPDATE " + tableName + " SET referenceSystem = " +
                                Convert.ToInt32( referenceSystem ) + " WHERE id = " + id;
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
  }

  public override ReferenceTrackType RefTrackType
  {
    get { return refTypeId; }
    set
    {
      // Stored as the enum's integer value, read back from column 5 by FromReader.
      if( !refTypeId.Equals( value ) )
      {
        refTypeId = value;

        var command = db.DbManager.Open( true );

        try
        {
          command.CommandText = "UPDATE " + tableName + " SET " + "refTypeId = " +
                                Convert.ToInt32( refTypeId ) + " WHERE id = " + id;
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Exposes fieldValid and writes that column only when the value changes.
  /// </summary>
  internal override int SectionIndex
  {
    get
    {
      return fieldValid;
    }
    set
    {
      if( fieldValid != value )
      {
        fieldValid = value;

        var command = db.DbManager.Open( true );

        try
        {
          command.CommandText = "UPDATE " + tableName + " SET " + "fieldValid = " +
                                fieldValid + " WHERE id = " + id;
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }

        db.DbManager.Close();
      }
    }
  }

  #endregion

  #region Delete methods

  /// <summary>
  /// Removes the stored spline track and clears the id and cache in every case. The track's own row
  /// is not updated here.
  /// </summary>
  private void DeleteSplineTrack()
  {
    if( splineTrackId != 0 )
    {
      // The getter loads the spline track from splineTrackId if it is not cached yet, so spline is
      // set before Delete is called on it.
      if( ReferenceSplineTrack != null )
        spline.Delete();
    }

    splineTrackId = 0;
    spline = null;
  }

  /// <summary>
  /// Deletes the linked alignment only when CountAlignmentReferences returns 0 or 1. A result of 2
  /// leaves the alignment and the link in place, which the ReferenceSplineTrack setter then clears
  /// itself.
  /// </summary>
  private void DeleteAlignment()
  {
    if( alignmentId == 0 )
      return;

    if( CountAlignmentReferences() > 1 )
      return;

    if( Alignment == null )
      return;

    Alignment.Delete();
    alignmentId = 0;
    alignment = null;
  }

  /// <summary>
  /// Same rules as DeleteAlignment, but calls DeleteAll on the alignment.
  /// </summary>
  private void DeleteAlignmentAll()
  {
    if( alignmentId == 0 )
      return;

    if( CountAlignmentReferences() > 1 )
      return;

    if( Alignment == null )
      return;

    Alignment.DeleteAll();
    alignmentId = 0;
    alignment = null;
  }

  /// <summary>
  /// Returns 0 without any query when alignmentId is not positive; otherwise returns the scalar
  /// from a query built with tableName and alignmentId.
  /// </summary>
  private int CountAlignmentReferences()
  {
    int count = 0;

    if( alignmentId > 0 )
    {
      var command = db.DbManager.Open( true );

      try
      {
        command.CommandText = StringTable.pao( 190383 ) + tableName + StringTable.pao( 190393 ) + alignmentId +
                              StringTable.pao( 190414 );
        count = Convert.ToInt32( command.ExecuteScalar() );
      }
      finally
      {
        command.Dispose();
      }

      db.DbManager.Close();
    }

    return count;
  }

  /// <summary>
  /// Order: spline track, then the alignment if not shared, then the track's row. id is reset to 0
  /// afterwards, which Equals and GetHashCode then see.
  /// </summary>
  public override void Delete()
  {
    DeleteSplineTrack();
    
    DeleteAlignment();

    var command = db.DbManager.Open( true );

    try
    {
      command.CommandText = "DELETE FROM " + tableName + " WHERE id = " + id + StringTable.pao( 190133 );
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }

    db.DbManager.Close();

    id = 0;
  }

  /// <summary>
  /// Like Delete, but removes an unshared alignment through its DeleteAll.
  /// </summary>
  public override void DeleteAll()
  {
    DeleteSplineTrack();
    
    DeleteAlignmentAll();

    var command = db.DbManager.Open( true );

    try
    {
      command.CommandText = "DELETE FROM " + tableName + " WHERE id = " + id + StringTable.pao( 190170 );
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }

    db.DbManager.Close();

    id = 0;
  }

  /// <summary>
  /// The id of the object. The id will be updated automatically after a save operation.
  /// </summary>
  public int Id
  {
    get { return id; }
  }
  #endregion

  /// <summary>
  /// Determines if two objects are equal.
  /// </summary>
  public override bool Equals( object obj )
  {
    // Equality rests on the row id alone, so two instances holding id 0 compare equal.
    var refTrk = obj as SqliteReferenceTrack;
    
    return refTrk != null && refTrk.Id == id;
  }

  public override int GetHashCode()
  {
    // Uses the row id so that equal instances give equal hash codes.
    return id;
  }

  private void SetUpdateFlag( int flag )
  {
    updateFlag = flag;
  }

  private int InitialUpdateFlag()
  {
    return 0;
  }

  public static SqliteReferenceTrack FindById( int trackId, DatabaseContext db, bool lookUp )
  {
    SqliteReferenceTrack c = null;

    // Ids of 0 or less return null without opening a command.
    if( trackId > 0 )
    {
      var command = db.DbManager.Open( true );
      
      try
      {
        command.CommandText = "SELECT " + SelectPrefix() + StringTable.pao( 190191 ) + trackId;

        try
        {
          using ( var reader = command.ExecuteReader() )
          {
            // Only the first row is used; an empty result returns null.
            if( reader.Read() )
            {
              c = FromReader( reader, db, lookUp );
            }
          }
        }
        catch ( Exception )
        {
          // On a read failure the manager is marked for rollback and closed before rethrowing. The
          // finally still disposes the command, but the Close after it is skipped.
          db.DbManager.RollBack = true;
          db.DbManager.Close();
          throw;
        }
      }
      finally
      {
        command.Dispose();
      }

      db.DbManager.Close();
    }
    
    return c;
  }

  public static string SelectPrefix()
  {
    // Every column carries the alias a, so the SQL that follows this text must define that alias.
    // FromReader depends on this column order.
    return "a.id, a.splineTrackId, a.alignmentId, a.alignmentHash, a.guid, a.refTypeId, a.referenceSystem, " +
           "a.fieldValid, a.description, a.refpointListId, a.changes, a.copied, a.updateFlag";
  }

  public static SqliteReferenceTrack FromReader( System.Data.Common.DbDataReader rd, 
                                                 DatabaseContext db,
                                                 bool lookUp )
  {
    // A null reader gives null.
    if( rd != null )
    {
      // Columns 6 and 5 hold the reference system and the track type as integers and are turned
      // back into enums.
      var rs = (JalneLinTrackType)Enum.ToObject(typeof(JalneLinTrackType),
                                              rd.GetInt32(6));
      var t = (ReferenceTrackType)Enum.ToObject(typeof(ReferenceTrackType),
                                                rd.GetInt32(5));

      // Columns are read by position from SelectPrefix order. Reordering SelectPrefix changes every
      // index here.
      return new SqliteReferenceTrack(rd.GetInt32(0),  // id
                                      rd.GetInt32(1),   // splineTrackId
                                      rd.GetInt32( 2 ), // alignmentId
                                      rd.GetString( 3 ), // alignmentHash
                                      rd.GetString( 8 ), // description
                                      rs, // referenceSystem
                                      t, // referenceType
                                      rd.GetInt32( 7 ), // fieldValid
                                      rd.GetString( 4 ), // guid
                                      rd.GetInt32( 9 ), // refpointListId
                                      AlneLor.Conversions.TimestampConverter.ConvertTimeStamp( rd.GetInt64( 10 ) ),
                                      rd.GetInt32( 11 ), // copied
                                      rd.GetInt32( 12 ),  // updateFlag
                                      db,
                                      lookUp );
    }
    
    return null;
  }
} // end of class
