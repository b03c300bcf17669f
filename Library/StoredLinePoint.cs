using System;
using System.Linq;
using System.Data.Common;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Conversions;
using AlneLor.TalvoDor.Constants;
using AlneLor.Data.Undo.Ado;
using System.Data.SQLite;

internal class StoredLinePoint : ResultLinePoint, IPointWeight
{
  protected int recordId;
  protected int resultLineId;
  protected int stationId;
  protected string lineName;
  private DatabaseContext context;
  protected string name;
  protected double east;
  protected double north;
  protected double elevation;
  protected string tableName;
  private DbStation m_Station;
  protected DbLinePoint measurePoint;
  protected int measurePointId;
  protected bool undoEnabled;
  protected DbUndoStack undoStack;

  /// <summary>
  /// Constructs an empty linepoint.
  /// </summary>
  public StoredLinePoint(bool DoUndoStack, DatabaseContext Sql)
  {
    context = Sql;
    // Init runs before the other constructors copy their values, so they overwrite its defaults.
    // tableName must be set here before any SQL is built.
    Init();
    undoEnabled = DoUndoStack;
    undoStack = null;
    if ( undoEnabled == true)
      undoStack = new DbUndoStack(context.DbManager);
  }
  /// <summary>
  ///  Constructs a linepoint from a database result.
  /// </summary>
  public StoredLinePoint(int Id, bool DoUndoStack, DatabaseContext Sql): this(DoUndoStack,Sql)
  {
    // If Id has no row, the point stays unsaved with recordId 0.
    GetInfoFromDb(Id);
  }
  /// <summary>
  /// Constructs a LinePoint from a database result
  /// </summary>
  public StoredLinePoint(
    int Id, int LineId, int StationId, string Name, string StationName, string LineName, 
    double InternalChainage, double GlobalChainage, bool Deleted, 
    double EdmDistance, double East, double North, double Elevation, double EastCorr,
    double NorthCorr, double ElevationCorr, double Azimuth, bool Corrected, int Line_Id, 
    int LinePointId, bool Used, bool DoUndoStack, DatabaseContext Sql) :
    this(DoUndoStack, Sql)
  {
    // This constructor trusts the values it is given and does not read from or write to the
    // database.
    recordId = Id;
    resultLineId = LineId;
    stationId = StationId;
    name = Name;
    lineName = LineName;
    m_InternalChainage = InternalChainage;
    m_GlobalChainage = GlobalChainage;
    m_Deleted = Deleted;
    m_EdmDistance = EdmDistance;
    east = East;
    north = North;
    elevation = Elevation;
    m_EastCorr = EastCorr;
    m_NorthCorr = NorthCorr;
    m_ElevationCorr = ElevationCorr;
    m_Azimuth = Azimuth;
    m_Corrected = Corrected;
    m_LineId = Line_Id;
    measurePointId = LinePointId;
    m_Used = Used;  
  }
  /// <summary>
  /// initialization of a empty linepoint
  /// </summary>
  private void Init()
  {
    recordId = 0;
    stationId = 0;
    lineName = "";
    tableName = "ResultLinePoint";
    m_Station = null;
    measurePoint = null;
  }

