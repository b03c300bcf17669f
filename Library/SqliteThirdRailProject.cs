using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Data.SQLite;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.ThirdRail;



/// <summary>
/// In SQLite database project
/// </summary>
internal class SqliteThirdRailProject : ThirdRailProject, IIdentifiable
{
    // Private members ---------------------------------------------

    /// <summary>
    /// ID
    /// </summary>
    private int id;
    /// <summary>
    /// Database context
    /// </summary>
    private readonly DatabaseContext databaseContext;
    /// <summary>
    /// Undoable or not
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// Data manipulations
    /// </summary>
    protected DbUndoStack undoStack;
    /// <summary>
    /// Name
    /// </summary>
    protected string projectName;
    /// <summary>
    /// Table name
    /// </summary>
    protected string tableName;
    /// <summary>
    /// Base chainage
    /// </summary>
    protected double baseChainageValue;
    /// <summary>
    /// Height reference
    /// </summary>
    protected int flags;

    // Creation --------------------------------------------

    /// <summary>
    /// Creation by nothing
    /// </summary>
    public SqliteThirdRailProject(bool undoEnabled, DatabaseContext databaseContext) : base()
    {
        // Contents
        this.databaseContext = databaseContext;
        // The undo stack exists only when undo is enabled; every PushBack is guarded by this flag.
        this.undoEnabled = undoEnabled;
        undoStack = null;
        if (this.undoEnabled)
        {
            // Data manipulations
            undoStack = new DbUndoStack(this.databaseContext.DbManager);
        }
        // Set fields
        SetEmpty();
    }

    /// <summary>
    /// Creation by values
    /// </summary>
    /// <param name="databaseContext">Database context</param>
    /// <param name="undoEnabled"></param>
    public SqliteThirdRailProject(int id, string name, double baseChainage, int heightReference, bool undoEnabled, DatabaseContext databaseContext) : base()
    {
        // The table name is set first, because the statements of the members are built from it.
        tableName = "ProjectsTrs";
        // Contents
        this.databaseContext = databaseContext;
        this.undoEnabled = undoEnabled;
        undoStack = null;
        if (this.undoEnabled)
        {
            // Data manipulations
            undoStack = new DbUndoStack(this.databaseContext.DbManager);
        }
        // Set fields
        this.id = id;
        this.projectName = name;
        this.baseChainageValue = baseChainage;
        // The stored value is taken as loaded, without writing back to the row or pushing undo.
        flags = heightReference;
    }

    // Overrides -------------------------------------------

    private void SetEmpty()
    {
        id = 0;
        projectName = "";
        flags = 0;
        tableName = "ProjectsTrs";
    }

    private void Set(string name, double baseChainage)
    {
        // Database
        this.projectName = name;
        this.baseChainageValue = baseChainage;
        // A new project always starts with height reference 0.
        flags = GetHeightReference();
        using (DbCommand command = databaseContext.DbManager.Open(true))
        {
            // Create nameless record
            command.CommandText = "INSERT INTO " + tableName + " (Name, BaseChainage, HeightReference) VALUES (@Name, "
                + baseChainageValue.ToString(databaseContext.NumberFormat) + ", " + flags.ToString() + ");";
            // Write out the defaults
            command.Parameters.Add(new SQLiteParameter("@Name", this.projectName));
            // The insert and the last_insert_rowid query run on the same open command, so the
            // returned id is the id of this row.
            command.ExecuteNonQuery();
            command.CommandText = "SELECT last_insert_rowid();";
            // Cache the id
            id = Convert.ToInt32(command.ExecuteScalar());
        }

        databaseContext.DbManager.Close();
    }

    /// <summary>
    /// Name
    /// </summary>
    public override string Name
    {
        get { return projectName; }
        set
        {
            // An unchanged name neither writes to the database nor pushes undo.
            if (value != projectName)
            {
                // Undo
                if (undoEnabled)
                {
                    // The undo entry captures the old name before projectName is overwritten;
                    // swapping these lines would make undo restore the new name.
                    undoStack.PushBack("UPDATE " + tableName + " SET Name=@Name WHERE ID=" + id.ToString(), new SQLiteParameter("@Name", projectName));
                }
                // Set
                projectName = value;
                // Database
                {
                    using (DbCommand command = databaseContext.DbManager.Open(true))
                    {
                        command.CommandText = "UPDATE " + tableName + " SET Name=@Name WHERE ID=" + id.ToString();
                        command.Parameters.Add(new SQLiteParameter("@Name", projectName));
                        command.ExecuteNonQuery();
                    }

                    databaseContext.DbManager.Close();
                }
            }

        }
    }

