/// <summary>
/// Maps one row of the SpeedRaiser table in a SQLite database onto the SpeedRaiser model and writes
/// each property change straight to that row. Every database step opens a command through
/// DbManager.Open(true), runs it, disposes it and then calls DbManager.Close. When undo is enabled,
/// each setter first pushes an UPDATE that restores the old value. SpeedRaiserRecords are not
/// cached; they are read from SpeedRaiserRecord on every access. An entry gets its Id from the
/// loading constructor or from Init, and the setters and Delete then address that row by Id.
/// </summary>
internal class SpeedRaiserEntry : AlneLor.Data.QualityReport.SpeedRaiser, IIdentifiable
{
	private DatabaseContext m_Database;
	protected bool UndoEnabled;
	/// <summary>
	/// Created only when undo is allowed and null otherwise, so every use is guarded by
	/// UndoEnabled.
	/// </summary>
	protected AlneLor.Data.Undo.Ado.DbUndoStack UndoStack;
	private int m_Id;
	private int m_Version;
	private string m_Name;
	private AlneLor.Data.Common.ReferenceTrack m_ReferenceTrack;
	private int m_ReferenceTrackId;
	private string m_DataSource;
	/// <summary>
	/// Used for every statement on the entry's own row; statements on SpeedRaiserRecord name that
	/// table directly.
	/// </summary>
	private string m_TableName = "SpeedRaiser";
	
	public SpeedRaiserEntry(bool Allow, DatabaseContext Database)
	{
		m_Database = Database;
		UndoEnabled = Allow;
		
		if (Allow)
			UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(m_Database.DbManager);
		
		// Leaves Id at 0, so a new entry refers to no row until Init or the loading constructor
		// sets an Id.
		Clear();
	}
	
	/// <summary>
	/// Rebuilds an entry for an existing row from its values. Only the reference track's Id is
	/// stored, and the ReferenceTrack getter loads the object later.
	/// </summary>
	public SpeedRaiserEntry(int ValueId, string ValueName, string ValueDataSource, int ValueReferenceTrackId, int ValueVersion, bool Allow, DatabaseContext Database)
		: this(Allow, Database)
	{
		m_Id = ValueId;
		m_Name = ValueName;
		m_DataSource = ValueDataSource;
		
		m_ReferenceTrackId = ValueReferenceTrackId;
		
		// Sets the version in memory only, with no write to the database, because the row already
		// holds this value.
		SetVersion(ValueVersion);
	}
	
	private void Clear()
	{
		m_Id = 0;
		m_Name = "";
		m_DataSource = "";
		m_ReferenceTrackId = 0;
		m_ReferenceTrack = null;
	}
	
	public override string Name
	{
		get { return m_Name; }
		set
		{
			// An unchanged name adds no undo entry and causes no write.
			bool l_IsChange = value != m_Name;
			if (l_IsChange)
			{
				if (UndoEnabled)
				{
					// Pushed while m_Name still holds the old name, so for a rename from "A" to
					// "B" the undo statement sets Name back to "A".
					UndoStack.PushBack
					(
						"UPDATE " + m_TableName +
						" SET Name = @p1 WHERE Id = " + m_Id.ToString(),
						
						new System.Data.SQLite.SQLiteParameter("@p1", m_Name)
					);
				}
				
				m_Name = AlneLor.Data.Helper.DataChecker.CreateValidName(value);
				
				System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
				try
				{
					l_Cmd.CommandText =
						"UPDATE " + m_TableName +
						" SET Name = @p1 WHERE Id = " + m_Id.ToString();
					
					l_Cmd.Parameters.Add
					(
						new System.Data.SQLite.SQLiteParameter
						(
							"@p1", m_Name
						)
					);
					
					l_Cmd.ExecuteNonQuery();
				}
				finally
				{
					l_Cmd.Dispose();
				}
				m_Database.DbManager.Close();
			}
		}
	}
	

