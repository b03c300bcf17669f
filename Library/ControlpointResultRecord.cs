/*
 * Maps one row of the control-point result table onto a ControlpointResult object, holding a copy
 * of each column in a field. Rows are created by either Init overload through InitRecord and
 * DoInsertEntry, read back by Load, FetchById, FromReader or FindByControlpoint through
 * FillRecord, and removed by Delete. After a record has an Id, each property setter passes its
 * field, the new value, the Id and the column to the shared static table helper. Every database
 * call opens a command from the parent context's DbManager and closes that manager when done.
 */
using System;
using System.Data.Common;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.TrackSurvey.Util;
using EColumns = AlneLor.Data.TrackSurvey.Ado.Tables.TableControlpointResult.EColumns;

internal class ControlpointResultRecord : ControlpointResult, IDeletable, IIdentifiable
{
	/// <summary>
	/// Supplies the DbManager for every query; a control point that is read lazily is also loaded
	/// through this context.
	/// </summary>
	private readonly DatabaseContext parent;

	private SurveyControlPoint controlpoint;
	private double deltaEast;
	private double deltaNorth;
	private double deltaElevation;
	private double deltaSD;
	private double deltaHz;
	private double deltaV;
	private double deltaAngle;
	private double deltaLateral;
	private double deltaDistance;
	private int misc;

	/// <summary>
	/// One table helper is shared by all records, so its column names and queries are the same for
	/// every instance.
	/// </summary>
	private static readonly TableControlpointResult table = new TableControlpointResult();

	/********************************************************************/

	protected DbManager Database => this.parent.DbManager;

	public static TableControlpointResult Table {
		get { return table; }
	}
	/// <summary>
	/// Holds DbMisc.DefaultId until an insert or a read sets it, and gets it back after Delete.
	/// </summary>
	public int Id { get; private set; }

	/********************************************************************/

	public SurveyControlPoint Controlpoint {
		get { return this.controlpoint; }
		set { this.SetControlpoint(value); }
	}

	public double DeltaEast {
		get { return this.deltaEast; }
		// The field is passed by ref with the row Id and the column, so Table.UpdateAttribute
		// handles both the in-memory copy and the stored value; the other delta setters and Misc
		// follow the same pattern.
		set { Table.UpdateAttribute(ref this.deltaEast, value, Id, EColumns.DeltaEast, Database); }
	}

	public double DeltaNorth {
		get { return this.deltaNorth; }
		set { Table.UpdateAttribute(ref this.deltaNorth, value, Id, EColumns.DeltaNorth, Database); }
	}

	public double DeltaElevation {
		get { return this.deltaElevation; }
		set { Table.UpdateAttribute(ref this.deltaElevation, value, Id, EColumns.DeltaElevation, Database); }
	}

	public double DeltaHz {
		get { return this.deltaHz; }
		set { Table.UpdateAttribute(ref this.deltaHz, value, Id, EColumns.DeltaHz, Database); }
	}

	public double DeltaV {
		get { return this.deltaV; }
		set { Table.UpdateAttribute(ref this.deltaV, value, Id, EColumns.DeltaV, Database); }
	}

	public double DeltaSD {
		get { return this.deltaSD; }
		set { Table.UpdateAttribute(ref this.deltaSD, value, Id, EColumns.DeltaSD, Database); }
	}

	public double DeltaAngle {
		get { return this.deltaAngle; }
		set { Table.UpdateAttribute(ref this.deltaAngle, value, Id, EColumns.DeltaAngle, Database); }
	}

	public double DeltaLateral {
		get { return this.deltaLateral; }
		set { Table.UpdateAttribute(ref this.deltaLateral, value, Id, EColumns.DeltaLateral, Database); }
	}

	public double DeltaDistance {
		get { return this.deltaDistance; }
		set { Table.UpdateAttribute(ref this.deltaDistance, value, Id, EColumns.DeltaDistance, Database); }
	}

	public int Misc {
		get { return this.misc; }
		set { Table.UpdateAttribute(ref this.misc, value, Id, EColumns.Misc, Database); }
	}

	/********************************************************************/

	public string Name => this.controlpoint?.Name;

	/********************************************************************/

	protected void SetControlpoint(SurveyControlPoint value)
	{
		// Both values are cast to DbSurveyControlPoint, so a control point of any other runtime
		// type makes this cast throw; the field takes whatever the helper returns.
		this.controlpoint = Table.UpdateReferenceIfChanged((DbSurveyControlPoint)this.controlpoint, (DbSurveyControlPoint)value, Id, EColumns.Controlpoint, Database);
	}

