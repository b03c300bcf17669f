using System.Data.Common;

using AlneLor.Data.Provider;
using AlneLor.Undo;

/// <summary>
/// An undo entry that holds a single SQL statement and runs it once with no parameters.
/// </summary>
internal class SqlUndoContainer : IUndoContainer
{
    private string _SqlCommand;
    private DbManager _manager;

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="append">sql string</param>
    /// <param name="_dbm">database manager</param>
    public SqlUndoContainer(string append, DbManager _dbm)
    {
        _SqlCommand = append;
        _manager = _dbm;
    }

    /// <summary>
    /// editor call to execute the operation
    /// </summary>
    public bool Undo()
    {
        // The connection is closed only after the using block ends. If ExecuteNonQuery throws,
        // Close is not reached.
        using (DbCommand cmd = _manager.Open(true))
        {
            cmd.CommandText = _SqlCommand;
            cmd.ExecuteNonQuery();
        }

        _manager.Close();

        return true;
    }

    /// <summary>
    /// indicates if this operation is able to be executed
    /// </summary>
    public bool Undoable
    {
        get
        {
            return true;
        }
    }
}
