/*
 * Keeps one ramp point in memory and mirrors each change to a row in a SQLite table through the
 * shared DatabaseContext. A point is either built from a known row by the full constructor, or
 * built empty and then given a row by one of the Init overloads, all of which go through
 * CreateRecord. Each setter compares against the cached field, optionally pushes an undo entry
 * built from the old value, updates the field and then runs a matching command against the row
 * with this id. Every database operation opens the context's DbManager, runs one command, disposes
 * it and closes the manager.
 */
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;
using AlneLor.Undo;
using System;
using System.Data.Common;
using System.Data.SQLite;

/// <inheritdoc cref="RampPoint"/>
internal class SqlRampPoint : RampPoint, IIdentifiable
{
  /// <summary>
  /// Row id: 0 until CreateRecord stores the scalar result, and set back to 0 by Delete; equality
  /// and hashing both use it.
  /// </summary>
  private int id;
  private int projectId;
    private int parentId;

  /// <summary>
  /// Fixed at construction; when false, undoStack stays null, which is why every PushBack below is
  /// guarded by this flag.
  /// </summary>
  protected bool undoEnabled;

  protected DbUndoStack undoStack;
  /// <summary>
  /// The constructor's call to InitDefaults replaces this initial value before any command is
  /// built.
  /// </summary>
  protected string tableName = StringTable.pao(131007);
  private DatabaseContext database;
  
  protected string pointName;
  protected string pointCode;
  /// <summary>
  /// Numeric values go into SQL text through ToString(database.NumberFormat), not as parameters, so
  /// that format decides how they are written.
  /// </summary>
  protected double chainageMeters;
  protected double globalChainageMeters;
  protected double rampValueMeters;
  /// <summary>
  /// Written as its integer value via Convert.ToInt32; SqlRampSection.RampPoints reads it back from
  /// an integer column with Enum.ToObject.
  /// </summary>
  protected AlneLor.RampPointType pointType;
  protected int sequenceNumber;

  /// <summary>
  /// конструктор объекта, в котором будет производиться инициализация объекта
  /// </summary>
  public SqlRampPoint(DatabaseContext parent, bool tmpUndo) : base()
  {
    undoEnabled = tmpUndo;
    database = parent;
    undoStack = null;
    // Each instance gets its own DbUndoStack on the shared DbManager, so points loaded together do
    // not share one stack.
    if (undoEnabled)
      undoStack = new DbUndoStack(database.DbManager);
    InitDefaults();
  }

  /// <summary>
  /// конструктор объекта с инициализацией полей
  /// </summary>
  public SqlRampPoint(int id, int projectId, int parentId, string name, string code, double chainage,
    double globalChainage, double rampValue, AlneLor.RampPointType rampPointType, int sequence, DatabaseContext parent, bool tmpUndo)
    : this(parent, tmpUndo)
  {
    // Takes all values as given, without DataChecker and without any database command;
    // SqlRampSection.RampPoints uses it to wrap rows it has read.
    this.id = id;
    this.projectId = projectId;
    this.parentId = parentId;
    pointName = name;
    pointCode = code;
    chainageMeters = chainage;
    globalChainageMeters = globalChainage;
    rampValueMeters = rampValue;
    pointType = rampPointType;
    sequenceNumber = sequence;
  }

  /// <summary>
  /// функция установки всех значений по умолчанию
  /// </summary>
  private void InitDefaults()
  {
    this.id = 0;
    this.projectId = 0;
    this.parentId = 0;
    pointName = "";
    tableName = StringTable.pao(131002);
  }