	public ControlpointResultRecord(DatabaseContext parent)
	{
		this.parent = parent;
		// A new record has no row until Init, Load or FillRecord runs.
		Id = DbMisc.DefaultId;
	}

	public void Init(ObservationDelta delta)
	{
		// Copies all nine deltas from the observation and always stores Misc as 0.
		this.InitRecord(delta.Controlpoint, delta.DeltaEast, delta.DeltaNorth, delta.DeltaElevation, delta.DeltaHz, delta.DeltaV, delta.DeltaSD, delta.DeltaAngle, delta.DeltaLateral,
			delta.DeltaDistance, 0);
	}

	public void Init()
	{
		// Sends the current values back through InitRecord, which inserts them as a new row and
		// replaces Id with the new key; the old row is left in place.
		this.InitRecord(Controlpoint, DeltaEast, DeltaNorth, DeltaElevation, DeltaHz, DeltaV, DeltaSD, DeltaAngle, DeltaLateral, DeltaDistance, misc);
	}

	/********************************************************************/

	public void Load(int id)
	{
		table.ReadEntryById(this.parent.DbManager, id, FillRecord);
	}

	private void FillRecord(DbDataReader reader)
	{
		var dbr = new DbReaderHelper<EColumns>(reader, Table);
		this.Id = dbr.GetInteger(EColumns.Id);
		// The control point column holds an id; GetObject is given LoadControlpoint so it can
		// build the object from that id.
		this.controlpoint = dbr.GetObject<DbSurveyControlPoint>(EColumns.Controlpoint, LoadControlpoint);
		this.deltaEast = dbr.GetDouble(EColumns.DeltaEast);
		this.deltaNorth = dbr.GetDouble(EColumns.DeltaNorth);
		this.deltaElevation = dbr.GetDouble(EColumns.DeltaElevation);
		this.deltaHz = dbr.GetDouble(EColumns.DeltaHz);
		this.deltaV = dbr.GetDouble(EColumns.DeltaV);
		this.deltaSD = dbr.GetDouble(EColumns.DeltaSD);
		this.deltaAngle = dbr.GetDouble(EColumns.DeltaAngle);
		this.deltaLateral = dbr.GetDouble(EColumns.DeltaLateral);
		this.deltaDistance = dbr.GetDouble(EColumns.DeltaDistance);
		this.misc = dbr.GetInteger(EColumns.Misc);
	}

	private DbSurveyControlPoint LoadControlpoint(int controlpointId)
	{
		return DbSurveyControlPoint.LoadFromDatabase(this.parent, controlpointId);
	}

	/// <summary>
	/// Expects the reader to already be positioned on a row, as FindByControlpoint does after Read
	/// returns true.
	/// </summary>
	internal static ControlpointResultRecord FromReader(DatabaseContext parent, DbDataReader reader)
	{
		ControlpointResultRecord result = new ControlpointResultRecord(parent);
		result.FillRecord(reader);
		return result;
	}

	/// <summary>
	/// The record is built first so that Load can fill it in through FillRecord.
	/// </summary>
	public static ControlpointResultRecord FetchById(DatabaseContext parent, int id)
	{
		ControlpointResultRecord result = new ControlpointResultRecord(parent);
		result.Load(id);
		return result;
	}

	/********************************************************************/

	private void InitRecord(SurveyControlPoint controlpoint, double deltaEast, double deltaNorth, double deltaElevation, double deltaHz, double deltaV, double deltaSD,
		double deltaAngle, double deltaLateral, double deltaDistance, int misc)
	{
		// The fields are assigned directly instead of through the setters, so no per-column update
		// runs before the row exists.
		Id = DbMisc.DefaultId;
		this.controlpoint = controlpoint;
		this.deltaEast = deltaEast;
		this.deltaNorth = deltaNorth;
		this.deltaElevation = deltaElevation;
		this.deltaSD = deltaSD;
		this.deltaHz = deltaHz;
		this.deltaV = deltaV;
		this.deltaAngle = deltaAngle;
		this.deltaLateral = deltaLateral;
		this.deltaDistance = deltaDistance;
		this.misc = misc;

		var cmd = this.parent.DbManager.Open(true);
		try {
			// The key comes back from ExecuteScalar as a long and is narrowed to int here.
			Id = (int)DoInsertEntry(cmd, controlpoint, deltaEast, deltaNorth, deltaElevation, deltaHz, deltaV, deltaSD, deltaAngle, deltaLateral, deltaDistance, misc);
		}
		finally {
			cmd?.Dispose();
		}
		this.parent.DbManager.Close();
	}

