/*
 * Wraps one row of the CORRIDOR_POINT table: setters write a changed value straight to the
 * database through context.DbManager, opening a connection and closing it after each statement.
 * When undo is enabled, setters first push a statement that writes the previous value back onto a
 * DbUndoStack. A new entry gets its Id from Init, which calls SetValues; the second constructor
 * wraps values already read and writes nothing. The anchor integer carries the manual flag in bit
 * 0, kept in step by SetAnchor, GetManual and SetManual.
 */
using System;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.ThirdRail;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;

internal class ThirdRailStakeoutEntry : ThirdRailRecord, IIdentifiable
{
	// internal variables
	private int m_Id; // as part of the key
	private int m_Corridor; // as part of the key
	private readonly DatabaseContext context;

	/// <summary>
	/// Chosen once in the constructor; when false, undoStack stays null, which is why every
	/// PushBack sits behind this flag.
	/// </summary>
	protected bool undoEnabled;
	protected DbUndoStack undoStack;

	private double m_Chainage;
	private string m_Code;
	private double m_Lateral;
	private double m_Height;
	private double m_Gauge;
	private double m_Cant;
	private double m_DeltaLateralFactor;
	private double m_DeltaLateralOffset;
	private double m_DeltaHeightFactor;
	private double m_DeltaHeightOffset;
	private DateTime m_Timestamp;
	private ulong m_TS;
	private bool m_Manual;
	/// <summary>
	/// Bit field whose bit 0 mirrors m_Manual; SetAnchor reads it and GetManual rebuilds it.
	/// </summary>
	private int m_Anchor;

	/// <summary>
	/// Assigned the same name in the field initializer, SetDefaultValues and the second
	/// constructor; every statement here concatenates it.
	/// </summary>
	protected string m_TableName = "CORRIDOR_POINT";

	/// <summary>
	/// Leaves Id and corridor at 0, so setters used before Init would target rows where Id=0; Init
	/// is what sets the Id.
	/// </summary>
	public ThirdRailStakeoutEntry(bool trackUndoRedo, DatabaseContext p)
	{
		context = p;
		undoEnabled = trackUndoRedo;
		undoStack = null;
		if (undoEnabled)
		{
			undoStack = new DbUndoStack(context.DbManager);
		}

		SetDefaultValues();
	}

	/// <summary>
	/// Builds an entry from values already stored and writes nothing to the database.
	/// </summary>
	public ThirdRailStakeoutEntry(int corridor,
												int id,
												double chainage,
												string code,
												double lateral,
												double height,
												double gauge,
												double cant,
												double deltaLateralFactor,
												double deltaLateralOffset,
												double deltaHeightFactor,
												double deltaHeightOffset,
												DateTime timestamp,
												ulong ts,
												int anchor,
												bool manual,
												DatabaseContext p)
	{
		m_TableName = "CORRIDOR_POINT";
		context = p;
		// Here the manual argument decides undo tracking; the manual flag itself comes from bit 0
		// of anchor below.
		undoEnabled = manual;
		undoStack = null;
		if (undoEnabled)
		{
			undoStack = new DbUndoStack(context.DbManager);
		}

		m_Corridor = corridor;
		m_Id = id;
		m_Chainage = chainage;
		m_Code = code;
		m_Lateral = lateral;
		m_Height = height;
		m_Gauge = gauge;
		m_Cant = cant;
		m_DeltaLateralFactor = deltaLateralFactor;
		m_DeltaLateralOffset = deltaLateralOffset;
		m_DeltaHeightFactor = deltaHeightFactor;
		m_DeltaHeightOffset = deltaHeightOffset;
		m_Timestamp = timestamp;
		m_TS = ts;
		// For example anchor 5 (binary 101) sets m_Manual true and keeps m_Anchor as 5.
		SetAnchor(anchor);
	}

	private void SetDefaultValues()
	{
		m_Id = 0;
		m_Corridor = 0;
		m_TableName = "CORRIDOR_POINT";
	}