    /// <summary>
    /// Base chainage
    /// </summary>
    public override double BaseChainage
    {
        get { return baseChainageValue; }
        set
        {
            // The comparison uses a tolerance, so a change smaller than it is ignored and pushes
            // no undo.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, baseChainageValue))
            {
                // Undo
                if (undoEnabled)
                {
                    // The old value is formatted with the context's NumberFormat, so it is written
                    // with the same decimal separator as the update.
                    undoStack.PushBack("UPDATE " + tableName + " SET BaseChainage=" + baseChainageValue.ToString(databaseContext.NumberFormat) + " WHERE ID=" + id.ToString());
                }
                // Set
                baseChainageValue = value;
                // Database
                {
                    using (DbCommand command = databaseContext.DbManager.Open(true))
                    {
                        // Record chainages are stored relative to the base, so changing the base
                        // shifts every record's absolute chainage without rewriting the record
                        // rows.
                        command.CommandText = "UPDATE " + tableName + " SET BaseChainage=" + baseChainageValue.ToString(databaseContext.NumberFormat) + " WHERE ID=" + id.ToString();
                        command.ExecuteNonQuery();
                    }

                    databaseContext.DbManager.Close();
                }
            }

        }
    }

    /// <summary>
    /// Default height reference
    /// </summary>
    private int GetHeightReference()
    {
        return 0;
    }

    /// <summary>
    /// Deletes the project
    /// </summary>
    public override void Delete()
    {
        using (DbCommand command = databaseContext.DbManager.Open(true))
        {
            // Delete realted records
            command.CommandText = "DELETE FROM ThirdRails WHERE ProjectTrsID=" + id.ToString() + ";";
            command.ExecuteNonQuery();
            // Delete project
            command.CommandText = "DELETE FROM " + tableName + " WHERE ID=" + id.ToString() + ";";
            command.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();
        // Unset
        id = 0;
    }
    /// <summary>
    /// Deletes all the records
    /// </summary>
    public override void DeleteRecords()
    {
        using (DbCommand command = databaseContext.DbManager.Open(true))
        {
            // Delete realted records
            command.CommandText = "DELETE FROM ThirdRails WHERE ProjectTrsID=" + id.ToString() + ";";
            command.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();
    }

    // Accessors

    /// <summary>
    /// Accessor for records
    /// </summary>
    public override List<ThirdRailRecord> Records
    {
        get 
        {
            List<ThirdRailRecord> readRes = new List<ThirdRailRecord>();

            using (DbCommand command = databaseContext.DbManager.Open(true))
            {
                try
                {
                    // Execute query
                    command.CommandText = "SELECT * FROM ThirdRails WHERE ProjectTrsID=" + id.ToString() + " ORDER BY Chainage";
                    using (DbDataReader rdr = command.ExecuteReader())
                    {
                        // For all records
                        while (rdr.Read())
                        {
                            // Column 12 holds the timestamp as text and is parsed using the
                            // current culture.
                            DateTime dt = Convert.ToDateTime(rdr.GetString(12));
                            // Read record at index. Add chainage with base chainage.
                            readRes.Add(new ThirdRailStakeoutEntry(id,
                                rdr.GetInt32(0),//id,
                                rdr.GetDouble(2) + baseChainageValue,//chainage,
                                rdr.GetString(3),//code,
                                rdr.GetDouble(4),//lateral,
                                rdr.GetDouble(5),//height,
                                rdr.GetDouble(6),//gauge,
                                rdr.GetDouble(7),//cant,
                                rdr.GetDouble(8),//dlF,
                                rdr.GetDouble(9),//dlO,
                                rdr.GetDouble(10),//dhF,
                                rdr.GetDouble(11),//dhO,
                                dt,//timestamp,
                                (ulong)rdr.GetInt64(13),//ts,
                                rdr.GetInt32(14),//manual,
                                undoEnabled, databaseContext
                                ));
                        }
                    }
                }
                catch (System.Exception)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            databaseContext.DbManager.Close();

            // Return result
            return readRes;
        }
    }

    // Creation
    /// <summary>
    /// Creation from a name and a base chainage
    /// </summary>
    /// <param name="name"></param>
    /// <param name="baseChainage"></param>
    public override void Init(string name, double baseChainage)
    {
        // Each call inserts a new row, so calling Init twice creates two projects.
        Set(name,baseChainage);
    }

    /// <summary>
    /// Same id
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        // Equality is by database id only, so two unsaved projects with id 0 compare as equal.
        // GetHashCode is not overridden to match.
        if (obj is SqliteThirdRailProject a)
        {
            return a.Id == id;
        }
        return false;
    }

    /// <summary>
    /// Helper
    /// </summary>
    /// <param name="v"></param>
    private void SetHeightReference(int v)
    {
        int newHr = v;
        int oldHr = flags;
        if (newHr != oldHr)
        {
            // Undo
            if (undoEnabled)
            {
                // The old flags value is pushed before it is overwritten, so undo restores the
                // previous height reference.
                undoStack.PushBack("UPDATE " + tableName + " SET HeightReference=" + flags.ToString() + " WHERE ID=" + id.ToString());
            }
            // Set
            flags = v;
            // Database
            {
                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + tableName + " SET HeightReference=" + flags.ToString() + " WHERE ID=" + id.ToString();
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Id accessor
    /// </summary>
    public int Id { get { return id; } }
}
