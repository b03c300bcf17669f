/*
 * Creates database-backed transformation objects and reads the stored jobs. Each factory method
 * passes the shared context and check flag into a new job, measure point or result point record.
 * GetTrafoJobList selects every Job row and builds one job from each row.
 */
using System.Collections.Generic;
using AlneLor.Data.Transformation;

internal class DbTrafoData : TrafoData
{
    private DatabaseContext context;
    private bool _checkData;

    public DbTrafoData(DatabaseContext dbSchema, bool checkData)
    {
        context = dbSchema;
        _checkData = checkData;
    }

    public override TrafoJob CreateTrafoJob()
    {
        return new TrafoJobRecord(context, _checkData);
    }

    public override TrafoMeasurePoint CreateTrafoMeasurePoint()
    {
        return new StoredMeasurePoint(context, _checkData);
    }

    public override TrafoResultPoint CreateTrafoResultPoint()
    {
        return new TrackPoint(context, _checkData);
    }

    public override List<TrafoJob> GetTrafoJobList()
    {
        List<TrafoJob> objList = new List<TrafoJob>();

        // Open runs outside the try, and once it returns, every path closes the connection exactly
        // once.
        System.Data.Common.DbCommand dbCommand = context.DbManager.Open(true);
        try
        {
            dbCommand.CommandText =
                "SELECT " + TrafoJobRecord.SelectPrefix() +
                " FROM Job;";

            using (System.Data.Common.DbDataReader dbDataReader = dbCommand.ExecuteReader())
            {
                while (dbDataReader.Read())
                {
                    objList.Add(TrafoJobRecord.FromReader(dbDataReader, context, _checkData));
                }
            }
        }
        catch (System.Exception)
        {
            // RollBack is flagged before Close on any query or read failure, and the exception is
            // then rethrown unchanged.
            context.DbManager.RollBack = true;
            context.DbManager.Close();
            throw;
        }
        finally
        {
            dbCommand?.Dispose();
        }
        context.DbManager.Close();

        return objList;
    }
}

/// <summary>
/// Tables of the transformation records: the job, its measure points and its result points.
/// </summary>
internal static class ok
{
    /// <summary>
    /// Matches the table name that the job query in GetTrafoJobList selects from.
    /// </summary>
    public const string Twh = "Job";
    public const string Tws = "TrafoMeasurePoint";
    public const string Twt = "trafo_result_point";
}