	/// <summary>
	/// Fills every field, then runs one command built from StringTable.pao fragments and the field
	/// values; if it reports affected rows, a second command's scalar result becomes m_Id.
	/// </summary>
	private void SetValues(ThirdRailProject a,
													double chainage,
													string code,
													double lateral,
													double height,
													double gauge,
													double cant,
													double deltaLateralFactor,
													double deltaLateralOffset,
													double deltaHeightFactor,
													double deltaHeightOffset,
													DateTime timestamp,
													ulong ts,
													bool manual)
	{
		// A project that is not IIdentifiable leaves m_Corridor at its current value, 0 after the
		// first constructor.
		if (a is IIdentifiable parent)
		{
			m_Corridor = parent.Id;
		}

		m_Chainage = chainage;
		m_Code = code;
		m_Lateral = lateral;
		m_Height = height;
		m_Gauge = gauge;
		m_Cant = cant;
		m_DeltaLateralFactor = deltaLateralFactor;
		m_DeltaLateralOffset = deltaLateralOffset;
		m_DeltaHeightFactor = deltaHeightFactor;
		m_DeltaHeightOffset = deltaHeightOffset;
		m_Timestamp = timestamp;
		m_TS = ts;
		m_Manual = manual;
		// The anchor is rebuilt from the manual flag alone: true gives 1, false gives 0.
		m_Anchor = GetManual();

		var stime = m_Timestamp.ToDB();
		using (var comm = context.DbManager.Open(true))
		{
			// Numbers are formatted with context.NumberFormat, so the decimal separator follows
			// the context rather than the current culture; the code string is the one value passed
			// as a parameter.
			comm.CommandText = StringTable.pao(7306) + m_TableName + StringTable.pao(7325) + m_Corridor
												+ StringTable.pao(7374) + m_Chainage.ToString(context.NumberFormat)
												+ StringTable.pao(7372) + m_Lateral.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_Height.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_Gauge.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_Cant.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_DeltaLateralFactor.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_DeltaLateralOffset.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_DeltaHeightFactor.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + m_DeltaHeightOffset.ToString(context.NumberFormat)
												+ StringTable.pao(7374) + stime
												+ StringTable.pao(7374) + (long)m_TS
												+ StringTable.pao(7374) + m_Anchor
												+ StringTable.pao(7364);
			comm.Parameters.Add(new SQLiteParameter(StringTable.pao(7362), m_Code));
			// Nonzero means rows were affected; on 0 the Id stays unchanged and no undo statement
			// is pushed.
			if (comm.ExecuteNonQuery() != 0)
			{
				comm.CommandText = StringTable.pao(7388) + m_TableName + StringTable.pao(7399);
				// Convert.ToInt32 turns the scalar into the key; a value outside int range throws
				// OverflowException.
				m_Id = Convert.ToInt32(comm.ExecuteScalar());
				if (undoEnabled)
				{
					undoStack.PushBack(StringTable.pao(7396) + m_TableName + StringTable.pao(7415) + m_Id);
				}
			}
		}

		// Closed after the using block disposes the command, the same order every database write
		// here follows.
		context.DbManager.Close();
	}

	/// <summary>
	/// No setter: chainage is set only through Init or the second constructor.
	/// </summary>
	public override double Chainage => m_Chainage;

