using System;
using System.Data.Common;
using AlneLor.Data.CylenixIms;

/// <summary>
/// Result project of an IMU analysis, read from a row of the project's result table (the query
/// that lists them is in CylenixImsDataFactory). Its id is the key the fix-point states
/// (keyIdResultProj) refer to.
/// </summary>
internal class ResultProjectRecord : ResultProject, IIdentifiable
{
	private DatabaseContext _database;
	protected bool readOnly;
	private int _id;

	public ResultProjectRecord(DatabaseContext database, bool readOnly)
	{
		this._database = database;
		this.readOnly = readOnly;
	}

	public int Id => this._id;

	public override bool Equals(object obj)
	{
		return obj is ResultProjectRecord other && other._id == this._id;
	}

	public override int GetHashCode()
	{
		return this._id;
	}

	/// <summary>
	/// The row's key is its first column.
	/// </summary>
	public static ResultProjectRecord FromReader(DbDataReader reader, DatabaseContext database, bool readOnly)
	{
		if (reader == null)
			return null;
		return new ResultProjectRecord(database, readOnly) { _id = Convert.ToInt32(reader.GetValue(0)) };
	}
}
