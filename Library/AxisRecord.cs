/*
 * Keeps one element of an axis as a row of the axis_element table, with an in-memory copy of each
 * column. Each constructor runs the base constructor first, which sets the connection, the table
 * name and an undo stack when undo is on; one overload then loads a row by id and another fills
 * the fields without touching the database. Init inserts a new row and takes its id, and each
 * property setter writes its change to that row at once. When undo is on, each setter first pushes
 * an SQL statement that restores the old value. Every database access opens a command through
 * DbManager.Open(true), disposes it, then calls DbManager.Close().
 */
using System;
using System.Data.Common;

using AlneLor.Data.Common;
using AlneLor.Data.Undo.Ado;

using SV = AlneLor.TalvoDor.Constants.Values;

internal class AxisRecord : AxisElement
{

	#region Constructors

	public AxisRecord(bool undoControl, DatabaseContext dbConnection)
	{
		// The connection must be set before the undo stack is built from its DbManager, and Reset
		// must run before any query because it sets TableName.
		objConnector = dbConnection;
		Reset();
		// With undo off UndoStack stays null, so every setter checks UndoEnabled before touching
		// it and UndoContainer returns null.
		UndoStack = null;
		UndoEnabled = undoControl;

		if (UndoEnabled)
		{
			UndoStack = new DbUndoStack(objConnector.DbManager);
		}
	}

	/// <summary>
	/// The chained constructor has set the connection and table name before ReadElement runs; if no
	/// row matches, ElementId stays 0 and HasKey is false.
	/// </summary>
	public AxisRecord(int id, bool undoControl, DatabaseContext dbConnection) : this(undoControl, dbConnection)
	{
		ReadElement(id);
	}

	/// <summary>
	/// Only fills fields in memory, with no insert; later setters update the row whose _id is the
	/// given id. This overload takes newChainage before directionShift, while Init takes them the
	/// other way round.
	/// </summary>
	public AxisRecord(int id, int axisId, AlneLor.AxisType type, double chainage, double east, double north, double direction, double length, double radius, double endRadius, double newChainage, double directionShift, 
	                     bool undoControl, DatabaseContext dbConnection) : this(undoControl, dbConnection)
	{
		ElementId       = id;
		ParentId        = axisId;
		m_Type          = type;
		m_Chainage      = chainage;
		m_East          = east;
		m_North         = north;
		m_Direction     = direction;
		m_Length        = length;
		m_Radius        = radius;
		m_EndRadius     = endRadius;
		m_NewChainage   = newChainage;
		m_DirectionShift = directionShift;
	}

	#endregion

	#region Writer

	/// <summary>
	/// Passes false, so inserting through this overload leaves no undo entry.
	/// </summary>
	public override void Init(Axis axis, AlneLor.AxisType type, double chainage, double east, double north, double direction, double length, double radius, double endRadius, double directionShift, double newChainage)
	{
		Init(axis, type, chainage, east, north, direction, length, radius, endRadius, directionShift, newChainage, false);
	}