	public override string Code
	{
		get => m_Code;
		set
		{
			if (value == m_Code)
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set code=@newVal where Id=" + m_Id, new SQLiteParameter("@newVal", m_Code));
			}

			m_Code = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set code=@newVal where Id=" + m_Id;
				comm.Parameters.Add(new SQLiteParameter("@newVal", m_Code));
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double Height
	{
		get => m_Height;
		set
		{
			// IsEqual, not ==, decides whether the value changed; an unchanged value causes no
			// undo entry and no write.
			if (value.IsEqual(m_Height))
			{
				return;
			}
			
			if (undoEnabled)
			{
				// Built from m_Height before the assignment, so undoing restores the previous
				// height.
				undoStack.PushBack("update " + m_TableName + " set height=" + m_Height.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_Height = value;
			using (var comm = context.DbManager.Open(true))
			{
				// Numeric setters put the formatted number directly into the SQL text rather than
				// a parameter.
				comm.CommandText = "update " + m_TableName + " set height=" + m_Height.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double Lateral
	{
		get => m_Lateral;
		set
		{
			if (value.IsEqual(m_Lateral))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set lateral=" + m_Lateral.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_Lateral = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set lateral=" + m_Lateral.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double Gauge
	{
		get => m_Gauge;
		set
		{
			if (value.IsEqual(m_Gauge))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set gauge=" + m_Gauge.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_Gauge = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set gauge=" + m_Gauge.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double Cant
	{
		get => m_Cant;
		set
		{
			if (value.IsEqual(m_Cant))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set cant=" + m_Cant.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_Cant = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set cant=" + m_Cant.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double DeltaLateralFactor
	{
		get => m_DeltaLateralFactor;
		set
		{
			if (value.IsEqual(m_DeltaLateralFactor))
			{
				return;
			}
			
			if (undoEnabled)
			{
				// Delta setters follow the same old-value-first pattern, each writing its own
				// lowercase column name.
				undoStack.PushBack("update " + m_TableName + " set deltalateralfactor=" + m_DeltaLateralFactor.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_DeltaLateralFactor = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set deltalateralfactor=" + m_DeltaLateralFactor.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double DeltaLateralOffset
	{
		get => m_DeltaLateralOffset;
		set
		{
			if (value.IsEqual(m_DeltaLateralOffset))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set deltalateraloffset=" + m_DeltaLateralOffset.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_DeltaLateralOffset = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set deltalateraloffset=" + m_DeltaLateralOffset.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double DeltaHeightFactor
	{
		get => m_DeltaHeightFactor;
		set
		{
			if (value.IsEqual(m_DeltaHeightFactor))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set deltaheightfactor=" + m_DeltaHeightFactor.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_DeltaHeightFactor = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set deltaheightfactor=" + m_DeltaHeightFactor.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	public override double DeltaHeightOffset
	{
		get => m_DeltaHeightOffset;
		set
		{
			if (value.IsEqual(m_DeltaHeightOffset))
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set deltaheightoffset=" + m_DeltaHeightOffset.ToString(context.NumberFormat) + " where Id=" + m_Id);
			}

			m_DeltaHeightOffset = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set deltaheightoffset=" + m_DeltaHeightOffset.ToString(context.NumberFormat) + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	/// <summary>
	/// Timestamp compares with ==, exact to the tick, and puts the text from ToDB directly in the
	/// statement.
	/// </summary>
	public override DateTime Timestamp
	{
		get => m_Timestamp;
		set
		{
			if (value == m_Timestamp)
			{
				return;
			}
			
			string ts2;
			if (undoEnabled)
			{
				var stime = m_Timestamp.ToDB();
				var ts = stime;
				undoStack.PushBack("update " + m_TableName + " set timestamp=" + ts + "where Id=" + m_Id);
			}

			m_Timestamp = value;
			ts2 = m_Timestamp.ToDB();
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set timestamp=" + ts2 + "where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	/// <summary>
	/// Both the undo and the update write ts as a signed long: ulong.MaxValue, for example, is
	/// written as -1 in the default unchecked context.
	/// </summary>
	public override ulong TS
	{
		get => m_TS;
		set
		{
			var n = value;
			var old = m_TS;
			if (n == old)
			{
				return;
			}
			
			if (undoEnabled)
			{
				undoStack.PushBack("update " + m_TableName + " set ts=" + (long)old + " where Id=" + m_Id);
			}

			m_TS = value;
			using (var comm = context.DbManager.Open(true))
			{
				comm.CommandText = "update " + m_TableName + " set ts=" + (long)m_TS + " where Id=" + m_Id;
				comm.ExecuteNonQuery();
			}

			context.DbManager.Close();
		}
	}

	/// <summary>
	/// Changing the flag writes no column of its own; SetManual rebuilds the anchor and writes it
	/// only if it differs.
	/// </summary>
	public override bool Manual
	{
		get => m_Manual;
		set
		{
			var old = m_Manual;
			var n = value;
			if (old == n)
			{
				return;
			}
			
			m_Manual = value;
			// With m_Anchor 5 and Manual set false, GetManual gives 0, which differs from 5, so
			// anchor 0 is written and bits above bit 0 are cleared too.
			SetManual(GetManual());
		}
	}


	// ThirdRailRecord

	public override void Init(ThirdRailProject p,
									double chainage,
									string code,
									double lateral,
									double height,
									double gauge,
									double cant,
									double deltaLateralFactor,
									double deltaLateralOffset,
									double deltaHeightFactor,
									double deltaHeightOffset,
									DateTime timestamp,
									ulong ts,
									bool manual)
	{
		// Init is the only public path to SetValues, which is where m_Id gets assigned after a
		// successful command.
		SetValues(p,
							chainage,
							code,
							lateral,
							height,
							gauge,
							cant,
							deltaLateralFactor,
							deltaLateralOffset,
							deltaHeightFactor,
							deltaHeightOffset,
							timestamp,
							ts,
							manual);
	}

	/// <summary>
	/// Deletes the row without pushing an undo statement, then sets m_Id to 0 so later setters
	/// target Id=0.
	/// </summary>
	public override void Delete()
	{
		using (var comm = context.DbManager.Open(true))
		{
			comm.CommandText = "delete from " + m_TableName + " where Id=" + m_Id;
			comm.ExecuteNonQuery();
		}

		context.DbManager.Close();
		m_Id = 0;
	}

	/// <summary>
	/// Equality goes by Id alone: two entries not yet given an Id, or both deleted, have Id 0 and
	/// compare equal.
	/// </summary>
	public override bool Equals(object o) => o is ThirdRailStakeoutEntry b && b.Id == m_Id;

	public int Id => m_Id;

	/// <summary>
	/// Keeps the whole value in m_Anchor but reads m_Manual from bit 0 only.
	/// </summary>
	private void SetAnchor(int val)
	{
		m_Manual = IsBitSet(val, 0);
		m_Anchor = val;
	}

	/// <summary>
	/// Starts from 0 and sets only bit 0, so the result is 1 or 0.
	/// </summary>
	private int GetManual()
	{
		var anchor = 0;
		SetBit(ref anchor, m_Manual, 0);
		return anchor;
	}

	/// <summary>
	/// Pushes the old anchor for undo, then stores and writes the new one; equal values return
	/// early.
	/// </summary>
	private void SetManual(int val)
	{
		if (val == m_Anchor)
		{
			return;
		}
		
		if (undoEnabled)
		{
			undoStack.PushBack("update " + m_TableName + " set " + " anchor=" + m_Anchor + " where Id=" + m_Id);
		}

		m_Anchor = val;
		using (var comm = context.DbManager.Open(true))
		{
			comm.CommandText = "update " + m_TableName + " set " + " anchor=" + m_Anchor + " where Id=" + m_Id;
			comm.ExecuteNonQuery();
		}

		context.DbManager.Close();
	}

	/// <summary>
	/// Shift binds tighter than &amp;, so this tests val &amp; (1 &lt;&lt; bit); val 6 with bit 0
	/// gives 6 &amp; 1 = 0, false.
	/// </summary>
	private bool IsBitSet(int val, int bit)
	{
		return (val & 1 << bit) != 0;
	}

	/// <summary>
	/// Sets or clears one bit: val 4, bit 0, set true gives 5; val 5, set false gives 4.
	/// </summary>
	private void SetBit(ref int val, bool set, int bit)
	{
		if (set)
		{
			val |= 1 << bit;
			return;
		}

		val &= ~(1 << bit);
	}
}
