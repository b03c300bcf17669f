/*
 * Keeps one cant as a row of the cant table, with its name and two flags packed into the
 * checked_elements integer: bit 0 holds the checked state and bit 1 holds the GVP flag. Setters
 * write each change straight to the row, and the flag setters rebuild the integer from both flags
 * before storing it. Elements and counts are queried from cant_element on each access rather than
 * cached, and each element is built through CantRecord.FromReader. Delete removes the cant row
 * together with its cant_data and cant_element children.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

using AlneLor.Data.Common;
using AlneLor.Data.Helper;

using SQLite = System.Data.SQLite;

internal class DbCant : Cant, IIdentifiable
{
	#region Constructors

	/// <summary>
	/// Reset gives the defaults: no id, checked true, GVP false and table "cant".
	/// </summary>
	public DbCant(bool includeDeleted, DatabaseContext dbConnection)
	{
		objConnector = dbConnection;
	
		Reset();
		IncludeDeleted = includeDeleted;
	}

	public DbCant(int id, bool includeDeleted, DatabaseContext dbConnection) : this(includeDeleted, dbConnection)
	{
		ReadCant(id);
	}

	/// <summary>
	/// Reads nothing from the database; the flags are decoded from the given integer.
	/// </summary>
	public DbCant(int id, string name, int checkedElements, bool includeDeleted, DatabaseContext dbConnection) : this(includeDeleted, dbConnection)
	{
		RecordId    = id;
		m_Name      = name;

		ReadDerivateVariables(checkedElements);
	}

	#endregion

	#region Refresh and reset

	/// <summary>
	/// Fills ElementIndexes with the ids of this cant's non-default elements.
	/// </summary>
	public void Refresh()
	{
		ReadElementIdList();
	}

	public void Reset()
	{
		RecordId		    = 0;
		// -1 means the elements have not been counted yet.
		ElementTotal	    = -1;
		ElementIndexes	    = null;
		GvpFlag             = false;
		StateBits           = 0;
		m_Name			  = "";
		m_Checked			  = true;
		TableName		  = "cant";
	}

	#endregion

	private void ReadCant(int id)
	{
		DbCommand cmd = objConnector.DbManager.Open(true);

		try
		{
			cmd.CommandText = "select name,checked_elements from " + TableName + " where _id=" + id.ToString() + " limit 1;";
			using (SQLite.SQLiteDataReader dr = cmd.ExecuteReader() as SQLite.SQLiteDataReader)
			{
				if (dr.Read())
				{
					RecordId	      = id;
					m_Name		      = dr.GetString(0);

					ReadDerivateVariables(dr.GetInt32(1));
				}
			}
		}
		finally
		{
			cmd.Dispose();
		}

		objConnector.DbManager.Close();
	}

	/// <summary>
	/// A new cant starts checked and not from GVP.
	/// </summary>
	public override void Init(string name)
	{
		Init(name, true, false);
	}

	public override void Init(string name, bool isChecked)
	{
		Init(name, isChecked, false);
	}

	/// <summary>
	/// StateBits is computed before the insert so the stored integer matches the flags; checked
	/// true and GVP false store 1. The name is cleaned with CreateValidName and bound as a
	/// parameter. RecordId changes only when a row was inserted.
	/// </summary>
	private void Init(string name, bool isChecked, bool fromGVP)
	{
		m_Checked = isChecked;
		GvpFlag = fromGVP;

		StateBits = ToBinaryFromFlagValues();

		DbCommand cmd = objConnector.DbManager.Open(true);

		try
		{
			cmd.CommandText = "insert into " + TableName + "(name,checked_elements) values(@name," + StateBits.ToString() + ")";
			m_Name = DataChecker.CreateValidName(name);
			cmd.Parameters.Add(new SQLite.SQLiteParameter("@name", m_Name));

			int res = cmd.ExecuteNonQuery();
			if (res != 0)
			{
				cmd.CommandText = "select last_insert_rowid() from " + TableName;
				RecordId = Convert.ToInt32(cmd.ExecuteScalar());
			}
		}
		finally
		{
			cmd.Dispose();
		}
		objConnector.DbManager.Close();
	}

	#region Overrides

	public override string 	Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			// The value is compared with the stored, already cleaned name, so a raw value that
			// cleans to the same name still runs an update.
			if (value == m_Name) { return; }

			m_Name = DataChecker.CreateValidName(value);

			DbCommand cmd = objConnector.DbManager.Open(true);
	
			try
			{
				cmd.CommandText = "update " + TableName + " set name=@name where _id=" + RecordId.ToString();
				cmd.Parameters.Add(new SQLite.SQLiteParameter("@name", m_Name));
									
				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}

	public int   Id				   { get { return RecordId; } }

	public override void Delete()
	{
		// A cant that was never stored has id 0 and leaves the database untouched.
		if (RecordId == 0) { return; }

		DbCommand cmd = objConnector.DbManager.Open(true);
	
		try
		{
			// Child rows in cant_data and cant_element are matched by parent_id. RecordId is
			// cleared only when all three deletes have run without throwing.
			cmd.CommandText = "delete from cant where _id=" + RecordId.ToString() + ";";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "delete from cant_data where parent_id=" + RecordId.ToString() + ";";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "delete from cant_element where parent_id=" + RecordId.ToString();
			cmd.ExecuteNonQuery();

			RecordId = 0;
		}
		finally
		{					
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();
	}

	/// <summary>
	/// Writes checked_elements only when the packed value actually changes.
	/// </summary>
	private int  ReadCheckedElements
	{
		get
		{
			return StateBits;
		}
		set
		{
			if (value == StateBits) { return; }

			StateBits = value;
					
			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				cmd.CommandText = "update " + TableName + " set checked_elements=" + StateBits.ToString() 
					                 + " where _id=" + RecordId.ToString();

				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}

	public override bool CheckedOk
	{
		get
		{
			return m_Checked;
		}
		set
		{
			if (value == m_Checked) { return; }
			m_Checked = value;

			// The integer is rebuilt from both flags; with GVP true, setting checked to false
			// stores 2.
			ReadCheckedElements = ToBinaryFromFlagValues();
		}
	}

	public override bool FromGVP
	{
		get
		{
			return GvpFlag;
		}
		set
		{		
			if (value == GvpFlag) { return; }
			GvpFlag = value;

			ReadCheckedElements = ToBinaryFromFlagValues();
		}
	}

	public override int ElementCount
	{
		get
		{
			// Runs a count query on every read and caches the result in ElementTotal.
			ReadElementCount();
			return ElementTotal;
		}
	}

	public override CantElement GetElementAt(int index) 
	{
		// Each use of Elements runs a new query, so this reads the list twice.
		if (index < Elements.Count)
		{
			return Elements[index];
		}
		return null;
	}

	/* 
	 Desc: Returns the list of elements belonging to this cant
	 */
	public override List<CantElement> Elements
	{
		get
		{
			List<CantElement> list = new List<CantElement>();

			DbCommand cmd = objConnector.DbManager.Open(true);
		
			try
			{
				// Only rows with is_default=0 are returned, in whatever order the database gives.
				cmd.CommandText = "select * from " + CantRecord.GetTableName() + " where parent_id=" 
					+ RecordId.ToString() + " and is_default=" + Convert.ToInt32(false).ToString() 
					+ ";";

				using (SQLite.SQLiteDataReader dr = cmd.ExecuteReader() as SQLite.SQLiteDataReader)
				{
					while (dr.Read())
					{
						list.Add((CantElement)CantRecord.FromReader(dr, objConnector, IncludeDeleted));
					}
				}
			}
			catch (Exception) 
			{
				// On failure the transaction is marked for rollback and closed before the
				// exception is rethrown; the finally block still disposes the command.
				objConnector.DbManager.RollBack = true;
				objConnector.DbManager.Close();
				throw;
			}
			finally 
			{
				cmd.Dispose();
			}

			objConnector.DbManager.Close();

			return list;
		}
	}

	public override bool ContainsDesignSpeedData()
	{
		DbCommand cmd = objConnector.DbManager.Open(true);
		try
		{
			// Counts this cant's cant_data rows whose design_speed is above the given threshold;
			// true when at least one exists.
			cmd.CommandText = "select count(*) from cant_data where parent_id=" 
				+ RecordId.ToString() + " and design_speed"
				+ ">" + 1e+08.ToString(objConnector.NumberFormat) + ";";
				
			ElementTotal = Convert.ToInt32(cmd.ExecuteScalar());
		}
		finally
		{
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();
		return (ElementTotal > 0);
	}

	public override void DeleteToEnd(CantElement element)
	{
		// Elements that are not CantRecord are ignored. Rows at or after the element's position
		// are removed, default rows included, since there is no is_default filter.
		if (element is CantRecord)
		{
			DbCommand cmd = objConnector.DbManager.Open(true);

			try
			{
				cmd.CommandText = "delete from cant_element where parent_id=" 
					                 + RecordId.ToString() + " and position>=" + (element as CantRecord).Position.ToString();

				cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Dispose();
			}
			
			objConnector.DbManager.Close();
		}
	}

	public override void ClearElements()
	{
		DbCommand cmd = objConnector.DbManager.Open(true);
	
		try
		{
			// Removes every element of this cant, default rows included.
			cmd.CommandText = "delete from cant_element where parent_id=" + RecordId.ToString();
			cmd.ExecuteNonQuery();
		}
		finally
		{
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();
	}

	private int ReadElementCount()
	{
		DbCommand cmd = objConnector.DbManager.Open(true);
		try
		{
			cmd.CommandText = "select count(*) from cant_element where parent_id=" 
				+ RecordId.ToString() + " and is_default=" + Convert.ToInt32(false).ToString() 
				+ ";";
				
			ElementTotal = Convert.ToInt32(cmd.ExecuteScalar());
		}
		finally
		{
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();
		return ElementTotal;
	}

	private void ReadElementIdList()
	{
		ElementIndexes = null;

		ReadElementCount();

		// With no elements, ElementIndexes stays null rather than empty.
		if (ElementTotal > 0)
		{
			ElementIndexes = new int[ElementTotal];
		}
		else 
		{
			return;
		}

		DbCommand cmd = objConnector.DbManager.Open(true);
	
		try
		{
			cmd.CommandText = "select _id from cant_element where parent_id=" 
				                 + RecordId.ToString() + " and is_default=0;";
			using (SQLite.SQLiteDataReader dr = cmd.ExecuteReader() as SQLite.SQLiteDataReader)
			{
				int i = 0;
				// The loop stops at the counted total, so extra rows cannot overrun the array; if
				// fewer rows come back, the trailing entries stay 0.
				while (dr.Read() && i < ElementTotal)
				{
					ElementIndexes[i] = Convert.ToInt32(dr["_id"]);
					i ++;
				}
			}
		}
		finally
		{
			cmd.Dispose();
		}
		
		objConnector.DbManager.Close();
	}

	private void ReadDerivateVariables(int checkedElements)
	{
		m_Checked = GetFlagValueFromBinary(checkedElements, 0);
		GvpFlag = GetFlagValueFromBinary(checkedElements, 1);
		StateBits = checkedElements;
	}

	/* 
	 Desc:  Converts the flag boolean values to an integer with binary representation
	 */
	private int ToBinaryFromFlagValues()
	{
		int checkedElements = 0;
		SetFlagValueToBinary(ref checkedElements, m_Checked, 0);
		SetFlagValueToBinary(ref checkedElements, GvpFlag, 1);
		return checkedElements;
	}
	#endregion

	#region Bitwise operations

	/// <summary>
	/// Tests bit num: data 3 with num 1 gives 3 &amp; 2, which is nonzero, so true.
	/// </summary>
	private bool GetFlagValueFromBinary(int data, int num)
	{
		return ((data & (1 << num)) != 0);
	}

	/// <summary>
	/// Sets or clears only bit num: data 1 with value true and num 1 gives 3.
	/// </summary>
	private void SetFlagValueToBinary(ref int data, bool value, int num)
	{
		if (value)
		{
			data = data | (1 << num);	
		}
		else
		{
			data = data & ~(1 << num);
		}
	}
	#endregion

	public bool HasId
	{
		get
		{
			return RecordId > 0;
		}
	}

	public override string ToString()
	{
		// Queries the elements afresh to list one per line after the name.
		string text = "Cant: " + m_Name + "\n";
		foreach (CantElement element in this.Elements)
		{
			text = text + element.ToString() + "\n";
		}
		return text;
	}

	#region Overrides

	/// <summary>
	/// Hash and equality use only RecordId, so unsaved cants (id 0) compare equal.
	/// </summary>
	public override int GetHashCode()
	{
		return RecordId;
	}

	public override bool Equals(object val)
	{
		DbCant cant = (val as DbCant);
		if (cant != null)
		{
			return (RecordId == cant.Id);
		}
		return false;
	}
	#endregion

	#region Variables

	/// <summary>
	/// RecordId is 0 when no row is stored; StateBits mirrors checked_elements as last read or
	/// written.
	/// </summary>
	protected int              RecordId;
	protected string           TableName;
	private DatabaseContext    objConnector;
	protected int              ElementTotal;
	protected int[]            ElementIndexes;
	protected bool             IncludeDeleted;
	protected bool             GvpFlag;
	protected int              StateBits;
	
	#endregion
}
