using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Specials;
using AlneLor.Data.Specials.Psr;

/// <summary>
/// Implements logic for adding or removing internal layer variables like the psr calibration jobs
/// Works only on the *.sg package
/// </summary>
internal class PsrSpecialData : SpecialData
{
    /// <summary>
    /// Access database object
    /// </summary>
    private DatabaseContext _database;
    /// <summary>
    /// Sg project type
    /// </summary>
    private ProjectType _proType;
    /// <summary>
    /// Undo
    /// </summary>
    protected bool RecordUndo;
    
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="proType"></param>
    /// <param name="enableUndo"></param>
    /// <param name="database"></param>
    public PsrSpecialData(ProjectType proType, bool enableUndo, DatabaseContext database)
    {
        // Every job and record this factory creates inherits this context and undo setting.
        this._database = database;
        this.RecordUndo = enableUndo;
        this._proType = proType;
    }

    /// <inheritdoc />
    public override PsrJob CreatePsrJob()
    {
        // The job is returned with Id 0 and is not written to the database until the caller runs
        // Init.
        return new SqlitePsrJob(this.RecordUndo, this._database);
    }
    
    /// <inheritdoc />
    public override PsrDataRecord CreatePsrRecord()
    {
        return new DbPsrDataRecord(this.RecordUndo, this._database);
    }

    /// <inheritdoc />
    public override List<PsrJob> PsrJobs
    {
        get
        {
            List<PsrJob> list = new List<PsrJob>();
            DbCommand command = this._database.DbManager.Open(true);
            try
            {
                // CreateFromReader reads columns by index, so PsrJobLogic.ColumnNames must list
                // them in the order that method expects.
                command.CommandText = $"SELECT {PsrJob.PsrJobLogic.ColumnNames()} FROM {SqlitePsrJob.GetTableName()}";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(SqlitePsrJob.CreateFromReader(reader, this._database, this.RecordUndo));
                    }
                }
            }
            catch (Exception)
            {
                // On a read failure the manager is marked for rollback and closed before the
                // exception propagates; on success it is closed after the command is disposed.
                this._database.DbManager.RollBack = true;
                this._database.DbManager.Close();
                throw;
            }
            finally
            {
                ((IDisposable)command)?.Dispose();
            }
            this._database.DbManager.Close();
            // A new list is built on every access, so each read queries the database again and
            // returns fresh job objects.
            return list;
        }
    }
}
