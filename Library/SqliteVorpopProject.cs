/*
 * Keeps one project row in a SQLite table in step with an in-memory object. Initialize inserts the
 * row and reads back its id, and each setter writes only a changed column. Every write opens a
 * command from the shared context's DbManager and calls Close after the command is disposed. The
 * job and the reference point list load lazily by id, and DataUpToDate compares the stored list
 * hash with a freshly computed one.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Vorsys;

class SqliteVorpopProject : VorpopProject
{
	public SqliteVorpopProject(bool isLocal, DatabaseContext context)
	{
		this.context = context;
		this.isLocal = isLocal;
		Reset();
	}

	/// <summary>
	/// Used for rows read from the table. Chaining to the first constructor runs Reset first, so
	/// these values override its defaults, while job and refPointList stay null until their getters
	/// load them.
	/// </summary>
	public SqliteVorpopProject(int id, string name, int jobId, int refPointListId, ErrorStatus errorStatus, string hash, bool isLocal, DatabaseContext context) : this(isLocal, context)
	{
		this.id = id;
		projectName = name;
		this.jobId = jobId;
		this.refPointListId = refPointListId;
		refPointListHash = hash;
		errorState = errorStatus;
	}

	/// <summary>
	/// Defaults for a project with no row: ids 0, empty name and hash, and ERROR status until
	/// Initialize or a row sets another.
	/// </summary>
	void Reset()
	{
		tableName = StringTable.pao(21932);
		projectName = "";
		jobId = 0;
		job = null;
		refPointListId = 0;
		refPointList = null;
		refPointListHash = "";
		errorState = ErrorStatus.ERROR;
	}

	public override string Name
	{
		get
		{
			return projectName;
		}
		set
		{
			if (value != projectName)
			{
				// The stored name is the cleaned form, so reading Name back can differ from the
				// value assigned; it goes in as a parameter, not into the SQL text.
				projectName = AlneLor.Data.Helper.DataChecker.CreateValidName(value);
				using (DbCommand dbCommand = context.DbManager.Open(true))
				{
					dbCommand.CommandText = StringTable.pao(21927) + tableName + StringTable.pao(21951) + id;
					dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(21957), projectName));
					dbCommand.ExecuteNonQuery();
				}
				context.DbManager.Close();
			}
		}
	}

	public override Job Job
	{
		get
		{
			if (job == null)
			{
				job = SqliteJob.LoadById(jobId, context, isLocal);
			}
			return job;
		}
		set
		{
			if (value != job)
			{
				// The project keeps its own copy of the assigned job; a clone that is not a
				// SqliteJob is ignored and nothing changes.
				SqliteJob sqliteJob = value.Clone(true) as SqliteJob;
				if (sqliteJob != null)
				{
					// The getter may load the current job from the database first, so the old job
					// is deleted even if it was never read.
					if (Job != null)
					{
						Job.Delete();
					}
					job = sqliteJob;
					jobId = job.Id;
					using (DbCommand dbCommand = context.DbManager.Open(true))
					{
						dbCommand.CommandText = StringTable.pao(21983) + tableName + StringTable.pao(21975) + jobId + StringTable.pao(21997) + id;
						dbCommand.ExecuteNonQuery();
					}
					context.DbManager.Close();
				}
			}
		}
	}

	public override RefPointList RefpointList
	{
		get
		{
			if (refPointList == null)
			{
				refPointList = new StoredRefPointList(refPointListId, isLocal, context);
			}
			return refPointList;
		}
		set
		{
			if (value != refPointList)
			{
				// Only stored lists are accepted, since the row holds the list's id; any other
				// list type leaves the project unchanged.
				StoredRefPointList storedRefPointList = value as StoredRefPointList;
				if (storedRefPointList != null)
				{
					refPointList = storedRefPointList;
					refPointListId = refPointList.Id;
					using (DbCommand dbCommand = context.DbManager.Open(true))
					{
						dbCommand.CommandText = StringTable.pao(21985) + tableName + StringTable.pao(22009) + refPointListId + StringTable.pao(21519) + id;
						dbCommand.ExecuteNonQuery();
					}
					context.DbManager.Close();
					// After the id is written, the hash is refreshed through the property, which
					// issues a second update only when the hash differs.
					RefPointListHash = ComputeHash(refPointList);
				}
			}
		}
	}

	public override void Init(string name)
	{
		// With no job or list passed, the insert uses whatever jobId and refPointListId the fields
		// already hold, 0 after Reset.
		Initialize(name, null, null, ErrorStatus.ERROR);
	}

	void Initialize(string name, Job initialJob, RefPointList initialRefPointList, ErrorStatus errorStatus)
	{
		errorState = errorStatus;
		projectName = AlneLor.Data.Helper.DataChecker.CreateValidName(name);
		SqliteJob sqliteJob = initialJob as SqliteJob;
		if (sqliteJob != null)
		{
			job = sqliteJob;
			jobId = job.Id;
		}
		StoredRefPointList storedRefPointList = initialRefPointList as StoredRefPointList;
		if (storedRefPointList != null)
		{
			refPointList = storedRefPointList;
			refPointListId = refPointList.Id;
			refPointListHash = ComputeHash(refPointList);
		}
		using (DbCommand dbCommand = context.DbManager.Open(true))
		{
			dbCommand.CommandText = StringTable.pao(21507) + tableName + StringTable.pao(21526) + jobId + StringTable.pao(21555) + refPointListId + StringTable.pao(21555) + Convert.ToInt32(errorState) + StringTable.pao(21553);
			dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(21577), projectName));
			dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(21571), refPointListHash));
			// The new id is read back only if the insert reported changed rows; otherwise id keeps
			// its earlier value.
			if (dbCommand.ExecuteNonQuery() != 0)
			{
				dbCommand.CommandText = StringTable.pao(21597) + tableName + StringTable.pao(21608);
				id = Convert.ToInt32(dbCommand.ExecuteScalar());
			}
		}
		context.DbManager.Close();
	}

	public override void Delete()
	{
		using (DbCommand dbCommand = context.DbManager.Open(true))
		{
			// Reading Job may load it by jobId, so the project's job copy is deleted before the
			// project row.
			Job job = Job;
			if (job != null)
			{
				Job.Delete();
			}
			dbCommand.CommandText = StringTable.pao(21605) + tableName + StringTable.pao(21624) + id + StringTable.pao(21646);
			dbCommand.ExecuteNonQuery();
		}
		context.DbManager.Close();
		id = 0;
	}

	string RefPointListHash
	{
		get
		{
			return refPointListHash;
		}
		set
		{
			if (value != refPointListHash)
			{
				refPointListHash = value;
				using (DbCommand dbCommand = context.DbManager.Open(true))
				{
					dbCommand.CommandText = StringTable.pao(21643) + tableName + StringTable.pao(21635) + id;
					dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(21673), refPointListHash));
					dbCommand.ExecuteNonQuery();
				}
				context.DbManager.Close();
			}
		}
	}

	string ComputeHash(RefPointList list)
	{
		string result = "";
		if (RefpointList != null)
		{
			result = AlneLor.Data.Helper.Hasher.ByteArrayToString(AlneLor.Data.Helper.Hasher.CalcHash(list));
		}
		return result;
	}

	public override bool DataUpToDate
	{
		get
		{
			bool flag = true;
			string path = ComputeHash(RefpointList);
			// A hash computed from the list as it is now is compared with the one last stored, so
			// changes to the list since then make this false.
			return flag && path.Equals(refPointListHash);
		}
		set
		{
			// True records the current hash; false stores an empty string, so the next comparison
			// fails unless the computed hash is empty too.
			if (value)
			{
				RefPointListHash = ComputeHash(RefpointList);
			}
			else
			{
				RefPointListHash = "";
			}
		}
	}

	public override ErrorStatus ErrorStatus
	{
		get
		{
			return errorState;
		}
		set
		{
			if (value != errorState)
			{
				errorState = value;
				using (DbCommand dbCommand = context.DbManager.Open(true))
				{
					dbCommand.CommandText = StringTable.pao(21667) + tableName + StringTable.pao(21691) + Convert.ToInt32(errorState) + StringTable.pao(21681) + id;
					dbCommand.ExecuteNonQuery();
				}
				context.DbManager.Close();
			}
		}
	}

	public int ProjectId
	{
		get
		{
			return id;
		}
	}

	int id;
	DatabaseContext context;
	protected bool isLocal;
	protected string tableName;
	protected string projectName;
	protected int jobId;
	protected int refPointListId;
	protected ErrorStatus errorState;
	protected SqliteJob job;
	protected StoredRefPointList refPointList;
	string refPointListHash;
}
