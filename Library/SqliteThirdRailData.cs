/*
 * Serves third rail projects and records stored in SQLite through the shared database context. The
 * factory methods return unsaved objects that get this object's undo setting and context. The
 * projects getter reads every row of ProjectsTrs for the Data project type and returns an empty
 * list for any other type. Each read opens a command through DbManager and closes it afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using AlneLor.Data.ThirdRail;
using AlneLor.Data.Undo.Ado;
using static AlneLor.ProjectType;



/// <summary>
/// Third rail data from ado
/// </summary>
internal class SqliteThirdRailData : ThirdRailData
{
    // Members ------------------------------------------------------------

    /// <summary>
    /// Database context
    /// </summary>
    private readonly DatabaseContext databaseContext;
    /// <summary>
    /// ProjectType
    /// </summary>
    private readonly AlneLor.ProjectType prt;
    /// <summary>
    /// Whether to support undo or not
    /// </summary>
    protected bool undoEnabled;

    /// <summary>
    /// Creation
    /// </summary>
    public SqliteThirdRailData(AlneLor.ProjectType prt, bool undoEnabled, DatabaseContext databaseContext) : base()
    {
        this.databaseContext = databaseContext;
        this.undoEnabled = undoEnabled;
        this.prt = prt;
    }

    /// <summary>
    /// Creates a project
    /// </summary>
    /// <returns></returns>
    public override ThirdRailProject CreateThirdRailProject()
    {
        // The project gets the same undo flag and context, so its later writes go through the same
        // DbManager.
        return new SqliteThirdRailProject(undoEnabled, databaseContext);
    }
    /// <summary>
    /// Creates a profile record
    /// </summary>
    /// <returns></returns>
    public override ThirdRailRecord CreateThirdRailRecord()
    {
        return new ThirdRailStakeoutEntry(undoEnabled, databaseContext);
    }

    /// <summary>
    /// Gets all the Trs Records
    /// </summary>
    public override List<ThirdRailProject> ThirdRailProjects
    {
        get {
            List<ThirdRailProject> readRes = new List<ThirdRailProject>();
            // Only the Data case reads the table; any other project type falls through and returns
            // an empty list.
            switch (prt)
            {
                case Data:
                    // Execute query

                    using (DbCommand command = databaseContext.DbManager.Open(true))
                    {
                        try
                        {
                            // Execute query
                            command.CommandText = "SELECT * FROM ProjectsTrs";
                            using (DbDataReader rdr = command.ExecuteReader())
                            {
                                // For all records
                                while (rdr.Read())
                                {
                                    // Columns are read by position: id, name, base chainage and
                                    // height reference. This depends on the ProjectsTrs column
                                    // order.
                                    readRes.Add(new SqliteThirdRailProject(rdr.GetInt32(0), rdr.GetString(1), rdr.GetDouble(2), 
                                        rdr.GetInt32(3), undoEnabled, databaseContext));
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            // RollBack is set before Close. The rethrow then skips the Close after
                            // the using block, so Close runs once on either path.
                            databaseContext.DbManager.RollBack = true;
                            databaseContext.DbManager.Close();
                            throw;
                        }
                    }
                    databaseContext.DbManager.Close();
                    break;
            }
            // Return result
            return readRes;
        }
    }
}
