/*
 * Keeps one database row in step with a travel chord spline object. Each setter compares the new
 * value with the field and, if undo is on, pushes onto a DbUndoStack an UPDATE that restores the
 * old value; it then stores the new value and writes it through its own Open/Close command. Rows
 * are rebuilt without any write through FromReader, or created by Init, which fills the fields,
 * INSERTs a row and takes the newest id. Linked spline, reference track and point list are kept as
 * ids and loaded lazily by their getters. A constructor must supply the database context first.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Data.QualityReport;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Combines the TravelChordSpline state with an integer Id, so other records can link to this one
/// by id in the same way this class links to its spline, track and point list.
/// </summary>
internal class TravelChordSplineRecord : TravelChordSpline, IIdentifiable
{
	/// <summary>
	/// Builds an empty record with no row yet; Id stays 0 until Init inserts one.
	/// </summary>
	public TravelChordSplineRecord(bool isUndoable, DatabaseContext db)
	: base()
	{
		databaseContext = db;
		UndoEnabled = isUndoable;
		// The undo stack exists only when undo is on; every setter checks UndoEnabled before
		// touching it, so UndoStack may be null otherwise.
		if(isUndoable)
		{
			UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(databaseContext.DbManager);
		}
		InitInstance();
	}
	/// <summary>
	/// Sets the starting field values for the empty-record constructor: flag and id 0, and 0.4 for
	/// both horizontal primary ratios. Init replaces the ratios later.
	/// </summary>
	private void InitInstance()
	{
		m_flag = 0;
		m_id = 0;
		
		m_longHorRatio = 0.4;
		m_shortHorRatio = 0.4;
	}
	/// <summary>
	/// Rebuilds a record from stored column values without writing to the database. FromReader
	/// passes the arguments in this order, so the parameter order must match the reader ordinals.
	/// </summary>
	public TravelChordSplineRecord(
		int id,
		string name,
		
		int spline_id,
		int ref_tr_id,
		int ref_pl_id,
		
		double shortHorLen,
		double longHorLen,
		double shortHorRatio,
		double shortHorRatio2,
		double longHorRatio,
		double longHorRatio2,
		double shortVertLen,
		double longVertLen,
		double shortVertRatio,
		double shortVertRatio2,
		double longVertRatio,
		double longVertRatio2,
		double twistRange,
		double twist2Range,
		double gvb,
		
		int flag,
		bool isUndoable,
		DatabaseContext db
	)
	: base()
	{
		// Replaces the field initializer's string-table entry for the table name before any SQL in
		// this instance runs.
		DB_TABLE = StringTable.pao(38267);
		databaseContext = db;
		UndoEnabled = isUndoable;
		if(isUndoable)
		{
			UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(databaseContext.DbManager);
		}
		
		m_id = id;
		m_name = name;
		// Linked objects are not loaded here; only their ids are kept, and the property getters
		// load each one on first access.
		m_refTrack = null;
		m_refPointList = null;
		m_spline_id = spline_id;
		m_ref_tr_id = ref_tr_id;
		m_ref_pl_id = ref_pl_id;
		m_shortHorLen = shortHorLen;
		m_longHorLen = longHorLen;
		m_longHorRatio = longHorRatio;
		m_shortHorRatio = shortHorRatio;
		m_longHorRatio2 = longHorRatio2;
		m_shortHorRatio2 = shortHorRatio2;
		m_shortVertRatio = shortVertRatio;
		m_shortVertLen = shortVertLen;
		m_shortVertRatio2 = shortVertRatio2;
		m_longVertLen = longVertLen;
		m_longVertRatio = longVertRatio;
		m_longVertRatio2 = longVertRatio2;
		m_twistRangeLength = twistRange;
		m_twist2RangeLength = twist2Range;
		m_gaugeVariationBase = gvb;
		
		// SetFlag only assigns the field, so rebuilding from a row pushes no undo entry and writes
		// nothing.
		SetFlag(flag);
	}
	/// <summary>
	/// Stores all settings, resolves the ids of the linked objects, then inserts the row and reads
	/// back its id. The ids must be resolved before the INSERT because they are bound as
	/// parameters.
	/// </summary>
	private void InitFields(
		string name,
		SplineTrack spline, ReferenceTrack refTrack, RefPointList refPointList,
		double shortHorLen, double longHorLen,
		double shortHorRatio, double shortHorRatio2,
		double longHorRatio, double longHorRatio2,
		double shortVertLen, double longVertLen,
		double shortVertRatio, double shortVertRatio2,
		double longVertRatio, double longVertRatio2,
		double twistLen, double twist2Len, double gvb
	)
	{
		// The name is normalised by CreateValidName before it is kept in the field.
		m_name = AlneLor.Data.Helper.DataChecker.CreateValidName(name);
		m_refTrack = refTrack;
		m_refPointList = refPointList;
		
		m_spline = spline;
		m_shortHorLen = shortHorLen;
		m_longHorLen = longHorLen;
		m_longHorRatio = longHorRatio;
		m_longHorRatio2 = longHorRatio2;
		m_shortHorRatio = shortHorRatio;
		m_shortHorRatio2 = shortHorRatio2;
		m_shortVertLen = shortVertLen;
		m_longVertLen = longVertLen;
		m_longVertRatio = longVertRatio;
		m_longVertRatio2 = longVertRatio2;
		m_shortVertRatio = shortVertRatio;
		m_shortVertRatio2 = shortVertRatio2;
		m_twistRangeLength = twistLen;
		m_twist2RangeLength = twist2Len;
		m_gaugeVariationBase = gvb;
		
		// A linked object that is null, or that does not implement IIdentifiable, is stored as id
		// 0, which the getters treat as "no link".
		m_spline_id = 0;
		var tmp2 = m_spline as IIdentifiable;
		if(tmp2 != null)
		{
			m_spline_id = tmp2.Id;
		}
		m_ref_tr_id = 0;
		var tmp3 = m_refTrack as IIdentifiable;
		if(tmp3 != null)
		{
			m_ref_tr_id = tmp3.Id;
		}
		m_ref_pl_id = 0;
		var tmp4 = m_refPointList as IIdentifiable;
		if(tmp4 != null)
		{
			m_ref_pl_id = tmp4.Id;
		}
		
		System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
		try
		{
			// The VALUES list has 20 placeholders in a fixed order. GetColumnList must name its
			// columns in that same order, or values land in the wrong columns.
			oComm.CommandText
			= "INSERT INTO " + DB_TABLE
			+ "(" + GetColumnList() + ") VALUES"
			+ "(@name, @spline_id, @ref_tr_id, @ref_pl_id,"
			+ " @shortHorLen, @longHorLen, "
			+ " @shortHorRatio, @shortHorRatio2, "
			+ " @longHorRatio, @longHorRatio2, "
			+ " @shortVertLen, @longVertLen, "
			+ " @shortVertRatio, @shortVertRatio2, "
			+ " @longVertRatio, @longVertRatio2, "
			+ " @twistLen, @twist2Len, @gvb, @flag);"
			;
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("name", name));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("spline_id", m_spline_id));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("ref_tr_id", m_ref_tr_id));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("ref_pl_id", m_ref_pl_id));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortHorLen", m_shortHorLen));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longHorLen", m_longHorLen));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortHorRatio", m_shortHorRatio));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortHorRatio2", m_shortHorRatio2));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longHorRatio", m_longHorRatio));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longHorRatio2", m_longHorRatio2));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortVertLen", m_shortVertLen));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longVertLen", m_longVertLen));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortVertRatio", m_shortVertRatio));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("shortVertRatio2", m_shortVertRatio2));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longVertRatio", m_longVertRatio));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("longVertRatio2", m_longVertRatio2));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("twistLen", m_twistRangeLength));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("twist2Len", m_twist2RangeLength));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("gvb", m_gaugeVariationBase));
			oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("flag", m_flag));
			oComm.ExecuteNonQuery();
			
			// The new row's id is taken as the largest id in the table, read right after the
			// INSERT on the same command.
			oComm.CommandText
			= "SELECT id FROM " + DB_TABLE +
			" ORDER BY id DESC LIMIT 1;";
			// Convert.ToInt32 turns the scalar, which SQLite returns as a 64-bit integer, into the
			// int id field.
			m_id = System.Convert.ToInt32(oComm.ExecuteScalar());
		}
		finally
		{
			oComm.Dispose();
		}
		// Close runs after the command is disposed. If the INSERT throws, the finally still
		// disposes the command, but this Close is skipped.
		databaseContext.DbManager.Close();
	}
	#region IRecord メンバ
	/// <summary>
	/// Runs a statement from the string table, with this record's id appended, on its own command,
	/// and closes the manager afterwards.
	/// </summary>
	public override void ClearRecords()
	{
		using(var oComm = this.databaseContext.DbManager.Open(true))
		{
			oComm.CommandText
			= StringTable.pao(38343) + m_id + ";";
			oComm.ExecuteNonQuery();
		}
		databaseContext.DbManager.Close();
	}
	/// <summary>
	/// Removes the linked spline and point list first, then runs a string-table statement keyed by
	/// this id, then deletes this record's own row. Afterwards Id is reset to 0.
	/// </summary>
	public override void Delete()
	{
		var oComm = databaseContext.DbManager.Open(true);
		try
		{
			// DeleteSpline goes through the Spline getter, so a spline known only by id is loaded
			// before it is deleted.
			DeleteSpline();
			// The RefpointList getter may load the list from the database here just so that it can
			// be deleted.
			if(this.RefpointList != null)
			{
				this.RefpointList.Delete();
			}
			oComm.CommandText
			= StringTable.pao(38372) + m_id + ";";
			
			oComm.ExecuteNonQuery();
			
			oComm.CommandText
			= "DELETE FROM " + DB_TABLE + " WHERE id = " + m_id + ";";
			
			oComm.ExecuteNonQuery();
		}
		finally
		{
			oComm.Dispose();
		}
		databaseContext.DbManager.Close();
		// Id is cleared only after the statements succeed. An exception leaves Id unchanged.
		m_id = 0;
	}
	#endregion
	#region ITravelChord メンバ
	public override string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			// The comparison uses the raw value, before it is validated. A value that only becomes
			// equal to m_name after validation still causes a write.
			if(value == m_name)
			{
				return;
			}
			if(UndoEnabled)
			{
				// The undo entry binds the old name as a parameter instead of placing it in the
				// SQL text, so running it restores the previous name exactly.
				UndoStack.PushBack(
					"UPDATE " + DB_TABLE + " SET name = @name WHERE id = " + m_id
					, new System.Data.SQLite.SQLiteParameter("name", m_name)
				);
			}
			
			m_name = AlneLor.Data.Helper.DataChecker.CreateValidName(value);
			
			System.Data.Common.DbCommand oComm = this.databaseContext.DbManager.Open(true);
			try
			{
				oComm.CommandText
				= "UPDATE " + DB_TABLE + " SET name = @name WHERE id = " + m_id;
				oComm.Parameters.Add(new System.Data.SQLite.SQLiteParameter("name", m_name));
				oComm.ExecuteNonQuery();
			}
			finally
			{
				oComm.Dispose();
			}
			this.databaseContext.DbManager.Close();
		}
	}
	/// <summary>
	/// Creates a new row with default settings. For example, Init("A") gives horizontal lengths 10
	/// and 40, vertical lengths 10 and 40, every ratio 1, both twist ranges 3 and a gauge variation
	/// base of 2.
	/// </summary>
	public override void Init
	(
		string name
	)
	{
		Init(name,
		10, 40, 1, 1, 1, 1, 10, 40, 1, 1, 1, 1, 3, 3,
		2
		);
	}
	/// <summary>
	/// Inserts a new row with no spline, reference track or point list linked, so all three ids are
	/// stored as 0.
	/// </summary>
	public override void Init
	(
		string name,
		double shortHorLen,
		double longHorLen,
		double shortHorRatio,
		double shortHorRatio2,
		double longHorRatio,
		double longHorRatio2,
		double shortVertLen,
		double longVertLen,
		double shortVertRatio,
		double shortVertRatio2,
		double longVertRatio,
		double longVertRatio2,
		double twist,
		double twist2,
		double gvb
	)
	{
		InitFields(
			name, null, null, null,
			shortHorLen, longHorLen, shortHorRatio, shortHorRatio2,
			longHorRatio, longHorRatio2,
			shortVertLen, longVertLen,
			shortVertRatio, shortVertRatio2,
			longVertRatio, longVertRatio2, twist, twist2, gvb);
	}
	#endregion
	#region ITravelChordRec メンバ
	public override ReferenceTrack ReferenceTrack
	{
		get
		{
			// Lazy load: the factory is queried only while no object is cached and a nonzero id is
			// known. Later calls return the cached instance.
			if(m_refTrack == null)
			{
				if(m_ref_tr_id != 0)
				{
					m_refTrack = databaseContext.Factory.GetReferenceTrack(m_ref_tr_id);
				}
			}
			return m_refTrack;
		}
		set
		{
			// A null or non-identifiable value is ignored, so the current link stays. Assigning
			// the same id is a no-op and pushes no undo entry.
			var tmp = value as IIdentifiable;
			if(tmp is null)
			{
				return;
			}
			var id = tmp.Id;
			var ID = m_ref_tr_id;
			if(id == ID)
			{
				return;
			}
			if(UndoEnabled)
			{
				// The undo entry holds the previous ref_tr_id, so undoing re-links the old track
				// by id only, not the cached object.
				UndoStack.PushBack(
					"UPDATE " + DB_TABLE + " SET ref_tr_id = "
					+ m_ref_tr_id + " WHERE id = " + this.Id
				);
			}
			m_refTrack = value;
			
			m_ref_tr_id = tmp.Id;
			
			System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
			try
			{
				oComm.CommandText
				= "UPDATE " + DB_TABLE + " SET ref_tr_id = "
				+ m_ref_tr_id + " WHERE id = " + this.Id;
				oComm.ExecuteNonQuery();
			}
			finally
			{
				oComm.Dispose();
			}
			databaseContext.DbManager.Close();
		}
	}
	public override SplineTrack Spline
	{
		get
		{
			// Unlike the reference getters, this getter loads only for a positive id, so a
			// negative spline id is treated as no spline.
			if(m_spline == null)
			{
				if(m_spline_id > 0)
				{
					m_spline = StoredSplineTrack.FindById(m_spline_id, databaseContext, UndoEnabled);
				}
			}
			return m_spline;
		}
		set
		{
			var v1 = value;
			var v2 = m_spline;
			IIdentifiable v3;
			// The check uses reference identity, so a different instance with the same id still
			// replaces, and deletes, the current spline.
			if(ReferenceEquals(v1, v2))
			{
				return;
			}
			
			// The current spline is deleted from the database before the new one is linked. No
			// undo entry is pushed, so a spline change cannot be undone through UndoStack.
			DeleteSpline();
			
			// A null or non-identifiable value unlinks the spline and stores spline_id 0.
			if((value == null) || ((v3 = value as IIdentifiable) == null))
			{
				this.m_spline_id = 0;
				m_spline = null;
			}
			else
			{
				m_spline_id = v3.Id;
				m_spline = value;
			}
			
			System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
			try
			{
				oComm.CommandText
				= "UPDATE " + DB_TABLE + " SET spline_id = "
				+ m_spline_id + " WHERE id = " + this.Id;
				oComm.ExecuteNonQuery();
			}
			finally
			{
				oComm.Dispose();
			}
			databaseContext.DbManager.Close();
		}
	}
	public override RefPointList RefpointList
	{
		get
		{
			if(m_refPointList == null)
			{
				if(m_ref_pl_id != 0)
				{
					m_refPointList = StoredRefPointList.FindById(m_ref_pl_id, databaseContext, UndoEnabled);
				}
			}
			return m_refPointList;
		}
		set
		{
			// Assigning null or a non-identifiable list deletes the owned list and stores
			// ref_pl_id 0 in the table.
			var tmp = value as IIdentifiable;
			if(tmp is null)
			{
				// The getter may load the list from the database only so that it can be deleted.
				if(RefpointList != null)
				{
					RefpointList.Delete();
					m_refPointList = null;
				}
				if(m_ref_pl_id != 0)
				{
					m_ref_pl_id = 0;
					System.Data.Common.DbCommand oClear = databaseContext.DbManager.Open(withTransaction: true);
					try
					{
						oClear.CommandText
						= "UPDATE " + DB_TABLE + " SET ref_pl_id = 0 WHERE id = @id";
						oClear.Parameters.Add(new System.Data.SQLite.SQLiteParameter("id", this.Id));
						oClear.ExecuteNonQuery();
					}
					finally
					{
						oClear.Dispose();
					}
					databaseContext.DbManager.Close();
				}
				return;
			}
			// Assigning a list with the id already linked does nothing, so the current list is not
			// deleted.
			if(tmp.Id == m_ref_pl_id)
			{
				return;
			}
			// The previously linked list is deleted before the new one is stored, so this record
			// owns the list it points to.
			if(RefpointList != null)
			{
				RefpointList.Delete();
				m_refPointList = null;
			}
			if(UndoEnabled)
			{
				// The undo entry only restores the old id. The old list itself was deleted just
				// above.
				UndoStack.PushBack(
					"UPDATE " + DB_TABLE + " SET ref_pl_id = "
					+ m_ref_pl_id + " WHERE id = " + this.Id
				);
			}
			m_refPointList = value;
			
			m_ref_pl_id = tmp.Id;
			
			System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
			try
			{
				oComm.CommandText
				= "UPDATE " + DB_TABLE + " SET ref_pl_id = "
				+ m_ref_pl_id + " WHERE id = " + this.Id;
				oComm.ExecuteNonQuery();
			}
			finally
			{
				oComm.Dispose();
			}
			databaseContext.DbManager.Close();
		}
	}
	/// <summary>
	/// Builds a new list on every read: one record per row from a string-table query filtered by
	/// this id, each made by ChordPointRecord.FromReader and cast to TravelChordRecordSpline. A row
	/// of another type makes the cast throw.
	/// </summary>
	public override List<TravelChordRecordSpline> TravelChordRecords
	{
		get
		{
			List<TravelChordRecordSpline> ret
			= new List<TravelChordRecordSpline>();
			
			System.Data.Common.DbCommand oComm
			= databaseContext.DbManager.Open(true);
			try
			{
				oComm.CommandText
				= "SELECT " + ChordPointRecord.GetIdColumn() + StringTable.pao(38090)
				+ m_id + ";";
				using(var oReader = oComm.ExecuteReader())
				{
					while(oReader.Read())
					{
						ret.Add((TravelChordRecordSpline)ChordPointRecord.FromReader(oReader, databaseContext, UndoEnabled));
					}
				}
			}
			catch (System.Exception)
			{
				// On any failure, including a failed cast, the pending work is marked for rollback
				// and the manager is closed before the exception is rethrown. The Close after the
				// finally block is then skipped.
				this.databaseContext.DbManager.RollBack = true;
				this.databaseContext.DbManager.Close();
				throw;
			}
			finally
			{
				oComm.Dispose();
			}
			databaseContext.DbManager.Close();
			return ret;
		}
	}
	#endregion
	#region ITravelChordRec メンバ
	public override double ShortHorChordLength
	{
		get
		{
			return m_shortHorLen;
		}
		set
		{
			// Values.IsEqual decides whether anything changed. When it reports equal, no undo
			// entry is pushed and nothing is written.
			if(Values.IsEqual(value, m_shortHorLen) == false)
			{
				if(UndoEnabled)
				{
					// Old and new values are written as literals formatted with the context's
					// NumberFormat. For example, changing 10 to 12 on record 5 pushes "SET
					// shortHorLen = 10 WHERE id = 5" and then writes 12.
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortHorLen = "
						+ m_shortHorLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortHorLen = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortHorLen = "
					+ m_shortHorLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same compare, undo, store and write sequence as ShortHorChordLength, on the longHorLen
	/// column.
	/// </summary>
	public override double LongHorChordLength
	{
		get
		{
			return m_longHorLen;
		}
		set
		{
			if(Values.IsEqual(value, m_longHorLen) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longHorLen = "
						+ m_longHorLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longHorLen = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longHorLen = "
					+ m_longHorLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on shortHorRatio. InitInstance starts this at 0.4 before any Init.
	/// </summary>
	public override double ShortHorChordRatio
	{
		get
		{
			return m_shortHorRatio;
		}
		set
		{
			if(Values.IsEqual(value, m_shortHorRatio) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortHorRatio = "
						+ m_shortHorRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortHorRatio = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortHorRatio = "
					+ m_shortHorRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the shortHorRatio2 column.
	/// </summary>
	public override double ShortHorChordRatio2
	{
		get
		{
			return m_shortHorRatio2;
		}
		set
		{
			if(Values.IsEqual(value, m_shortHorRatio2) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortHorRatio2 = "
						+ m_shortHorRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortHorRatio2 = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortHorRatio2 = "
					+ m_shortHorRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on longHorRatio. InitInstance also starts this at 0.4.
	/// </summary>
	public override double LongHorChordRatio
	{
		get
		{
			return m_longHorRatio;
		}
		set
		{
			if(Values.IsEqual(value, m_longHorRatio) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longHorRatio = "
						+ m_longHorRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longHorRatio = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longHorRatio = "
					+ m_longHorRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the longHorRatio2 column.
	/// </summary>
	public override double LongHorChordRatio2
	{
		get
		{
			return m_longHorRatio2;
		}
		set
		{
			if(Values.IsEqual(value, m_longHorRatio2) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longHorRatio2 = "
						+ m_longHorRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longHorRatio2 = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longHorRatio2 = "
					+ m_longHorRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the shortVertLen column.
	/// </summary>
	public override double ShortVertChordLength
	{
		get
		{
			return m_shortVertLen;
		}
		set
		{
			if(Values.IsEqual(value, m_shortVertLen) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortVertLen = "
						+ m_shortVertLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortVertLen = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortVertLen = "
					+ m_shortVertLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the longVertLen column.
	/// </summary>
	public override double LongVertChordLength
	{
		get
		{
			return m_longVertLen;
		}
		set
		{
			if(Values.IsEqual(value, m_longVertLen) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longVertLen = "
						+ m_longVertLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longVertLen = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longVertLen = "
					+ m_longVertLen.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the shortVertRatio column.
	/// </summary>
	public override double ShortVertChordRatio
	{
		get
		{
			return m_shortVertRatio;
		}
		set
		{
			if(Values.IsEqual(value, m_shortVertRatio) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortVertRatio = "
						+ m_shortVertRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortVertRatio = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortVertRatio = "
					+ m_shortVertRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the shortVertRatio2 column.
	/// </summary>
	public override double ShortVertChordRatio2
	{
		get
		{
			return m_shortVertRatio2;
		}
		set
		{
			if(Values.IsEqual(value, m_shortVertRatio2) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET shortVertRatio2 = "
						+ m_shortVertRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_shortVertRatio2 = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET shortVertRatio2 = "
					+ m_shortVertRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the longVertRatio column.
	/// </summary>
	public override double LongVertChordRatio
	{
		get
		{
			return m_longVertRatio;
		}
		set
		{
			if(Values.IsEqual(value, m_longVertRatio) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longVertRatio = "
						+ m_longVertRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longVertRatio = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longVertRatio = "
					+ m_longVertRatio.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Same sequence on the longVertRatio2 column.
	/// </summary>
	public override double LongVertChordRatio2
	{
		get
		{
			return m_longVertRatio2;
		}
		set
		{
			if(Values.IsEqual(value, m_longVertRatio2) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET longVertRatio2 = "
						+ m_longVertRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_longVertRatio2 = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET longVertRatio2 = "
					+ m_longVertRatio2.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// The property name differs from its column: the value is stored in twistRange, matching the
	/// INSERT's twistLen parameter position.
	/// </summary>
	public override double TwistRangeLength
	{
		get
		{
			return m_twistRangeLength;
		}
		set
		{
			if(Values.IsEqual(value, m_twistRangeLength) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET twistRange = "
						+ m_twistRangeLength.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_twistRangeLength = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET twistRange = "
					+ m_twistRangeLength.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Stored in the twist2Range column, following the same compare, undo and write steps.
	/// </summary>
	public override double Twist2RangeLength
	{
		get
		{
			return m_twist2RangeLength;
		}
		set
		{
			if(Values.IsEqual(value, m_twist2RangeLength) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET twist2Range = "
						+ m_twist2RangeLength.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_twist2RangeLength = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET twist2Range = "
					+ m_twist2RangeLength.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Assigns the field with no undo entry and no database write. It is used when rebuilding from
	/// a row.
	/// </summary>
	private void SetFlag(int value)
	{
		m_flag = value;
	}
	private int GetFlag()
	{
		return 0;
	}
	/// <summary>
	/// The persisting form of the flag change: it skips equal values, pushes the old flag for undo,
	/// then writes the new one.
	/// </summary>
	private void SetFlagValue(int value)
	{
		if(value == m_flag)
		{
			return;
		}
		if(UndoEnabled)
		{
			UndoStack.PushBack(
				"UPDATE " + DB_TABLE + " SET flag = "
				+ m_flag + " WHERE id = " + m_id
			);
		}
		m_flag = value;
		
		System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
		try
		{
			oComm.CommandText
			= "UPDATE " + DB_TABLE + " SET flag = "
			+ m_flag + " WHERE id = " + m_id;
			oComm.ExecuteNonQuery();
		}
		finally
		{
			oComm.Dispose();
		}
		databaseContext.DbManager.Close();
	}
	/// <summary>
	/// Tests one bit by position. For example, flags 5 (binary 101) with index 2 checks mask 4 and
	/// returns true, and with index 1 checks mask 2 and returns false.
	/// </summary>
	private bool GetFlagEnabled(int flags, int index)
	{
		var bit = (1 << index);
		return (flags & bit) != 0;
	}
	/// <summary>
	/// Sets or clears one bit in place. For example, 5 with index 0 disabled becomes 5 &amp; ~1 =
	/// 4, and 4 with index 1 enabled becomes 6.
	/// </summary>
	private void SetFlagEnabled(ref int bitCounter, bool enabled, int index)
	{
		if(enabled)
		{
			bitCounter |= (1 << index);
		}
		else
		{
			bitCounter &= ~(1 << index);
		}
	}
	#endregion
	#region IIdentifiable メンバ
	/// <summary>
	/// Is 0 before Init inserts a row and again after Delete.
	/// </summary>
	public int Id => m_id;
	#endregion
	#region IDbRecCreator メンバ
	/// <summary>
	/// Lists the columns for the INSERT in InitFields. Its order must match the 20 placeholders
	/// there.
	/// </summary>
	public static string GetColumnList()
	{
		return StringTable.pao(38587);
	}
	/// <summary>
	/// Maps reader ordinals by position: 0 id, 1 name, 2 to 4 the spline, track and point-list ids,
	/// 5 to 19 the fifteen doubles in constructor order, and 20 the flag. A null reader yields
	/// null.
	/// </summary>
	public static TravelChordSplineRecord FromReader(
		System.Data.Common.DbDataReader oReader,
		DatabaseContext oDb,
		bool isUndoable
	)
	{
		if(oReader != null)
		{
			return new TravelChordSplineRecord(
				oReader.GetInt32(0),
				oReader.GetString(1),
				oReader.GetInt32(2),
				oReader.GetInt32(3),
				oReader.GetInt32(4),
				oReader.GetDouble(5),
				oReader.GetDouble(6),
				oReader.GetDouble(7),
				oReader.GetDouble(8),
				oReader.GetDouble(9),
				oReader.GetDouble(10),
				oReader.GetDouble(11),
				oReader.GetDouble(12),
				oReader.GetDouble(13),
				oReader.GetDouble(14),
				oReader.GetDouble(15),
				oReader.GetDouble(16),
				oReader.GetDouble(17),
				oReader.GetDouble(18),
				oReader.GetDouble(19),
				oReader.GetInt32(20),
				isUndoable,
				oDb
			);
		}
		else
		{
			return null;
		}
	}
	#endregion
	/// <summary>
	/// Deletes the linked spline, loading it through the getter if needed, and clears both the id
	/// and the cache. With no positive id, it does nothing.
	/// </summary>
	private void DeleteSpline()
	{
		if(m_spline_id > 0)
		{
			Spline.Delete();
			m_spline_id = 0;
			m_spline = null;
		}
	}
	/// <summary>
	/// Same compare, undo, store and write sequence, on the gvb column.
	/// </summary>
	public override double GaugeVariationBase
	{
		get
		{
			return m_gaugeVariationBase;
		}
		set
		{
			if(Values.IsEqual(value, m_gaugeVariationBase) == false)
			{
				if(UndoEnabled)
				{
					UndoStack.PushBack(
						"UPDATE " + DB_TABLE + " SET gvb = "
						+ m_gaugeVariationBase.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id
					);
				}
				m_gaugeVariationBase = value;
				
				System.Data.Common.DbCommand oComm = databaseContext.DbManager.Open(true);
				try
				{
					oComm.CommandText
					= "UPDATE " + DB_TABLE + " SET gvb = "
					+ m_gaugeVariationBase.ToString(databaseContext.NumberFormat) + " WHERE id = " + m_id;
					oComm.ExecuteNonQuery();
				}
				finally
				{
					oComm.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}
	/// <summary>
	/// Row id. It is 0 whenever this object has no row.
	/// </summary>
	private int m_id;
	private string m_name;
	/// <summary>
	/// Supplies DbManager, Factory and NumberFormat. Every database access in the class goes
	/// through it.
	/// </summary>
	private DatabaseContext databaseContext;
	protected bool UndoEnabled;
	protected AlneLor.Data.Undo.Ado.DbUndoStack UndoStack;
	/// <summary>
	/// The three ids persist the links. A value of 0 means no link, and the getters reload the
	/// matching object fields from these ids.
	/// </summary>
	private int m_spline_id;
	private int m_ref_tr_id;
	private int m_ref_pl_id;
	private double m_longHorLen;
	private double m_shortHorLen;
	private double m_longHorRatio;
	private double m_shortHorRatio;
	private double m_longHorRatio2;
	private double m_shortHorRatio2;
	private double m_longVertLen;
	private double m_shortVertLen;
	private double m_longVertRatio;
	private double m_shortVertRatio;
	private double m_longVertRatio2;
	private double m_shortVertRatio2;
	private double m_twistRangeLength;
	private double m_twist2RangeLength;
	private double m_gaugeVariationBase;
	/// <summary>
	/// Caches for the linked objects. They may be null while a nonzero id is held, until the getter
	/// loads them.
	/// </summary>
	private SplineTrack m_spline;
	private ReferenceTrack m_refTrack;
	private RefPointList m_refPointList;
	private int m_flag;
	/// <summary>
	/// Table name used by every statement built in this class. The record-rebuilding constructor
	/// replaces it with its own string-table entry.
	/// </summary>
	private string DB_TABLE = StringTable.pao(38242);
}
