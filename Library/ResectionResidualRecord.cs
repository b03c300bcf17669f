using System;
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Util;

/// <summary>
/// Database-backed residual of one observed point of a free-station adjustment. Property setters
/// write through to the table row identified by Id, so they only reach the database once Init or a
/// load has assigned a real Id.
/// </summary>
internal class ResectionResidualRecord : ResectionResidual, IDeletable, IIdentifiable
{
	readonly DatabaseContext m_dbCxt;

	int m_Id;
	protected TotalstationSetup setup;
	protected string name;
	protected double easting;
	protected double northing;
	protected double elevation;
	protected double circleHz;
	protected double circleV;
	/// <summary>
	/// Holds the slope distance. It is read and written through Distance and stored in the SD
	/// column.
	/// </summary>
	protected double m_Distance;
	protected int dimension;

	DbManager Manager => m_dbCxt.DbManager;


	/// <summary>
	/// The single table description is shared by all instances. Every setter, insert and query goes
	/// through it.
	/// </summary>
	static readonly TableResectionResidual s_Table = new TableResectionResidual();

	/// <summary>
	/// Table holding the entries.
	/// </summary>
	public static TableResectionResidual Table => s_Table;

	/// <summary>
	/// Id as key of a table.
	/// </summary>
	public int Id
	{
		get => m_Id;
		private set => m_Id = value;
	}

	/// <summary>
	/// Setup, to which these values belong.
	/// </summary>
	public TotalstationSetup Setup
	{
		get => setup;
		set => SetSetup(value);
	}

	/// <summary>
	/// Name of the totalstation setup point.
	/// </summary>
	public string Name
	{
		get => name;
		set => SetName(value);
	}

	/// <summary>
	/// Easting coordinate
	/// </summary>
	public double Easting
	{
		get => easting;
		set => SetEasting(value);
	}

	/// <summary>
	/// Northing coordinate
	/// </summary>
	public double Northing
	{
		get => northing;
		set => SetNorthing(value);
	}

	/// <summary>
	/// Elevation coordinate
	/// </summary>
	public double Elevation
	{
		get => elevation;
		set => SetElevation(value);
	}

	/// <summary>
	/// Measured circle horizontal.
	/// </summary>
	public double CircleHz
	{
		get => circleHz;
		set => SetHz(value);
	}

	/// <summary>
	/// Measured circle vertical.
	/// </summary>
	public double CircleV
	{
		get => circleV;
		set => SetV(value);
	}

	/// <summary>
	/// Measured distance.
	/// </summary>
	public double Distance
	{
		get => m_Distance;
		set => SetSD(value);
	}

	/// <summary>
	/// Dimension, 1, 2 or 3D point.
	/// </summary>
	public int Dimension
	{
		get => dimension;
		set => SetDimension(value);
	}


	/// <summary>
	/// Sets the name in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetName(string newValue)
	{
		// UpdateAttribute receives the backing field by reference, so the in-memory value and the
		// column are changed in the same call.
		s_Table.UpdateAttribute(
			ref name,
			newValue,
			Id,
			TableResectionResidual.EColumns.Name,
			Manager);
	}

	/// <summary>
	/// Sets the easting in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetEasting(double newValue)
	{
		s_Table.UpdateAttribute(
			ref easting,
			newValue,
			Id,
			TableResectionResidual.EColumns.East,
			Manager);
	}

	/// <summary>
	/// Sets the northing in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetNorthing(double newValue)
	{
		s_Table.UpdateAttribute(
			ref northing,
			newValue,
			Id,
			TableResectionResidual.EColumns.North,
			Manager);
	}

	/// <summary>
	/// Sets the elevation in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetElevation(double newValue)
	{
		s_Table.UpdateAttribute(
			ref elevation,
			newValue,
			Id,
			TableResectionResidual.EColumns.Elevation,
			Manager);
	}