  private void CreateRecord(CylenixTampProject project, string name, string code, double chainage, double globalChainage, double rampValue, AlneLor.RampPointType rampPointType, int sequence)
  {
    // Name and code are normalised by DataChecker before being cached and bound; the numeric
    // values and type are stored as given.
    pointName = DataChecker.CreateValidPointName(name);
    pointCode = DataChecker.CreateValidCode(code);
    chainageMeters = chainage;
    globalChainageMeters = globalChainage;
    rampValueMeters = rampValue;
    pointType = rampPointType;
    sequenceNumber = sequence;

    // определим Id родителя
    if (project is IIdentifiable localo)
    {
      // Only an IIdentifiable project supplies projectId, and in that case parentId is set to 0;
      // otherwise both keep their current values, 0 on a fresh instance.
      projectId = localo.Id;
      parentId = 0;
    }

    // создать запись в БД по объекту
    DbCommand command = database.DbManager.Open(true);
    try
    {
      // Ids, numbers, the enum integer and the sequence are concatenated into the text, while name
      // and code are bound as SQLite parameters.
      command.CommandText = StringTable.pao(130997) + tableName + StringTable.pao(131016) + projectId.ToString() +
        StringTable.pao(131041) + parentId.ToString() + StringTable.pao(131071) + chainageMeters.ToString(database.NumberFormat) + StringTable.pao(131041) + globalChainageMeters.ToString(database.NumberFormat) + StringTable.pao(131041) + rampValueMeters.ToString(database.NumberFormat) + StringTable.pao(130569) + Convert.ToInt32(pointType).ToString() + StringTable.pao(131041) + sequence.ToString() + StringTable.pao(130565);

      command.Parameters.Add(new SQLiteParameter(StringTable.pao(130563), pointName));
      command.Parameters.Add(new SQLiteParameter(StringTable.pao(130585), pointCode));

      // The follow-up scalar query runs only if the first command reports affected rows; if it
      // reports 0, id stays 0 and no undo entry is pushed.
      if (command.ExecuteNonQuery() != 0)
      {
        command.CommandText = StringTable.pao(130607) + tableName + StringTable.pao(130618);
        id = Convert.ToInt32(command.ExecuteScalar());
        pointName = DataChecker.CreateValidPointName(name);
        // The undo entry is keyed by the new id, so it is pushed only once a positive id exists.
        if (undoEnabled && id > 0)
          // добавить информационную запись в Undo-стэк
          undoStack.PushBack(StringTable.pao(130615) + tableName + StringTable.pao(130634) + id.ToString());
      }
    }
    finally
    {
      command.Dispose();
    }
    database.DbManager.Close();
  }

  #region public members