  /// <summary>
  /// Initialize linepoint from database
  /// </summary>
  private void GetInfoFromDb(int Id)
  {
    using (DbCommand Cmd = context.DbManager.Open(true))
    {
      // Column order here fixes the reader indexes below. Index 4 (StationName) is read by
      // nothing, and HA_Meas, VA_Meas and SlopeDistCalc hold east, north and elevation. Reorder
      // the list and the indexes together.
      Cmd.CommandText =
        "SELECT " +
          "Used, " +
          "ResultLine_Id, " +
          "Station_Id, " +
          "Name, " +
          "StationName, " +
          "LineName, " +
          "InternalChainage, " +
          "GlobalChainage, " +
          "Deleted, " +
          "EdmDistance, " +
          "HA_Meas, " +
          "VA_Meas, " +
          "SlopeDistCalc, " +
          "EastCorrection, " +
          "NorthCorrection, " +
          "ElevationCorrection, " +
          "Azimuth, " +
          "Corrected, " +
          "Line_Id, " +
          "LinePoint_Id " +
          "FROM " + tableName + " WHERE CylenixId=" + Id.ToString() + ";";
      using (DbDataReader Rd = Cmd.ExecuteReader())
      {
        // When no row has this CylenixId, every field keeps its Init value, so recordId stays 0 and
        // IsSaved is false.
        if (Rd.Read())
        {
          recordId = Id;
          m_Used = Rd.GetInt32(0) != 0;
          resultLineId = Rd.GetInt32(1);
          stationId = Rd.GetInt32(2);
          name = Rd.GetString(3);
          lineName = Rd.GetString(5);
          m_InternalChainage = Rd.GetDouble(6);
          m_GlobalChainage = Rd.GetDouble(7);
          m_Deleted = Convert.ToBoolean(Rd.GetInt32(8));
          m_EdmDistance = Rd.GetDouble(9);
          // HA_Meas holds the easting, as in the East setter and the INSERT in Init.
          east = Rd.GetDouble(10);
          // VA_Meas holds the northing, as in the North setter.
          north = Rd.GetDouble(11);
          // SlopeDistCalc holds the elevation, as in the Elevation setter.
          elevation = Rd.GetDouble(12);
          m_EastCorr = Rd.GetDouble(13);
          m_NorthCorr = Rd.GetDouble(14);
          m_ElevationCorr = Rd.GetDouble(15);
          m_Azimuth = Rd.GetDouble(16);
          m_Corrected = Convert.ToBoolean(Rd.GetInt32(17));
          m_LineId = Rd.GetInt32(18);
          measurePointId = Rd.GetInt32(19);
        }
      }
    }
    // Close is called after the using block has disposed the command, matching the Open(true)
    // above. Every method in this class follows this Open/dispose/Close order.
    context.DbManager.Close();
  }//Initialization


  /// <summary>
  /// Will create a new database entry for the linepoint from a linemeaspoint
  /// </summary>
  public override void Init(ResultLine ResLine, LineMeasurePoint LinePoint, double EdmDistance, 
                            double InternalChainage, double GlobalChainage, 
                            double East, double North, double Elevation, 
                            double EastCorr, double NorthCorr, double ElevationCorr, double Azimut,
                            bool Corrected, int LineId, bool Deleted, bool Used)
  {
    using (DbCommand Cmd = context.DbManager.Open(true))
    {
      // Reset first, so a LinePoint that is not a DbLinePoint is stored with station 0, empty
      // names and LinePoint_Id 0.
      resultLineId = stationId = 0;
      lineName = name = "";
      int LplId = 0;
      DbResultLine Line = ResLine as DbResultLine;
      if (Line != null)
      {
        resultLineId = Line.Id;
      }
      DbLinePoint Lmp = LinePoint as DbLinePoint;
      DbLinePoint linePnt;
      if (Lmp != null)
      {
        // The row stores a copy of the measured point made for this result line, and that copy is
        // cached as measurePoint. StationId comes from the original point's LineId.
        linePnt = Lmp.CreateCopy(Line);
        stationId = Lmp.LineId;
        measurePoint = linePnt;
        lineName = measurePoint.LineName;
        name = measurePoint.Name;
        LplId = measurePoint.Id;
      }

      TimestampConverter.ToDB(LinePoint.Date);

      Cmd.CommandText =
        "INSERT INTO " + tableName + " (Name,Code,LineName,Used,ResultLine_Id,Station_Id," +
          "InternalChainage,GlobalChainage,Deleted,EdmDistance,HA_Meas,VA_Meas,SlopeDistCalc," +
          "EastCorrection,NorthCorrection,ElevationCorrection," +
          "Azimuth,Corrected,Line_Id,LinePoint_Id)" +
        "VALUES (@Name,@Code,@LineName," + Convert.ToInt32(Used).ToString() + "," + resultLineId.ToString() + "," +
          stationId.ToString() + "," +
          InternalChainage.ToString(context.NumberFormat) + "," +
          GlobalChainage.ToString(context.NumberFormat) + "," +
          Convert.ToInt32(Deleted).ToString() + "," +
          EdmDistance.ToString(context.NumberFormat) + "," +
          East.ToString(context.NumberFormat) + "," +
          North.ToString(context.NumberFormat) + "," +
          Elevation.ToString(context.NumberFormat) + "," +
          EastCorr.ToString(context.NumberFormat) + "," +
          NorthCorr.ToString(context.NumberFormat) + "," +
          ElevationCorr.ToString(context.NumberFormat) + "," +
          Azimut.ToString(context.NumberFormat) + "," +
          Convert.ToInt32(Corrected).ToString() + "," +
          LineId.ToString() + "," +
          LplId.ToString() + ");";
      // Only the three text columns are bound as parameters. All other values are placed directly
      // into the SQL text.
      Cmd.Parameters.Add(new SQLiteParameter("@Name", name));
      Cmd.Parameters.Add(new SQLiteParameter("@Code", LinePoint.Code));
      Cmd.Parameters.Add(new SQLiteParameter("@LineName", lineName));
      // The in-memory fields are set only when the insert reports an affected row. When it does
      // not, recordId keeps its old value and the fields keep theirs.
      if (Cmd.ExecuteNonQuery() != 0)
      {
        // After a successful insert, the highest CylenixId in the table is taken as the id of the row
        // just written.
        Cmd.CommandText =
          "SELECT CylenixId FROM " + tableName + " ORDER BY CylenixId DESC LIMIT 1";
        recordId = Convert.ToInt32(Cmd.ExecuteScalar());

        m_EdmDistance = EdmDistance;
        m_InternalChainage = InternalChainage;
        m_GlobalChainage = GlobalChainage;
        east = East;
        north = North;
        elevation = Elevation;
        m_Azimuth = Azimut;
        m_EastCorr = EastCorr;
        m_NorthCorr = NorthCorr;
        m_ElevationCorr = ElevationCorr;
        m_Deleted = Deleted;
        m_Used = Used;
        m_Corrected = Corrected;
        m_LineId = LineId;
      }
    }
    context.DbManager.Close();
  }//Init

