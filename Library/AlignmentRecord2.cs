/*
 * Keeps an alignment's name and axis link in one row of ALIGNMENT_OBJECTS_LIST, while MemAlignment
 * holds the remaining parts in memory. Rows are read back through LoadById or FromDataReader and
 * are created by Init, which inserts the row and keeps its new id. The Name and Axis setters
 * change memory first and then write their one column, but only while id is nonzero. Delete resets
 * id to 0, so changes made after it stay in memory. Each method that runs a command opens it
 * through the context's DbManager and closes the manager afterwards.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;

/// <summary>
/// The stored alignment behind AlignmentWrapper: one row of ALIGNMENT_OBJECTS_LIST with its id, its
/// name and the id of its axis. The design parts are the records handed to Init; the values and
/// checks are those of MemAlignment.
/// </summary>
internal class AlignmentRecord2 : MemAlignment, IIdentifiable
{
    private const string TableName = "ALIGNMENT_OBJECTS_LIST";

    private readonly DatabaseContext context;
    private readonly bool administrationMode;
    /// <summary>
    /// 0 until Init inserts the row and again after Delete; while it is 0, Update writes nothing.
    /// </summary>
    private int id;

    public AlignmentRecord2(bool administrationMode, DatabaseContext context)
    {
        this.administrationMode = administrationMode;
        this.context = context;
    }

    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// The order must match the indexes FromDataReader reads: 0 is the id, 1 the name, 2 the axis
    /// id.
    /// </summary>
    public static string GetColumnNames()
    {
        return "ID, NAME, AXIS_ID";
    }

    /// <summary>
    /// Reads a row selected with GetColumnNames; an axis id of 0 leaves the axis unset.
    /// </summary>
    public static AlignmentRecord2 FromDataReader(DbDataReader reader, DatabaseContext context, bool administrationMode)
    {
        AlignmentRecord2 record = new AlignmentRecord2(administrationMode, context);
        record.id = reader.GetInt32(0);
        // SetName goes around the overridden Name setter, so reading a row never writes it back.
        record.SetName(reader.GetString(1));
        int axisId = reader.GetInt32(2);
        // Any axis id that is not above 0 is treated as no axis, not only 0.
        if (axisId > 0)
            record.SetAxis(new SqlAxis(axisId, administrationMode, context));
        return record;
    }

    /// <summary>
    /// Null when no row has this id.
    /// </summary>
    public static AlignmentRecord2 LoadById(int id, DatabaseContext context, bool administrationMode)
    {
        AlignmentRecord2 record = null;
        using (DbCommand command = context.DbManager.Open(true))
        {
            command.CommandText = "SELECT " + GetColumnNames() + " FROM " + TableName + " WHERE ID = @id";
            command.Parameters.Add(new SQLiteParameter("@id", id));
            using (DbDataReader reader = command.ExecuteReader())
            {
                // Only the first matching row is read.
                if (reader.Read())
                    record = FromDataReader(reader, context, administrationMode);
            }
        }
        context.DbManager.Close();
        return record;
    }

    /// <summary>
    /// Sets the values and stores the row; the id is the new row's.
    /// </summary>
    public override void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
        Precamber precamber, GaugeExt gaugeExt, SpeedList speedList, HeightPosRefList heightPosRefList, bool vertAlignRefersToChainageline,
        bool cantAlignRefersToChainageline, bool gaugeExtRefersToChainageline, bool precamberRefersToChainageline,
        bool indirectCalculation, bool calculationPerpendicularToVertAlign, bool calculationPerpendicularToCantAlign, Side fieldSide, double railHeightOffset,
        SplineTrack spline, bool hidden)
    {
        // id is still 0 while base.Init runs, so any Update reached from it does nothing; the row
        // is inserted afterwards with the final values.
        base.Init(name, axis, chainage, gradient, cant, refPoints, mp, precamber, gaugeExt, speedList, heightPosRefList, vertAlignRefersToChainageline,
            cantAlignRefersToChainageline, gaugeExtRefersToChainageline, precamberRefersToChainageline, indirectCalculation,
            calculationPerpendicularToVertAlign, calculationPerpendicularToCantAlign, fieldSide, railHeightOffset, spline, hidden);

        using (DbCommand command = context.DbManager.Open(true))
        {
            command.CommandText = "INSERT INTO " + TableName + " (NAME, AXIS_ID) VALUES (@name, @axis)";
            command.Parameters.Add(new SQLiteParameter("@name", name));
            // AxisId is read after base.Init, so it is the id of the axis just set. A null axis or
            // an axis that is not a SqlAxis stores 0, which FromDataReader reads back as no axis.
            command.Parameters.Add(new SQLiteParameter("@axis", AxisId));
            command.ExecuteNonQuery();
            // The same command is reused for the id query, so the insert parameters are cleared
            // first.
            command.Parameters.Clear();
            command.CommandText = "SELECT last_insert_rowid()";
            // last_insert_rowid is read on the same command, right after the insert; ExecuteScalar
            // returns it as an object that is converted to int.
            id = Convert.ToInt32(command.ExecuteScalar());
        }
        context.DbManager.Close();
    }

    public override string Name
    {
        get { return base.Name; }
        set
        {
            SetName(value);
            Update("NAME", value);
        }
    }

    public override Axis Axis
    {
        get { return base.Axis; }
        set
        {
            SetAxis(value);
            // AxisId is evaluated after SetAxis, so it is the new axis's id; setting null stores
            // 0.
            Update("AXIS_ID", AxisId);
        }
    }

    /// <summary>
    /// Deletes the row; the parts stay.
    /// </summary>
    public override void Delete()
    {
        using (DbCommand command = context.DbManager.Open(true))
        {
            command.CommandText = "DELETE FROM " + TableName + " WHERE ID = @id";
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        }
        context.DbManager.Close();
        // From here on, setter calls on this object change memory only.
        id = 0;
    }

    /// <summary>
    /// Deletes the row and the axis it names.
    /// </summary>
    public override void DeleteAll()
    {
        // The axis is taken before the row goes, and it is deleted only after the row that refers
        // to it.
        Axis axis = base.Axis;
        Delete();
        if (axis != null)
            axis.Delete();
    }

    /// <summary>
    /// Reads name and axis again from the row.
    /// </summary>
    public override void Refresh()
    {
        // If no row has this id any more, the current name and axis are kept unchanged.
        AlignmentRecord2 stored = LoadById(id, context, administrationMode);
        if (stored != null)
        {
            SetName(stored.Name);
            // The private setters are used so that refreshing does not write the values back.
            SetAxis(stored.Axis);
        }
    }

    private int AxisId
    {
        get
        {
            // A null axis or another Axis type has no row id and gives 0.
            SqlAxis axis = base.Axis as SqlAxis;
            return axis != null ? axis.Id : 0;
        }
    }

    private void SetName(string name)
    {
        base.Name = name;
    }

    private void SetAxis(Axis axis)
    {
        base.Axis = axis;
    }

    private void Update(string column, object value)
    {
        // Guards writes before Init and after Delete.
        if (id == 0)
            return;
        using (DbCommand command = context.DbManager.Open(true))
        {
            // The column name is put into the text directly; the callers pass only NAME or
            // AXIS_ID.
            command.CommandText = "UPDATE " + TableName + " SET " + column + " = @value WHERE ID = @id";
            command.Parameters.Add(new SQLiteParameter("@value", value));
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        }
        context.DbManager.Close();
    }
}