  public override string Name
  {
    get { return pointName; }
    set
    {
      // The raw value is compared with the cached, already normalised name, so the update runs
      // whenever the incoming string differs from it.
      if (value != pointName)
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(130654) + tableName + StringTable.pao(130646) + id.ToString(), new SQLiteParameter(StringTable.pao(130684), pointName));
        // The undo entry above has the same statement text as the update below but binds the old
        // name, so it has to be pushed before pointName is overwritten.
        pointName = DataChecker.CreateValidPointName(value);
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(130654) + tableName + StringTable.pao(130646) + id.ToString();
          command.Parameters.Add(new SQLiteParameter(StringTable.pao(130684), pointName));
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
  
  public override string Code
  {
    get { return pointCode; }
    set
    {
      // Same sequence as Name, using DataChecker.CreateValidCode and the old code in the undo
      // entry.
      if (value != pointCode)
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(130678) + tableName + StringTable.pao(130702) + id.ToString(), new SQLiteParameter(StringTable.pao(130708), pointCode));
        pointCode = DataChecker.CreateValidCode(value);
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(130678) + tableName + StringTable.pao(130702) + id.ToString();
          command.Parameters.Add(new SQLiteParameter(StringTable.pao(130708), pointCode));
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

  public override double Chainage
  {
    get { return chainageMeters; }
    set
    {
      // Doubles are compared through Values.IsEqual; when it reports equal, nothing is pushed or
      // written.
      if (!Values.IsEqual(value, chainageMeters))
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(130734) + tableName + StringTable.pao(130726) + chainageMeters.ToString(database.NumberFormat) + StringTable.pao(130748) + id.ToString());

        // The undo text embeds the old chainage and the update text uses the same template with
        // the new one, so this assignment must come between them.
        chainageMeters = value;
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(130734) + tableName + StringTable.pao(130726) + chainageMeters.ToString(database.NumberFormat) + StringTable.pao(130748) + id.ToString();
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

  public override double GlobalChainage
  {
    get { return globalChainageMeters; }
    set
    {
      // Same pattern as Chainage: old value into the undo text, new value into the update.
      if (!Values.IsEqual(value, globalChainageMeters))
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(130736) + tableName + StringTable.pao(130760) + globalChainageMeters.ToString(database.NumberFormat) + StringTable.pao(130782) + id.ToString());

        globalChainageMeters = value;
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(130736) + tableName + StringTable.pao(130760) + globalChainageMeters.ToString(database.NumberFormat) + StringTable.pao(130782) + id.ToString();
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

  public override double RampValue
  {
    get { return rampValueMeters; }
    set
    {
      // Same pattern as Chainage, applied to the ramp value.
      if (!Values.IsEqual(value, rampValueMeters))
      {
        // поместим в undo-стэк
        if (undoEnabled)
          undoStack.PushBack(StringTable.pao(130770) + tableName + StringTable.pao(130794) + rampValueMeters.ToString(database.NumberFormat) + StringTable.pao(130784) + id.ToString());

        rampValueMeters = value;
        // обновим данные в БД
        DbCommand command = database.DbManager.Open(true);
        try
        {
          command.CommandText = StringTable.pao(130770) + tableName + StringTable.pao(130794) + rampValueMeters.ToString(database.NumberFormat) + StringTable.pao(130784) + id.ToString();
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

  #endregion

  #region IIdentifiable Members

  public int Id { get { return id; } }

  #endregion

  #region RampPoint Members

  public override void Delete()
  {
    // Runs one command keyed by id and pushes no undo entry.
    DbCommand command = database.DbManager.Open(true);
    try
    {
      command.CommandText = StringTable.pao(127254) + id.ToString();
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }
    database.DbManager.Close();
    // устанавливаем Id в 0 - потом просто при работе ничего команды не проходят
    id = 0;
  }

  /// <summary>
  /// Each Init overload passes sequence 0 to CreateRecord; calling Init again runs the create
  /// command again and replaces id.
  /// </summary>
  public override void Init(CylenixTampProject parentObject, string name, string code, double chainage, double globalChainage, double rampValue, AlneLor.RampPointType rampPointType)
  {
    CreateRecord(parentObject, name, code, chainage, globalChainage, rampValue, rampPointType, 0);
  }

  public override void Init(CylenixTampProject parentObject, double chainage, double globalChainage, double rampValue, AlneLor.RampPointType rampPointType)
  {
    CreateRecord(parentObject, "", "", chainage, globalChainage, rampValue, rampPointType, 0);
  }

  /// <summary>
  /// Copies values from other through its public properties; name and code pass through DataChecker
  /// again, sequence becomes 0, and other's row is not touched.
  /// </summary>
  public override void Init(CylenixTampProject parentObject, RampPoint other)
  {
    CreateRecord(parentObject, other.Name, other.Code, other.Chainage, other.GlobalChainage, other.RampValue, other.RampPointType, 0);
  }

  #endregion

  #region Community

  public override AlneLor.RampPointType RampPointType { get { return pointType; } }
  /// <summary>
  /// Null when undo is disabled.
  /// </summary>
  public override AlneLor.Undo.IUndoContainer UndoContainer { get { return undoStack; } }

  #endregion

  #region Hide Object - методы объекта

  /// <summary>
  /// Two points are equal when their ids match, so any two points with id 0 (not yet created, or
  /// deleted) compare equal.
  /// </summary>
  public override bool Equals(object obj)
  {
    SqlRampPoint zz = obj as SqlRampPoint;
    if (zz != null)
      return (zz.Id == this.Id);
    return false;
  }

  /// <summary>
  /// The hash changes whenever CreateRecord or Delete changes id, so a point should not stay in a
  /// hashed collection across those calls.
  /// </summary>
  public override int GetHashCode()
  {
    return id;
  }

  #endregion
}
