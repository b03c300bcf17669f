/*
 * Maps GVP vertical alignments, their elements and reference point lists onto SQLite rows through
 * a DatabaseContext. Each entity holds its row id, which is 0 until Init inserts the row, and the
 * setters write the changed column straight away, so there is no separate save step. Child
 * collections are not cached: Elements queries the database on every read and returns new objects
 * bound to the same rows. GvpRows holds the shared open, execute and close steps, and each
 * statement closes the context's DbManager once its command is disposed. Deleting a parent removes
 * its children first.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Undo.Ado;
using AlneLor.Undo;
using GVP = AlneLor.Data.Common.GVP;

/// <summary>
/// A GVP vertical alignment stored as one row of GVPVerticalAlignments; its elements are the rows
/// of GVPVerticalAlignmentElements that name it as parent, in sequence order.
/// </summary>
internal class GvpVerticalAlignmentEntity : GVP.VerticalAlignment, IIdentifiable
{
    private const string TableName = "GVPVerticalAlignments";
    /// <summary>
    /// Passed on to every element that Elements builds, so those elements get an undo stack only
    /// when this is set.
    /// </summary>
    private readonly bool m_Commit;
    private readonly DatabaseContext m_Db;
    private int m_Id;

    public GvpVerticalAlignmentEntity(bool commit, DatabaseContext db)
    {
        m_Commit = commit;
        m_Db = db;
    }

    /// <summary>
    /// If no row has this id, the alignment keeps id 0.
    /// </summary>
    public GvpVerticalAlignmentEntity(int id, bool commit, DatabaseContext db) : this(commit, db)
    {
        using (DbCommand command = m_Db.DbManager.Open(true))
        {
            command.CommandText = "SELECT fChecked FROM " + TableName + " WHERE fId = @id";
            command.Parameters.Add(new SQLiteParameter("@id", id));
            object value = command.ExecuteScalar();
            // ExecuteScalar returns null when no row matches, so an unknown id leaves both m_Id
            // and m_CheckedOk untouched.
            if (value != null)
            {
                m_Id = id;
                m_CheckedOk = Convert.ToBoolean(value);
            }
        }
        m_Db.DbManager.Close();
    }

    public int Id
    {
        get { return m_Id; }
    }

    public override bool CheckedOk
    {
        get { return m_CheckedOk; }
        set
        {
            m_CheckedOk = value;
            // The field changes in every case; before Init, m_Id is 0, so the update targets row
            // id 0.
            GvpRows.Execute(m_Db, "UPDATE " + TableName + " SET fChecked = @value WHERE fId = @id", value, m_Id);
        }
    }

    public override List<GVP.VerticalAlignmentElement> Elements
    {
        get
        {
            List<GVP.VerticalAlignmentElement> elements = new List<GVP.VerticalAlignmentElement>();
            using (DbCommand command = m_Db.DbManager.Open(true))
            {
                // Columns lists the fields in the order that the element's reader constructor
                // reads by index 0 to 10, so the two must change together.
                command.CommandText = "SELECT " + GvpVerticalAlignmentElementEntity.Columns + " FROM " + GvpVerticalAlignmentElementEntity.TableName +
                    " WHERE fParent = @id ORDER BY fSequence";
                command.Parameters.Add(new SQLiteParameter("@id", m_Id));
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Each read builds new element objects, so two reads of Elements give distinct
                    // objects for the same rows.
                    while (reader.Read())
                        elements.Add(new GvpVerticalAlignmentElementEntity(reader, m_Commit, m_Db));
                }
            }
            m_Db.DbManager.Close();
            return elements;
        }
    }

    public override void Init()
    {
        // Inserts the current CheckedOk and takes the new row id; each further call inserts
        // another row and moves the id to it.
        m_Id = GvpRows.Insert(m_Db, "INSERT INTO " + TableName + " (fChecked) VALUES (@value)", m_CheckedOk);
    }

    /// <summary>
    /// Deletes the elements and the alignment row.
    /// </summary>
    public override void Delete()
    {
        // The alignment id goes in as @value to match fParent; @id is bound too but this statement
        // does not use it. The elements are removed before the alignment row.
        GvpRows.Execute(m_Db, "DELETE FROM " + GvpVerticalAlignmentElementEntity.TableName + " WHERE fParent = @value", m_Id, m_Id);
        // Only @id is used here, so the value is null.
        GvpRows.Execute(m_Db, "DELETE FROM " + TableName + " WHERE fId = @id", null, m_Id);
        m_Id = 0;
    }
}

/// <summary>
/// One element of a GVP vertical alignment, one row of GVPVerticalAlignmentElements. Every setter
/// writes its column at once.
/// </summary>
internal class GvpVerticalAlignmentElementEntity : GVP.VerticalAlignmentElement
{
    internal const string TableName = "GVPVerticalAlignmentElements";
    /// <summary>
    /// This order fixes the reader indices in the row constructor and the insert column list, which
    /// drops fId by cutting its first five characters, "fId, ".
    /// </summary>
    internal const string Columns = "fId, fParent, fSequence, fChainage, fRadius, fRoundingType, fSlopeRight, fTangentLengthRight, fElevation, fCamber, fStatus";

    private readonly DatabaseContext m_Db;
    /// <summary>
    /// Only the creation in Init pushes an undo step; the setter writes through Write and Delete
    /// add none.
    /// </summary>
    private readonly DbUndoStack m_UndoStack;
    private int m_Id;
    private int m_Parent;
    private int m_Sequence;
    private double m_Chainage;
    private double m_Radius;
    private VertAlignRoundingType m_RoundingType;
    private double m_SlopeRight;
    private double m_TangentLengthRight;
    private double m_Elevation;
    private double m_Camber;
    private ErrorStatus m_Status;

    public GvpVerticalAlignmentElementEntity(bool commit, DatabaseContext db)
    {
        m_Db = db;
        if (commit)
            m_UndoStack = new DbUndoStack(m_Db.DbManager);
    }

    /// <summary>
    /// Fills the fields from a row read with Columns; writes nothing.
    /// </summary>
    internal GvpVerticalAlignmentElementEntity(DbDataReader reader, bool commit, DatabaseContext db) : this(commit, db)
    {
        // Indices follow Columns: 0 is fId, 1 fParent, 2 fSequence, and so on up to 10 fStatus;
        // the enums are read back from ints.
        m_Id = reader.GetInt32(0);
        m_Parent = reader.GetInt32(1);
        m_Sequence = reader.GetInt32(2);
        m_Chainage = reader.GetDouble(3);
        m_Radius = reader.GetDouble(4);
        m_RoundingType = (VertAlignRoundingType)reader.GetInt32(5);
        m_SlopeRight = reader.GetDouble(6);
        m_TangentLengthRight = reader.GetDouble(7);
        m_Elevation = reader.GetDouble(8);
        m_Camber = reader.GetDouble(9);
        m_Status = (ErrorStatus)reader.GetInt32(10);
    }

    /// <summary>
    /// Each setter updates the field and then its own column in one statement; before Init, m_Id is
    /// 0.
    /// </summary>
    public override double Chainage { get { return m_Chainage; } set { m_Chainage = value; Write("fChainage", value); } }

    public override double Radius { get { return m_Radius; } set { m_Radius = value; Write("fRadius", value); } }

    public override VertAlignRoundingType RoundingType { get { return m_RoundingType; } set { m_RoundingType = value; Write("fRoundingType", (int)value); } }

    public override double SlopeRight { get { return m_SlopeRight; } set { m_SlopeRight = value; Write("fSlopeRight", value); } }

    public override double TangentLengthRight { get { return m_TangentLengthRight; } set { m_TangentLengthRight = value; Write("fTangentLengthRight", value); } }

    public override double Elevation { get { return m_Elevation; } set { m_Elevation = value; Write("fElevation", value); } }

    public override double Camber { get { return m_Camber; } set { m_Camber = value; Write("fCamber", value); } }

    public override ErrorStatus Status { get { return m_Status; } set { m_Status = value; Write("fStatus", (int)value); } }

    /// <summary>
    /// Only this row is rewritten, so other elements keep their sequence numbers even where two now
    /// share one.
    /// </summary>
    public override int Sequence { get { return m_Sequence; } set { m_Sequence = value; Write("fSequence", value); } }

    /// <summary>
    /// Null unless the element was built with commit set.
    /// </summary>
    public override IUndoContainer UndoContainer
    {
        get { return m_UndoStack; }
    }

    public override void Delete()
    {
        GvpRows.Execute(m_Db, "DELETE FROM " + TableName + " WHERE fId = @id", null, m_Id);
        m_Id = 0;
    }

    /// <summary>
    /// Appends the element after the last one of the alignment.
    /// </summary>
    public override void Init(GVP.VerticalAlignment va, double chainage, double radius, VertAlignRoundingType roundingType, double slopeRight,
        double tangentLengthRight, double elevation, double camber, ErrorStatus status)
    {
        // va.Elements.Count runs a query. With elements at sequences 0, 1 and 2, the count 3
        // places the new element last; with sequences 0, 5 and 7 it also gets 3 and sorts between
        // 0 and 5.
        Init(va, va.Elements.Count, chainage, radius, roundingType, slopeRight, tangentLengthRight, elevation, camber, status);
    }

    public override void Init(GVP.VerticalAlignment va, int position, double chainage, double radius, VertAlignRoundingType roundingType,
        double slopeRight, double tangentLengthRight, double elevation, double camber, ErrorStatus status)
    {
        IIdentifiable parent = va as IIdentifiable;
        // An alignment that is not IIdentifiable gives parent 0, the id an alignment has before
        // its own Init.
        m_Parent = parent != null ? parent.Id : 0;
        m_Sequence = position;
        m_Chainage = chainage;
        m_Radius = radius;
        m_RoundingType = roundingType;
        m_SlopeRight = slopeRight;
        m_TangentLengthRight = tangentLengthRight;
        m_Elevation = elevation;
        m_Camber = camber;
        m_Status = status;

        using (DbCommand command = m_Db.DbManager.Open(true))
        {
            // The VALUES names follow Columns after fId in order; @rounding and @status bind the
            // enum values as ints.
            command.CommandText = "INSERT INTO " + TableName + " (" + Columns.Substring("fId, ".Length) + ") VALUES " +
                "(@parent, @sequence, @chainage, @radius, @rounding, @slope, @tangent, @elevation, @camber, @status)";
            command.Parameters.Add(new SQLiteParameter("@parent", m_Parent));
            command.Parameters.Add(new SQLiteParameter("@sequence", m_Sequence));
            command.Parameters.Add(new SQLiteParameter("@chainage", m_Chainage));
            command.Parameters.Add(new SQLiteParameter("@radius", m_Radius));
            command.Parameters.Add(new SQLiteParameter("@rounding", (int)m_RoundingType));
            command.Parameters.Add(new SQLiteParameter("@slope", m_SlopeRight));
            command.Parameters.Add(new SQLiteParameter("@tangent", m_TangentLengthRight));
            command.Parameters.Add(new SQLiteParameter("@elevation", m_Elevation));
            command.Parameters.Add(new SQLiteParameter("@camber", m_Camber));
            command.Parameters.Add(new SQLiteParameter("@status", (int)m_Status));
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            // The new id is read on the same command, before Close.
            command.CommandText = "SELECT last_insert_rowid()";
            m_Id = Convert.ToInt32(command.ExecuteScalar());
        }
        m_Db.DbManager.Close();

        // The undo step of a creation is the delete of the new row.
        if (m_UndoStack != null)
            m_UndoStack.PushBack("DELETE FROM " + TableName + " WHERE fId = @id", new SQLiteParameter("@id", m_Id));
    }

    private void Write(string column, object value)
    {
        // The column name is spliced into the SQL text; the callers pass only the fixed column
        // names of the setters above.
        GvpRows.Execute(m_Db, "UPDATE " + TableName + " SET " + column + " = @value WHERE fId = @id", value, m_Id);
    }
}

/// <summary>
/// A GVP reference point list stored as one row of GVPRefPointLists. Its points are the
/// RefPointRecord2 rows that carry the list's id.
/// </summary>
internal class GvpRefPointListEntity : GVP.RefPointList, IIdentifiable
{
    private const string TableName = "GVPRefPointLists";
    /// <summary>
    /// The table RefPointRecord2 writes, with its columns in the order its insert gives them:
    /// id, list id, left name, chainage, elevation, lateral, pole, right name, chainage,
    /// elevation, lateral.
    /// </summary>
    private const string PointTableName = "_Ref_points";
    /// <summary>
    /// Passed to each RefPointRecord2 that Elements builds.
    /// </summary>
    private readonly bool m_Commit;
    private readonly DatabaseContext m_Db;
    private int m_Id;

    public GvpRefPointListEntity(bool commit, DatabaseContext db)
    {
        m_Commit = commit;
        m_Db = db;
        // An empty name makes Name read as empty, not null, before Init or after a failed id
        // lookup.
        m_Name = "";
    }

    /// <summary>
    /// If no row has this id, the list keeps id 0 and an empty name.
    /// </summary>
    public GvpRefPointListEntity(int id, bool commit, DatabaseContext db) : this(commit, db)
    {
        using (DbCommand command = m_Db.DbManager.Open(true))
        {
            command.CommandText = "SELECT fName FROM " + TableName + " WHERE fId = @id";
            command.Parameters.Add(new SQLiteParameter("@id", id));
            object value = command.ExecuteScalar();
            // A null result means no row has this id, so m_Id stays 0 and m_Name stays empty.
            if (value != null)
            {
                m_Id = id;
                m_Name = Convert.ToString(value);
            }
        }
        m_Db.DbManager.Close();
    }

    public int Id
    {
        get { return m_Id; }
    }

    public override string Name
    {
        get { return m_Name; }
        set
        {
            m_Name = value;
            // As with CheckedOk, before Init the update targets row id 0.
            GvpRows.Execute(m_Db, "UPDATE " + TableName + " SET fName = @value WHERE fId = @id", value, m_Id);
        }
    }

    public override List<GVP.RefPoint> Elements
    {
        get
        {
            List<GVP.RefPoint> points = new List<GVP.RefPoint>();
            using (DbCommand command = m_Db.DbManager.Open(true))
            {
                // Reads every row of the point table and keeps the rows whose column 1, the list
                // id, equals this list's id; rows of other lists are read and skipped.
                command.CommandText = "SELECT * FROM " + PointTableName;
                using (DbDataReader r = command.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (r.GetInt32(1) == m_Id)
                            points.Add(new RefPointRecord2(r.GetInt32(0), r.GetString(2), r.GetDouble(3), r.GetDouble(5), r.GetDouble(4),
                                r.GetString(7), r.GetDouble(8), r.GetDouble(10), r.GetDouble(9), r.GetDouble(6), m_Commit, m_Db));
                    }
                }
            }
            m_Db.DbManager.Close();
            return points;
        }
    }

    public override void ClearElements()
    {
        // Elements is read once, and Delete is called on each point it returned.
        foreach (GVP.RefPoint point in Elements)
            point.Delete();
    }

    public override void Init(string name)
    {
        m_Name = name;
        // Each call inserts a new row and moves m_Id to it.
        m_Id = GvpRows.Insert(m_Db, "INSERT INTO " + TableName + " (fName) VALUES (@value)", name);
    }

    public override void Delete()
    {
        // The points go before the list row.
        ClearElements();
        GvpRows.Execute(m_Db, "DELETE FROM " + TableName + " WHERE fId = @id", null, m_Id);
        m_Id = 0;
    }
}

/// <summary>
/// The one-statement writes the GVP entities share: @value and @id are the parameters.
/// </summary>
internal static class GvpRows
{
    public static void Execute(DatabaseContext db, string sql, object value, int id)
    {
        using (DbCommand command = db.DbManager.Open(true))
        {
            command.CommandText = sql;
            command.Parameters.Add(new SQLiteParameter("@value", value));
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        }
        db.DbManager.Close();
    }

    /// <summary>
    /// Runs an insert with @value and returns the new row's id.
    /// </summary>
    public static int Insert(DatabaseContext db, string sql, object value)
    {
        int id;
        using (DbCommand command = db.DbManager.Open(true))
        {
            command.CommandText = sql;
            command.Parameters.Add(new SQLiteParameter("@value", value));
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            command.CommandText = "SELECT last_insert_rowid()";
            // last_insert_rowid is read on the same command, before the manager is closed.
            id = Convert.ToInt32(command.ExecuteScalar());
        }
        db.DbManager.Close();
        return id;
    }
}
