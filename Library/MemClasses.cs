/*
 * Gives in-memory implementations of the abstract job, mast field and mast info types, each also
 * carrying an integer Id through IIdentifiable. Matching against a Job, MastField or Mast compares
 * only that Id, and only when the object implements IIdentifiable; otherwise it reports no match.
 * Copy constructors rebuild a record from any info object: names, timestamps and child lists carry
 * over, but the Id carries over only when the source is already a record of the same class, so
 * copies of other implementations start with Id 0.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Vorsys;
using AlneLor.Data.Vorsys.Info;

internal class JobInfoRecord : JobInfo, IIdentifiable
{
	private string _name;
	private List<MastFieldInfo> _mf;
	private List<MastInfo> _m;
	private int _id;

	internal JobInfoRecord(string name, int id)
	{
		this.Id = id;
		this.Name = name;
		this.MastFieldList = new List<MastFieldInfo>();
		this.MastList = new List<MastInfo>();
	}

	/// <summary>
	/// Builds fresh child lists so the copy shares no list instance with the source; each child is
	/// itself copied into a new record.
	/// </summary>
	internal JobInfoRecord(JobInfo copy)
	{
		this.Name = copy.Name;
		this.MastFieldList = new List<MastFieldInfo>();
		this.MastList = new List<MastInfo>();

		JobInfoRecord memcp = copy as JobInfoRecord;
		// Only a JobInfoRecord source has an Id to take; from any other JobInfo the Id stays 0.
		if (memcp != null)
			this.Id = memcp.Id;

		foreach (MastFieldInfo mf in copy.MastFieldList)
		{
			this.MastFieldList.Add(new MastFieldInfoRecord(mf));
		}

		foreach (MastInfo m in copy.MastList)
		{
			this.MastList.Add(new MastInfoRecord(m));
		}
	}

	public override string Name
	{
		get
		{
			return this._name;
		}
		set
		{
			this._name = value;
		}
	}

	public override List<MastFieldInfo> MastFieldList
	{
		get
		{
			return this._mf;
		}
		set
		{
			this._mf = value;
		}
	}

	public override List<MastInfo> MastList
	{
		get
		{
			return this._m;
		}
		set
		{
			this._m = value;
		}
	}

	/// <summary>
	/// Name is ignored: a job with Id 5 matches a record with Id 5 whatever either is called.
	/// </summary>
	internal override bool MatchesJob(Job job)
	{
		bool b = false;

		IIdentifiable iden = job as IIdentifiable;
		if (iden != null)
		{
			b = iden.Id == this.Id;
		}

		return b;
	}

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}
}

internal class MastFieldInfoRecord : MastFieldInfo, IIdentifiable
{
	private string _name;

	private DateTime _timestamp;

	private int _id;

	internal MastFieldInfoRecord(MastFieldInfo copy)
	{
		this.Name = copy.Name;
		this.Timestamp = copy.Timestamp;

		MastFieldInfoRecord cp = copy as MastFieldInfoRecord;
		if (cp != null)
			this.Id = cp.Id;
	}

	internal MastFieldInfoRecord(string name, DateTime timestamp, int id)
	{
		this.Name = name;
		this.Id = id;
		this.Timestamp = timestamp;
	}

	public override string Name
	{
		get
		{
			return this._name;
		}
		set
		{
			this._name = value;
		}
	}

	public override DateTime Timestamp
	{
		get
		{
			return this._timestamp;
		}
		set
		{
			this._timestamp = value;
		}
	}

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}

	internal override bool MatchesMastField(MastField ml)
	{
		bool b = false;

		IIdentifiable iden = ml as IIdentifiable;
		if (iden != null)
		{
			b = iden.Id == this.Id;
		}

		return b;
	}
}

internal class MastInfoRecord : MastInfo, IIdentifiable
{
	private string _name;

	private DateTime _timestamp;

	private int _id;

	internal MastInfoRecord(MastInfo copy)
	{
		this.Name = copy.Name;
		this.Timestamp = copy.Timestamp;

		MastInfoRecord cp = copy as MastInfoRecord;
		if (cp != null)
			this.Id = cp.Id;
	}

	internal MastInfoRecord(string name, DateTime timestamp, int id)
	{
		this.Name = name;
		this.Id = id;
		this.Timestamp = timestamp;
	}

	public override string Name
	{
		get
		{
			return this._name;
		}
		set
		{
			this._name = value;
		}
	}

	public override DateTime Timestamp
	{
		get
		{
			return this._timestamp;
		}
		set
		{
			this._timestamp = value;
		}
	}

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}

	/// <summary>
	/// A Mast that does not implement IIdentifiable never matches, even with the same name.
	/// </summary>
	internal override bool MatchesMast(Mast m)
	{
		bool b = false;

		IIdentifiable iden = m as IIdentifiable;
		if (iden != null)
		{
			b = iden.Id == this.Id;
		}

		return b;
	}
}
