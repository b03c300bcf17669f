/*
 * Serves as the SQLite-backed factory and query surface for survey data. The Create methods return
 * new record objects bound to the shared database context, while Jobs, TempMasts and
 * VorpopProjects read rows and wrap them in those record types. Each query opens a command from
 * the context's DbManager. On an exception it sets RollBack, closes and rethrows; on success it
 * closes after the command is disposed. GetMeasureDataInfo builds its summary on top of Jobs, and
 * UpgradeImportJobData clears the context's factory after a schema upgrade.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Vorsys;
using AlneLor.Data.Vorsys.Info;

class SqliteVorsysData : VorsysData
{
	public SqliteVorsysData(DatabaseContext context)
	{
		this.context = context;
		// isLocal stays false for every object this class creates, since no code in this class
		// changes it.
		isLocal = false;
	}

	public override Mast CreateMast()
	{
		return new TrackMast(context);
	}

	public override MastField CreateMastField()
	{
		return new DbMastField(context);
	}

	public override Gauge CreateGauge()
	{
		return new TrackGauge(context);
	}

	public override VorsysProfilerPoint CreateVorsysProfilerPoint()
	{
		return new ProfilerPointAdapter(new ProfilerPoint(context, isLocal), context, isLocal);
	}

	public override List<Job> Jobs
	{
		get
		{
			List<Job> list = new List<Job>();
			using (DbCommand dbCommand3 = context.DbManager.Open(true))
			{
				try
				{
					// The flag is spliced into the SQL in its integer form: Convert.ToInt32(false)
					// gives 0.
					dbCommand3.CommandText = StringTable.pao(21701) + SqliteJob.JobTableName() + StringTable.pao(21725) + Convert.ToInt32(false) + StringTable.pao(21738);
					using (DbDataReader dbDataReader = dbCommand3.ExecuteReader())
					{
						while (dbDataReader.Read())
						{
							list.Add(SqliteJob.FromReader(dbDataReader, context, isLocal));
						}
					}
				}
				catch (Exception)
				{
					// Unlike the success path, the failure path sets RollBack before closing, then
					// rethrows so the caller sees the original exception.
					context.DbManager.RollBack = true;
					context.DbManager.Close();
					throw;
				}
			}
			context.DbManager.Close();
			return list;
		}
	}

	public override List<Mast> TempMasts(ReferenceTrack track)
	{
		List<Mast> list = new List<Mast>();
		int num = 0;
		// A track that is not IIdentifiable filters by id 0.
		IIdentifiable identifiable = track as IIdentifiable;
		if (identifiable != null)
		{
			num = identifiable.Id;
		}
		using (DbCommand dbCommand3 = context.DbManager.Open(true))
		{
			try
			{
				dbCommand3.CommandText = StringTable.pao(21735) + TrackMast.GetColumnList() + StringTable.pao(21759) + num + StringTable.pao(22303);
				using (DbDataReader dbDataReader = dbCommand3.ExecuteReader())
				{
					while (dbDataReader.Read())
					{
						list.Add(TrackMast.FromReader(dbDataReader, context));
					}
				}
			}
			catch (Exception)
			{
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
		}
		context.DbManager.Close();
		return list;
	}

	public override Mast GetTempMasts(string name, ReferenceTrack track)
	{
		TrackMast mast = new TrackMast(context);
		int num = 0;
		IIdentifiable identifiable = track as IIdentifiable;
		if (identifiable != null)
		{
			num = identifiable.Id;
		}
		using (DbCommand dbCommand = context.DbManager.Open(true))
		{
			try
			{
				// A null name becomes empty and single quotes are doubled, so A'B becomes A''B
				// inside the SQL string literal.
				dbCommand.CommandText = StringTable.pao(22288) + TrackMast.GetColumnList() + StringTable.pao(22312) + num + StringTable.pao(22343) + (name ?? "").Replace("'", "''") + StringTable.pao(22365);
				using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
				{
					if (dbDataReader.Read())
					{
						mast = TrackMast.FromReader(dbDataReader, context);
					}
				}
			}
			catch (Exception)
			{
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
		}
		context.DbManager.Close();
		// If no row was read, mast is still the placeholder created above, and HasId decides
		// whether it or null is returned.
		if (mast.HasId)
		{
			return mast;
		}
		return null;
	}

	public override void DeleteTempMasts()
	{
		DbCommand dbCommand;
		using (dbCommand = context.DbManager.Open(true))
		{
			try
			{
				dbCommand.CommandText = StringTable.pao(22363);
				dbCommand.ExecuteNonQuery();
			}
			catch (Exception)
			{
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
		}
		context.DbManager.Close();
	}

	public override bool Delete(Job job)
	{
		// Only SqliteJob instances are deleted; any other Job returns false without touching the
		// database.
		SqliteJob sqliteJob = job as SqliteJob;
		if (sqliteJob != null)
		{
			using (DbCommand dbCommand = context.DbManager.Open(true))
			{
				try
				{
					// Mast fields and then masts are deleted one by one before the job row, all
					// while this command is open, and a failure in any of them takes the rollback
					// path.
					foreach (MastField mastField in sqliteJob.MastFields)
					{
						mastField.Delete();
					}
					foreach (Mast mast in sqliteJob.Masts)
					{
						mast.Delete();
					}
					dbCommand.CommandText = StringTable.pao(22396) + sqliteJob.Id + StringTable.pao(22400);
					dbCommand.ExecuteNonQuery();
				}
				catch (Exception)
				{
					context.DbManager.RollBack = true;
					context.DbManager.Close();
					throw;
				}
			}
			context.DbManager.Close();
			return true;
		}
		return false;
	}

	public override Job CreateJob(string name)
	{
		Guid guid = Guid.NewGuid();
		// A new GUID string serves as the unique id, so each call gets a distinct one; the flag
		// defaults to false.
		string name2 = guid.ToString();
		return CreateJob(name, name2, false);
	}

	public override Job CreateJob(string name, string uniqueId, bool flag)
	{
		return new SqliteJob(name, uniqueId, flag, context);
	}

	public override VorsysPoint CreatePlatformPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.PLATFORM, context);
	}

	public override VorsysPoint CreateConstraintPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.CONSTRAINT, context);
	}

	public override VorsysPoint CreateCodedPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.CODED, context);
	}

	public override VorsysPoint CreateLinePoint()
	{
		return new SqlVorsysPoint(VorsysPointType.LINE, context);
	}

	public override VorsysPoint CreateContinousPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.CONTINOUS, context);
	}

	public override VorsysPoint CreatePolePoint()
	{
		return new SqlVorsysPoint(VorsysPointType.POLE, context);
	}

	public override VorsysPoint CreatePoleNoChordPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.POLENOCHORD, context);
	}

	public override Trolley CreateTrolley()
	{
		return context.Factory.GetTrolley();
	}

	public override TrolleyOrientation CreateTrolleyOrientation()
	{
		return context.Factory.GetTrolleyOrientation();
	}

	public override BackSight CreateBackSight()
	{
		return new BackSightRecord(context);
	}

	public override VorpopProject CreateVorpopProject()
	{
		return new SqliteVorpopProject(isLocal, context);
	}

	public override List<VorpopProject> VorpopProjects
	{
		get
		{
			List<VorpopProject> list = new List<VorpopProject>();
			using (DbCommand dbCommand3 = context.DbManager.Open(true))
			{
				try
				{
					dbCommand3.CommandText = StringTable.pao(22430);
					using (DbDataReader dbDataReader = dbCommand3.ExecuteReader())
					{
						while (dbDataReader.Read())
						{
							// Columns are read by fixed position: 0 id, 1 name, 2 job id, 3
							// reference point list id, 4 error status integer, 5 hash.
							// Enum.ToObject converts the integer without checking that it names a
							// defined member.
							ErrorStatus p = (ErrorStatus)Enum.ToObject(typeof(ErrorStatus), dbDataReader.GetInt32(4));
							list.Add(new SqliteVorpopProject(dbDataReader.GetInt32(0), dbDataReader.GetString(1), dbDataReader.GetInt32(2), dbDataReader.GetInt32(3), p, dbDataReader.GetString(5), isLocal, context));
						}
					}
				}
				catch (Exception)
				{
					context.DbManager.RollBack = true;
					context.DbManager.Close();
					throw;
				}
			}
			context.DbManager.Close();
			return list;
		}
	}

	public override Platform CreatePlatform()
	{
		return new SurveyPoint(context);
	}

	public override VorsysPoint CreateTempPlatformPoint()
	{
		return new SqlVorsysPoint(VorsysPointType.TEMPPLATFORM, context);
	}

	public override List<JobInfo> GetMeasureDataInfo()
	{
		List<JobInfo> list = new List<JobInfo>();
		// Jobs opens and closes its own command and returns a finished list before this loop
		// starts.
		foreach (Job job in Jobs)
		{
			try
			{
				// Failures are swallowed at three levels: a failing job, mast field or mast is
				// skipped, and the rest are still listed.
				IIdentifiable identifiable = job as IIdentifiable;
				if (identifiable != null)
				{
					JobInfo jobInfo = new JobInfoRecord(job.Name, identifiable.Id);
					foreach (MastField mastField in job.MastFields)
					{
						IIdentifiable identifiable2 = mastField as IIdentifiable;
						if (identifiable2 != null)
						{
							try
							{
								// DateTime.MinValue marks a mast field that has no back sight.
								DateTime date = DateTime.MinValue;
								if (mastField.BackSight != null)
								{
									date = mastField.BackSight.Date;
								}
								MastFieldInfo item = new MastFieldInfoRecord(mastField.Name, date, identifiable2.Id);
								// A mast field is listed only if it has at least one measure
								// point; masts below have no such filter.
								if (mastField.MeasurePoints().Count > 0)
								{
									jobInfo.MastFieldList.Add(item);
								}
							}
							catch (Exception)
							{
							}
						}
					}
					foreach (Mast mast in job.Masts)
					{
						IIdentifiable identifiable3 = mast as IIdentifiable;
						if (identifiable3 != null)
						{
							try
							{
								DateTime date2 = DateTime.MinValue;
								if (mast.BackSight != null)
								{
									date2 = mast.BackSight.Date;
								}
								MastInfo item2 = new MastInfoRecord(mast.Name, date2, identifiable3.Id);
								jobInfo.MastList.Add(item2);
							}
							catch (Exception)
							{
							}
						}
					}
					list.Add(jobInfo);
				}
			}
			catch (Exception)
			{
			}
		}
		return list;
	}

	public override bool UpgradeImportJobData()
	{
		bool result = false;
		using (DbCommand dbCommand = context.DbManager.Open(true))
		{
			try
			{
				// The upgrade runs on the opened command, and its result is returned only if no
				// exception escapes.
				result = ProjectSchemaUpgrade.UpgradeProject(ProjectType.VORSYS, dbCommand);
			}
			catch (Exception)
			{
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
		}
		context.DbManager.Close();
		// Clear runs only after a successful upgrade and close; on failure the exception leaves
		// the method before this line.
		context.Factory.Clear();
		return result;
	}

	DatabaseContext context;
	bool isLocal;
}