	/// <summary>
	/// Sets the measured horizontal circle in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetHz(
		double newValue)
	{
		s_Table.UpdateAttribute(
			ref circleHz,
			newValue,
			Id,
			TableResectionResidual.EColumns.Hz,
			Manager);
	}

	/// <summary>
	/// Sets the measured vertical circle in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetV(double newValue)
	{
		s_Table.UpdateAttribute(
			ref circleV,
			newValue,
			Id,
			TableResectionResidual.EColumns.V,
			Manager);
	}

	/// <summary>
	/// Sets the slope distance measurement in the dataset and 
	/// in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetSD(
		double newValue)
	{
		s_Table.UpdateAttribute(
			ref m_Distance,
			newValue,
			Id,
			TableResectionResidual.EColumns.SD,
			Manager);
	}

	/// <summary>
	/// Sets the dimension of the point in the dataset and 
	/// in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetDimension(
		int newValue)
	{
		s_Table.UpdateAttribute(
			ref dimension,
			newValue,
			Id,
			TableResectionResidual.EColumns.Dimension,
			Manager);
	}

	/// <summary>
	/// Sets the setup in the dataset and 
	/// in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetSetup(
		TotalstationSetup newValue)
	{
		// The setup is stored as a reference column. Both the current and the new value are cast
		// to StoredTotalstationSetup, so a setup of any other TotalstationSetup type throws
		// InvalidCastException here.
		setup = s_Table.UpdateReferenceIfChanged(
			(StoredTotalstationSetup)setup,
			(StoredTotalstationSetup)newValue,
			Id,
			TableResectionResidual.EColumns.Setup,
			Manager);
	}


	/// <summary>
	/// Starts with DbMisc.DefaultId, meaning no row exists yet. Use Init to insert a row or
	/// LoadById to fill from one.
	/// </summary>
	public ResectionResidualRecord(DatabaseContext cxt)
	{
		m_dbCxt = cxt;
		Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Initializes this instance with the passed values
	/// and inserts it into the database.
	/// </summary>
	/// <param name="setup">Total station setup the point belongs to.</param>
	/// <param name="name">Name of the new point.</param>
	/// <param name="coordinates">Coordinates of the new point.</param>
	/// <param name="circle">Circle values and slope distance
	/// of the new point.</param>
	/// <param name="dimension">Dimension of the new point
	/// (1, 2 or 3).</param>
	public void Init(
		TotalstationSetup setup,
		string name,
		GridResidual coordinates,
		AngleResidual circle,
		int dimension)
	{
		// A null coordinates or circle throws here, before anything is written to the database.
		Init(
			setup,
			name,
			coordinates.East,
			coordinates.North,
			coordinates.Elevation,
			circle.CircleHz,
			circle.CircleV,
			circle.SlopeDistance,
			dimension);
	}


	/// <summary>
	/// Initializes this instance with the passed values
	/// and inserts it into the database.
	/// </summary>
	/// <param name="setup">Total station setup the point belongs to.</param>
	/// <param name="name">Name of the new point.</param>
	/// <param name="easting">East coordinate of the new point.</param>
	/// <param name="northing">North coordinate of the new point.</param>
	/// <param name="elevation">Elevation coordinate of the new point.</param>
	/// <param name="cHz">Circle Hz of the new point.</param>
	/// <param name="cV">Circle V of the new point.</param>
	/// <param name="sD">Slope distance of the new point</param>
	/// <param name="dimension">Dimension of the new point
	/// (1, 2 or 3).</param>
	public void Init(
		TotalstationSetup setup,
		string name,
		double easting,
		double northing,
		double elevation,
		double cHz,
		double cV,
		double sD,
		int dimension)
	{
		// Id is reset before the fields are assigned, so any setter triggered during insertion
		// cannot update the previously bound row.
		Id = DbMisc.DefaultId;
		this.setup = setup;
		this.name = name;
		this.easting = easting;
		this.northing = northing;
		this.elevation = elevation;
		circleHz = cHz;
		circleV = cV;
		m_Distance = sD;
		// The fields are assigned directly rather than through the properties. This avoids one
		// UPDATE per value before the row exists.
		this.dimension = dimension;

		// making sure the System.Data.Common.DbCommand is closed after execution
		using (System.Data.Common.DbCommand cmd = m_dbCxt.DbManager.Open(true))
		{
			// The insert returns the new key as a long, and it is narrowed to int here. Keys above
			// int.MaxValue would overflow.
			Id = (int)InsertEntry(
				cmd,
				Setup,
				this.name,
				this.easting,
				this.northing,
				this.elevation,
				circleHz,
				circleV,
				m_Distance,
				this.dimension);
		}
		// Close is called after the using block has disposed the command. It is skipped if
		// InsertEntry throws, unlike in LoadForSetup, which closes in a finally block.
		m_dbCxt.DbManager.Close();
	}

	/// <summary>
	/// Inserts the current values into the database as a new entry.
	/// </summary>
	public void Init()
	{
		// Re-inserts the current values as a new row with a new Id. The previous row, if any,
		// stays in the table.
		Init(
			Setup,
			Name,
			Easting,
			Northing,
			Elevation,
			CircleHz,
			CircleV,
			Distance,
			Dimension);
	}

	/// <summary>
	/// Retrieves all values for the entry with the forwarded id. 
	/// </summary>
	/// <param name="primaryKey">primary key which is the id</param>
	public void LoadById(
		int primaryKey)
	{
		s_Table.ReadEntryById(
			m_dbCxt.DbManager,
			primaryKey,
			ProcessReaderData);
	}

	/// <summary>
	/// Fills this instance with the values of the current record.
	/// </summary>
	/// <param name="reader">DbDataReader positioned on the record.</param>
	private void ProcessReaderData(
		DbDataReader reader)
	{
		// get all the data record and add them to the data object

		DbReaderHelper<TableResectionResidual.EColumns> helper =
			new(reader, s_Table);

		// ID
		int id = helper.GetInteger(
			TableResectionResidual.EColumns.Id);
		Id = id;

		// The setup is resolved by id through f_GetSetup, which loads a separate
		// StoredTotalstationSetup for each residual read.
		this.setup = helper.GetObject<StoredTotalstationSetup>(
			TableResectionResidual.EColumns.Setup,
			f_GetSetup);
		name = helper.GetString(
			TableResectionResidual.EColumns.Name);

		// point data
		easting = helper.GetOptional(
			TableResectionResidual.EColumns.East,
			double.NaN);
		northing = helper.GetOptional(
			TableResectionResidual.EColumns.North,
			double.NaN);
		elevation = helper.GetOptional(
			TableResectionResidual.EColumns.Elevation,
			double.NaN);

		circleHz = helper.GetOptional(
			TableResectionResidual.EColumns.Hz,
			double.NaN);
		circleV = helper.GetOptional(
			TableResectionResidual.EColumns.V,
			double.NaN);
		m_Distance = helper.GetOptional(
			TableResectionResidual.EColumns.SD,
			double.NaN);

		// An absent dimension reads as 0, which is outside the documented 1, 2 or 3.
		dimension = helper.GetOptional(
			TableResectionResidual.EColumns.Dimension,
			0);
	}

	/// <summary>
	/// Expects the reader to be positioned on a row already. It does not call Read itself.
	/// </summary>
	internal static ResectionResidualRecord FromReader(
		DatabaseContext cxt,
		DbDataReader reader)
	{
		ResectionResidualRecord entry = new(cxt);
		entry.ProcessReaderData(reader);

		return entry;
	}

	public static ResectionResidualRecord GetById(
		DatabaseContext cxt,
		int primaryKey)
	{
		ResectionResidualRecord entry = new(cxt);
		entry.LoadById(primaryKey);

		return entry;
	}


	/// <summary>
	/// Inserts an entry into the database by using the
	/// given System.Data.Common.DbCommand. 
	/// </summary>
	/// <param name="cmd">System.Data.Common.DbCommand to use.</param>
	/// <param name="setup">Total station setup the point belongs to.</param>
	/// <param name="name">Name of this point.</param>
	/// <param name="easting">Easting coordinate of this point.</param>
	/// <param name="northing">Northing coordinate of this point.</param>
	/// <param name="elevation">Elevation coordinate of this point.</param>
	/// <param name="circleHz">Circle Hz reading of this point.</param>
	/// <param name="circleV">Circle V reading of this point.</param>
	/// <param name="distance">Distance reading of this point.</param>
	/// <param name="dimension">Dimension of point; 1D; 2D or 3D.</param>
	/// <returns>Id of inserted entry as long integer.</returns>
	private static long InsertEntry(
		DbCommand cmd,
		TotalstationSetup setup,
		string name,
		double easting,
		double northing,
		double elevation,
		double circleHz,
		double circleV,
		double distance,
		int dimension)
	{
		cmd.CommandText = s_Table.DefaultInsertQuery;

		// A null Id parameter lets the database assign the key.
		TableBase<TableResectionResidual.EColumns>.AddStringParameter(
			cmd,
			TableResectionResidual.EColumns.Id,
			null);

		TableBase<TableResectionResidual.EColumns>.AddObjectParameter(
			cmd,
			TableResectionResidual.EColumns.Setup,
			setup);

		TableBase<TableResectionResidual.EColumns>.AddStringParameter(
			cmd,
			TableResectionResidual.EColumns.Name,
			name);

		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.East,
			easting);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.North,
			northing);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.Elevation,
			elevation);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.Hz,
			circleHz);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.V,
			circleV);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.SD,
			distance);
		// New rows always start as not deleted. Delete marks the row instead of removing it.
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.IsDeleted,
			false);
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.Dimension,
			dimension);

		// Misc
		TableBase<TableResectionResidual.EColumns>.AddParameterValue(
			cmd,
			TableResectionResidual.EColumns.Misc,
			0);

		// Every column of the insert query must have a parameter by this point. A parameter added
		// after this check is never validated.
		s_Table.CheckParameters(cmd);

		// ExecuteScalar must return the generated key, boxed as long. A null or an int result
		// makes this unboxing throw.
		return (long)cmd.ExecuteScalar();
	}

	/// <summary>
	/// Static method creates a new List&lt;ResectionResidual&gt; containing
	/// all ResectionResidual entries associated witht the forwarded total
	/// station setup.
	/// </summary>
	/// <param name="setup">Total station setup associated with the ResectionResidual
	/// entities.</param>
	/// <returns>List&lt;ResectionResidual&gt;.</returns>
	public static List<ResectionResidual>? LoadForSetup(
		DatabaseContext cxt,
		TotalstationSetup? setup)
	{
		// Returns null, not an empty list, when no setup is given. Callers must tell these two
		// cases apart.
		if (setup == null)
		{
			return null;
		}

		List<ResectionResidual> resectionResiduals = [];

		// making sure the System.Data.Common.DbCommand is closed after execution
		try
		{
			using (System.Data.Common.DbCommand cmd = cxt.DbManager.Open(true))
			{
				int setupId = DbMisc.GetObjectId(setup);
				s_Table.ApplySelectFromWhereIdIsCommand(
					cmd,
					TableResectionResidual.EColumns.Setup,
					setupId);

				using DbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					// The reader cannot be null here, since Read was just called on it.
					if (dr != null)
					{
						ResectionResidualRecord? entry =
							FromReader(
								cxt,
								dr);

						resectionResiduals.Add(entry);
					}
				}
			}
		}
		catch (Exception)
		{
			// On failure the surrounding transaction is flagged for rollback and the exception is
			// rethrown. Close in the finally block still runs.
			cxt.DbManager.RollBack = true;
			throw;
		}
		finally
		{
			cxt.DbManager.Close();
		}

		return resectionResiduals;
	}

	/// <summary>
	/// Deletes current entry in the live dataset, so it can't be read anymore.
	/// </summary>
	public void Delete()
	{
		// making sure the System.Data.Common.DbCommand is closed after execution
		using (System.Data.Common.DbCommand cmd = m_dbCxt.DbManager.Open(true))
		{
			s_Table.DeleteEntryWithId(
				cmd,
				Id);
		}

		m_dbCxt.DbManager.Close();
		// After deletion the instance goes back to the unsaved state. Later setters then target
		// DefaultId rather than the deleted row.
		Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Creates the table by using the given command.
	/// </summary>
	/// <param name="cmd">System.Data.Common.DbCommand to use.</param>
	public static void CreateTable(
		System.Data.Common.DbCommand cmd)
	{
		s_Table.CreateTable(cmd);
	}

	/// <summary>
	/// True if entries point to the same instance.
	/// </summary>
	/// <param name="obj">ResectionResidual instance to be
	/// compared to</param>
	/// <returns>bool.</returns>
	public override bool Equals(
		object? obj)
	{
		// Records are equal only when they have the same concrete type and the same Id. Two
		// unsaved records both hold DefaultId and therefore compare equal.
		if (obj is not null && GetType().Equals(obj.GetType()))
		{
			return (Id == ((ResectionResidualRecord)obj).Id);
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// True if entries have equal values when being copied to the
	/// given ResectionResidual instance.
	/// </summary>
	/// <param name="toBeTested">Other ResectionResidual instance.</param>
	/// <returns>bool.</returns>
	public bool HasEqualValues(
		ResectionResidual toBeTested)
	{
		bool result = true;
		// Setup must not be null, or this call throws NullReferenceException.
		result &= Setup.HasEqualValues(toBeTested.Setup);
		result &= Name == toBeTested.Name;
		// Exact double comparison: a NaN field never equals itself, so two loaded rows with a
		// missing value compare unequal.
		result &= Easting == toBeTested.Easting;
		result &= Northing == toBeTested.Northing;
		result &= Elevation == toBeTested.Elevation;
		result &= CircleHz == toBeTested.CircleHz;
		result &= CircleV == toBeTested.CircleV;
		result &= Distance == toBeTested.Distance;

		// Dimension is not compared. The Id is compared only when the other object is also a
		// record.
		if (toBeTested is ResectionResidualRecord other)
		{
			result &= Id == other.Id;
		}

		return result;
	}


	/// <summary>
	/// Loads the setup with the given id.
	/// </summary>
	StoredTotalstationSetup 
		f_GetSetup(int k)
	{
		return StoredTotalstationSetup.FromId(m_dbCxt, k);

	}

} // ResectionResidualRecord 
