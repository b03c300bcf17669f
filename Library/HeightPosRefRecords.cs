/*
 * Maps height and position reference lists, their elements, and main points onto SQLite tables
 * through a shared DatabaseContext. Each record caches its column values in fields, and every
 * setter writes a changed value straight back with one UPDATE, opening and closing the context's
 * DbManager around that command. New rows come from Init, which inserts a row and then reads back
 * the highest key as the record's id. Records for existing rows come from FromReader, whose
 * positional column reads follow SelectColumns. A list owns its elements through HPLISTID, and
 * reading, clearing and deleting a list's elements all key on that id. MainPointRecord can also
 * push, before each persisted change, an SQL statement onto an undo stack that restores the
 * previous value.
 */
using AlneLor.Data.Common;
using AlneLor.TalvoDor.Constants;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Record for one row of the element table. The key, owning list and order are set only by the
/// constructors or by Init, while name, code, chainages and sides are cached and written through by
/// their setters.
/// </summary>
internal class HeightPosRefElementRecord : HeightPosRefElement, IIdentifiable
{
	#region Constants

	/// <summary>
	/// Bracketed table name spliced into every statement of this class; both constructors set it.
	/// </summary>
	private string pBaseCommand;

	#endregion

	#region Fields

	/// <summary>
	/// Row key (HPID). It is 0 until Init inserts a row, and Delete sets it back to 0.
	/// </summary>
	private int pElementID;

	/// <summary>
	/// Key of the owning list, written to HPLISTID. It stays 0 when the list passed to Init does
	/// not implement IIdentifiable.
	/// </summary>
	private int pListID;

	private int pOrder;

	/// <summary>
	/// Supplies DbManager, which opens and closes commands, and NumberFormat, which formats doubles
	/// written into SQL text.
	/// </summary>
	private DatabaseContext context;

	private string pName;

	private string pCode;

	private double pChainage;

	private double pGlobalChainage;

	private double pSpecialChainage;

	private AlneLor.Side pHeightRef;

	private AlneLor.Side pPosRef;

	#endregion

	#region Constructors

	/// <summary>
	/// Creates an empty record; Init must follow to insert the row and assign the key.
	/// </summary>
	public HeightPosRefElementRecord(DatabaseContext handler)
	{
		pBaseCommand = "[dbo_heightposrefs]";
		context = handler;
	}

	/// <summary>
	/// Wraps a row that already exists, so nothing is written to the database. FromReader uses this
	/// constructor.
	/// </summary>
	public HeightPosRefElementRecord(int elementid, int listid, string name, string code, double chainage,
		double glchainage, double schainage, AlneLor.Side heightref, AlneLor.Side posref, int order, DatabaseContext handler)
	{
		pBaseCommand = "[dbo_heightposrefs]";
		context = handler;
		pElementID = elementid;
		pListID = listid;
		pName = name;
		pCode = code;
		pChainage = chainage;
		pGlobalChainage = glchainage;
		pSpecialChainage = schainage;
		pHeightRef = heightref;
		pPosRef = posref;
		this.pOrder = order;
	}

	#endregion

	#region IIdentifiable

	public int Id
	{
		get { return pElementID; }
	}

	#endregion

	#region HeightPosRefElement

