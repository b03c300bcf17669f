/*
 * Serves the project's stakeout book reports and entries through the shared DatabaseContext.
 * Reports are read from the report table in one pass and rebuilt as DbStakeoutBookReport objects.
 * New reports and entries are only created in memory, and the caller stores them. Stakeout and
 * topo points are gathered setup by setup from the job's total-station setups, and the track check
 * compares the hash a report holds with one computed now.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Misc;
using AlneLor.Data.StakeoutBook;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;

/// <summary>
/// The stakeout books of a project: reports and their entries in the stakeout tables, and the
/// stakeout and topo points of the track-survey jobs they are made from.
/// </summary>
internal class StakeoutBookData2 : StakeoutBookData
{
    /// <summary>
    /// Every method reaches the manager, the factory and the table names through this context.
    /// </summary>
    private readonly DatabaseContext mDatabaseContext;

    public StakeoutBookData2(DatabaseContext databaseContext)
    {
        mDatabaseContext = databaseContext;
    }

    /// <summary>
    /// Every stored report, read in the column order of DatabaseContext.GetDataFieldsString.
    /// </summary>
    public override List<StakeoutBookReport> StakeoutBookReports
    {
        get
        {
            var reports = new List<StakeoutBookReport>();
            // The using blocks dispose the reader and the command first, and then the manager is
            // closed.
            using (DbCommand command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = "SELECT " + mDatabaseContext.GetDataFieldsString() + " FROM " + DatabaseContext.TABLE_REPORTS;
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by position: 0 is the id, 6 and 11 hold tick counts for
                        // new DateTime, and 13 is the reference track id, resolved through the
                        // factory while the reader is still open.
                        reports.Add(new DbStakeoutBookReport(mDatabaseContext, DataFactory.GetDbIntValue(reader[0]))
                        {
                            Name = DataFactory.GetDbStringValue(reader[1]),
                            Title = DataFactory.GetDbStringValue(reader[2]),
                            Project = DataFactory.GetDbStringValue(reader[3]),
                            TrackName = DataFactory.GetDbStringValue(reader[4]),
                            Section = DataFactory.GetDbStringValue(reader[5]),
                            MeasurementDate = new DateTime(DataFactory.GetDbLongValue(reader[6])),
                            Reference = DataFactory.GetDbStringValue(reader[7]),
                            Base = DataFactory.GetDbStringValue(reader[8]),
                            Alignment = DataFactory.GetDbStringValue(reader[9]),
                            Gradient = DataFactory.GetDbStringValue(reader[10]),
                            CreateDate = new DateTime(DataFactory.GetDbLongValue(reader[11])),
                            TrackHash = DataFactory.GetDbStringValue(reader[12]),
                            Track = mDatabaseContext.Factory.GetReferenceTrack(DataFactory.GetDbIntValue(reader[13]))
                        });
                    }
                }
            }
            mDatabaseContext.DbManager.Close();
            return reports;
        }
    }

    /// <summary>
    /// A new, not yet stored report; Insert stores it.
    /// </summary>
    public override StakeoutBookReport GetNewReport(string reportName, string projectName)
    {
        // Only Name and Project are set; the other fields keep the report's defaults.
        return new DbStakeoutBookReport(mDatabaseContext) { Name = reportName, Project = projectName };
    }

    public override StakeoutBookEntry GetNewEntry(StakeoutBookEntryOrigin origin, StakeoutBookEntryClass entryClass = StakeoutBookEntryClass.None,
        StakeoutBookEntryType type = StakeoutBookEntryType.NONE)
    {
        // The entry is created with id 0, and with class None and type NONE unless the caller
        // passes others.
        return new FileSystemStakeoutBookEntry(mDatabaseContext, 0, origin, entryClass, type);
    }

    public override void DeleteReportEntriesByOrigin(StakeoutBookEntryOrigin origin, StakeoutBookReport report)
    {
        // GetReportEntriesByOrigin returns a new list from FindAll, so deleting entries does not
        // change the list being enumerated.
        foreach (StakeoutBookEntry entry in GetReportEntriesByOrigin(origin, report))
            entry.Delete();
    }

    public override List<SurveyStakeoutPoint> GetStakeoutPointsFromJob(Job job)
    {
        var points = new List<SurveyStakeoutPoint>();
        // Each setup of the job is cast to StoredTotalstationSetup for LoadBySetup, so a setup of
        // any other type throws InvalidCastException; points are appended in setup order.
        foreach (TotalstationSetup setup in StoredTotalstationSetup.LoadForJob(mDatabaseContext, job))
            points.AddRange(DbSurveyStakeoutPoint.LoadBySetup(mDatabaseContext, (StoredTotalstationSetup)setup));
        return points;
    }

    public override List<SurveyTopoPoint> GetTopoPointsFromJob(Job job)
    {
        var points = new List<SurveyTopoPoint>();
        // Same walk as for stakeout points, collecting topo points per setup.
        foreach (TotalstationSetup setup in StoredTotalstationSetup.LoadForJob(mDatabaseContext, job))
            points.AddRange(DbSurveyTopoPoint.LoadBySetup(mDatabaseContext, (StoredTotalstationSetup)setup));
        return points;
    }

    public override List<StakeoutBookEntry> GetReportEntriesByOrigin(StakeoutBookEntryOrigin origin, StakeoutBookReport report)
    {
        // GetEntries is called again on every use, and only the origin is matched.
        return report.GetEntries().FindAll(entry => entry.Origin == origin);
    }

    /// <summary>
    /// The report keeps the hash of the alignment it was made for.
    /// </summary>
    public override bool HasTrackChanged(StakeoutBookReport report, Alignment alignment)
    {
        // String inequality is ordinal, so a hash that differs only in letter case counts as a
        // changed track.
        return report.TrackHash != AlignmentHash.CalcAlignmentHash(alignment);
    }
}