	public override AlneLor.Data.Common.ReferenceTrack ReferenceTrack
	{
		get
		{
			// Loads the track on first access and keeps it. An Id of 0 means no track, so the
			// getter returns null without running a query.
			if (m_ReferenceTrack == null && m_ReferenceTrackId != 0)
			{
				m_ReferenceTrack = m_Database.Factory.GetReferenceTrack(m_ReferenceTrackId);
			}
			
			return m_ReferenceTrack;
		}
		set
		{
			IIdentifiable l_Common = value as IIdentifiable;
			
			// A null value, or one that is not IIdentifiable, is ignored, so this setter cannot
			// clear the track. A track with the same Id also changes nothing.
			if (l_Common != null && l_Common.Id != m_ReferenceTrackId)
			{
				if (UndoEnabled)
				{
					// Ids are integers, so they are joined into the SQL text directly instead of
					// being passed as parameters.
					UndoStack.PushBack
					(
						"UPDATE " + m_TableName +
						" SET ReferenceTrackId = " + m_ReferenceTrackId.ToString() +
						" WHERE Id = " + m_Id.ToString()
					);
				}
				
				m_ReferenceTrack = value;
				m_ReferenceTrackId = l_Common.Id;
				
				System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
				try
				{
					l_Cmd.CommandText =
						"UPDATE " + m_TableName +
						" SET ReferenceTrackId = " + m_ReferenceTrackId.ToString() +
						" WHERE Id = " + m_Id.ToString();
					
					l_Cmd.ExecuteNonQuery();
				}
				finally
				{
					l_Cmd.Dispose();
				}
				m_Database.DbManager.Close();
			}
		}
	}
	

	public override string DataSource
	{
		get { return m_DataSource; }
		set
		{
			bool l_IsChange = value != m_DataSource;
			if (l_IsChange)
			{
				if (UndoEnabled)
				{
					// The parameter holds the old data source, so undo restores it. The new value
					// is stored as given, without the name check used for Name.
					UndoStack.PushBack
					(
						"UPDATE " + m_TableName +
						" SET DataSource = @p1 WHERE Id = " + m_Id.ToString(),
						
						new System.Data.SQLite.SQLiteParameter("@p1", m_DataSource)
					);
				}
				
				m_DataSource = value;
				
				System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
				try
				{
					l_Cmd.CommandText =
						"UPDATE " + m_TableName +
						" SET DataSource = @p1 WHERE Id = " + m_Id.ToString();
					
					l_Cmd.Parameters.Add
					(
						new System.Data.SQLite.SQLiteParameter
						(
							"@p1", m_DataSource
						)
					);
					
					l_Cmd.ExecuteNonQuery();
				}
				finally
				{
					l_Cmd.Dispose();
				}
				m_Database.DbManager.Close();
			}
		}
	}
	

	public override System.Collections.Generic.List<AlneLor.Data.QualityReport.SpeedRaiserRecord> SpeedRaiserRecords
	{
		get
		{	
			// A new list is built on each access, so changes to the list are not saved and each
			// read shows the database state, ordered by Pos.
			System.Collections.Generic.List<AlneLor.Data.QualityReport.SpeedRaiserRecord> l_SpeedRaiserRecords =
				new System.Collections.Generic.List<AlneLor.Data.QualityReport.SpeedRaiserRecord>()
				;
				
			System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
			try
			{
				l_Cmd.CommandText =
					"SELECT " + PersistentSpeedRaiserRecord.GetSqlPrefix() +
					" FROM SpeedRaiserRecord WHERE SpeedRaiserId = " + m_Id.ToString() + " ORDER BY Pos";
				
				try
				{
					using (System.Data.Common.DbDataReader l_Reader = l_Cmd.ExecuteReader())
					{
						while (l_Reader.Read())
							l_SpeedRaiserRecords.Add
							(
								PersistentSpeedRaiserRecord.FromReader(l_Reader, m_Database, UndoEnabled)
							);
					}
				}
				catch (System.Exception)
				{
					// On a read failure the transaction is marked for rollback and closed before
					// the exception is rethrown. The finally block still disposes the command.
					m_Database.DbManager.RollBack = true;
					m_Database.DbManager.Close();
					
					throw;
				}
			}
			finally
			{
				l_Cmd.Dispose();
			}
			m_Database.DbManager.Close();
			
			return l_SpeedRaiserRecords;
		}
	}
	

	public override void Init(string ValueName)
	{
		// Inserts a new row with no reference track and an empty data source.
		Create(ValueName, null, "");
	}
	