	public override string Name
	{
		get { return pName; }

		set
		{
			// An unchanged name causes no database call. The field is assigned before the UPDATE
			// runs.
			if (value != pName)
			{
				pName = value;
				// Open(true) returns a command for the context's connection. Each write disposes
				// the command and then calls Close.
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					// The text goes through the @Text parameter, while the key is concatenated
					// into the SQL.
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [TEXT1] = @Text " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.Parameters.Add(new SQLiteParameter("@Text", pName));
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override string Code
	{
		get { return pCode; }

		set
		{
			if (value != pCode)
			{
				pCode = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [TEXT2] = @Text " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.Parameters.Add(new SQLiteParameter("@Text", pCode));
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override double Chainage
	{
		get { return pChainage; }

		set
		{
			// Doubles are compared with the IsEqual extension rather than with ==.
			if (!value.IsEqual(pChainage))
			{
				pChainage = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					// The value is formatted with the context's NumberFormat rather than the
					// current culture, so the SQL text does not depend on the thread's culture.
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [VALUE1] = " + pChainage.ToString(context.NumberFormat) + " " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override double GlobalChainage
	{
		get { return pGlobalChainage; }

		set
		{
			if (!value.IsEqual(pGlobalChainage))
			{
				pGlobalChainage = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [VALUE2] = " + pGlobalChainage.ToString(context.NumberFormat) + " " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override double SpecialChainage
	{
		get { return pSpecialChainage; }

		set
		{
			if (!value.IsEqual(pSpecialChainage))
			{
				pSpecialChainage = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [VALUE3] = " + pSpecialChainage.ToString(context.NumberFormat) + " " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override AlneLor.Side HeightRef
	{
		get { return pHeightRef; }

		set
		{
			if (value != pHeightRef)
			{
				pHeightRef = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					// The enum is stored as its integer value, so a Side whose underlying value is
					// 2 is written as 2. FromReader turns it back into a Side with Enum.ToObject.
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [SIDE1] = " + Convert.ToInt32(pHeightRef).ToString() + " " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override AlneLor.Side PosRef
	{
		get { return pPosRef; }

		set
		{
			if (value != pPosRef)
			{
				pPosRef = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [SIDE2] = " + Convert.ToInt32(pPosRef).ToString() + " " +
					"WHERE [HPID] = " + pElementID.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override void Init(HeightPosRefList list, string name, string code, double chainage, double glchainage,
		double schainage, AlneLor.Side heightref, AlneLor.Side posref)
	{
		// Delegates to InitLocal, which both sets the fields and inserts the row.
		InitLocal(list, name, code, chainage, glchainage, schainage, heightref, posref);
	}

	/// <summary>
	/// Removes only this element's row, with no rollback handling.
	/// </summary>
	public override void Delete()
	{
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText = "DELETE FROM " + pBaseCommand + " " +
			"WHERE [HPID] = " + pElementID.ToString();
			_cmd.ExecuteNonQuery();
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();

		// After deletion, Id reports 0.
		pElementID = 0;
	}

	#endregion

	#region HeightPosRefElementRecord

	/// <summary>
	/// Every field is overwritten from the arguments, and the order is always 0 regardless of any
	/// earlier value.
	/// </summary>
	private void InitLocal(HeightPosRefList list, string name, string code, double chainage, double glchainage,
		double schainage, AlneLor.Side heightref, AlneLor.Side posref)
	{
		pListID = 0;
		pName = name;
		pCode = code;
		pChainage = chainage;
		pGlobalChainage = glchainage;
		pSpecialChainage = schainage;
		pHeightRef = heightref;
		pPosRef = posref;
		pOrder = 0;

		// The list key is taken only from an IIdentifiable list; otherwise the row is inserted
		// with list id 0.
		IIdentifiable _c = list as IIdentifiable;
		if (_c != null) pListID = _c.Id;
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			// The values follow SelectColumns order: NULL for HPID, then the list id, @p1 name,
			// @p2 code, the three chainages, the two sides and the order.
			_cmd.CommandText =
				"INSERT INTO " + pBaseCommand + " (" + SelectColumns() + ") VALUES " +
				"(NULL, " + pListID.ToString() + ", @p1, @p2, " + pChainage.ToString(context.NumberFormat) + ", " +
				pGlobalChainage.ToString(context.NumberFormat) + ", " +
				pSpecialChainage.ToString(context.NumberFormat) + ", " +
				Convert.ToInt32(pHeightRef).ToString() + ", " +
				Convert.ToInt32(pPosRef).ToString() + ", " +
				Convert.ToInt32(pOrder).ToString() + ")";
			_cmd.Parameters.Add(new SQLiteParameter("@p1", pName));
			_cmd.Parameters.Add(new SQLiteParameter("@p2", pCode));

			// The key is read back only when the insert reports an affected row, and it comes from
			// MAX(HPID), the highest key in the whole table. If no row is affected, pElementID
			// keeps its previous value.
			if (_cmd.ExecuteNonQuery() != 0)
			{
				_cmd.CommandText = "SELECT MAX(HPID) FROM " + pBaseCommand;
				pElementID = Convert.ToInt32(_cmd.ExecuteScalar());
			}
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();
	}

	/// <summary>
	/// This single column order is shared by the INSERT in InitLocal, the SELECT in
	/// HeightPosRefListRecord.GetHeightPosRefElements, and the positional reads in FromReader, so
	/// reordering it changes all three together.
	/// </summary>
	public static string SelectColumns()
	{
		return "[HPID], [HPLISTID], [TEXT1], [TEXT2], [VALUE1], [VALUE2], [VALUE3], [SIDE1], [SIDE2], [ORDER]";
	}

	/// <summary>
	/// A null reader gives null. Indexes 0 to 9 follow SelectColumns; for example, index 7 (SIDE1)
	/// becomes HeightRef and index 8 (SIDE2) becomes PosRef.
	/// </summary>
	public static HeightPosRefElementRecord FromReader(DbDataReader reader, DatabaseContext handler)
	{
		if (reader != null)
		{
			AlneLor.Side _h = (AlneLor.Side)Enum.ToObject(typeof(AlneLor.Side), reader.GetInt32(7));
			AlneLor.Side _p = (AlneLor.Side)Enum.ToObject(typeof(AlneLor.Side), reader.GetInt32(8));
			return new HeightPosRefElementRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2),
				reader.GetString(3), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), _h, _p,
				reader.GetInt32(9), handler);
		}
		else return null;
	}

	#endregion
}

/// <summary>
/// Record for one list row. Its key HLID is the value that element rows carry in HPLISTID.
/// </summary>
internal class HeightPosRefListRecord : HeightPosRefList, IIdentifiable
{
	#region Constants

	private string pBaseCommand;

	#endregion

	#region Fields

	/// <summary>
	/// It is 0 until Init inserts the row, and Delete resets it to 0.
	/// </summary>
	private int pListID;

	private int pOrder;

	private DatabaseContext context;

	private string pName;

	#endregion

	#region Constructors

	public HeightPosRefListRecord(DatabaseContext handler)
	{
		pBaseCommand = "[dbo_heightposreflists]";
		context = handler;
	}

	public HeightPosRefListRecord(int listid, string name, int order, DatabaseContext handler)
	{
		pBaseCommand = "[dbo_heightposreflists]";
		context = handler;
		pListID = listid;
		pName = name;
		pOrder = order;
	}

	#endregion

	#region IIdentifiable

	public int Id
	{
		get { return pListID; }
	}

	#endregion

	#region HeightPosRefList

	public override string Name
	{
		get { return pName; }

		set
		{
			if (value != pName)
			{
				pName = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + pBaseCommand + " " +
					"SET [TEXT1] = @Name " +
					"WHERE [HLID] = " + pListID.ToString();
					_cmd.Parameters.Add(new SQLiteParameter("@Name", pName));
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Only this list's rows with a non-NULL VALUE1 are returned, so elements blanked by
	/// ClearElements are left out. On an error it sets RollBack, closes and rethrows, skipping the
	/// trailing Close.
	/// </summary>
	public override List<AlneLor.Data.Common.HeightPosRefElement> GetHeightPosRefElements()
	{
		List<AlneLor.Data.Common.HeightPosRefElement> _l = new List<AlneLor.Data.Common.HeightPosRefElement>();
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText = "SELECT " + HeightPosRefElementRecord.SelectColumns() + " " +
				"FROM [dbo_heightposrefs] " +
				"WHERE [HPLISTID] = " + pListID.ToString() + " AND [VALUE1] IS NOT NULL";
			using (DbDataReader _r = _cmd.ExecuteReader())
			{
				while (_r.Read())
				{
					_l.Add(HeightPosRefElementRecord.FromReader(_r, context));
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
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();
		return _l;
	}

	/// <summary>
	/// Element rows are deleted before the list row, both through the same command, so no element
	/// is left pointing at the removed key.
	/// </summary>
	public override void Delete()
	{
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText = "DELETE FROM [dbo_heightposrefs] " +
				"WHERE [HPLISTID] = " + pListID.ToString();
			_cmd.ExecuteNonQuery();
			_cmd.CommandText = "DELETE FROM " + pBaseCommand + " " +
				"WHERE [HLID] = " + pListID.ToString();
			_cmd.ExecuteNonQuery();
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();

		pListID = 0;
	}

	public override void Init(string name)
	{
		InitLocal(name);
	}

	/// <summary>
	/// Copies a list by inserting a new list under the source's name, then creating one element
	/// record per source element, passing this list and the source element to Init. Each element
	/// insert opens and closes its own command.
	/// </summary>
	public override void Init(HeightPosRefList list)
	{
		InitLocal(list.Name);

		foreach (HeightPosRefElement _e in list.GetHeightPosRefElements())
		{
			HeightPosRefElementRecord _n = new HeightPosRefElementRecord(context);
			_n.Init(this, _e);
		}
	}

	/// <summary>
	/// The element rows are kept, but their three chainage columns are set to NULL, which hides
	/// them from GetHeightPosRefElements. Name, code and sides remain stored.
	/// </summary>
	public override void ClearElements()
	{
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText = "UPDATE [dbo_heightposrefs] " +
				"SET [VALUE1] = NULL, [VALUE2] = NULL, [VALUE3] = NULL " +
				"WHERE [HPLISTID] = " + pListID.ToString();
			_cmd.ExecuteNonQuery();
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();
	}

	#endregion

	#region HeightPosRefListRecord

	/// <summary>
	/// The order is always inserted as 0. The key is taken from MAX(HLID) only when the insert
	/// affected a row.
	/// </summary>
	private void InitLocal(string name)
	{
		pOrder = 0;
		pName = name;
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText =
				"INSERT INTO " + pBaseCommand + " (" + SelectColumns() + ") VALUES " +
				"(NULL, @p1, " + Convert.ToInt32(pOrder).ToString() + ")";
			_cmd.Parameters.Add(new SQLiteParameter("@p1", pName));

			if (_cmd.ExecuteNonQuery() != 0)
			{
				_cmd.CommandText = "SELECT MAX(HLID) FROM " + pBaseCommand;
				pListID = Convert.ToInt32(_cmd.ExecuteScalar());
			}
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();
	}

	public static string SelectColumns()
	{
		return "[HLID], [TEXT1], [ORDER]";
	}

	/// <summary>
	/// An id of 0 or less returns null without a query, and an id with no matching row also returns
	/// null. All database access goes through the handler that is passed in.
	/// </summary>
	public static HeightPosRefListRecord FindById(int id, DatabaseContext handler)
	{
		HeightPosRefListRecord _n = null;
		int _id = id;

		if (_id > 0)
		{
			DbCommand _cmd = handler.DbManager.Open(true);

			try
			{
				_cmd.CommandText = "SELECT " + HeightPosRefListRecord.SelectColumns() + " " +
					"FROM [dbo_heightposreflists] " +
					"WHERE [HLID] = " + id.ToString();
				using (DbDataReader _r = _cmd.ExecuteReader())
				{
					if (_r.Read()) _n = HeightPosRefListRecord.FromReader(_r, handler);
				}
			}
			catch (Exception)
			{
				handler.DbManager.RollBack = true;
				handler.DbManager.Close();
				throw;
			}
			finally
			{
				if (_cmd != null) _cmd.Dispose();
			}

			handler.DbManager.Close();
		}

		return _n;
	}

	/// <summary>
	/// Reads by position: 0 is HLID, 1 is TEXT1 and 2 is ORDER.
	/// </summary>
	public static HeightPosRefListRecord FromReader(DbDataReader reader, DatabaseContext handler)
	{
		if (reader != null)
		{
			return new HeightPosRefListRecord(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), handler);
		}
		else return null;
	}

	#endregion
}

/// <summary>
/// Record for one row of [dbo_points]. Chainage maps to VALUE1, type to GROUP2, class to GROUP3,
/// name to TEXT and the deleted flag to GROUP1.
/// </summary>
internal class MainPointRecord : MainPoint
{
	#region Fields

	protected int pointId;

	private DatabaseContext context;

	/// <summary>
	/// When true, each persisted change first pushes a statement that restores the old value onto
	/// undoStack.
	/// </summary>
	private bool pUseUndo;

	protected string tableName;

	/// <summary>
	/// Null unless the record was constructed with undo enabled.
	/// </summary>
	protected AlneLor.Data.Undo.Ado.DbUndoStack undoStack;

	protected double chainage;

	protected AlneLor.MainPointType pointType;

	protected bool deleted;

	/// <summary>
	/// Kept in memory only; none of this class's statements write it.
	/// </summary>
	protected double distance;

	protected AlneLor.MainPointClass pointClass;

	protected string pointName;

	#endregion

	#region Constructors

	/// <summary>
	/// Runs InitLocal, so through constructor chaining every constructor starts from these defaults
	/// before setting row values.
	/// </summary>
	public MainPointRecord(bool useundo, DatabaseContext handler)
	{
		context = handler;
		pUseUndo = useundo;
		InitLocal();
	}

	/// <summary>
	/// The values overwrite the defaults from the chained constructor, and nothing is written to
	/// the database.
	/// </summary>
	public MainPointRecord(int pointid, int ptnr, double chainage, AlneLor.MainPointType type, AlneLor.MainPointClass mainpointclass,
		string name, bool deleted, bool useundo, DatabaseContext handler) : this(useundo, handler)
	{
		pointId = pointid;
		this.chainage = chainage;
		pointType = type;
		pointClass = mainpointclass;
		pointName = name;
		this.deleted = deleted;
	}

	/// <summary>
	/// The second constructor chains to the first with the same arguments and additionally sets
	/// the distance.
	/// </summary>
	public MainPointRecord(int pointid, int ptnr, double chainage, AlneLor.MainPointType type, AlneLor.MainPointClass mainpointclass,
		string name, double distance, bool deleted, bool useundo, DatabaseContext handler)
		: this(pointid, ptnr, chainage, type, mainpointclass, name, deleted, useundo, handler)
	{
		this.distance = distance;
	}

	#endregion

	#region Local helpers

	private void InitLocal()
	{
		pointId = 0;
		// Default distance until a caller sets it.
		distance = 100000000.0;
		deleted = false;
		tableName = "[dbo_points]";

		// The undo stack is built on the same DbManager that this record's own commands use.
		if (pUseUndo) undoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(context.DbManager);
	}

	/// <summary>
	/// Inserts a new point row and, when undo is on, records how to remove it again.
	/// </summary>
	private void InitLocal(MainPointList list, double chainage, AlneLor.MainPointType type,
		AlneLor.MainPointClass mainpointclass, string name)
	{
		using (DbCommand _cmd = context.DbManager.Open(true))
		{
			int _listId = 0;
			// Only a DbMainPointList supplies a list id; any other list is stored as 0.
			DbMainPointList _l = list as DbMainPointList;
			if (_l != null) _listId = _l.Id;

			// The deleted column is taken from the field, which is false for a freshly constructed
			// record.
			_cmd.CommandText = "INSERT INTO " + tableName + " ([PLISTID], [VALUE1], [GROUP2], [GROUP3], [TEXT], [GROUP1]) VALUES " +
				"(" + _listId.ToString() + ", " + chainage.ToString(context.NumberFormat) + ", " +
				Convert.ToInt32(type).ToString() + ", " +
				Convert.ToInt32(mainpointclass).ToString() + ", @p1, " +
				Convert.ToInt32(deleted).ToString() + ")";
			// The name is passed through CreateValidPointName before it is cached and bound, so
			// the stored name can differ from the argument.
			pointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(name);
			_cmd.Parameters.Add(new SQLiteParameter("@p1", pointName));

			if (_cmd.ExecuteNonQuery() != 0)
			{
				_cmd.CommandText = "SELECT MAX(PID) FROM " + tableName;
				pointId = Convert.ToInt32(_cmd.ExecuteScalar());

				// The undo entry for an insert is a DELETE of the newly read key, so it can only
				// be built after MAX(PID) has been fetched.
				if (pUseUndo) undoStack.PushBack("DELETE FROM " + tableName + " " +
					"WHERE [PID] = " + pointId.ToString());
				// Chainage, type and class are cached only after a successful insert, whereas
				// pointName was assigned before the insert ran.
				this.chainage = chainage;
				pointType = type;
				pointClass = mainpointclass;
			}
		}

		// The using block disposes the command before Close is called.
		context.DbManager.Close();
	}

	#endregion

	#region MainPoint

	public override void Init(MainPointList list, double chainage, AlneLor.MainPointType type,
		AlneLor.MainPointClass mainpointclass, string name)
	{
		InitLocal(list, chainage, type, mainpointclass, name);
	}

	public override double Chainage
	{
		get { return chainage; }

		set
		{
			if (!value.IsEqual(chainage))
			{
				// The entry is pushed before the field changes so that it carries the old value.
				// For example, moving from 10.5 to 12.0 pushes SET [VALUE1] = 10.5 and then writes
				// 12.0.
				if (pUseUndo) undoStack.PushBack("UPDATE " + tableName + " " +
					"SET [VALUE1] = " + chainage.ToString(context.NumberFormat) + " " +
					"WHERE [PID] = " + pointId.ToString());
				chainage = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + tableName + " " +
						"SET [VALUE1] = " + chainage.ToString(context.NumberFormat) + " " +
						"WHERE [PID] = " + pointId.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override AlneLor.MainPointType Type
	{
		get { return pointType; }

		set
		{
			if (value != pointType)
			{
				// The old type is captured as its integer value before it is overwritten.
				if (pUseUndo) undoStack.PushBack("UPDATE " + tableName + " " +
					"SET [GROUP2] = " + Convert.ToInt32(pointType).ToString() + " " +
					"WHERE [PID] = " + pointId.ToString());
				pointType = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + tableName + " " +
						"SET [GROUP2] = " + Convert.ToInt32(pointType).ToString() + " " +
						"WHERE [PID] = " + pointId.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Removes the row without an undo entry and leaves pointId unchanged. On an error it sets
	/// RollBack and closes before rethrowing.
	/// </summary>
	public override void Delete()
	{
		DbCommand _cmd = context.DbManager.Open(true);

		try
		{
			_cmd.CommandText = "DELETE FROM [dbo_points] " +
				"WHERE [PID] = " + pointId.ToString();
			_cmd.ExecuteNonQuery();
		}
		catch (Exception)
		{
			context.DbManager.RollBack = true;
			context.DbManager.Close();
			throw;
		}
		finally
		{
			if (_cmd != null) _cmd.Dispose();
		}

		context.DbManager.Close();
	}

	public override double Distance
	{
		get { return distance; }
		// Changes only the in-memory value, with no database write and no undo entry.
		set { distance = value; }
	}

	public override bool Deleted
	{
		get { return deleted; }

		set
		{
			if (value != deleted)
			{
				// The old flag is pushed as 0 or 1, the same encoding Convert.ToInt32 gives the
				// new value.
				if (pUseUndo) undoStack.PushBack("UPDATE " + tableName + " " +
					"SET [GROUP1] = " + Convert.ToInt32(deleted).ToString() + " " +
					"WHERE [PID] = " + pointId.ToString());
				deleted = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + tableName + " " +
						"SET [GROUP1] = " + Convert.ToInt32(deleted).ToString() + " " +
						"WHERE [PID] = " + pointId.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Returns null when the record was built without undo.
	/// </summary>
	public override AlneLor.Undo.IUndoContainer UndoContainer
	{
		get { return undoStack; }
	}

	public int PointId
	{
		get { return pointId; }
	}

	public override AlneLor.MainPointClass Class
	{
		get { return pointClass; }

		set
		{
			if (value != pointClass)
			{
				// The old class value is pushed before the field is overwritten.
				if (pUseUndo) undoStack.PushBack("UPDATE " + tableName + " " +
					"SET [GROUP3] = " + Convert.ToInt32(pointClass).ToString() + " " +
					"WHERE [PID] = " + pointId.ToString());
				pointClass = value;
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + tableName + " " +
						"SET [GROUP3] = " + Convert.ToInt32(pointClass).ToString() + " " +
						"WHERE [PID] = " + pointId.ToString();
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	public override string Name
	{
		get { return pointName; }

		set
		{
			if (value != pointName)
			{
				// The undo statement binds the old name as a parameter value. The comparison above
				// uses the raw new value, while the field receives the validated form.
				if (pUseUndo) undoStack.PushBack("UPDATE " + tableName + " " +
					"SET [TEXT] = @Text " +
					"WHERE [PID] = " + pointId.ToString(), new SQLiteParameter("@Text", pointName));
				pointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(value);
				DbCommand _cmd = context.DbManager.Open(true);

				try
				{
					_cmd.CommandText = "UPDATE " + tableName + " " +
					"SET [TEXT] = @Text " +
					"WHERE [PID] = " + pointId.ToString();
					_cmd.Parameters.Add(new SQLiteParameter("@Text", pointName));
					_cmd.ExecuteNonQuery();
				}
				finally
				{
					if (_cmd != null) _cmd.Dispose();
				}

				context.DbManager.Close();
			}
		}
	}

	#endregion
}