	/// <summary>
	/// Whether the insert is recorded depends on the undoControl argument, not on UndoEnabled.
	/// </summary>
	public override void Init(Axis axis, AlneLor.AxisType type, double chainage, double east, double north, double direction, double length, double radius, double endRadius, 
	                          double directionShift, double newChainage, bool undoControl)
	{
		// Any axis that is not a SqlAxis gets parent id 0.
		ParentId = 0;

		if (axis is SqlAxis)
		{
			ParentId = (axis as SqlAxis).Id;
		}

		DbCommand cmd = objConnector.DbManager.Open(true);

		try
		{
			// Doubles are formatted with the connection's NumberFormat so the SQL text gets the
			// expected decimal separator, and the type is stored as its integer value. The column
			// list names new_chainage before direction_shift, matching the order of the values.
			cmd.CommandText = "insert into " + TableName + "(axis_id,type,chainage,east,north,direction,length,radius,end_radius,new_chainage,direction_shift) values(" + ParentId.ToString() + ","
				              + Convert.ToInt32(type).ToString() + "," + chainage.ToString(objConnector.NumberFormat) + "," + east.ToString(objConnector.NumberFormat) + "," 
				              + north.ToString(objConnector.NumberFormat) + "," + direction.ToString(objConnector.NumberFormat) + "," + length.ToString(objConnector.NumberFormat) + "," 
				              + radius.ToString(objConnector.NumberFormat) + "," + endRadius.ToString(objConnector.NumberFormat) + "," + newChainage.ToString(objConnector.NumberFormat) 
				              + "," + directionShift.ToString(objConnector.NumberFormat) + ")";
			// Fields and ElementId change only when a row was inserted; otherwise the object keeps
			// its previous values.
			if (cmd.ExecuteNonQuery() != 0)
			{
				// SQLite's last_insert_rowid() gives the rowid of the latest insert on this
				// connection; every returned row carries the same value and ExecuteScalar takes
				// the first.
				cmd.CommandText = "select last_insert_rowid() from " + TableName;
				ElementId = Convert.ToInt32(cmd.ExecuteScalar());

				if (undoControl)
				{
					// Undoing an insert means deleting the row just created.
					UndoStack.PushBack("delete from " + TableName + " where _id=" + ElementId.ToString());
				}

				m_Chainage          = chainage;
				m_Direction         = direction;
				m_DirectionShift    = directionShift;
				m_East              = east;
				m_North             = north;
				m_EndRadius         = endRadius;
				m_Length            = length;
				m_NewChainage       = newChainage;
				m_Radius            = radius;
				m_Type              = type;
			}
		}
		finally
		{
			cmd.Dispose();
		}

		objConnector.DbManager.Close();
	}

	#endregion

	/// <summary>
	/// Clears only the ids and the table name; the geometry fields keep their values.
	/// </summary>
	public void Reset()
	{
		ElementId = 0;
		ParentId = 0;
		TableName = "axis_element";
	}

	private void ReadElement(int id)
	{
		DbCommand cmd = objConnector.DbManager.Open(true);

		try
		{
			// Only the first returned row is read; if none is found, no field changes.
			cmd.CommandText = "select axis_id,type,chainage,east,north,direction,length,radius,end_radius,new_chainage,direction_shift from " + TableName + " where _id=" + id.ToString() + " order by chainage";
			DbDataReader dr = cmd.ExecuteReader();
			{
				if (dr.Read())
				{
					ElementId       = id;
					ParentId        = dr.GetInt32(0);
					// Enum.ToObject accepts an integer that no AxisType member defines, so such a
					// stored value loads without error.
					m_Type          = (AlneLor.AxisType) Enum.ToObject(typeof(AlneLor.AxisType), dr.GetInt32(1));
					m_Chainage      = dr.GetDouble(2);
					m_East          = dr.GetDouble(3);
					m_North         = dr.GetDouble(4);
					m_Direction     = dr.GetDouble(5);
					m_Length        = dr.GetDouble(6);
					m_Radius        = dr.GetDouble(7);
					m_EndRadius     = dr.GetDouble(8);
					m_NewChainage   = dr.GetDouble(9);
					m_DirectionShift = dr.GetDouble(10);
				}
			}
			dr.Close();
			dr.Dispose();
		}
		finally
		{
			cmd.Dispose();
		}

		objConnector.DbManager.Close();
	}

	#region Properties

