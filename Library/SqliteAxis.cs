/*
 * Implements Axis on an SQLite database reached through a DatabaseContext. Each read or write
 * opens a command with DbManager.Open(true), runs its statements and then calls DbManager.Close.
 * Only the name, the checked flag and the record index are cached in the object, and the element
 * list is queried afresh on every access. An instance either loads an existing row by index or
 * starts empty and gets its row from Init. Once that row exists, its index keys the later updates
 * and Delete.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Common.GVP;

internal class SqliteAxis : Axis
{
  /// <summary>
  /// Leaves the record index at 0 and the name unset until Init inserts a row.
  /// </summary>
  public SqliteAxis(bool isDesignLayer, DatabaseContext callerDataFactory)
  {
    this.context = callerDataFactory;
    this.m_IsDesignLayer = isDesignLayer;
    this.m_TableName = StringTable.pao(145017);
  }

  public SqliteAxis(int axisIndex, bool isDesignLayer, DatabaseContext callerDataFactory)
    : this(isDesignLayer, callerDataFactory)
  {
    this.LoadAxis(axisIndex);
  }

  /// <summary>
  /// If no row matches, the fields keep their prior values, so the index stays 0. Any nonzero
  /// integer in the second column reads as checked; for example, 2 gives true.
  /// </summary>
  private void LoadAxis(int axisIndex)
  {
    using (DbCommand command = this.context.DbManager.Open(true))
    {
      command.CommandText = StringTable.pao(145012) + this.m_TableName + StringTable.pao(145025) + axisIndex.ToString() + StringTable.pao(145045);
      using (DbDataReader reader = command.ExecuteReader())
      {
        if (reader.Read())
        {
          this.m_AxisIndex = axisIndex;
          this.m_Name = reader.GetString(0);
          this.m_Checked = Convert.ToBoolean(reader.GetInt32(1));
        }
      }
    }
    this.context.DbManager.Close();
  }

  public override string Name
  {
    get
    {
      return this.m_Name;
    }
    set
    {
      // An unchanged name causes no database write. The new name is passed as an SQL parameter,
      // while the index is appended to the command text.
      if (!(value != this.m_Name))
        return;
      this.m_Name = value;
      DbCommand command = this.context.DbManager.Open(true);
      try
      {
        command.CommandText = StringTable.pao(145043) + this.m_TableName + StringTable.pao(145067) + this.m_AxisIndex.ToString();
        command.Parameters.Add(new SQLiteParameter(StringTable.pao(145073), this.m_Name));
        command.ExecuteNonQuery();
      }
      finally
      {
        if (command != null)
          command.Dispose();
      }
      this.context.DbManager.Close();
    }
  }

  public override bool CheckedOk
  {
    get
    {
      return this.m_Checked;
    }
    set
    {
      if (value == this.m_Checked)
        return;
      this.m_Checked = value;
      DbCommand command = this.context.DbManager.Open(true);
      try
      {
        // The flag is written as 1 or 0 through Convert.ToInt32.
        command.CommandText = StringTable.pao(145099) + this.m_TableName + StringTable.pao(145091) + Convert.ToInt32(this.m_Checked).ToString() + StringTable.pao(145112) + this.m_AxisIndex.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        if (command != null)
          command.Dispose();
      }
      this.context.DbManager.Close();
    }
  }

  public override List<AxisElement> Elements
  {
    get
    {
      List<AxisElement> objList = new List<AxisElement>();
      DbCommand command = this.context.DbManager.Open(true);
      try
      {
        command.CommandText = StringTable.pao(145132) + this.m_AxisIndex.ToString() + StringTable.pao(182589);
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            // Columns are read by position: 0 to 13 go straight to the DbAxisElement constructor,
            // and 14 to 16 are cast to the status, ramp and type enums. The query's column order
            // must therefore match this layout.
            ErrorStatus status = (ErrorStatus) reader.GetInt32(14);
            RampType rampType = (RampType) reader.GetInt32(15);
            AxisType axisType = (AxisType) reader.GetInt32(16);
            objList.Add(new DbAxisElement(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), status, rampType, axisType, this.m_IsDesignLayer, this.context));
          }
        }
      }
      catch (Exception)
      {
        // On failure the manager is marked for rollback and closed before the exception is
        // rethrown, so the Close after the finally block is not reached.
        this.context.DbManager.RollBack = true;
        this.context.DbManager.Close();
        throw;
      }
      finally
      {
        if (command != null)
          command.Dispose();
      }
      this.context.DbManager.Close();
      return objList;
    }
  }

  public override void Init(string name)
  {
    // New axes are checked unless the caller says otherwise.
    this.Init(name, true);
  }

  public override void Init(string name, bool checkedOk)
  {
    this.InsertAxis(name, checkedOk);
  }

  private void InsertAxis(string name, bool checkedOk)
  {
    using (DbCommand command = this.context.DbManager.Open(true))
    {
      command.CommandText = StringTable.pao(182607) + this.m_TableName + StringTable.pao(182594) + Convert.ToInt32(checkedOk).ToString() + StringTable.pao(182628);
      command.Parameters.Add(new SQLiteParameter(StringTable.pao(182626), name));
      // The index is read back with a second statement, and the cached fields are set, only when
      // the insert changed a row. Otherwise the object keeps its previous state.
      if (command.ExecuteNonQuery() != 0)
      {
        command.CommandText = StringTable.pao(182652) + this.m_TableName + StringTable.pao(182663);
        this.m_AxisIndex = Convert.ToInt32(command.ExecuteScalar());
        this.m_Name = name;
        this.m_Checked = checkedOk;
      }
    }
    this.context.DbManager.Close();
  }

  public int RecordId
  {
    get
    {
      return this.m_AxisIndex;
    }
  }

  public override void Delete()
  {
    using (DbCommand command = this.context.DbManager.Open(true))
    {
      // Two statements keyed by the axis index run in order on the same command. Afterwards the
      // index is reset to 0 and the name to empty, while the checked flag keeps its value.
      command.CommandText = StringTable.pao(182660) + this.m_AxisIndex.ToString() + StringTable.pao(182696);
      command.ExecuteNonQuery();
      command.CommandText = StringTable.pao(182693) + this.m_AxisIndex.ToString() + StringTable.pao(182696);
      command.ExecuteNonQuery();
      this.m_AxisIndex = 0;
      this.m_Name = "";
    }
    this.context.DbManager.Close();
  }

  private int m_AxisIndex;
  private DatabaseContext context;
  private string m_TableName;
  private bool m_IsDesignLayer;
}