  /// <summary>
  /// Gets and caches the station of the linepoint
  /// </summary>
  public override AlneLor.Data.CylenixRec.Station Station
  {
    get
    {
      // The station is loaded once on first use and then cached. A station that is not valid is
      // returned as null, and stays cached.
      if (m_Station == null)
      {
        m_Station = DbStation.FindById(stationId, context);
      }
      if (m_Station.IsValid)
      {
        return m_Station;
      }
      return null;
    }
  }//Station

  /// <summary>
  /// Gets the linename to the linepoint
  /// </summary>
  public override string LineName
  {
    get
    {
      return lineName;
    }
  }//Property LineName

  /// <summary>
  /// Gets and sets the Name of a linepoint
  /// </summary>
  public override string Name 
  {
    get { return name; }
    // Name changes only the field in memory. Nothing is written to the database and no undo entry
    // is pushed.
    set 
    {
      name = value;
    }
  }//Property Name

  /// <summary>
  /// Gets and sets the InternalChainage of a linepoint
  /// </summary>
  public override double InternalChainage
  {
    get { return m_InternalChainage; }

    set
    {
      // Values.IsEqual decides when the value counts as unchanged. In that case no undo entry is
      // pushed and no database write happens. All numeric setters below follow this rule.
      if (Values.IsEqual(value,m_InternalChainage))
        return;

      // The undo entry must be built before the field is overwritten, because it restores the old
      // value. For example, changing 12.5 to 13.0 pushes "SET InternalChainage = 12.5". Every
      // setter keeps this push-then-assign order.
      if (undoEnabled)
      {
        int LplId = recordId;
        // The undo entry is a complete SQL statement tied to this record's CylenixId. If recordId is
        // 0 when the setter runs, the statement matches no row.
        undoStack.PushBack("UPDATE " + tableName + " SET InternalChainage = " + m_InternalChainage.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + LplId.ToString());
      }
      m_InternalChainage = value;
      // The field is already changed before the UPDATE runs. If the write throws, memory and the
      // database disagree.
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
          "UPDATE " + tableName + " SET InternalChainage = " + m_InternalChainage.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property InternalChainage

  /// <summary>
  /// Gets and sets the GlobalChainage of a linepoint
  /// </summary>
  public override double GlobalChainage
  {
    get { return m_GlobalChainage; }

    set
    {
      if (Values.IsEqual(value, m_GlobalChainage))
        return;

      if (undoEnabled)
      {
        int LplId = recordId;
        undoStack.PushBack("UPDATE " + tableName + " SET GlobalChainage = " + m_GlobalChainage.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + LplId.ToString());
      }
      m_GlobalChainage = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
          "UPDATE " + tableName + " SET GlobalChainage = " + m_GlobalChainage.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property GlobalChainage

  /// <summary>
  /// Gets and Sets the edmdistance of a linepoint
  /// </summary>
  public override double EdmDistance
  {
    get { return m_EdmDistance; }

    set
    {
      if (Values.IsEqual(value, m_EdmDistance))
        return;

      if (undoEnabled)
      {
        int LplId = recordId;
        undoStack.PushBack("UPDATE " + tableName + " SET EdmDistance = " + m_EdmDistance.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + LplId.ToString());
      }
      m_EdmDistance = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
          "UPDATE " + tableName + " SET EdmDistance = " + m_EdmDistance.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property EdmDistance

  /// <summary>
  /// Gets and sets the state of the linepoint.
  /// </summary>
  public override bool Deleted
  {
    get { return m_Deleted; }
    set 
    {
      // Booleans are compared exactly and stored as 0 or 1, both in the row and in the undo entry.
      if (value == m_Deleted)
        return;

      if (undoEnabled)
      {
        // This only sets the Deleted flag. The row stays in the table. Delete() removes the row.
        undoStack.PushBack("UPDATE " + tableName + " SET Deleted = " +  Convert.ToInt32(m_Deleted).ToString() +
          " WHERE CylenixId = " + recordId.ToString()); 
      }
      m_Deleted = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText = "UPDATE " + tableName + " SET Deleted = " + Convert.ToInt32(m_Deleted).ToString() +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Deleted

  /// <summary>
  /// Gets and sets the northing of the linepoint
  /// </summary>
  public override double North
  {
    get { return north; }

    set
    {
      if (Values.IsEqual(value, north))
        return;
      if (undoEnabled)
      {
        // North is stored in the VA_Meas column. The undo entry and the update must name the same
        // column as GetInfoFromDb.
        undoStack.PushBack("UPDATE " + tableName + " SET VA_Meas = " +
          north.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      north = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET VA_Meas = " +
                  north.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property North

  /// <summary>
  /// Gets and sets the easting of the linepoint
  /// </summary>
  public override double East
  {
    get { return east; }

    set
    {
      if (Values.IsEqual(value, east))
        return;
      if (undoEnabled)
      {
        // East is stored in the HA_Meas column.
        undoStack.PushBack("UPDATE " + tableName + " SET HA_Meas = " +
          east.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      east = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET HA_Meas = " +
                  east.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property East

  /// <summary>
  /// Gets and sets the elevation of the linepoint
  /// </summary>
  public override double Elevation
  {
    get { return elevation; }

    set
    {
      if (Values.IsEqual(value, elevation))
        return;
      if (undoEnabled)
      {
        // Elevation is stored in the SlopeDistCalc column.
        undoStack.PushBack("UPDATE " + tableName + " SET SlopeDistCalc = " +
          elevation.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      elevation = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET SlopeDistCalc = " +
                  elevation.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Elevation

  /// <summary>
  /// Gets and sets the east correction of the linepoint
  /// </summary>
  public override double EastCorrected
  {
    get { return m_EastCorr; }

    set
    {
      if (Values.IsEqual(value, m_EastCorr))
        return;
      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET EastCorrection = " +
          m_EastCorr.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      m_EastCorr = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET EastCorrection = " +
                  m_EastCorr.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property EastCorrected

  /// <summary>
  /// Gets and sets the north correction of the linepoint
  /// </summary>
  public override double NorthCorrected
  {
    get { return m_NorthCorr; }

    set
    {
      if (Values.IsEqual(value, m_NorthCorr))
        return;
      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET NorthCorrection = " +
          m_NorthCorr.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      m_NorthCorr = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET NorthCorrection = " +
                  m_NorthCorr.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();

    }
  }//Property NorthCorrected

  /// <summary>
  /// Gets and sets the elevation correction of the linepoint
  /// </summary>
  public override double ElevationCorrected
  {
    get { return m_ElevationCorr; }

    set
    {
      if (Values.IsEqual(value, m_ElevationCorr))
        return;
      if (undoEnabled)
      {
        int LplId = recordId;
        undoStack.PushBack("UPDATE " + tableName + " SET ElevationCorrection = " +
          m_ElevationCorr.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + LplId.ToString());
      }
      m_ElevationCorr = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET ElevationCorrection = " +
                  m_ElevationCorr.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property ElevationCorrected

  /// <summary>
  /// Gets and sets the azimuth of the linepoint
  /// </summary>
  public override double Azimuth
  {
    get { return m_Azimuth; }

    set
    {
      if (Values.IsEqual(value, m_Azimuth))
        return;
      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET Azimuth = " +
          m_Azimuth.ToString(context.NumberFormat) +
          " WHERE CylenixId = " + recordId.ToString());
      }
      m_Azimuth = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
                  "UPDATE " + tableName + " SET Azimuth = " +
                  m_Azimuth.ToString(context.NumberFormat) +
                  " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Azimuth

  /// <summary>
  /// Gets and sets the Line_id to the linepoint
  /// </summary>
  public override int LineId
  {
    get { return m_LineId; }
    set
    {
      // Line ids are compared exactly, with no tolerance.
      if (value == m_LineId)
        return;

      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET Line_Id = " + m_LineId.ToString()
          + " WHERE CylenixId = " + recordId.ToString());
      }
      m_LineId = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText =
          "UPDATE " + tableName + " SET Line_Id = " + m_LineId.ToString() +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Line_Id

  /// <summary>
  /// Gets and Sets Corrected Parameter
  /// </summary>
  public override bool Corrected
  {
    get { return m_Corrected; }
    set 
    {
      if (value == m_Corrected)
        return;
      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET Corrected = " + Convert.ToInt32(m_Corrected).ToString()
          + " WHERE CylenixId = " + recordId.ToString());
      }
      m_Corrected = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText = 
          "UPDATE " + tableName + " SET Corrected = " + Convert.ToInt32(m_Corrected).ToString() +
          " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Corrected

  /// <summary>
  /// Gets and Sets Used Parameter
  /// </summary>
  public override bool Used
  {
    get { return m_Used; }
    set 
    {
      if (value == m_Used)
        return;
      if (undoEnabled)
      {
        undoStack.PushBack("UPDATE " + tableName + " SET Used = " + Convert.ToInt32(m_Used).ToString()
          + " WHERE CylenixId = " + recordId.ToString());
      }
      m_Used = value;
      using (DbCommand Cmd = context.DbManager.Open(true))
      {
        Cmd.CommandText = "UPDATE " + tableName + " SET Used = " + Convert.ToInt32(m_Used).ToString()
            + " WHERE CylenixId = " + recordId.ToString();
        Cmd.ExecuteNonQuery();
      }
      context.DbManager.Close();
    }
  }//Property Used    


  /// <summary>
  /// Gets and caches the linemeasurpoint for this linepoint
  /// </summary>
  public override LineMeasurePoint LineMeasPoint
  {
    get
    {
      // The measured point is loaded once from measurePointId and cached. If it has no saved row,
      // this returns null.
      if (measurePoint == null)
      {
        measurePoint = DbLinePoint.LoadById(measurePointId, context, undoEnabled);
      }
      if (measurePoint.IsSaved)
        return measurePoint;
      return null;
    }
  }//Linemeaspoint

  /// <summary>
  /// Deletes the linepoint
  /// </summary>
  public override void Delete()
  {
    // The row is removed by CylenixId, and recordId is reset to 0 only when the delete succeeds, so
    // IsSaved then reports false.
    using (DbCommand Cmd = context.DbManager.Open(true))
    {
      try
      {
        Cmd.CommandText = "DELETE FROM " + tableName + " WHERE CylenixId = " + recordId.ToString() + ";";
        Cmd.ExecuteNonQuery();
        recordId = 0;
      }
      catch (Exception)
      {
        // On failure the manager is marked for rollback and closed here, before the exception is
        // rethrown. The Close after the using block is then skipped.
        context.DbManager.RollBack = true;
        context.DbManager.Close();
        throw;
      }
    }
    context.DbManager.Close();
  }//Delete

  /// <summary>
  /// Gets the Undo container 
  /// </summary>
  public override AlneLor.Undo.IUndoContainer UndoContainer
  {
    get { return undoStack; }
  }

  /// <summary>
  /// Gets the id of the linepoint
  /// </summary>
  public int Id
  {
    get { return recordId; }
  }

  /// <summary>
  /// Checks if this linepoint is stored in the database
  /// </summary>
  public bool IsSaved
  {
    // Ids above 0 mean a stored row. 0 is the unsaved state set by Init and by Delete.
    get { return recordId > 0; }
  }

  /// <summary>
  /// Compares to linepoints if they are equal
  /// </summary>
  public override bool Equals(object Obj)
  {
    // Two points are equal when their CylenixIds match, so any two unsaved points (id 0) compare
    // equal.
    return Obj is StoredLinePoint && ((StoredLinePoint)Obj).Id == recordId;
  }

  /// <summary>
  /// Gets the station id
  /// </summary>
  /// <summary>The station id, by which the record data finds the station.</summary>
  public int Weight => StationId;

  public int StationId
  {
    get { return stationId; }
  }

  /// <summary>
  /// Returns a hashcode 
  /// </summary>
  public override int GetHashCode()
  {
    // Combines id, line id and station id with the multiplier 29. For example, ids 1, 2, 3 give
    // (1*29+2)*29+3 = 902.
    return (recordId.GetHashCode() * 29 + m_LineId.GetHashCode()) * 29 + stationId.GetHashCode();
  }

}