	public override double   Chainage
	{
		get
		{
			return m_Chainage;
		}
		set
		{
			// Every setter works the same way: an equal value (by SV.IsEqual) does nothing, the
			// undo statement is built from the old value before the field is overwritten, then the
			// row is updated. For example, chainage 100 changed to 120 on row 7 pushes "update
			// axis_element set chainage=100 where _id=7" and then writes 120.
			if (SV.IsEqual(value, m_Chainage)) { return; }		
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set chainage=" + m_Chainage.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_Chainage = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set chainage=" + m_Chainage.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double   East
	{
		get
		{
			return m_East;
		}
		set
		{
			if (SV.IsEqual(value, m_East)) { return; }			
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set east=" + m_East.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_East = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set east=" + m_East.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double   North
	{
		get
		{
			return m_North;
		}
		set
		{
			if (SV.IsEqual(value, m_North)) { return; }			
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set north=" + m_North.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_North = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set north=" + m_North.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double   Direction
	{
		get
		{
			return m_Direction;
		}
		set
		{
			if (SV.IsEqual(value, m_Direction)) { return; }			
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set direction=" + m_Direction.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_Direction = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set direction=" + m_Direction.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double   Radius
	{
		get
		{
			return m_Radius;
		}
		set
		{
			if (SV.IsEqual(value, m_Radius)) { return; }		
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set radius=" + m_Radius.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_Radius = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set radius=" + m_Radius.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double  EndRadius
	{
		get
		{
			return m_EndRadius;
		}
		set
		{
			if (SV.IsEqual(value, m_EndRadius)) { return; }	
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set end_radius=" + m_EndRadius.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_EndRadius = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set end_radius=" + m_EndRadius.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override double   Length
	{
		get
		{
			return m_Length;
		}
		set
		{
			if (SV.IsEqual(value, m_Length)) { return; }			
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set length=" + m_Length.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_Length = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set length=" + m_Length.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}
	
	public override AlneLor.AxisType    Type
	{
		get
		{
			return m_Type;
		}
		set
		{
			// Enum values are compared directly, so there is no tolerance check as with the
			// doubles.
			if (value != m_Type)
			{
				// Undo and update both use the type column, as Init and ReadElement do.
				if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set type=" + Convert.ToInt32(m_Type).ToString() + " where _id=" + ElementId.ToString()); }
				m_Type = value;
						
				DbCommand cmd = objConnector.DbManager.Open(true);
			
				try
				{
					cmd.CommandText = "update " + TableName + " set type=" + Convert.ToInt32(m_Type).ToString() + " where _id=" + ElementId.ToString();
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
				}
				
				objConnector.DbManager.Close();
			}
		}
	}

	public override double NewChainage
	{
		get
		{
			return m_NewChainage;
		}
		set
		{
			if (SV.IsEqual(value, m_NewChainage)) { return; }			
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set new_chainage=" + m_NewChainage.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_NewChainage = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set new_chainage=" + m_NewChainage.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}

	public override double DirectionShift
	{
		get
		{
			return m_DirectionShift;
		}
		set
		{
			if (SV.IsEqual(value, m_DirectionShift)) { return; }		
			if (UndoEnabled) { UndoStack.PushBack("update " + TableName + " set direction_shift=" + m_DirectionShift.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString()); }
			m_DirectionShift = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set direction_shift=" + m_DirectionShift.ToString(objConnector.NumberFormat) + " where _id=" + ElementId.ToString();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}

	#endregion

	/// <summary>
	/// Records no undo entry. Reset then zeroes ElementId, so HasKey becomes false while the field
	/// values remain.
	/// </summary>
	public override void Delete()
	{
		DbCommand cmd = objConnector.DbManager.Open(true);
	
		try
		{
			cmd.CommandText = "delete from " + TableName + " where _id=" + ElementId.ToString();
			cmd.ExecuteNonQuery();
		}
		finally
		{
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();

		Reset();
	}
	
	#region Undo

	public override AlneLor.Undo.IUndoContainer UndoContainer
	{
		get
		{
			return UndoStack;
		}
	}

	#endregion

	#region Key

	public int Key
	{
		get { return ElementId; }
	}

	/// <summary>
	/// SQLite rowids from inserts are positive, so 0 marks a record that was never stored or has
	/// been deleted.
	/// </summary>
	public bool HasKey
	{
		get
		{
			return ElementId > 0;
		}
	}

	#endregion
	
	#region Overrides

	/// <summary>
	/// Hash and equality use only ElementId, so two records with no key (id 0) compare equal.
	/// </summary>
	public override int GetHashCode()
	{
		return ElementId;
	}

	public override bool Equals(object val)
	{
		AxisRecord item = (val as AxisRecord);
		if (item != null)
		{
			return (ElementId == item.Key);
		}
		return false;
	}
	#endregion

	#region Attributes

	/// <summary>
	/// Row id, the owning axis id (0 when there is none) and the table name, all reset by Reset.
	/// </summary>
	protected int              ElementId;
	protected int              ParentId;
	protected string           TableName;

	#endregion

	#region Variables

	private DatabaseContext     objConnector;
	protected bool              UndoEnabled;
	protected DbUndoStack       UndoStack;
	
	#endregion
}
