/*
 * Keeps one travel chord record in fields and mirrors it in the SQLite table named by tableName.
 * Init passes everything to HelperInit, which fills the fields, writes one row with REPLACE INTO
 * and then reads back the highest Id as this record's id. Each property setter follows the same
 * order. It compares the new value with the stored one, may push an UPDATE that restores the old
 * value onto the undo stack, stores the new value, and runs an UPDATE for that single column,
 * keyed by id. Numbers are written into the SQL text using context.NumberFormat, while name and
 * code travel as SQLite parameters.
 */
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using System;
using System.Data.SQLite;

/// <summary>
/// A record built with the context-only constructor has id 0 until Init runs, so any setter called
/// before then updates the row whose Id is 0.
/// </summary>
internal class DbTravelChordRecord : AlneLor.Data.QualityReport.RelativeTravelChordRecord, IIdentifiable
{
	/// <summary>
	/// Supplies DbManager, which opens and closes the command used by every write, and
	/// NumberFormat, which formats every number placed in SQL text.
	/// </summary>
	private DatabaseContext context;
	/// <summary>
	/// Both constructors set this false, so undo entries are pushed only after it is set true, and
	/// undoStack must be non-null by then.
	/// </summary>
	protected bool undoEnabled;
	protected DbUndoStack undoStack;
	/// <summary>
	/// Row Id in the table; every setter's UPDATE uses it in its WHERE clause, so it must match the
	/// stored row before any setter runs.
	/// </summary>
	private int id;
	/// <summary>
	/// Id of the owning chord when that chord implements IIdentifiable, otherwise 0.
	/// </summary>
	private int secId;
	private string name;
	private string code;
	private double chainage;
	private double globalChainage;
	private double horVersineLongChord;
	private double horVersineShortChord;
	private double vertVersineLongChord;
	private double vertVersineShortChord;
	private double radius;
	private double curvature;
	private double twist;
	private double measCant;
	private double measGauge;
	private double slope;
	/// <summary>
	/// Written to the HRef column as its integer value via Convert.ToInt32, both on insert and on
	/// update.
	/// </summary>
	private AlneLor.Side hRef;
	string tableName = "RTTC";

	//constructor for using by context
	public DbTravelChordRecord(DatabaseContext context)
	{
		// Only undoEnabled and context are set here; every measured value stays at its default
		// until Init runs.
		undoEnabled = false;
		this.context = context;
	}

	//constructor for using by local objects, while last parameter are Master
	public DbTravelChordRecord(Int32 id, Int32 secId, string name, string code, double chainage, double globalChainage, double travelLong, double travelShort, double vVLong, double vVshort,
		double radius, double curvature, double twist, double measCant, double measGauge, double slope, AlneLor.Side href, DatabaseContext a_master)
	{
		// Nothing is written to the database here. The values are taken as already stored, and
		// later setters update the row whose Id equals the given id.
		tableName = "RTTC";
		this.id = id;
		this.secId = secId;
		this.name = name;
		this.code = code;
		this.chainage = chainage;
		this.globalChainage = globalChainage;
		horVersineLongChord = travelLong;
		horVersineShortChord = travelShort;
		vertVersineLongChord = vVLong;
		vertVersineShortChord = vVshort;
		this.radius = radius;
		this.curvature = curvature;
		this.twist = twist;
		this.measCant = measCant;
		this.measGauge = measGauge;
		this.slope = slope;
		hRef = href;
		undoEnabled = false;
		context = a_master;
	}

