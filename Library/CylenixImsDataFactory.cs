/*
 * Acts as the data backend that hands out database-bound record objects and reads job and
 * result-project lists, all from one shared DatabaseContext. Every Create method returns a fresh
 * object built with the same context and read-only flag, so all objects from one factory share the
 * same connection manager. Jobs, ResultProjects and UpgradeImportJobData follow one pattern:
 * Open(true) yields a command and the work runs; a failure sets RollBack, closes and rethrows; the
 * command is disposed before the normal Close. GetMeasureDataInfo builds on Jobs to summarize each
 * job's measure lines, and ProjectCoordinate caches a value kept in the settings object.
 */
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixIms.Info;
using AlneLor.Data.CylenixIms.PointMeasurements;
using System;
using System.Collections.Generic;
using System.Data.Common;

internal class CylenixImsDataFactory : CylenixImsData
{
    /// <summary>
    /// Passed to every created object and used for every query here; it supplies both DbManager and
    /// Factory.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Forwarded unchanged to every created object; this class itself never checks it.
    /// </summary>
    protected bool IsReadOnly;
    /// <summary>
    /// Settings object that ProjectCoordinate reads from and writes to.
    /// </summary>
    private AlneLor.Data.Common.Settings settings;
    /// <summary>
    /// Cache for ProjectCoordinate; null means it has not been loaded yet.
    /// </summary>
    private LatLonCoord projectCoordinate;

    public CylenixImsDataFactory(AlneLor.Data.Common.Settings settings, bool isReadOnly, DatabaseContext context)
    {
        this.context = context;
        this.IsReadOnly = isReadOnly;
        this.settings = settings;
    }

    public override MeasureLine CreateMeasureLine()
    {
        return new SqliteMeasureLine(context, IsReadOnly);
    }

    public override MeasureLineStatistic CreateMeasureLineStatistic()
    {
        return new MeasureLineRecord(context, IsReadOnly);
    }

    public override JobLinkStatistic CreateJobStatistic()
    {
        return new JobLinkRecord(context, IsReadOnly);
    }

    public override Job CreateJob(string name)
    {
        // Delegates with an empty description, so CreateJob("A") builds the same kind of record as
        // CreateJob("A", "").
        return new JobRecord2(name, "", context, IsReadOnly);
    }

    public override Job CreateJob(string name, string description)
    {
        return new JobRecord2(name, description, context, IsReadOnly);
    }

    public override Job CreateJob()
    {
        // Uses JobRecord2's context-only constructor, which takes no name or description.
        return new JobRecord2(context, IsReadOnly);
    }

    public override MeasurePoint CreateMeasurePoint()
    {
        return new StoredMeasurePoint3(context, IsReadOnly);
    }

    public override ImuPoint CreateImuPoint()
    {
        return new ImuPointRecord(context, IsReadOnly);
    }

    public override ResultProject CreateResultProject()
    {
        return new ResultProjectRecord(context, IsReadOnly);
    }

    public override ImsResultFixPointStatus CreateResultFixPointStatus()
    {
        return new ImuFixPoint(context, IsReadOnly);
    }

    public override ProfilerPointMeasurement CreateProfilerMeasurement()
    {
        return new DbProfilerPointMeasurement(context, IsReadOnly);
    }

    public override CoordinatePointMeasurement CreateCoordinateMeasurement()
    {
        return new DbCoordinatePointMeasurement(context, IsReadOnly);
    }

    public override RelativeCoordinatePointMeasurement CreateRelativeCoordinateMeasurement()
    {
        return new DbRelativeCoordinatePointMeasurement(context, IsReadOnly);
    }

    public override GnssPointMeasurement CreateGnssMeasurement()
    {
        return new DbGnssPointMeasurement(context, IsReadOnly);
    }

    public override GnssLinePoint CreateGnssLinepoint()
    {
        // The returned entity has no measurement until one of its Init overloads runs.
        return new GnssLinePointEntity(context, IsReadOnly);
    }

    public override TotalstationProfilerPointMeasurement CreateTotalstationProfilerMeasurement()
    {
        return new TotalstationPointMeasurementProxy(context, IsReadOnly);
    }

    public override TotalstationSetupMeasurement CreateTotalstationSetupMeasurement()
    {
        return new SetupMeasurementRecord(context, IsReadOnly);
    }

    public override TotalstationSetupMeasurementBacksight CreateTotalstationSetupMeasurementBacksight()
    {
        return new BacksightSetupMeasurement(context, IsReadOnly);
    }

