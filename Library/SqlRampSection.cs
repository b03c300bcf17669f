/*
 * Holds one ramp section row and keeps its name and sort index in step with the database through
 * the shared DatabaseContext, using the same open, run, dispose, close cycle per operation as
 * SqlRampPoint. A section gets its row from Init, which goes through CreateRecord, or is built
 * from known values by the full constructor. RampPoints queries the section's points on every read
 * and wraps each row in a new SqlRampPoint carrying this section's context, undo flag and
 * projectId. Delete runs its two commands in a fixed order on one command object.
 */
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Undo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

/// <inheritdoc cref="CylenixTampProjectBase"/>
internal class SqlRampSection : CylenixTampProjectBase, IIdentifiable
{
    /// <summary>
    /// 0 until CreateRecord stores the scalar result; every command and each loaded point's
    /// parentId uses it.
    /// </summary>
    private int id;
    public int Id { get { return id; } }

    private int projectId;
  internal int ProjectId
  {
    get { return projectId; }
  }


  protected bool undoEnabled;

    protected DbUndoStack undoStack;
    /// <summary>
    /// Replaced by InitDefaults during construction before any command is built.
    /// </summary>
    protected string tableName = StringTable.pao(127290);
    private DatabaseContext database;

  protected string sectionName;
  
  /// <summary>
  /// Written into SQL text as an integer; 0 for an instance built by the first constructor.
  /// </summary>
  protected int sortIndex;

  public SqlRampSection(DatabaseContext Parent, bool tmpUndo) : base()
  {
    undoEnabled = tmpUndo;
    database = Parent;
    undoStack = null;
    if (undoEnabled)
      undoStack = new DbUndoStack(database.DbManager);
    InitDefaults();
  }

  /// <summary>
  /// Wraps an existing row without running any command; the Code argument becomes the section name.
  /// </summary>
  public SqlRampSection(int Id, int ParentId, string Code, int index, DatabaseContext Parent, bool tmpUndo) : this(Parent, tmpUndo)
  {
    id = Id;
    projectId = ParentId;
    sectionName = Code;
    sortIndex = index;
  }

  private void InitDefaults()
  {
    this.id = 0;
    sectionName = "";
    tableName = StringTable.pao(127285);
  }

  private void CreateRecord(CylenixTampProject Parent, string Code, int index)
  {
    // The name is normalised by DataChecker.CreateValidName; index is stored as given.
    sectionName = DataChecker.CreateValidName(Code);
    sortIndex = index;

    // определим Id родителя
    IIdentifiable localParent = Parent as IIdentifiable;
    // If Parent is not IIdentifiable, projectId keeps its current value.
    if (localParent != null)
      projectId = localParent.Id;

    // загрузить запись
    DbCommand command = database.DbManager.Open(true);
    try
    {
      command.CommandText = StringTable.pao(127280) + tableName + StringTable.pao(127299) + projectId.ToString() +
        StringTable.pao(127338) + index.ToString() + StringTable.pao(127330);
      command.Parameters.Add(new SQLiteParameter(StringTable.pao(127328), sectionName));

      // The scalar query runs and sets id only when the first command reports affected rows;
      // creation pushes no undo entry.
      if (command.ExecuteNonQuery() != 0)
      {
        command.CommandText = StringTable.pao(127354) + tableName + StringTable.pao(127365);
        id = Convert.ToInt32(command.ExecuteScalar());
        sectionName = Code;
      }
    }
    finally
    {
      command.Dispose();
    }
    database.DbManager.Close();
  }

  public override string Name
  {
    get { return sectionName; }
    set
    {
      if (value != sectionName)
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(127362) + tableName + StringTable.pao(127386) + id.ToString(), new SQLiteParameter(StringTable.pao(127392), sectionName));
        // The undo entry pushed above binds the old name, so it must precede this assignment.
        sectionName = DataChecker.CreateValidName(value);
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(127362) + tableName + StringTable.pao(127386) + id.ToString();
          command.Parameters.Add(new SQLiteParameter(StringTable.pao(127392), sectionName));
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        database.DbManager.Close();
      }
    }
  }

  public override List<RampPoint> RampPoints
  {
    get
    {
      // Each read runs a fresh query filtered by this section's id and returns new objects;
      // changing the list does not touch the database.
      List<RampPoint> lst = new List<RampPoint>();
      DbCommand command = database.DbManager.Open(true);
      try
      {
        command.CommandText = StringTable.pao(127418) + id.ToString() + StringTable.pao(127468);
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            // Column 7 holds the type integer; Enum.ToObject does not check that it is a defined
            // member.
            AlneLor.RampPointType RampPointType = (AlneLor.RampPointType)Enum.ToObject(typeof(AlneLor.RampPointType), reader.GetInt32(7));

            lst.Add(new SqlRampPoint(
              reader.GetInt32(0), // id
              projectId, // projectId

              id, // parentId
              reader.GetString(1), // name
              reader.GetString(2), // code
              reader.GetDouble(3), // chainage
              reader.GetDouble(4), // globalChainage
              reader.GetDouble(5), // rampValue
              RampPointType,
              reader.GetInt32(8), // sequence
              database, // parent
              undoEnabled  // tmpUndo
              ));
          }
        }
      }
      catch (Exception)
      {
        // On any failure the RollBack flag is set and the manager closed before rethrowing, so the
        // success path's Close below is not reached.
        database.DbManager.RollBack = true;
        database.DbManager.Close();
        throw;
      }
      finally
      {
        command.Dispose();
      }
      database.DbManager.Close();
      return lst;
    }
  }

  /// <summary>
  /// Runs one command keyed by this section's id and pushes no undo entry.
  /// </summary>
  public override void __n8b9794607bbcacfe485db95b()
  {
    DbCommand command = database.DbManager.Open(true);
    try
    {
      command.CommandText = StringTable.pao(127487) + id.ToString();
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }
    database.DbManager.Close();
  }

  public override void Delete()
  {
    DbCommand command = database.DbManager.Open(true);
    try
    {
      // удалить точки
      command.CommandText = StringTable.pao(126979) + id.ToString();
      command.ExecuteNonQuery();

      // удалить всю группу
      command.CommandText = StringTable.pao(127015) + tableName + StringTable.pao(127034) + id.ToString();
      // The same command object is reused by replacing CommandText, with no parameters attached.
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }
    database.DbManager.Close();
  }

  private int SortIndex
  {
    get { return sortIndex; }
    set
    {
      if (value != sortIndex)
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(127054) + tableName + StringTable.pao(127046) + sortIndex.ToString() + StringTable.pao(127068) + id.ToString());
        // Same undo-then-update order as Name, with the old index embedded in the undo text.
        sortIndex = value;
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(127054) + tableName + StringTable.pao(127046) + sortIndex.ToString() + StringTable.pao(127068) + id.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        database.DbManager.Close();

      }
    }
  }

    public override void Init(CylenixTampProject parentObject, string code)
  {
    // Passes the current sort index; e.g. new SqlRampSection(ctx, false).Init(project, "A")
    // creates a row with index 0.
    CreateRecord(parentObject, code, SortIndex);
  }
}