	//Helper
	void HelperInit()
	{
		// Resets only id, name and code in memory and touches no database row.
		id = 0;
		name = "";
		code = "";
	}
	void HelperInit(AlneLor.Data.QualityReport.RelativeTravelChord chord, string name, string code, double chainage, double globalChainage, double travelLong, double travelShort,
		double vVLong, double vVshort, double radius, double curvature, double twist, double measCant, double measGauge, double slope, AlneLor.Side href)
	{
		// A chord that does not implement IIdentifiable, or a null chord, both yield a null rec,
		// so secId becomes 0.
		var rec = chord as IIdentifiable;
		if (rec != null)
		{
			secId = rec.Id;
		}
		else
		{
			secId = 0;
		}

		// The name is normalized by DataChecker.CreateValidPointName before it is stored and
		// saved, so the saved text can differ from the argument; code is kept as given.
		this.name = DataChecker.CreateValidPointName(name);
		this.code = code;
		this.chainage = chainage;
		this.globalChainage = globalChainage;
		horVersineLongChord = travelLong;
		horVersineShortChord = travelShort;
		vertVersineShortChord = vVshort;
		vertVersineLongChord = vVLong;
		this.radius = radius;
		this.curvature = curvature;
		this.twist = twist;
		this.measCant = measCant;
		this.measGauge = measGauge;
		this.slope = slope;
		hRef = href;
		// One command object serves both the insert and the Id lookup that follows, and the
		// finally block disposes of it.
		var com = context.DbManager.Open(true);
		// Id is left out of the column list, so SQLite assigns it. REPLACE inserts a new row, or,
		// if a unique constraint clashes, deletes the clashing row and inserts in its place.
		try
		{
			//command
			com.CommandText = "REPLACE INTO " + tableName + "(" +
				"SecId," +
				"Name," +
				"Code," +
				"Chainage," +
				"GlobalChainage," +
				"PrHorVersineLongChord," +
				"PrHorVersineShortChord," +
				"PrVertVersineLongChord," +
				"PrVertVersineShortChord," +
				"Radius," +
				"Curvature," +
				"Twist," +
				"MeasCant," +
				"MeasGauge," +
				"Slope," +
				"HRef" +
				") VALUES (" +
				secId.ToString() + "," +
				"$name," +
				"$code," +
				this.chainage.ToString(context.NumberFormat) + "," +
				this.globalChainage.ToString(context.NumberFormat) + "," +
				horVersineLongChord.ToString(context.NumberFormat) + "," +
				horVersineShortChord.ToString(context.NumberFormat) + "," +
				vertVersineLongChord.ToString(context.NumberFormat) + "," +
				vertVersineShortChord.ToString(context.NumberFormat) + "," +
				this.radius.ToString(context.NumberFormat) + "," +
				this.curvature.ToString(context.NumberFormat) + "," +
				this.twist.ToString(context.NumberFormat) + "," +
				this.measCant.ToString(context.NumberFormat) + "," +
				this.measGauge.ToString(context.NumberFormat) + "," +
				this.slope.ToString(context.NumberFormat) + "," +
				Convert.ToInt32(hRef) + ")";

			//params
			com.Parameters.Add(new SQLiteParameter("$name", this.name));
			// Only name and code are bound as parameters; secId, the doubles and hRef are already
			// part of the command text.
			com.Parameters.Add(new SQLiteParameter("$code", this.code));
			// The insert must finish before the SELECT below, because the Id is read back from the
			// table rather than returned by this call.
			com.ExecuteNonQuery();

			//ID des geschriebenen String setzen
			com.CommandText = "SELECT Id from " + tableName + " order by Id DESC limit 1";
			// Takes the largest Id in the whole table as this record's id. Example: if rows 1 to 7
			// exist and the insert receives Id 8, the query returns 8.
			id = Convert.ToInt32(com.ExecuteScalar());
		}
		finally
		{
			// Disposal sits in finally, so it runs even when the insert or the select throws.
			if (com != null) ((IDisposable)com).Dispose();
		}
		// Close comes after the finally block, so it is reached only when the insert and the
		// select both succeed.
		context.DbManager.Close();
	}

	//----
	#region Properties

