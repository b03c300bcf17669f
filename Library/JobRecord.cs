/*
 * Stores a Job as one row of the job table. A new job is inserted by Init, and an existing one is
 * loaded by id or from a reader positioned on a row. After that, each property setter writes its
 * own column using the row's Id. Version and reference points are not stored as themselves: the
 * version is written as a string, and the reference point list as the Id of a StoredRefPointList.
 * Delete runs in a fixed order: it removes the traverse-control rows reached through this job's
 * setups, then the job row, then each totalstation setup loaded for the job.
 */
using System;
using System.Data.Common;
using System.IO;

using AlneLor.Data.Common;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;

using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using EColumns = AlneLor.Data.TrackSurvey.Ado.Tables.TableJob.EColumns;

internal class JobRecord : Job, IIdentifiable
{
	private readonly DatabaseContext parent;

	/// <summary>
	/// These fields mirror the columns of the row; the setters go through Table, while Init and
	/// FillRecord assign them directly.
	/// </summary>
	private String jobName;
	private String timeStamp;
	private Int32 alignmentId;
	private FileVersion version;
	private String trackFile;
	private String trackHash;
	private RefPointList refPoints;
	private Int32 misc;

	private static readonly TableJob table = new TableJob();

	/********************************************************************/

	private DbManager DbManager => this.parent.DbManager;

	public static TableJob Table {
		get { return table; }
	}
	public int Id { get; private set; }

	/********************************************************************/

	public override String Name {
		get { return this.jobName; }
		// The field goes by ref with Id and column, so UpdateAttribute gets both the cached value
		// and the row to change.
		set { Table.UpdateAttribute(ref this.jobName, value, Id, EColumns.Name, DbManager); }
	}

	public override String TimeStamp {
		get { return this.timeStamp; }
		set { Table.UpdateAttribute(ref this.timeStamp, value, Id, EColumns.TimeStamp, DbManager); }
	}

	public override Int32 Alignment {
		get { return this.alignmentId; }
		set { Table.UpdateAttribute(ref this.alignmentId, value, Id, EColumns.IdAlignment, DbManager); }
	}

	public override FileVersion Version {
		get { return this.version; }
		// Goes through SetVersion, because the column holds a string form of the version, not the
		// object.
		set { this.SetVersion(value); }
	}

	public override String TrackFile {
		get { return this.trackFile; }
		set { Table.UpdateAttribute(ref this.trackFile, value, Id, EColumns.TrackFile, DbManager); }
	}

	public override String TrackHash {
		get { return this.trackHash; }
		set { Table.UpdateAttribute(ref this.trackHash, value, Id, EColumns.TrackHash, DbManager); }
	}

	public override RefPointList RefPoints {
		get { return this.refPoints; }
		set { this.SetRefPoints(value); }
	}

	public override Int32 Misc {
		get { return this.misc; }
		set { Table.UpdateAttribute(ref this.misc, value, Id, EColumns.Misc, DbManager); }
	}

	/********************************************************************/

	public override String TrackName => Path.GetFileName(this.trackFile);

	/********************************************************************/

	public void SetVersion(FileVersion version)
	{
		// When the version is equal to the current one, nothing is written.
		if (version.Equals(this.version)) {
			return;
		}
		this.version = version;
		// ToString gives the column value here, while DoInsertEntry uses ToVersionString.
		Table.UpdateAttributeWithId(DbManager, Id, EColumns.Version, version.ToString());
	}

	public void SetRefPoints(RefPointList refPoints)
	{
		if (refPoints.Equals(this.refPoints)) {
			return;
		}
		this.refPoints = refPoints;
		// Only a StoredRefPointList has an id; for any other list, or for null, the column is set
		// to null.
		Int32? refPointsId = (refPoints as StoredRefPointList)?.Id;
		Table.UpdateAttributeWithId(DbManager, Id, EColumns.RefPointList, refPointsId);
	}

	public JobRecord(DatabaseContext parent)
	{
		this.parent = parent;
		Id = DbMisc.DefaultId;
	}

	public override void Init(String jobName, String timeStamp, Int32 alignmentId, FileVersion version, TrackData track, RefPointList refPoints) {
		// A null track stores null for both file and hash; Misc always starts at 0.
		this.Init(jobName, timeStamp, alignmentId, version, track?.Name, track?.Hash, refPoints, 0);
	}

	/********************************************************************/

	public void Load(Int32 id)
	{
		table.ReadEntryById(this.parent.DbManager, id, FillRecord);
	}

	private void FillRecord(DbDataReader reader)
	{
		var dbr = new DbReaderHelper<EColumns>(reader, Table);
		this.Id = dbr.GetInteger(EColumns.Id);
		this.jobName = dbr.GetString(EColumns.Name);
		this.timeStamp = dbr.GetString(EColumns.TimeStamp);
		this.alignmentId = dbr.GetInteger(EColumns.IdAlignment);
		// The version column may be empty; the FileVersion is built last from this string, which
		// can be null.
		String versionString = dbr.GetOptional(EColumns.Version, (String)null);
		this.trackFile = dbr.GetOptional(EColumns.TrackFile, (String)null);
		this.trackHash = dbr.GetOptional(EColumns.TrackHash, (String)null);
		// The column holds a list id; GetObject is given LoadRefPoints, which loads the root list
		// with that id.
		this.refPoints = dbr.GetObject<RefPointList>(EColumns.RefPointList, LoadRefPoints);
		this.misc = dbr.GetInteger(EColumns.Misc);
		this.version = new FileVersion(versionString);
	}

