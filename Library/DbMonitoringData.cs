/*
 * Database-backed store that passes its context and read-only flag to every job and track it
 * creates, and reads the job list straight from the database.
 */
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Monitoring;

internal class DbMonitoringData : MonitoringData
{
    private DatabaseContext context;
    protected bool isReadOnly;

    public DbMonitoringData(DatabaseContext context, bool isReadOnly)
    {
        this.context = context;
        this.isReadOnly = isReadOnly;
    }

    public override MonitorTrackJob CreateMonitorTrackJob() => new SqlMonitorTrackJob(context, isReadOnly);

    public override MonitorTrack CreateMonitorTrack() => new SqlMonitorTrack(context, isReadOnly);

    public override List<MonitorTrackJob> TrackJobs
    {
        // Each read runs a new query and builds a new list, with one job per row made through
        // FromReader.
        get
        {
            var list = new List<MonitorTrackJob>();
            var command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(125410) + SqlMonitorTrackJob.GetColumns() + StringTable.pao(125434);
                using var dbDataReader = command.ExecuteReader();
                while (dbDataReader.Read())
                    list.Add(SqlMonitorTrackJob.FromReader(dbDataReader, context, isReadOnly));
            }
            catch
            {
                // On failure the manager is marked for rollback and closed before the exception is
                // rethrown. The command is disposed in finally either way, and only the success
                // path closes the manager afterwards.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                command?.Dispose();
            }
            context.DbManager.Close();
            return list;
        }
    }
}
