/*
 * Keeps one row of an SQLite table in step with an in-memory object. Init inserts the row and
 * takes its key, the Name, DataSource and ReferenceTrack setters write each change straight to the
 * database, and Delete removes the row. Rows of the [change] table whose category equals the key
 * belong to it: TucRecords reads them, and ClearTucRecords deletes them for this row and every row
 * below it in the parent tree. When undo is enabled, each setter first pushes a statement that
 * writes the old value back.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;

internal class SqliteTuc : Tuc, IIdentifiable
{
    /// <summary>
    /// Shared context that supplies the database manager for every command and the factory used to
    /// load reference tracks.
    /// </summary>
    private DatabaseContext context;
    protected bool undoEnabled;
    /// <summary>
    /// Created only when undoEnabled is true; every push checks that flag first, so a null stack is
    /// never used.
    /// </summary>
    protected DbUndoStack undoStack;
    /// <summary>
    /// Key of the row (column idx); it is 0 until Init or the loading constructor sets it, and 0
    /// again after Delete.
    /// </summary>
    private int id;
    private int parentId;

    private string name;
    private ReferenceTrack referenceTrack;
    /// <summary>
    /// Mirrors column refid; 0 means no reference, otherwise referenceTrack is loaded from it on
    /// first read.
    /// </summary>
    private int referenceId;
    private string dataSource;

    private string tableName = StringTable.pao(43276);
    /// <summary>
    /// Builds a new object with cleared fields; nothing is written to the database until Init runs.
    /// </summary>
    public SqliteTuc(bool a, DatabaseContext b) {
        context = b;
        undoEnabled = a;
        if (a) undoStack = new DbUndoStack(context.DbManager);

        ResetFields();
    }
    /// <summary>
    /// Loads the values of an existing row without touching the database. Chaining to the first
    /// constructor runs ResetFields before these assignments, so they are not overwritten;
    /// referenceTrack stays null until first read.
    /// </summary>
    public SqliteTuc(int a, string b, string j, int n, int p, bool s, DatabaseContext t) : this(s, t) {
        id = a;
        name = b;
        dataSource = j;
        referenceId = n;
        SetParent(p);
    }

    private void ResetFields() {
        id = 0;
        name = "";
        dataSource = "";
        referenceId = 0;
        referenceTrack = null;
    }

    public override string Name {
        get { return name; }
        set {
            if (value != name) {
                if (undoEnabled) {
                    // The undo statement is built before name changes, so its parameter holds the
                    // old value and replaying it restores that name.
                    undoStack.PushBack(@"update " + tableName + @" set name = ? " +
                                        @"where idx =" + id.ToString(),
                                        new SQLiteParameter("name", name));
                }
                // The stored and written name is the checked form of value, which can differ from
                // what the caller passed.
                name = DataChecker.CreateValidName(value);
                var con = context.DbManager.Open(true);
                try {
                    con.CommandText =
                        @"update " + tableName + @" set name = ? " +
                            @"where idx =" + Id.ToString();
                    con.Parameters.Add(new SQLiteParameter("name", name));
                    con.ExecuteNonQuery();
                } finally {
                    con?.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }
    public override ReferenceTrack ReferenceTrack {
        get {
            // Loads once through the factory and caches the result; with referenceId 0 the getter
            // returns null.
            if ((referenceTrack == null) && (referenceId != 0))
                referenceTrack = context.Factory.GetReferenceTrack(referenceId);
            return referenceTrack;
        }
        set {
            var a = value as IIdentifiable;
            // Only values that implement IIdentifiable are stored. Null, other types, or a track
            // with the current Id are ignored without error.
            if (a != null && a.Id != referenceId) {
                if (undoEnabled) {
                    // Example: if refid is 5 and the new track has Id 7, the undo stack gets "set
                    // refid = 5" and the row is then updated to 7.
                    undoStack.PushBack(@"update " + tableName + @" set refid = " + referenceId.ToString() +
                        @" where idx =" + id.ToString());
                }
                referenceTrack = value;
                referenceId = a.Id;
                var con = context.DbManager.Open(true);
                try {
                    con.CommandText =
                        @"update " + tableName + @" set refid = " + referenceId.ToString() +
                        @" where idx =" + id.ToString();
                    con.ExecuteNonQuery();
                } finally {
                    con?.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }
    public override string DataSource {
        get { return dataSource; }
        set {
            if (value != dataSource) {
                if (undoEnabled) {
                    undoStack.PushBack(@"update " + tableName + @" set datasource = ? " +
                        @"where idx =" + id.ToString(),
                        new SQLiteParameter("datasource", dataSource));
                }
                // Unlike name, the data source is stored exactly as given.
                dataSource = value;

                var con = context.DbManager.Open(true);
                try {
                    con.CommandText =
                        @"update " + tableName + @" set datasource = ? " +
                            @"where idx =" + id.ToString();
                    con.Parameters.Add(new SQLiteParameter("datasource", dataSource));
                    con.ExecuteNonQuery();
                } finally {
                    con?.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }
    public override List<TucRecord> TucRecords {
        get {
            var a = new List<TucRecord>();
            var con = context.DbManager.Open(true);
            try {
                // Selects the [change] rows whose category equals this key, newest (highest idx)
                // first; each row becomes a record through TrackSectionRecord.FromReader.
                con.CommandText =
                    @"SELECT " + TrackSectionRecord.GetTableName() +
                    @" FROM [change] t1 " +
                    @"WHERE t1.category = " + id.ToString() +
                    @" ORDER BY t1.idx desc ";
                try {
                    using (var r = con.ExecuteReader()) {
                        while (r.Read())
                        {
                            a.Add(TrackSectionRecord.FromReader(r, context, undoEnabled));
                        }
                    }
                } catch (Exception) {
                    // On a read failure the manager is flagged to roll back and closed before the
                    // exception is rethrown; the outer finally still disposes the command.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            } finally {
                con?.Dispose();
            }
            context.DbManager.Close();
            return a;
        }
    }

    public override void Init(string a)
    {
        InitRecord(a, null, "");
    }
    private void InitRecord(string a, ReferenceTrack b, string j) {
        name = DataChecker.CreateValidName(a);
        referenceTrack = b;
        dataSource = j;
        // GetInitialParent returns 0, so every row created here starts at the top level of the
        // tree.
        parentId = GetInitialParent();
        referenceId = 0;
        if (referenceTrack is IIdentifiable) referenceId = (referenceTrack as IIdentifiable).Id;
        var con = context.DbManager.Open(true);
        try {
            // The two ? placeholders are positional, so the parameters must be added in the order
            // name, then datasource.
            con.CommandText =
                @"insert into " + tableName + @" (refid, parent, name, datasource)" +
                    @" values (" + referenceId.ToString() + 
                            @"," + parentId.ToString() + @", ? , ? ) ";
            con.Parameters.Add(new SQLiteParameter("name", name));
            con.Parameters.Add(new SQLiteParameter("datasource", dataSource));
            con.ExecuteNonQuery();

            // The new key is taken as the largest idx in the table after the insert.
            con.CommandText =
                @"select max(idx) from " + tableName;
            id = Convert.ToInt32(con.ExecuteScalar());
        } finally {
            con?.Dispose();
        }
        context.DbManager.Close();
    }
    public override void Delete() {
        var con = context.DbManager.Open(true);
        try
        {
            // Change rows are deleted first, then the row itself; rows of this table that name it
            // as parent are not deleted here.
            con.CommandText =
                @"delete from [change] where category = " +
                    id.ToString() + @";";
            con.ExecuteNonQuery();

            con.CommandText =
                @"delete from " +
                    tableName + @" where idx =" +
                    id.ToString() + @";";
            con.ExecuteNonQuery();
        } finally {
            con?.Dispose();
        }
        context.DbManager.Close();
        // Zero marks the object as no longer backed by a row.
        id = 0;
    }
    public override void ClearTucRecords() {
        using (var com = context.DbManager.Open(true))
        {
            // The recursive query collects this key and every descendant through the parent
            // column. Example: row 3 with children 8 and 9, and row 12 under 8, clears categories
            // 3, 8, 9 and 12.
            com.CommandText =
                @"delete from [change] where category in " +
                    @"( " +
                        @"with recursive sub(idx) as (select idx from " +
                        tableName + @" where idx = " +
                        id.ToString() +
                        @" union all select t.idx from " +
                        tableName + @" t join sub on t.parent = sub.idx) " +
                        @"select idx from sub" +
                    @" ) ";
            com.ExecuteNonQuery();
        }
        context.DbManager.Close();
    }
    public int Id => id;

    private void SetParent(int a) {
        parentId = a;
    }
    private int GetInitialParent() {
        return 0;
    }
}
