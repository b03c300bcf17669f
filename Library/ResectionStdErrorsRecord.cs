using System;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Util;

/// <summary>
/// Standard errors of the station position after a free-station adjustment, with one row per setup.
/// Setters write through to the row with this Id.
/// </summary>
internal class ResectionStdErrorsRecord : ResectionStdErrors, IDeletable, IIdentifiable
{
	readonly DatabaseContext m_dbCxt;

	int m_Id;
	protected TotalstationSetup setup;
	protected double errorEasting;
	protected double errorNorthing;
	protected double errorElevation;

	DbManager Manager => m_dbCxt.DbManager;


	/// <summary>
	/// The table description is shared by all instances and used by every setter, insert and query.
	/// </summary>
	static readonly TableResectionStdErrors s_Table = new TableResectionStdErrors();

	/// <summary>
	/// Table holding the entries.
	/// </summary>
	public static TableResectionStdErrors Table => s_Table;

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
	/// Easting error coordinate.
	/// </summary>
	public double ErrorEasting
	{
		get => errorEasting;
		set => SetErrorEasting(value);
	}

	/// <summary>
	/// Northing erorr coordinate.
	/// </summary>
	public double ErrorNorthing
	{
		get => errorNorthing;
		set => SetErrorNorthing(value);
	}

	/// <summary>
	/// Elevation error coordinate.
	/// </summary>
	public double ErrorElevation
	{
		get => errorElevation;
		set => SetErrorElevation(value);
	}


	/// <summary>
	/// Sets the easting error in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetErrorEasting(double newValue)
	{
		s_Table.UpdateAttribute(
			ref errorEasting,
			newValue,
			Id,
			TableResectionStdErrors.EColumns.East,
			Manager);
	}

	/// <summary>
	/// Sets the northing error in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetErrorNorthing(double newValue)
	{
		s_Table.UpdateAttribute(
			ref errorNorthing,
			newValue,
			Id,
			TableResectionStdErrors.EColumns.North,
			Manager);
	}