	/// <summary>
	/// Name
	/// </summary>
	public override string Name
	{
		get { return name; }
		set
		{
			// The raw value is compared with the stored normalized name. A value that normalizes
			// to the current name still differs here, so it still runs the UPDATE and pushes an
			// undo entry.
			if (value != name)
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Name = $name where Id = " + id.ToString(), new SQLiteParameter("$name", name));
				// undo
				name = DataChecker.CreateValidPointName(value);
				var com = context.DbManager.Open(true);
				try
				{
					// The $name parameter carries the normalized name, so the database and the
					// field hold the same text.
					com.CommandText = "UPDATE " + tableName + " SET Name = $name where Id = " + id.ToString();   //qry 
					com.Parameters.Add(new SQLiteParameter("$name", name));
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// Code
	/// </summary>
	public override string Code
	{
		get { return code; }
		set
		{
			// Plain string equality, so a change in case alone counts as a change and is written.
			if (value != code)
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Code = $code where Id = " + id.ToString(), new SQLiteParameter("$code", code));
				// undo
				code = value;
				var com = context.DbManager.Open(true);
				try
				{
					// As with Name, the value is bound as a parameter rather than placed in the
					// SQL text.
					com.CommandText = "UPDATE " + tableName + " SET Code = $code where Id = " + id.ToString();   //qry
					com.Parameters.Add(new SQLiteParameter("$code", code));
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// Chainage
	/// </summary>
	public override double Chainage
	{
		get { return chainage; }
		set
		{
			// Values that Constants.Values.IsEqual treats as equal leave the field, the row and
			// the undo stack untouched.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainage))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Chainage = " + chainage.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				chainage = value;
				var com = context.DbManager.Open(true);
				try
				{
					// The value is written into the SQL as text in context.NumberFormat, and the
					// undo entry embeds the old value the same way.
					com.CommandText = "UPDATE " + tableName + " SET Chainage = " + chainage.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// GlobalChainage
	/// </summary>
	public override double GlobalChainage
	{
		get { return globalChainage; }
		set
		{
			// Same tolerant compare, undo and update pattern as Chainage, applied to the
			// GlobalChainage column.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, globalChainage))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET GlobalChainage = " + globalChainage.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				globalChainage = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET GlobalChainage = " + globalChainage.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// HorVersineLongChord
	/// </summary>
	public override double HorVersineLongChord
	{
		get { return horVersineLongChord; }
		set
		{
			// The property is stored in the column PrHorVersineLongChord, not a column named after
			// the property. The undo entry and the update must both use that column name.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, horVersineLongChord))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET PrHorVersineLongChord = " + horVersineLongChord.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				horVersineLongChord = value;
				var com = context.DbManager.Open(true);
				try
				{
					// Runs against the row keyed by id, with the new value formatted by
					// context.NumberFormat.
					com.CommandText = "UPDATE " + tableName + " SET PrHorVersineLongChord = " + horVersineLongChord.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// HorVersineShortChord
	/// </summary>
	public override double HorVersineShortChord
	{
		get { return horVersineShortChord; }
		set
		{
			// Maps to the PrHorVersineShortChord column, following the same tolerant compare, undo
			// and update pattern.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, horVersineShortChord))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET PrHorVersineShortChord = " + horVersineShortChord.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				horVersineShortChord = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET PrHorVersineShortChord = " + horVersineShortChord.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// VertVersineLongChord
	/// </summary>
	public override double VertVersineLongChord
	{
		get { return vertVersineLongChord; }
		set
		{
			// Maps to the PrVertVersineLongChord column, following the same pattern as the
			// horizontal versines.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vertVersineLongChord))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET PrVertVersineLongChord = " + vertVersineLongChord.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				vertVersineLongChord = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET PrVertVersineLongChord = " + vertVersineLongChord.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// VertVersineShortChord
	/// </summary>
	public override double VertVersineShortChord
	{
		get { return vertVersineShortChord; }
		set
		{
			// Maps to the PrVertVersineShortChord column, following the same pattern.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, vertVersineShortChord))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET PrVertVersineShortChord = " + vertVersineShortChord.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				vertVersineShortChord = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET PrVertVersineShortChord = " + vertVersineShortChord.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// Radius
	/// </summary>
	public override double Radius
	{
		get { return radius; }
		set
		{
			// Radius and Curvature are stored independently. Setting one here writes only its own
			// column and leaves the other unchanged.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, radius))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Radius = " + radius.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				radius = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET Radius = " + radius.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// Curvature
	/// </summary>
	public override double Curvature
	{
		get { return curvature; }
		set
		{
			// Only the Curvature column is updated; radius is not recomputed from it.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, curvature))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Curvature = " + curvature.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				curvature = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET Curvature = " + curvature.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Twist
	/// </summary>
	public override double Twist
	{
		get { return twist; }
		set
		{
			// Same tolerant compare and single-column update, applied to Twist.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, twist))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Twist = " + twist.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				twist = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET Twist = " + twist.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry 
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// MeasCant
	/// </summary>
	public override double MeasCant
	{
		get { return measCant; }
		set
		{
			// Same pattern, applied to the MeasCant column.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, measCant))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET MeasCant = " + measCant.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				measCant = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET MeasCant = " + measCant.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// MeasGauge
	/// </summary>
	public override double MeasGauge
	{
		get { return measGauge; }
		set
		{
			// Same pattern, applied to the MeasGauge column.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, measGauge))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET MeasGauge = " + measGauge.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				measGauge = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET MeasGauge = " + measGauge.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Slope
	/// </summary>
	public override double Slope
	{
		get { return slope; }
		set
		{
			// Same pattern, applied to the Slope column.
			if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, slope))
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET Slope = " + slope.ToString(context.NumberFormat) + " where Id = " + id.ToString());
				// undo
				slope = value;
				var com = context.DbManager.Open(true);
				try
				{
					com.CommandText = "UPDATE " + tableName + " SET Slope = " + slope.ToString(context.NumberFormat) + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}

	/// <summary>
	/// HRef
	/// </summary>
	public override AlneLor.Side HRef
	{
		get { return hRef; }
		set
		{
			var newValue = value;
			var oldValue = hRef;
			// Enum values are compared exactly, with no tolerance as the double properties use.
			if (newValue != oldValue)
			{
				// undo
				if (undoEnabled)
					undoStack.PushBack("UPDATE " + tableName + " SET HRef = " + Convert.ToInt32(hRef).ToString() + " where Id = " + id.ToString());
				// undo
				hRef = value;
				var com = context.DbManager.Open(true);
				try
				{
					// Convert.ToInt32 writes the enum's underlying integer, the same form
					// HelperInit uses on insert.
					com.CommandText = "UPDATE " + tableName + " SET HRef = " + Convert.ToInt32(hRef).ToString() + " where Id = " + id.ToString();   //qry
					com.ExecuteNonQuery();
				}
				finally
				{
					if (com != null) ((IDisposable)com).Dispose();
				}
				context.DbManager.Close();

			}
		}
	}


	/// <summary>
	/// dynamic super class member 
	/// </summary>
	public override void Init(AlneLor.Data.QualityReport.RelativeTravelChord chord, string name, string code, double chainage, double globalChainage, double travelLong,
		double travelShort, double vVLong, double vVshort, double radius, double curvature, double twist, double measCant, double measGauge, double slope, AlneLor.Side href)
	{
		// This is the only shown path that reaches HelperInit. It writes a new row and assigns id
		// for a record made with the context-only constructor.
		HelperInit(chord, name, code, chainage, globalChainage, travelLong, travelShort, vVLong, vVshort, radius, curvature, twist, measCant, measGauge, slope, href);
	}



	#endregion
	/// <summary>
	/// Record id
	/// </summary>
	public int Id
	{
		// Read-only. It is set by the full constructor or by Init from the highest Id in the
		// table.
		get { return id; }
	}
}
