/*
 * Keeps one sensor measurement point in memory and mirrors it to a row of the
 * SensorMeasurementPoints table through the shared DatabaseContext. A point is built in one of
 * three ways: from field values already read by the caller, by loading a row by id, or by
 * inserting a new row through the public Init overload. Each scalar setter stores the new value in
 * its field and then at once writes that one column back with an UPDATE, keyed by m_Id. Related
 * objects are kept only as integer ids and are turned into objects on demand through the context's
 * Factory. Every database step opens a command from DbManager and calls Close once the command is
 * disposed.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.TalvoDor;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.CylenixRec.Ado
{
	/// <summary>
	/// Database-backed form of SensorMeasurePoint; the inherited fields hold the values, and this
	/// class adds the row id, the foreign ids and the write-through logic.
	/// </summary>
	public class DbSensorMeasurePoint : SensorMeasurePoint
	{
		/// <summary>
		/// Row id used in every UPDATE's WHERE clause; it stays -1 until a row is loaded or
		/// inserted.
		/// </summary>
		protected int m_Id;

		protected int m_WeatherId;

		protected int m_TrolleyId;

		protected int m_TrolleyOriId;

		protected int m_TargetId;

		protected int m_AlignmentId;

		/// <summary>
		/// Cached Weather, filled on the first successful lookup by the Weather getter.
		/// </summary>
		private Weather _weather;

		/// <summary>
		/// Source of the command manager, the number format used for SQL literals, and the factory
		/// that resolves foreign ids.
		/// </summary>
		private DatabaseContext databaseContext;

		protected string m_TableName;

		public override string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				if (value != m_Name)
				{
					// The field is updated before the write, so the in-memory value changes even
					// if the UPDATE throws; an equal value skips the database entirely.
					m_Name = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						// The text goes in as a parameter, while the table name and id are
						// concatenated into the statement.
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET Name=@Name WHERE Id=" + m_Id;
						dbCommand.Parameters.Add(new SQLiteParameter("@Name", m_Name));
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override string Code
		{
			get
			{
				return m_Code;
			}
			set
			{
				if (value != m_Code)
				{
					m_Code = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET Code=@Code WHERE Id=" + m_Id;
						dbCommand.Parameters.Add(new SQLiteParameter("@Code", m_Code));
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override bool Deleted
		{
			get
			{
				return m_Deleted;
			}
			set
			{
				if (value != m_Deleted)
				{
					m_Deleted = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						// Stored as an integer: true becomes 1 and false becomes 0, which Setup
						// reads back with Convert.ToBoolean.
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET Deleted=" + Convert.ToInt32(m_Deleted) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double HorCircle
		{
			get
			{
				return m_HorCircle;
			}
			set
			{
				// Double setters compare through Values.IsEqual rather than ==, so a value that
				// this helper treats as equal issues no UPDATE.
				if (!Values.IsEqual(value, m_HorCircle))
				{
					m_HorCircle = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						// The double is written as a literal formatted with the context's
						// NumberFormat, so the decimal separator comes from that format rather
						// than from the thread's culture.
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET HorCircle=" + m_HorCircle.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double VerCircle
		{
			get
			{
				return m_VertCircle;
			}
			set
			{
				if (!Values.IsEqual(value, m_VertCircle))
				{
					m_VertCircle = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET VertCircle=" + m_VertCircle.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double EdmDist
		{
			get
			{
				return m_EdmDist;
			}
			set
			{
				if (!Values.IsEqual(value, m_EdmDist))
				{
					m_EdmDist = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET EdmDist=" + m_EdmDist.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override Target Target
		{
			get
			{
				// An id of 0 means no target, and the getter returns null; any other id is passed
				// to the factory on every call, with no caching.
				if (m_TargetId != 0)
				{
					return databaseContext.Factory.GetTarget(m_TargetId);
				}
				return null;
			}
		}

		public override TrolleyOrientation TrolleyOrientation
		{
			get
			{
				if (m_TrolleyOriId != 0)
				{
					return databaseContext.Factory.GetTrolleyOrientation(m_TrolleyOriId);
				}
				return null;
			}
		}

		public override Trolley Trolley
		{
			get
			{
				if (m_TrolleyId != 0)
				{
					return databaseContext.Factory.GetTrolley(m_TrolleyId);
				}
				return null;
			}
		}

		public override Weather Weather
		{
			get
			{
				// Only positive ids are looked up. A non-null result is cached, while a null
				// result leaves _weather empty, so the factory is asked again on the next read.
				if (_weather == null && m_WeatherId > 0)
				{
					_weather = databaseContext.Factory.GetWeather(m_WeatherId);
				}
				return _weather;
			}
		}

		public override double Inclination
		{
			get
			{
				return m_Inclination;
			}
			set
			{
				if (!Values.IsEqual(value, m_Inclination))
				{
					m_Inclination = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET Inclination=" + m_Inclination.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double Gauge
		{
			get
			{
				return m_Gauge;
			}
			set
			{
				if (!Values.IsEqual(value, m_Gauge))
				{
					m_Gauge = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET Gauge=" + m_Gauge.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double TrueChainage
		{
			get
			{
				return m_TrueChainage;
			}
			set
			{
				if (!Values.IsEqual(value, m_TrueChainage))
				{
					m_TrueChainage = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET TrueChainage=" + m_TrueChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override double GlobalChainage
		{
			get
			{
				return m_GlobalChainage;
			}
			set
			{
				if (!Values.IsEqual(value, m_GlobalChainage))
				{
					m_GlobalChainage = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET GlobalChainage=" + m_GlobalChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + m_Id;
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public override string LineName
		{
			get
			{
				return m_LineName;
			}
			set
			{
				if (value != m_LineName)
				{
					m_LineName = value;
					using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
					{
						dbCommand.CommandText = "UPDATE " + m_TableName + " SET LineName=@LineName WHERE Id=" + m_Id;
						dbCommand.Parameters.Add(new SQLiteParameter("@LineName", m_LineName));
						dbCommand.ExecuteNonQuery();
					}
					databaseContext.DbManager.Close();
				}
			}
		}

		public int Id => m_Id;

		/// <summary>
		/// False for a point whose row was never found or inserted, because m_Id keeps the -1 set
		/// by Init.
		/// </summary>
		public bool IsValid => m_Id > 0;

		/// <summary>
		/// Runs the private Init to put every field into its starting state; the other constructors
		/// chain here first.
		/// </summary>
		internal DbSensorMeasurePoint(DatabaseContext manager)
		{
			databaseContext = manager;
			Init();
		}

		/// <summary>
		/// Loads the row with this id. If no row matches, the point keeps its Init values and
		/// IsValid stays false.
		/// </summary>
		internal DbSensorMeasurePoint(int id, DatabaseContext manager)
			: this(manager)
		{
			Setup(id);
		}

		/// <summary>
		/// Overwrites the Init values with values already read by the caller and touches no
		/// database; m_Id and the foreign ids are taken exactly as given.
		/// </summary>
		internal DbSensorMeasurePoint(int id, string name, string code, string lineName, bool deleted, double edmDist, double horCircle, double vertCircle, double inc, double gauge, double trueChainage, double globalChainage, int alignmentId, int weatherId, int targetId, int trolleyId, int trolleyOriId, DatabaseContext manager)
			: this(manager)
		{
			m_Id = id;
			m_Name = name;
			m_Code = code;
			m_LineName = lineName;
			m_Deleted = deleted;
			m_EdmDist = edmDist;
			m_HorCircle = horCircle;
			m_VertCircle = vertCircle;
			m_Inclination = inc;
			m_Gauge = gauge;
			m_TrueChainage = trueChainage;
			m_GlobalChainage = globalChainage;
			m_AlignmentId = alignmentId;
			m_WeatherId = weatherId;
			m_TargetId = targetId;
			m_TrolleyId = trolleyId;
			m_TrolleyOriId = trolleyOriId;
		}

		/// <summary>
		/// Reads one row by id and copies its columns into the fields. Nothing changes when no row
		/// is returned.
		/// </summary>
		private void Setup(int id)
		{
			using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
			{
				// Columns are read by position below, from 1 for Name to 16 for the trolley
				// orientation id, so the table's column order must match these ordinals.
				dbCommand.CommandText = "SELECT * FROM " + m_TableName + " WHERE Id=" + id + ";";
				using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
				{
					if (dbDataReader.Read())
					{
						// m_Id is set only inside the Read branch, so a missing row leaves it at
						// -1.
						m_Id = id;
						m_Name = dbDataReader.GetString(1);
						m_Code = dbDataReader.GetString(2);
						m_LineName = dbDataReader.GetString(3);
						// Any nonzero integer maps to true.
						m_Deleted = Convert.ToBoolean(dbDataReader.GetInt32(4));
						m_EdmDist = dbDataReader.GetDouble(5);
						m_HorCircle = dbDataReader.GetDouble(6);
						m_VertCircle = dbDataReader.GetDouble(7);
						m_Inclination = dbDataReader.GetDouble(8);
						m_Gauge = dbDataReader.GetDouble(9);
						m_TrueChainage = dbDataReader.GetDouble(10);
						m_GlobalChainage = dbDataReader.GetDouble(11);
						m_AlignmentId = dbDataReader.GetInt32(12);
						m_WeatherId = dbDataReader.GetInt32(13);
						m_TargetId = dbDataReader.GetInt32(14);
						m_TrolleyId = dbDataReader.GetInt32(15);
						m_TrolleyOriId = dbDataReader.GetInt32(16);
					}
				}
			}
			databaseContext.DbManager.Close();
		}

		/// <summary>
		/// Inserts a new row built from the arguments and, on success, adopts the new row id and
		/// stores the given values in the fields. The timestamp is written to the row but is not
		/// kept in a field.
		/// </summary>
		public override void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Alignment alignment, string name, string code, string measLine, DateTime timestamp, bool deleted, double edmDistance, double horCircle, double vertCircle, double truechainage, double globalChainage, double inclination, double gauge)
		{
			using (DbCommand dbCommand = databaseContext.DbManager.Open(true))
			{
				int weatherId = 0;
				int trolleyId = 0;
				int trolleyOriId = 0;
				int targetId = 0;
				int alignmentId = 0;
				int stationId = 0;
				// A related object that is null or of a type without an id is stored as 0. Station
				// ids come only from DbStation, alignment ids only from AlignmentRecord, and the
				// rest through IIdentifiable.
				if (station is DbStation)
				{
					stationId = ((DbStation)station).Id;
				}
				if (weather is IIdentifiable)
				{
					weatherId = ((IIdentifiable)weather).Id;
				}
				if (trolley is IIdentifiable)
				{
					trolleyId = ((IIdentifiable)trolley).Id;
				}
				if (trolleyOri is IIdentifiable)
				{
					trolleyOriId = ((IIdentifiable)trolleyOri).Id;
				}
				if (target is IIdentifiable)
				{
					targetId = ((IIdentifiable)target).Id;
				}
				if (alignment is AlignmentRecord)
				{
					alignmentId = ((AlignmentRecord)alignment).Id;
				}
				// The converted timestamp is concatenated into the VALUES list as it is.
				string timestampText = TimestampConverter.ToDB(timestamp);
				dbCommand.CommandText = "INSERT INTO " + m_TableName + "(GaTriaId, Timestamp, Deleted, EdmDist, HorCircle, VertCircle, Inclination, Gauge, TrueChainage, GlobalChainage, WeatherId, TrolleyId, TrolleyOrientationId, TargetId, AlignmentId, Name, Code, LineName)VALUES(" + stationId + ", " + timestampText + ", " + Convert.ToInt32(deleted) + ", " + edmDistance.ToString(databaseContext.NumberFormat) + ", " + horCircle.ToString(databaseContext.NumberFormat) + ", " + vertCircle.ToString(databaseContext.NumberFormat) + ", " + inclination.ToString(databaseContext.NumberFormat) + ", " + gauge.ToString(databaseContext.NumberFormat) + ", " + truechainage.ToString(databaseContext.NumberFormat) + ", " + globalChainage.ToString(databaseContext.NumberFormat) + ", " + weatherId + ", " + trolleyId + ", " + trolleyOriId + ", " + targetId + ", " + alignmentId + ", @Name, @Code, @LineName);";
				dbCommand.Parameters.Add(new SQLiteParameter("@Name", name));
				dbCommand.Parameters.Add(new SQLiteParameter("@Code", code));
				dbCommand.Parameters.Add(new SQLiteParameter("@LineName", measLine));
				// The fields are updated only when the INSERT reports affected rows; if it reports
				// zero, the point keeps its previous id and values.
				if (dbCommand.ExecuteNonQuery() != 0)
				{
					// The new id comes from SQLite's last_insert_rowid on the same command and
					// connection before Close. The parameters added above remain attached to the
					// command.
					dbCommand.CommandText = "SELECT last_insert_rowid() FROM " + m_TableName + ";";
					m_Id = Convert.ToInt32(dbCommand.ExecuteScalar());
					m_Name = name;
					m_Code = code;
					m_LineName = measLine;
					m_EdmDist = edmDistance;
					m_HorCircle = horCircle;
					m_VertCircle = vertCircle;
					m_WeatherId = weatherId;
					m_TargetId = targetId;
					m_TrolleyId = trolleyId;
					m_TrolleyOriId = trolleyOriId;
					m_AlignmentId = alignmentId;
					m_Deleted = deleted;
					m_Gauge = gauge;
					m_Inclination = inclination;
					m_TrueChainage = truechainage;
					m_GlobalChainage = globalChainage;
				}
			}
			databaseContext.DbManager.Close();
		}

		/// <summary>
		/// Starting state shared by all constructors. The measurement doubles start at 100000000.0
		/// and the names at empty strings, and those values persist wherever a load does not
		/// replace them.
		/// </summary>
		private void Init()
		{
			m_EdmDist = 100000000.0;
			m_HorCircle = 100000000.0;
			m_VertCircle = 100000000.0;
			m_TrueChainage = 100000000.0;
			m_GlobalChainage = 100000000.0;
			m_Inclination = 100000000.0;
			m_Gauge = 100000000.0;
			m_Name = "";
			m_Code = "";
			m_TableName = "SensorMeasurementPoints";
			// The ids start at -1, so IsValid is false and Target, Trolley and TrolleyOrientation,
			// which test only for 0, will still query the factory.
			m_Id = -1;
			m_WeatherId = -1;
			m_Deleted = false;
			m_TrolleyId = -1;
			m_TrolleyOriId = -1;
			m_TargetId = -1;
		}
	}
}