	private void Create(string ValueName, AlneLor.Data.Common.ReferenceTrack ValueReferenceTrack, string ValueDataSource)
	{
		m_Name = AlneLor.Data.Helper.DataChecker.CreateValidName(ValueName);
		m_ReferenceTrack = ValueReferenceTrack;
		m_DataSource = ValueDataSource;
		// GetCurrentVersion returns 0, so every row inserted here starts with Version 0.
		m_Version = GetCurrentVersion();
		m_ReferenceTrackId = 0;
		
		IIdentifiable l_Common = m_ReferenceTrack as IIdentifiable;
		if (l_Common != null)
			m_ReferenceTrackId = l_Common.Id;
		
		System.Data.Common.DbCommand l_CmdInsert = m_Database.DbManager.Open(true);
		try
		{
			// Flags always starts at 0. Name and data source go in as parameters, and the numbers
			// are joined into the SQL text.
			l_CmdInsert.CommandText =
				"INSERT INTO " + m_TableName +
				" ( Name, ReferenceTrackId, Version, Flags, DataSource )" +
				" VALUES ( @p1, " + m_ReferenceTrackId.ToString() + ", " + m_Version.ToString() + ", 0, @p2 )";
			
			l_CmdInsert.Parameters.Add
			(
				new System.Data.SQLite.SQLiteParameter
				(
					"@p1", m_Name
				)
			);
			
			l_CmdInsert.Parameters.Add
			(
				new System.Data.SQLite.SQLiteParameter
				(
					"@p2", m_DataSource
				)
			);
			
			l_CmdInsert.ExecuteNonQuery();
			
			// Reuses the same command, and so the same connection, so last_insert_rowid() refers
			// to the INSERT just run and returns the new row's Id.
			l_CmdInsert.CommandText =
				"SELECT Id FROM " + m_TableName +
				" WHERE rowid = last_insert_rowid()";
			
			m_Id = System.Convert.ToInt32(l_CmdInsert.ExecuteScalar());
		}
		finally
		{
			l_CmdInsert.Dispose();
		}
		m_Database.DbManager.Close();
	}
	
	public override void Delete()
	{
		System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
		try
		{
			// Child records are removed before the entry's own row.
			l_Cmd.CommandText = "DELETE FROM SpeedRaiserRecord WHERE SpeedRaiserId = " + m_Id.ToString() + ";";
			l_Cmd.ExecuteNonQuery();
			
			l_Cmd.CommandText = "DELETE FROM " + m_TableName + " WHERE Id = " + m_Id.ToString() + ";";
			l_Cmd.ExecuteNonQuery();
		}
		finally
		{
			l_Cmd.Dispose();
		}
		m_Database.DbManager.Close();
		
		// After deletion the Id is 0, so later setters would address Id 0.
		m_Id = 0;
	}
	
	public override void ClearSpeedRaiserRecords()
	{
		System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
		try
		{
			l_Cmd.CommandText = "DELETE FROM SpeedRaiserRecord WHERE SpeedRaiserId = " + m_Id.ToString() + ";";
			l_Cmd.ExecuteNonQuery();
		}
		finally
		{
			l_Cmd.Dispose();
		}
		m_Database.DbManager.Close();
	}
	
	/// <summary>
	/// Holds 0 before Init or loading, and again after Delete.
	/// </summary>
	public int Id { get { return m_Id; } }
	
	private void SetVersion(int Value)
	{
		m_Version = Value;
	}

	private int GetCurrentVersion()
	{
		return 0;
	}

	/// <summary>
	/// Follows the setter pattern: it pushes the old version for undo, then writes the new one.
	/// Equal values cause no write.
	/// </summary>
	private void UpdateVersion(int Value)
	{
		bool l_IsChange = m_Version != Value;
		if (l_IsChange)
		{
			if (UndoEnabled)
			{
				UndoStack.PushBack
				(
					"UPDATE " + m_TableName + " SET Version = " + m_Version.ToString() +
					" WHERE Id = " + m_Id.ToString()
				);
			}

			m_Version = Value;
			
			System.Data.Common.DbCommand l_Cmd = m_Database.DbManager.Open(true);
			try
			{
				l_Cmd.CommandText =
					"UPDATE " + m_TableName + " SET Version = " + m_Version.ToString() +
					" WHERE Id = " + m_Id.ToString()
					;
				
				l_Cmd.ExecuteNonQuery();
			}
			finally
			{
				l_Cmd.Dispose();
			}
			m_Database.DbManager.Close();
		}
	}

	/// <summary>
	/// Ermittelt, ob ein Flag (ValueBit) gesetzt ist: Bitwert 1
	/// </summary>
	private bool IsFlagSet(int Value, int ValueBit)
	{
		// For example, Value 5 (binary 101) with ValueBit 2 gives 5 & 4 = 4, which is true. With
		// ValueBit 1 it gives 5 & 2 = 0, which is false.
		return (Value & (1 << ValueBit)) != 0;
	}

	/// <summary>
	/// Stellt ein Flag (ValueBit) auf 1 oder 0: Bitwert 1
	/// </summary>
	private void SetFlag(ref int Value, bool ValueOn, int ValueBit)
	{
		// For example, Value 5 with ValueOn false and ValueBit 0 gives 5 & ~1 = 4. With ValueOn
		// true and ValueBit 1 it gives 5 | 2 = 7.
		if (ValueOn)
			Value |= 1 << ValueBit;
		else
			Value &= ~(1 << ValueBit);
	}
}
