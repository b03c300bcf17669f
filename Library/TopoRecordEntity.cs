/*
 * Keeps one topo survey record in memory and mirrors it to a row of the custom topo record table.
 * New rows are created by NewRecord, which SetFromVelreRo and LoadFromRecord reach: it fills the
 * cached fields first and then inserts. Existing rows come in through LoadById, which passes the
 * reader to ReadFromReader. After that, each property setter writes a single column using the
 * current Id, which stays DefaultId until a row has been inserted or loaded. Derived classes can
 * use QueryByIds to fetch many rows by the ids of related objects, and Delete removes the row and
 * resets the Id.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.Provider;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Basic;

internal class TopoRecordEntity : IIdentifiable
{
	/// <summary>
	/// Shared with the point loaders and with QueryByIds, so every database call here goes through
	/// this context's DbManager.
	/// </summary>
	private DatabaseContext myDatabase;
	private readonly TableCustomTopoRecord myTable;
	private int myId;
	/// <summary>
	/// Set only by NewRecord and ReadFromReader; the LoadFromRecord path always leaves
	/// analysisPoint null.
	/// </summary>
	protected SurveyTopoPoint surveyPoint;
	protected AnalysisTopoPoint analysisPoint;

	/// <summary>
	/// NaN means the value has not been loaded or set yet; it is replaced only by NewRecord,
	/// ReadFromReader or a setter.
	/// </summary>
	private double chainage = double.NaN;
	private double east = double.NaN;
	private double north = double.NaN;
	private double elevation = double.NaN;
	private double lateralHoriz = double.NaN;
	private double heightHoriz = double.NaN;
	private double lateralCanted = double.NaN;
	private double heightCanted = double.NaN;
	private double signedCant = double.NaN;

	/// <summary>
	/// Same DbManager that the other methods reach through myDatabase.DbManager; the setters use
	/// this shorter form.
	/// </summary>
	protected DbManager Database
	{
		get
		{
			return this.myDatabase.DbManager;
		}
	}

	public virtual TableCustomTopoRecord Table
	{
		get
		{
			return this.myTable;
		}
	}

	/// <summary>
	/// Changed only by the constructor, NewRecord, ReadFromReader and Delete; the setter is private
	/// so callers cannot point the entity at another row.
	/// </summary>
	public int Id
	{
		get
		{
			return myId;
		}
		private set
		{
			this.myId = value;
		}
	}

	#region public properties
	public double Chainage
	{
		get { return chainage; }
		set { SetChainage(value); }
	}

	public double East
	{
		get { return east; }
		set { SetEast(value); }
	}

	public double North
	{
		get { return north; }
		set { SetNorth(value); }
	}

	public double Elevation
	{
		get { return elevation; }
		set { SetElevation(value); }
	}

	public double LateralHoriz
	{
		get { return lateralHoriz; }
		set { SetLateralHoriz(value); }
	}

	public double HeightHoriz
	{
		get { return heightHoriz; }
		set { SetHeightHoriz(value); }
	}

	public double LateralCanted
	{
		get { return lateralCanted; }
		set { SetLateralCanted(value); }
	}

	public double HeightCanted
	{
		get { return heightCanted; }
		set { SetHeightCanted(value); }
	}

	public double SignedCant
	{
		get { return signedCant; }
		set { SetSignedCant(value); }
	}

	#endregion

	/// <summary>
	/// None of the setters assign the field themselves: the backing field is passed by ref to the
	/// table call together with the current Id and the column. The cached value and the stored row
	/// therefore change through that one call.
	/// </summary>
	public void SetChainage(double value)
	{
		Table.UpdateAttribute(ref chainage, value, Id, TableCustomTopoRecord.EColumns.Chainage, Database);
	}

	public void SetEast(double value)
	{
		Table.UpdateAttribute(ref east, value, Id, TableCustomTopoRecord.EColumns.East, Database);
	}

	public void SetNorth(double value)
	{
		Table.UpdateAttribute(ref north, value, Id, TableCustomTopoRecord.EColumns.North, Database);
	}

	public void SetElevation(double value)
	{
		Table.UpdateAttribute(ref elevation, value, Id, TableCustomTopoRecord.EColumns.Elevation, Database);
	}

	public void SetLateralHoriz(double value)
	{
		Table.UpdateAttribute(ref lateralHoriz, value, Id, TableCustomTopoRecord.EColumns.LateralHoriz, Database);
	}

	public void SetHeightHoriz(double value)
	{
		Table.UpdateAttribute(ref heightHoriz, value, Id, TableCustomTopoRecord.EColumns.HeightHoriz, Database);
	}

	public void SetLateralCanted(double value)
	{
		Table.UpdateAttribute(ref lateralCanted, value, Id, TableCustomTopoRecord.EColumns.LateralCanted, Database);
	}

	public void SetHeightCanted(double value)
	{
		Table.UpdateAttribute(ref heightCanted, value, Id, TableCustomTopoRecord.EColumns.HeightCanted, Database);
	}

	public void SetSignedCant(double value)
	{
		Table.UpdateAttribute(ref signedCant, value, Id, TableCustomTopoRecord.EColumns.SignedCant, Database);
	}

	public TopoRecordEntity(DatabaseContext database)
	{
		this.myDatabase = database;
		this.Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Only the coordinates are taken from the VelreRo; the offsets and cant come from the
	/// arguments. A new row is inserted on every call.
	/// </summary>
	public void SetFromVelreRo(SurveyTopoPoint topoPoint, AnalysisTopoPoint analysisPoint,
		double chainage,
		VelreRo rec,
		double lateralHoriz, double heightHoriz, double lateralCant, double heightCant, double cant)
	{
		NewRecord(topoPoint, analysisPoint,
			chainage,
			rec.East, rec.North, rec.Elevation,
			lateralHoriz, heightHoriz, lateralCant, heightCant, cant);
	}

	public void LoadFromRecord(SurveyTopoRecord rec)
	{
		// Inserts a new row instead of reading one; the resultRecIndex argument does not affect
		// the insert.
		NewRecord(rec, 0);
	}


	//Read record

	public void LoadById(int rowId)
	{
		// ReadFromReader is passed as a callback, so the fields are filled from whatever row the
		// table helper reads for rowId.
		Table.ReadEntryById(this.myDatabase.DbManager, rowId, ReadFromReader);
	}

	/// <summary>
	/// Assigns the fields directly rather than through the property setters, so loading a row never
	/// triggers column updates.
	/// </summary>
	internal void ReadFromReader(DbDataReader reader)
	{
		DbReaderHelper<TableCustomTopoRecord.EColumns> helper = new DbReaderHelper<TableCustomTopoRecord.EColumns>(reader, Table);

		this.Id = helper.GetInteger(TableCustomTopoRecord.EColumns.Id);
		this.chainage = helper.GetDouble(TableCustomTopoRecord.EColumns.Chainage);
		this.east = helper.GetDouble(TableCustomTopoRecord.EColumns.East);
		this.north = helper.GetDouble(TableCustomTopoRecord.EColumns.North);
		this.elevation = helper.GetDouble(TableCustomTopoRecord.EColumns.Elevation);

		// These four offset columns may be missing and then read as NaN. SignedCant and the
		// coordinates use GetDouble, with no default.
		this.lateralHoriz = helper.GetOptional(TableCustomTopoRecord.EColumns.LateralHoriz, double.NaN);
		this.heightHoriz = helper.GetOptional(TableCustomTopoRecord.EColumns.HeightHoriz, double.NaN);
		this.lateralCanted = helper.GetOptional(TableCustomTopoRecord.EColumns.LateralCanted, double.NaN);
		this.heightCanted = helper.GetOptional(TableCustomTopoRecord.EColumns.HeightCanted, double.NaN);
		this.signedCant = helper.GetDouble(TableCustomTopoRecord.EColumns.SignedCant);

		// Each foreign-key column is turned into an object through GetTopoPoint or
		// GetAnalysisPoint, which load from the same database context.
		this.surveyPoint = helper.GetObject<DbSurveyTopoPoint>(TableCustomTopoRecord.EColumns.TopoPointSurvey, GetTopoPoint);
		this.analysisPoint = helper.GetObject<DbAnalysisTopoPoint>(TableCustomTopoRecord.EColumns.TopoPointAnalysis, GetAnalysisPoint);
	}

	private void NewRecord(SurveyTopoRecord rec, int resultRecIndex = 0)
	{
		NewRecord(rec.TopoPoint, null, rec.Chainage, rec.East, rec.North, rec.Elevation,
			 rec.LateralHoriz, rec.HeightHoriz, rec.LateralCanted, rec.HeightCanted, rec.SignedCant);
	}

	private void NewRecord(SurveyTopoPoint point, AnalysisTopoPoint analysisPoint,
		double chainage,
		double east, double north, double elevation,
		double lateralHoriz, double heightHoriz, double lateralCanted, double heightCanted, double signedCant)
	{
		// The Id is reset before the insert, so if InsertRecordSearchParameters throws, the entity
		// keeps the new field values but still has DefaultId.
		this.Id = DbMisc.DefaultId;
		{ //Initialize
			this.chainage = chainage;
			this.east = east;
			this.north = north;
			this.elevation = elevation;
			this.lateralHoriz = lateralHoriz;
			this.heightHoriz = heightHoriz;
			this.lateralCanted = lateralCanted;
			this.heightCanted = heightCanted;
			this.signedCant = signedCant;

			this.surveyPoint = point;
			this.analysisPoint = analysisPoint;

		}

		{ //Create DB entry
			DbCommand dbCommand = this.myDatabase.DbManager.Open(true);  //Create command
			try
			{
				//Setup sql statement
				this.Id = (int)InsertRecordSearchParameters(dbCommand, point, analysisPoint
					, chainage,
					east, north, elevation,
					lateralHoriz, heightHoriz, lateralCanted, heightCanted, signedCant);

			}
			finally
			{
				// The command is disposed before the manager is closed, and it is disposed even
				// when the insert fails.
				dbCommand?.Dispose(); dbCommand = null; //Dispose command
			}
			this.myDatabase.DbManager.Close(); // Close the database
		}
	}

	//Read

	private DbSurveyTopoPoint GetTopoPoint(int rowid)
	{
		return DbSurveyTopoPoint.LoadFromDatabase(this.myDatabase, rowid);
	}

	private DbAnalysisTopoPoint GetAnalysisPoint(int rowid)
	{
		return DbAnalysisTopoPoint.LoadById(this.myDatabase, rowid);
	}

	private long InsertRecordSearchParameters(DbCommand dbCommand,
		SurveyTopoPoint point,
		AnalysisTopoPoint analysisPoint,
		double chainage,
		double east, double north, double elevation,
		double lateralHoriz, double heightHoriz, double lateralCanted, double heightCanted, double cant, int misc = 0)
	{
		// The Id parameter is bound as null, and the scalar returned by the insert query becomes
		// the new Id. It is read as a long and then narrowed to int by NewRecord.
		dbCommand.CommandText = Table.DefaultInsertQuery;

		TableBase<TableCustomTopoRecord.EColumns>.AddStringParameter(dbCommand, TableCustomTopoRecord.EColumns.Id, null);
		TableBase<TableCustomTopoRecord.EColumns>.AddObjectParameter(dbCommand, TableCustomTopoRecord.EColumns.TopoPointSurvey, point);
		TableBase<TableCustomTopoRecord.EColumns>.AddObjectParameter(dbCommand, TableCustomTopoRecord.EColumns.TopoPointAnalysis, analysisPoint);

		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.Chainage, chainage);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.East, east);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.North, north);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.Elevation, elevation);

		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.LateralHoriz, lateralHoriz);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.HeightHoriz, heightHoriz);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.LateralCanted, lateralCanted);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.HeightCanted, heightCanted);
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<double>(dbCommand, TableCustomTopoRecord.EColumns.SignedCant, cant);


		// Misc defaults to 0, and no caller here passes another value.
		TableBase<TableCustomTopoRecord.EColumns>.AddParameterValue<int>(dbCommand, TableCustomTopoRecord.EColumns.Misc, misc);

		//NamedParams
		this.Table.CheckParameters(dbCommand);

		//Insert thereafter
		return (long)dbCommand.ExecuteScalar();
	}


	//Find
	protected static List<T1> QueryByIds<T0, T1>(DatabaseContext myDatabase, List<T0> toSearchList, TableCustomTopoRecord myTable, Func<DatabaseContext, DbDataReader, T1> myTypeTransformFunc, TableCustomTopoRecord.EColumns iColumn)
	{
		// An empty list returns at once without opening a command, so the catch and finally blocks
		// below never run for it.
		if (toSearchList.Count == 0)
		{
			return new List<T1>();
		}
		try
		{
			using (DbCommand dbCommand = myDatabase.DbManager.Open(true))
			{
				// Each item is cast to IIdentifiable for its Id. For example, three related points
				// with Ids 4, 9 and 12 become the list [4, 9, 12], which is bound to the single
				// @list parameter of a WHERE-IN select on iColumn.
				List<int> searchIds = DbMisc.Transform(toSearchList, delegate (T0 id) { return ((id as IIdentifiable).Id); });

				dbCommand.CommandText = myTable.GetSelectFromWhereInListCommand(iColumn, "@list");

				//SqlList
				DbMisc.AddSqlListParameter(dbCommand, "@list", searchIds);

				using (DbDataReader reader = dbCommand.ExecuteReader())
				{
					List<T1> rec = new List<T1>();
					while (reader.Read())
					{
						if (reader != null)
						{
							// The caller's transform builds one result per row, so the output
							// follows the reader's row order and not the order of toSearchList.
							T1 nrec = myTypeTransformFunc(myDatabase, reader);
							rec.Add(nrec);
						}
					}
					return rec;
				}
			}
		}
		catch (Exception)
		{
			// Any failure flags the manager for rollback before rethrowing, and the finally block
			// then closes the manager on both paths.
			myDatabase.DbManager.RollBack = true;
			throw;
		}
		finally
		{
			myDatabase.DbManager.Close();
		}
	}

	#region Manipulate

	/// <summary>
	/// Only the Id is reset. The cached coordinates, offsets and points stay in memory, so
	/// MatchesData can still compare them after the row is gone.
	/// </summary>
	public void Delete()
	{
		//delete entry
		using (DbCommand dbCommand = this.myDatabase.DbManager.Open(true))
		{
			this.Table.DeleteEntryWithId(dbCommand, this.Id);
		}
		this.myDatabase.DbManager.Close();
		//reset id
		this.Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Uses exact == on doubles, so a field that is NaN on both sides counts as a mismatch. For
	/// example, an entity whose LateralHoriz was never set returns false even against data with
	/// LateralHoriz NaN.
	/// </summary>
	public bool MatchesData(ITopoRecordData data)
	{
		bool result = true;
		result &= Chainage == data.Chainage;
		result &= East == data.East;
		result &= North == data.North;
		result &= Elevation == data.Elevation;
		result &= LateralHoriz == data.LateralHoriz;
		result &= HeightHoriz == data.HeightHoriz;
		result &= LateralCanted == data.LateralCanted;
		result &= HeightCanted == data.HeightCanted;
		result &= SignedCant == data.SignedCant;
		// Ids are compared only when the other data is also a TopoRecordEntity; any other
		// ITopoRecordData is matched on values alone.
		TopoRecordEntity other = data as TopoRecordEntity;
		if (other != null)
		{
			result &= Id == other.Id;
		}
		return result;
	}

	#endregion
}