	private static long DoInsertEntry(DbCommand cmd, SurveyControlPoint controlpoint, double deltaEast, double deltaNorth, double deltaElevation, double deltaHz, double deltaV,
		double deltaSD, double deltaAngle, double deltaLateral, double deltaDistance, int misc)
	{
		cmd.CommandText = Table.DefaultInsertQuery;
		// The Id parameter is null so that the database assigns the key that ExecuteScalar
		// returns.
		TableBase<EColumns>.AddStringParameter(cmd, EColumns.Id, null);
		TableBase<EColumns>.AddObjectParameter(cmd, EColumns.Controlpoint, controlpoint);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaEast, deltaEast);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaNorth, deltaNorth);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaElevation, deltaElevation);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaHz, deltaHz);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaV, deltaV);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaSD, deltaSD);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaAngle, deltaAngle);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaLateral, deltaLateral);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.DeltaDistance, deltaDistance);
		TableBase<EColumns>.AddParameterValue(cmd, EColumns.Misc, misc);

		Table.CheckParameters(cmd);
		// The cast to long assumes the insert query returns the new key as a 64-bit integer.
		return (long)cmd.ExecuteScalar();
	}

	public static ControlpointResult FindByControlpoint(DatabaseContext parent, SurveyControlPoint controlpoint)
	{
		// A null control point returns null without opening the database.
		if (controlpoint == null) {
			return null;
		}
		try {
			using (var cmd = parent.DbManager.Open(true)) {
				var id = DbMisc.GetObjectId(controlpoint);
				Table.ApplySelectFromWhereIdIsCommand(cmd, EColumns.Controlpoint, id);
				using (var reader = cmd.ExecuteReader()) {
					// Only the first matching row is read; any further rows with the same control
					// point are ignored.
					while (reader.Read()) {
						if (reader != null) {
							return ControlpointResultRecord.FromReader(parent, reader);
						}
					}
				}
			}
			return null;
		}
		catch (Exception) {
			// Marks the shared manager for rollback before rethrowing, so the Close in finally
			// sees the failure.
			parent.DbManager.RollBack = true;
			throw;
		}
		finally {
			parent.DbManager.Close();
		}
	}

	/********************************************************************/

	public void Delete()
	{
		var cmd = this.parent.DbManager.Open(true);
		try {
			table.DeleteEntryWithId(cmd, Id);
		}
		finally {
			cmd?.Dispose();
		}
		this.parent.DbManager.Close();
		// After the row is gone the record looks unsaved again, so setters and Equals treat it
		// like a new record.
		Id = DbMisc.DefaultId;
	}

	public static void CreateTableSchema(DbCommand cmd)

	{ table.CreateTable(cmd); }

	public override Boolean Equals(Object o)
	{
		if (o == null) {
			return false;
		}
		if (GetType().Equals(o.GetType()) == false) {
			return false;
		}
		// Equality depends only on runtime type and Id, so two unsaved records, both holding
		// DefaultId, compare as equal.
		return this.Id == ((ControlpointResultRecord)o).Id;
	}

	public Boolean HasEqualValues(ControlpointResult test)
	{
		var result = true;
		// The doubles are compared exactly, so 0.1 + 0.2 against 0.3 counts as a difference. Misc
		// is not compared.
		result &= this.Controlpoint.HasEqualValues(test.Controlpoint);
		result &= (this.DeltaEast == test.DeltaEast);
		result &= (this.DeltaNorth == test.DeltaNorth);
		result &= (this.DeltaElevation == test.DeltaElevation);
		result &= (this.DeltaHz == test.DeltaHz);
		result &= (this.DeltaV == test.DeltaV);
		result &= (this.DeltaSD == test.DeltaSD);
		result &= (this.DeltaAngle == test.DeltaAngle);
		result &= (this.DeltaLateral == test.DeltaLateral);
		result &= (this.DeltaDistance == test.DeltaDistance);
		// Id is compared only when both sides are records; a plain ControlpointResult matches on
		// values alone.
		if (test is ControlpointResultRecord o) {
			result &= this.Id == o.Id;
		}
		return result;
	}
}