	/// <summary>
	/// Sets the elevation error in the dataset and in the database
	/// </summary>
	/// <param name="newValue">New value to be set.</param>
	private void SetErrorElevation(double newValue)
	{
		s_Table.UpdateAttribute(
			ref errorElevation,
			newValue,
			Id,
			TableResectionStdErrors.EColumns.Elevation,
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
		// Both setups are cast to StoredTotalstationSetup. Any other setup type throws
		// InvalidCastException here.
		setup = s_Table.UpdateReferenceIfChanged(
			(StoredTotalstationSetup)setup,
			(StoredTotalstationSetup)newValue,
			Id,
			TableResectionStdErrors.EColumns.Setup,
			Manager);
	}


	/// <summary>
	/// Id starts as DbMisc.DefaultId until Init inserts a row or a load fills one.
	/// </summary>
	public ResectionStdErrorsRecord(DatabaseContext cxt)
	{
		m_dbCxt = cxt;
		Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Initializes this instance with
	/// the error values of a Resection Adjustment
	/// and inserts it into the database.
	/// </summary>
	/// <param name="setup">TotalstationSetup as source for the errors.</param>
	/// <param name="errorValues">Values to be stored.</param>
	public void Init(
		TotalstationSetup setup,
		ResectionErrorValues errorValues)
	{
		Init(
			setup,
			errorValues.East,
			errorValues.North,
			errorValues.Elevation);
	}


	/// <summary>
	/// Initializes this instance with the passed values
	/// and inserts it into the database.
	/// </summary>
	/// <param name="setup">TotalstationSetup as source for the 
	/// errors.</param>
	/// <param name="errEasting">Error in Easting.</param>
	/// <param name="errNorthing">Error in Northing.</param>
	/// <param name="errElevation">Error in Elevation.</param>
	private void Init(
		TotalstationSetup setup,
		double errEasting,
		double errNorthing,
		double errElevation)
	{
		// The fields are set directly, bypassing the write-through setters, because the row does
		// not exist yet.
		Id = DbMisc.DefaultId;
		this.setup = setup;
		errorEasting = errEasting;
		errorNorthing = errNorthing;
		errorElevation = errElevation;

		// making sure the System.Data.Common.DbCommand is closed after execution
		using (System.Data.Common.DbCommand cmd = m_dbCxt.DbManager.Open(true))
		{
			// The long key is narrowed to int. This overflows above int.MaxValue.
			Id = (int)InsertEntry(
				cmd,
				Setup,
				errorEasting,
				errorNorthing,
				errorElevation);
		}
		// Skipped if the insert throws, so the manager is left open in that case.
		m_dbCxt.DbManager.Close();
	}

	/// <summary>
	/// Inserts the current values into the database as a new entry.
	/// </summary>
	public void Init()
	{
		// Inserts the current values as an additional row and rebinds Id to it.
		Init(
			Setup,
			ErrorEasting,
			ErrorNorthing,
			ErrorElevation);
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

		DbReaderHelper<TableResectionStdErrors.EColumns> helper =
			new(reader, s_Table);

		// ID
		int id = helper.GetInteger(
			TableResectionStdErrors.EColumns.Id);
		Id = id;

		this.setup = helper.GetObject<StoredTotalstationSetup>(
			TableResectionStdErrors.EColumns.Setup,
			f_GetSetup);

		// point data
		errorEasting = helper.GetOptional(
			TableResectionStdErrors.EColumns.East,
			double.NaN);
		errorNorthing = helper.GetOptional(
			TableResectionStdErrors.EColumns.North,
			double.NaN);
		errorElevation = helper.GetOptional(
			TableResectionStdErrors.EColumns.Elevation,
			double.NaN);
	}

	internal static ResectionStdErrorsRecord FromReader(
		DatabaseContext cxt,
		DbDataReader reader)
	{
		ResectionStdErrorsRecord entry = new(cxt);
		entry.ProcessReaderData(reader);

		return entry;
	}

	public static ResectionStdErrorsRecord GetById(
		DatabaseContext cxt,
		int primaryKey)
	{
		ResectionStdErrorsRecord entry = new(cxt);
		entry.LoadById(primaryKey);

		return entry;
	}


	/// <summary>
	/// Inserts an entry into the database by using the
	/// given System.Data.Common.DbCommand. 
	/// </summary>
	/// <param name="cmd">System.Data.Common.DbCommand to use.</param>
	/// <param name="setup">Total station setup the errors belong to.</param>
	/// <param name="easting">Error in Easting coordinate.</param>
	/// <param name="northing">Error in Northing coordinate.</param>
	/// <param name="elevation">Error in Elevation coordinate.</param>
	/// <returns>Id of inserted entry as long integer.</returns>
	private static long InsertEntry(
		DbCommand cmd,
		TotalstationSetup setup,
		double easting,
		double northing,
		double elevation)
	{
		cmd.CommandText = s_Table.DefaultInsertQuery;

		TableBase<TableResectionStdErrors.EColumns>.AddStringParameter(
			cmd,
			TableResectionStdErrors.EColumns.Id,
			null);

		TableBase<TableResectionStdErrors.EColumns>.AddObjectParameter(
			cmd,
			TableResectionStdErrors.EColumns.Setup,
			setup);

		TableBase<TableResectionStdErrors.EColumns>.AddParameterValue(
			cmd,
			TableResectionStdErrors.EColumns.East,
			easting);
		TableBase<TableResectionStdErrors.EColumns>.AddParameterValue(
			cmd,
			TableResectionStdErrors.EColumns.North,
			northing);
		TableBase<TableResectionStdErrors.EColumns>.AddParameterValue(
			cmd,
			TableResectionStdErrors.EColumns.Elevation,
			elevation);

		// Misc
		TableBase<TableResectionStdErrors.EColumns>.AddParameterValue(
			cmd,
			TableResectionStdErrors.EColumns.Misc,
			0);

		s_Table.CheckParameters(cmd);

		// The insert must return the generated key as a boxed long for this unboxing to succeed.
		return (long)cmd.ExecuteScalar();
	}

	/// <summary>
	/// Static method creates a new ResectionStdErrors instance 
	/// for the forwarded TotalstationSetup instance.
	/// When none are there, an instance without setup and with
	/// NaN error values is returned; null is returned only
	/// when no setup is given.
	/// </summary>
	/// <param name="setup">Total station setup associated with the 
	/// TableResectionStdErrors entity.</param>
	/// <returns>ResectionStdErrors.</returns>
	public static ResectionStdErrors? 
		LoadForSetup(
			DatabaseContext cxt,
			TotalstationSetup? setup)
	{
		// Null is returned only for a missing setup. An unknown setup instead yields a placeholder
		// instance, built below.
		if (setup == null)
		{
			return null;
		}

		// making sure the System.Data.Common.DbCommand is closed after execution
		try
		{
			using (System.Data.Common.DbCommand cmd = cxt.DbManager.Open(true))
			{
				int setupId = DbMisc.GetObjectId(setup);
				s_Table.ApplySelectFromWhereIdIsCommand(
					cmd,
					TableResectionStdErrors.EColumns.Setup,
					setupId);

				using DbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					if (dr != null)
					{
						ResectionStdErrorsRecord? entry =
							FromReader(
								cxt,
								dr);

						// Returns the first matching row and ignores any further rows for the same
						// setup. The finally block still closes the manager.
						return entry;
					}
				}
			}
		}
		catch (Exception)
		{
			cxt.DbManager.RollBack = true;
			throw;
		}
		finally
		{
			cxt.DbManager.Close();
		}

		// Placeholder with no setup and Id DefaultId. The two initializers that go through the
		// properties issue updates against DefaultId; errorElevation is assigned to the field
		// directly. GetOrCreate recognises this placeholder by its null Setup.
		return new ResectionStdErrorsRecord(cxt)
		{
			ErrorEasting = double.NaN,
			ErrorNorthing = double.NaN,
			errorElevation = double.NaN,
		};
	}

	/// <summary>
	/// Sets all error values for the associated resection.
	/// When none is associated, a new ResectionStdErrorsRecord 
	/// instance is created.
	/// </summary>
	/// <param name="setup">Total station setup the errors belong to.</param>
	/// <param name="errorValues">Errors after
	/// adjustment of resection.</param>
	public static ResectionStdErrors? GetOrCreate(
		DatabaseContext cxt,
		TotalstationSetup? setup,
		ResectionErrorValues errorValues)
	{
		if (setup == null)
		{
			return null;
		}
		else
		{
			ResectionStdErrors? entry = LoadForSetup(
				cxt,
				setup);


			// A null Setup marks the placeholder returned when no row exists, so a new row is
			// inserted. Otherwise the existing row is updated field by field.
			if (entry?.Setup == null)
			{
				ResectionStdErrorsRecord newEntry = new(cxt);
				newEntry.Init(
					setup,
					errorValues);
				return newEntry;
			}
			else
			{
				// Each assignment is a separate database update, three in total. They are not
				// grouped into a single statement.
				entry.ErrorEasting = errorValues.East;
				entry.ErrorNorthing = errorValues.North;
				entry.ErrorElevation = errorValues.Elevation;
				return entry;
			}
		}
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
		// Resets to the unsaved state so later setters no longer address the deleted row.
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
	/// <param name="obj">ResectionStdErrors instance to be
	/// compared to</param>
	/// <returns>bool.</returns>
	public override bool Equals(
		object? obj)
	{
		// Equality is decided by concrete type and Id only. All unsaved instances compare equal.
		if (obj is not null && GetType().Equals(obj.GetType()))
		{
			return (Id == ((ResectionStdErrorsRecord)obj).Id);
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// True if entries have equal values when being copied to the
	/// given ResectionStdErrors instance.
	/// </summary>
	/// <param name="toBeTested">Other ResectionStdErrors instance.</param>
	/// <returns>bool.</returns>
	public bool HasEqualValues(
		ResectionStdErrors toBeTested)
	{
		bool result = true;
		// Throws NullReferenceException if this Setup is null, which is the case for the
		// placeholder from LoadForSetup.
		result &= Setup.HasEqualValues(toBeTested.Setup);
		// Exact comparison: NaN values, as in the placeholder, never compare equal.
		result &= ErrorEasting == toBeTested.ErrorEasting;
		result &= ErrorNorthing == toBeTested.ErrorNorthing;
		result &= ErrorElevation == toBeTested.ErrorElevation;

		if (toBeTested is ResectionStdErrorsRecord other)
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


} // ResectionStdErrorsRecord 