	private RefPointList LoadRefPoints(Int32 refPointsId)
	{
		return StoredRefPointList.LoadRootList(this.parent, refPointsId);
	}

	internal static JobRecord FromReader(DatabaseContext parent, DbDataReader reader)
	{
		JobRecord result = new JobRecord(parent);
		result.FillRecord(reader);
		return result;
	}

	public static JobRecord FetchById(DatabaseContext parent, Int32 id)
	{
		JobRecord result = new JobRecord(parent);
		result.Load(id);
		return result;
	}

	/********************************************************************/

	private void Init(String jobName, String timeStamp, Int32 alignmentId, FileVersion version, String trackFile, String trackHash, RefPointList refPoints, Int32 misc) {
		// Id stays DefaultId while the fields are assigned, and the insert below then replaces it.
		Id = DbMisc.DefaultId;
		this.jobName = jobName;
		this.timeStamp = timeStamp;
		this.alignmentId = alignmentId;
		this.version = version;
		this.trackFile = trackFile;
		this.trackHash = trackHash;
		this.refPoints = refPoints;
		this.misc = misc;

		var cmd = this.parent.DbManager.Open(true);
		try {
			Id = (Int32)DoInsertEntry(cmd, jobName, timeStamp, alignmentId, version, trackFile, trackHash, refPoints, misc);
		}
		finally {
			cmd?.Dispose();
		}
		this.parent.DbManager.Close();
	}

	private static Int64 DoInsertEntry(DbCommand cmd, String name, String timeStamp, Int32 alignmentId, FileVersion version, String trackFile, String trackHash, RefPointList refPoints,
		Int32 misc)
	{
		cmd.CommandText = Table.DefaultInsertQuery;
		// A null Id makes the database choose the key that ExecuteScalar returns; that value is
		// read as an Int64 and narrowed to Int32.
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.Id, null);
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.Name, name);
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.TimeStamp, timeStamp);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.IdAlignment, alignmentId);
		var versionString = version.ToVersionString();
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.Version, versionString);
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.TrackFile, trackFile);
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.TrackHash, trackHash);
		// The reference point list is handed over as an object, and its column value is produced
		// by AddObjectParameter.
		TableBase<EColumns>.AddObjectParameter(cmd, EColumns.RefPointList, refPoints);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.Misc, misc);

		Table.CheckParameters(cmd);
		return (Int64)cmd.ExecuteScalar();
	}

	/********************************************************************/

	public override void Delete()
	{
		var cmd = this.parent.DbManager.Open(true);
		try {
			DbCommand delCmd = cmd;
			// Deletes the traverse-control rows whose control point results belong to setups of
			// this job; this runs first, before the job row and its setups are removed. Id is an
			// integer, so it is placed directly into the text.
			delCmd.CommandText = @"DELETE FROM os_traversecontrol WHERE controlpoint_result IN " +
					    @"(SELECT id FROM os_controlpoint_result WHERE setup IN (SELECT id FROM os_totalstation_setup WHERE job = " + Id + "))";
			cmd.ExecuteNonQuery();

			table.DeleteEntryWithId(cmd, Id);
			// Setups are loaded and deleted one at a time after the job row is gone, so each one
			// runs its own Delete.
			DeleteObsoleteQueryable();
			
		}
		catch {
			// Any failure marks the manager for rollback and is rethrown, and Id keeps its value
			// because only the success path resets it.
			this.parent.DbManager.RollBack = true;
			throw;
		}
		finally {
			cmd?.Dispose();
			this.parent.DbManager.Close();
		}
		Id = DbMisc.DefaultId;
	}

	private void DeleteObsoleteQueryable() {
		try {
			foreach (TotalstationSetup setup in StoredTotalstationSetup.LoadForJob(this.parent, this)) {
				((StoredTotalstationSetup)setup).Delete();
			}
		}
		catch {
			// Failures while removing setups break under a debugger and are then passed on
			// to the caller.
			System.Diagnostics.Debugger.Break();
			throw;
		}
	}

	public override void CompactDatabase()
	{
		// The whole context is passed, not this job, so the clearing is not limited to this job's
		// setups.
		StoredTotalstationSetup.ClearAll(this.parent);
	}

	public static void CreateTableSchema(DbCommand cmd) {
		table.CreateTable(cmd);
	}

	public override Boolean Equals(Object o)
	{
		if (o == null) {
			return false;
		}
		if (GetType().Equals(o.GetType()) == false) {
			return false;
		}
		// Equality depends only on runtime type and Id, so two unsaved records, both holding
		// DefaultId, are equal.
		return this.Id == ((JobRecord)o).Id;
	}

	public override Boolean HasEqualValues(Job test)
	{
		var result = true;
		result &= (this.jobName == test.Name);
		// Strings are compared with ==, which is ordinal and case-sensitive; TrackHash is not
		// compared.
		result &= (this.timeStamp == test.TimeStamp);
		result &= (this.alignmentId == test.Alignment);
		result &= this.version.Equals(test.Version);
		result &= (this.trackFile == test.TrackFile);
		result &= this.refPoints.Equals(test.RefPoints);
		// Misc and Id are compared only when the other object is also a JobRecord.
		if (test is JobRecord j) {
			result &= this.Id == j.Id;
			result &= this.misc == j.misc;
		}
		return result;
	}
}