    public override TotalstationSetupMeasurementPoint CreateTotalstationSetupMeasurementPoint()
    {
        return new TotalstationSetupPointMeasurement(context, IsReadOnly);
    }

    /// <summary>
    /// Each read runs a fresh query and builds new JobRecord2 objects from every row, so reading
    /// the property twice hits the database twice.
    /// </summary>
    public override List<Job> Jobs
    {
        get
        {
            List<Job> jobs = new List<Job>();
            DbCommand command = context.DbManager.Open(true);
            try
            {
                // The selected columns come from JobRecord2.GetColumnList, placed between two
                // string-table pieces.
                command.CommandText = StringTable.pao(142026) + JobRecord2.GetColumnList() + StringTable.pao(142018);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        jobs.Add(JobRecord2.FromReader(reader, context, IsReadOnly));
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the transaction is flagged for rollback and the manager is closed
                // before rethrowing; the finally then disposes the command.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            // Reached only on success, after the finally has already disposed the command.
            context.DbManager.Close();
            return jobs;
        }
    }

    /// <summary>
    /// Same open, read, rollback-on-failure and close pattern as Jobs, with the whole query taken
    /// from the string table.
    /// </summary>
    public override List<ResultProject> ResultProjects
    {
        get
        {
            List<ResultProject> projects = new List<ResultProject>();
            DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(142060);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        projects.Add(ResultProjectRecord.FromReader(reader, context, IsReadOnly));
                    }
                }
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
            return projects;
        }
    }

    /// <summary>
    /// With onlyFinished false every line goes to MeasureLineList; with true, lines failing
    /// MeasureLineFilter.IsLineFinished go to RemovedMeasureLines instead. Example: with
    /// onlyFinished true, a complete line of type RefPointCheckEx lands in RemovedMeasureLines.
    /// </summary>
    public override List<JobInfo> GetMeasureDataInfo(bool onlyFinished)
    {
        List<JobInfo> result = new List<JobInfo>();
        // Jobs is evaluated once here, so the whole loop costs a single query.
        foreach (Job job in Jobs)
        {
            try
            {
                // Jobs that are not IIdentifiable are skipped, since JobInfoImpl needs an Id.
                if (job is IIdentifiable identifiableJob)
                {
                    JobInfo jobInfo = new JobInfoImpl(job.Name, identifiableJob.Id);
                    foreach (MeasureLine line in job.MeasureLines)
                    {
                        if (line is IIdentifiable identifiableLine)
                        {
                            // A line whose properties throw is left out of both lists, and the
                            // rest of the job still proceeds.
                            try
                            {
                                MeasureLineInfo lineInfo = new MeasureLineInfoImpl(line.Name, line.Timestamp, line.IsComplete, line.SurveyType, identifiableLine.Id);
                                if (!onlyFinished || MeasureLineFilter.IsLineFinished(line))
                                {
                                    jobInfo.MeasureLineList.Add(lineInfo);
                                }
                                else
                                {
                                    jobInfo.RemovedMeasureLines.Add(lineInfo);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Added even when it has no lines; an exception elsewhere in the job skips
                    // this line and drops the whole job silently.
                    result.Add(jobInfo);
                }
            }
            catch (Exception)
            {
            }
        }

        return result;
    }

    public override LatLonCoord ProjectCoordinate
    {
        get
        {
            // If GetProjectCoordinate returns null, the lookup repeats on every read.
            if (projectCoordinate == null)
            {
                projectCoordinate = AlneLor.Data.Common.ProjectSettings.ImsSettings.GetProjectCoordinate(settings);
            }

            return projectCoordinate;
        }
        set
        {
            // Updates the cache and writes straight through to settings in the same call.
            projectCoordinate = value;
            AlneLor.Data.Common.ProjectSettings.ImsSettings.SetProjectCoordinate(settings, projectCoordinate);
        }
    }

    /// <summary>
    /// Returns whatever ProjectSchemaUpgrade.UpgradeProject reports, running it for
    /// ProjectType.GEDOIMS on one opened command.
    /// </summary>
    public override bool UpgradeImportJobData()
    {
        bool upgraded = false;
        DbCommand command = context.DbManager.Open(true);
        try
        {
            upgraded = ProjectSchemaUpgrade.UpgradeProject(ProjectType.GEDOIMS, command);
        }
        catch (Exception)
        {
            context.DbManager.RollBack = true;
            context.DbManager.Close();
            throw;
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        context.DbManager.Close();
        // Factory.Clear runs only after a successful upgrade and close, because a failure rethrows
        // before this point.
        context.Factory.Clear();
        return upgraded;
    }
}
