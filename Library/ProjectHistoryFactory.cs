using AlneLor.Data.Common.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

internal class VersionSchema
{
    public const string VersionTableName = "pro_ver";
    public const string IdColumn = "i";
    public const string SoftwareColumn = "sw";
    public const string VersionColumn = "vs";
    public const string TimestampColumn = "dt";
    public const string ViaDbColumn = "vdb";
    public const string ProjectColumn = "p";
}

/// <summary>
/// Deals with history information of the software/version and timestamp of versions.
/// </summary>
internal class DbProjectHistory : ProjectHistory
{
    DatabaseContext _xDB = null;
    public DbProjectHistory(DatabaseContext mobj)
    {
        _xDB = mobj;
    }

    /// <summary>
    /// List of stored versions, latest version first.
    /// </summary>
    public override List<ProjectVersionDataset> VersionHistory
    {
        get
        {
            List<ProjectVersionDataset> listVersions = new List<ProjectVersionDataset>();

            DbCommand cmd = _xDB.DbManager.Open(true);
            try
            {
                // Newest first relies on the id column growing with each insert, so index 0 is the
                // latest entry.
                cmd.CommandText = "SELECT * FROM " + ProjectVersionStore.GetTableName() + " ORDER BY " + VersionSchema.IdColumn + " DESC";
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ReadVersion reads columns by position (1 to 4), so the table column
                        // order must match what it expects.
                        listVersions.Add(ProjectVersionStore.ReadVersion(reader));
                    }
                }
            }
            catch (Exception) { _xDB.DbManager.RollBack = true; _xDB.DbManager.Close(); throw; }
            finally { if (cmd != null) cmd.Dispose(); }

            // Reached only on success; the catch block handles closing on the error path.
            _xDB.DbManager.Close();

            return listVersions;
        }
    }

    /// <summary>
    /// Add a new version entry unless it equals the latest stored one
    /// </summary>
    /// <param name="dataset"></param>
    public override void AddVersionHistory(ProjectVersionDataset dataset)
    {
        if (dataset == null)
            return;

        bool inserting = true;
        ProjectVersionDataset lastEntry = null;

        // This loads the entire history just to inspect its first entry.
        List<ProjectVersionDataset> history = this.VersionHistory;
        if(history.Count > 0)
        {
            lastEntry = history[0];
            // Duplicates are suppressed only against the latest entry, so an older
            // software/version pair can be recorded again after another one intervenes.
            inserting = !dataset.MatchesSoftwareAndVersion(lastEntry);
        }

        if(inserting)
            ProjectVersionStore.SaveVersion(dataset, _xDB);
    }
}

/// <summary>
/// Reads and writes entries of the version table
/// </summary>
internal class ProjectVersionStore
{
    /// <summary>
    /// Version insert
    /// </summary>
    /// <param name="dataset"></param>
    /// <param name="xDB"></param>
    public static void SaveVersion(ProjectVersionDataset dataset, DatabaseContext xDB)
    {
        InsertVersion(dataset.Software, dataset.Version, dataset.Timestamp, xDB);
    }

    /// <summary>
    /// Version insert
    /// </summary>
    /// <param name="software">Supports multiple applications: configuration name</param>
    /// <param name="version"></param>
    /// <param name="timestamp"></param>
    /// <param name="xDB"></param>
    public static void InsertVersion(string software, string version, System.DateTime timestamp, DatabaseContext xDB)
    {
        using (DbCommand cmd = xDB.DbManager.Open(true))
        {
            cmd.CommandText = "INSERT INTO " + GetTableName() + "(" +
                VersionSchema.SoftwareColumn + "," +
                VersionSchema.VersionColumn + "," + VersionSchema.TimestampColumn + "," + "p" +
                ") VALUES(@sw, @vd," + AlneLor.Conversions.TimestampConverter.ToLongDB(timestamp).ToString() + "," + 34.ToString() + ")";

            cmd.Parameters.Add(new SQLiteParameter("@sw", software));
            cmd.Parameters.Add(new SQLiteParameter("@vd", version));

            cmd.ExecuteNonQuery();
        }
        xDB.DbManager.Close();
    }

    /// <summary>
    /// Name of the version table
    /// </summary>
    /// <returns></returns>
    public static string GetTableName()
    {
        return VersionSchema.VersionTableName;
    }

    /// <summary>
    /// Selects a ProjectHistory Entry by id
    /// </summary>
    /// <param name="id"></param>
    /// <param name="xDB"></param>
    /// <returns></returns>
    public static ProjectVersionDataset LoadVersion(int id, DatabaseContext xDB)
    {
        ProjectVersionDataset retData = null;
        // Ids of zero or below skip the query and return null.
        if (id > 0)
        {
            DbCommand cmd = xDB.DbManager.Open(true);
            try
            {
                cmd.CommandText = "SELECT * FROM " + GetTableName() + " WHERE " + VersionSchema.IdColumn + "=" + id.ToString();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                        retData = ReadVersion(reader);
                }
            }
            catch (Exception) { xDB.DbManager.RollBack = true; xDB.DbManager.Close(); throw; }
            finally { if (cmd != null) cmd.Dispose(); }
            xDB.DbManager.Close();
        }
        return retData;
    }

    public static ProjectVersionDataset ReadVersion(DbDataReader reader)
    {
        if (reader != null)
        {
            // Column positions 1 to 4 must be software, version, timestamp (Int64) and alneLor;
            // index 0 is skipped.
            return new ProjectVersionDataset(reader.GetString(1), reader.GetString(2), AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(reader.GetInt64(3)), reader.GetInt32(4));
        }
        return null;
    }
}
