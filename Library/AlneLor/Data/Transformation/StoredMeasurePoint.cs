/*
 * Keeps one row of the TrafoMeasurePoint SQLite table in step with an in-memory measure point.
 * Each setter first changes its backing field, then writes only that column with an UPDATE keyed
 * by id. Rows are loaded by FindById, which selects the columns named by GetSelectSql and maps
 * them by position in FromReader into the full constructor. New rows come from Init through
 * Create, which inserts every column and reads back the generated id. Each database step takes a
 * command from context.DbManager; on error it sets RollBack, closes the manager and rethrows, and
 * otherwise it closes the manager after the command is disposed.
 */
using System;
using AlneLor.TalvoDor.Constants;
using AlneLor.Conversions;
using AlneLor.Data.Helper;
using System.Data.SQLite;
using System.Data.Common;
using AlneLor.Data.Cylenix;


namespace AlneLor.Data.Transformation
{
	/// <summary>
	/// Equality and hashing depend only on the id, so two instances that have no row yet (id 0)
	/// compare equal.
	/// </summary>
	internal class StoredMeasurePoint : Data.Transformation.TrafoMeasurePoint, IIdentifiable
	{
		#region Database values

		// sql table name
		private readonly string tablename = "TrafoMeasurePoint";

		// The following attributes need to be stored in the database

		// the unique DB-id as integer 
		private int id = 0;

		// the database context
		private DatabaseContext context;

		// the sortorder key (unique id of the old version TreePoint class)
		private int sortorder = 0;

		// the position in meter on the chainage
		private double chainage = 0.0;

		/// <summary>
		/// Stored in the globalChainage column, written by the GlobalChainage setter and by Create.
		/// </summary>
		double globalChainage = 0.0;

		double east = 0.0;

		double north = 0.0;

		double elevation = 0.0;

		/// <summary>
		/// Stored in the measGauge and measCant columns under the same names.
		/// </summary>
		double measGauge = 0;

		double measCant = 0;

		/// <summary>
		/// Stored in the railInclinationLeft column, not under the field's own name.
		/// </summary>
		double leftInclination = 0;
		
		/// <summary>
		/// Stored in the railInclinationRight column.
		/// </summary>
		double rightInclination = 0;

		// The geodetic point type of the TREEPOINT
		RwPointType type;

		// The Trolley orientation
		TrolleyOrientation trolley;

		// The Trolley orientation as ID
		int trolleyOrientationId = 0;

		// The name of the point
		string name = "";

		// The unique code of the point
		string code = "";

		// A comment to the point
		string comment = "";

		// The name of the chord
		string chordName = "";

		// timestamp of the last change
		DateTime timestamp;

		#endregion Database values


		#region IToDB implementation

		/// <summary>
		/// Save the reg posit in the database
		/// </summary>
		/// <param name="position"></param>
		private void SaveRegPos(int position)
		{
			// The loop body runs at most once because of the break. If position already equals the
			// current sortorder, nothing is written.
			int oldPosition = this.sortorder;

			while (position != oldPosition)
			{
				// The field changes before the UPDATE runs, so it keeps the new position even if
				// the write throws.
				sortorder = position;
				var command = context.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + tablename + " SET sortorder = "
						+ sortorder.ToString()
						+ " WHERE "
						+ " id = "
						+ id.ToString();

					command.ExecuteNonQuery();
				}
				catch (Exception)
				{
					context.DbManager.RollBack = true;
					context.DbManager.Close();
					throw;
				}
				finally
				{
					if (command != null)
						command.Dispose();
				}

				context.DbManager.Close();
				break;
			}
		}

		#endregion IToDB implementation

		#region IDbObject

		/// <summary>
		/// Checks for equality of database records
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Only another StoredMeasurePoint can be equal, and only by id. No other field is
			// compared, so a point whose row changed still equals its stale copy.
			if (obj is StoredMeasurePoint x)
			{
				return x.Id == id;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Returns the id so that equal instances, which share an id, always share a hash code.
			return id;
		}


		public int Id => id;

		/// <summary>
		/// Sets the Sortorder
		/// </summary>
		/// <param name="position"></param>
		private void SetSortorder(int position)
		{
			this.sortorder = position;
		}

		/// <summary>
		/// Gets the sortorder for a new record
		/// </summary>
		/// <returns></returns>
		private int GetSortorder()
		{
			// Always 0, so Create stores every new row with sortorder 0.
			return 0;
		}

		/// <summary>
		/// Checks if the bit is set or not
		/// </summary>
		/// <param name="value"></param>
		/// <param name="bitNumber"></param>
		/// <returns></returns>
		private bool IsBitSet(int value, int bitNumber)
		{
			// Example: value 5 (binary 101) with bitNumber 2 gives 4 & 5 = 4, so true. With
			// bitNumber 1 it gives 2 & 5 = 0, so false. C# masks an int shift count to its low
			// five bits, so bitNumber 32 tests bit 0.
			return (value & (1 << bitNumber)) != 0;
		}


		/// <summary>
		/// Sets the bit accordimg to flag
		/// </summary>
		/// <param name="value"></param>
		/// <param name="flag"></param>
		/// <param name="bitNumber"></param>
		/// <returns></returns>
		private void SetBit(ref int value, bool flag, int bitNumber)
		{
			if (flag)
			{
				// Example: value 5 with bitNumber 1 becomes 5 | 2 = 7.
				value |= (1 << bitNumber);
			}
			else
			{
				// Example: value 5 with bitNumber 0 becomes 5 & ~1 = 4. Clearing a bit that is
				// already clear leaves value unchanged.
				value &= ~(1 << bitNumber);
			}
		}

		/// <summary>
		/// Reads a record from the database by its id
		/// </summary>
		/// <returns></returns>
		public static StoredMeasurePoint FindById(int id, DatabaseContext context, bool tracy)
		{
			StoredMeasurePoint result = null;

			// Ids of zero or below return null without opening the database.
			if (id <= 0)
				return null;

			DbCommand command = context.DbManager.Open(true);

			try
			{
				command.CommandText =
				"SELECT " + StoredMeasurePoint.GetSelectSql() +
				" FROM TrafoMeasurePoint WHERE id = " + id.ToString();

				// reading from the database
				using (DbDataReader reader = command.ExecuteReader())
				{
					// Only the first row is read. If the id matches no row, result stays null and
					// null is returned after the manager closes.
					if (reader.Read())
					{
						result = StoredMeasurePoint.FromReader(reader, context, tracy);
					}
				}
			}
			catch (Exception)
			{
				// something went wrong. Something is really
				// wrong with the database. Maybe it doesn't exist.
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
			finally
			{
				if (command != null)
					command.Dispose();
			}

			// Reached only on success; the error path has already closed the manager in the catch
			// before rethrowing.
			context.DbManager.Close();

			return result;
		}

		/// <summary>
		/// Returns the names of the columns in the database table.
		/// </summary>
		/// <returns></returns>
		public static string GetSelectSql()
		{
			// The column order here is a contract: FromReader reads by these positions 0 to 18,
			// and Create's VALUES list follows the same order with NULL for id. Adding or moving a
			// column means changing all three places.
			return	"id, jobId, name, code, comment, chordName, chainage, globalChainage, " +
					"east, north, elevation, measGauge, measCant, railInclinationLeft, railInclinationRight, " +
					"trolleyOrientation, pointtype, timestamp, sortorder";
		}

		/// <summary>
		/// Creates a treepoint from the database records
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public static StoredMeasurePoint FromReader(DbDataReader reader, DatabaseContext context, bool tracy)
		{
			if (reader != null)
			{
				// Positions follow GetSelectSql. The timestamp column is read as a 64-bit integer
				// and turned into a DateTime by TimestampConverter, the reverse of ToLongDB used
				// when writing. Enum.ToObject accepts any integer, including ones that name no
				// RwPointType member.
				return new StoredMeasurePoint(
					reader.GetInt32(0),         // id
					reader.GetInt32(1),         // jobId
					reader.GetString(2),        // name
					reader.GetString(3),        // code
					reader.GetString(4),        // comment
					reader.GetString(5),        // chord name
					reader.GetDouble(6),        // chainage
					reader.GetDouble(7),        // global chainage
					reader.GetDouble(8),        // east
					reader.GetDouble(9),        // north
					reader.GetDouble(10),       // elevation
					reader.GetDouble(11),       // measGauge
					reader.GetDouble(12),       // measCant
					reader.GetDouble(13),       // railInclinationLeft
					reader.GetDouble(14),       // railInclinationRight
					reader.GetInt32(15),        // trolley orientation
					(RwPointType)Enum.ToObject( // pointtype
						typeof(RwPointType),
						reader.GetInt32(16)),
					TimestampConverter.ConvertTimeStamp(reader.GetInt64(17)), // timestamp
					reader.GetInt32(18),      // sortorder
					context,                   // database context
					tracy                       // Initialized yet or not
				);
			}

			// A null reader yields null rather than an exception.
			return null;
		}

		#endregion IDbObject

		#region Constructors
		/// <summary>
		/// Fake initialization
		/// </summary>
		public StoredMeasurePoint(DatabaseContext parent, bool dummy) : base()
		{
			// Only the context is stored. Every other field keeps its default, so id stays 0 until
			// Init runs or the full constructor assigns it.
			this.context = parent;
		}


		/// <summary>
		/// Creates the object from a data reader
		/// </summary>
		/// <param name="name"></param>
		/// <param name="code"></param>
		/// <param name="comment"></param>
		/// <param name="chainage"></param>
		/// <param name="globalChainage"></param>
		/// <param name="east"></param>
		/// <param name="north"></param>
		/// <param name="elevation"></param>
		/// <param name="inclinationLeft"></param>
		/// <param name="inclinationRight"></param>
		public StoredMeasurePoint (
			int id,
			int jobId,
			string name,
			string code,
			string comment,
			string chordName,
			double chainage,
			double globalChainage,
			double east,
			double north,
			double elevation,
			double measGauge,
			double measCant,
			double inclinationLeft,
			double inclinationRight,
			int trolley,
			RwPointType type,
			DateTime timestamp,
			int sortorder,
			DatabaseContext pxref,
			bool tracy
		) : this(pxref, tracy)
		{
			// Fields are assigned directly rather than through the setters, so loading a row
			// causes no UPDATE. Name and code are taken as stored, without the validation Create
			// applies. Only the trolley orientation id is kept; the object itself is resolved
			// later by the TrolleyOrientation getter.
			SetSortorder(sortorder);
			this.id = id;
			this.name = name;
			this.code = code;
			this.comment = comment;
			this.chordName = chordName;
			this.chainage = chainage;
			this.globalChainage = globalChainage;
			this.east = east;
			this.north = north;
			this.elevation = elevation;
			this.measGauge = measGauge;
			this.measCant = measCant;
			this.rightInclination = inclinationRight;
			this.leftInclination = inclinationLeft;
			this.trolleyOrientationId = trolley;
			this.type = type;
			this.timestamp = timestamp;
		}
		#endregion CONSTRUKTOR

		#region Properties

		/// <summary>
		/// The name of the measure
		/// </summary>
		public override string Name
		{
			get => name;
			set
			{
				// avoid roundtrips
				if (value != name)
				{
					// The comparison above uses the raw incoming value, but the validated text is
					// stored. If the validator alters the text, setting the same raw value again
					// still differs and repeats the UPDATE.
					name = DataChecker.CreateValidPointName(value);


					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET name = @name "
							+ " WHERE "
							+ " id = "
							+ id.ToString();

						// Text columns are bound as SQLite parameters. Numeric, enum and timestamp
						// columns in the other setters are formatted straight into the SQL text.
						command.Parameters.Add(new SQLiteParameter("@name", name));

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				}
			}
		}

		/// <summary>
		/// The unique code of the point
		/// </summary>
		public override string Code
		{
			get => code;
			set
			{
				// avoid roundtrips
				if (value != code)
				{
					// Passed through DataChecker.CreateValidCode before storing, as Create does
					// for new rows.
					code = DataChecker.CreateValidCode(value);

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET code = @code "
							+ " WHERE "
							+ " id = "
							+ id.ToString();

						command.Parameters.Add(new SQLiteParameter("@code", this.code));

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				}
			}
		}

		/// <summary>
		/// Comments
		/// </summary>
		public override string Comment
		{
			get => comment;
			set
			{
				// avoid roundtrips
				if (value != comment)
				{
					// Stored as given, with no validation, unlike Name and Code. The field changes
					// before the write, so it keeps the new text even if the UPDATE fails.
					comment = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET comment = @comment "
							+ " WHERE "
							+ " id = "
							+ id.ToString();

						command.Parameters.Add(new SQLiteParameter("@comment", this.comment));

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the name of the chord
		/// </summary>
		public override string ChordName
		{
			get => chordName;
			set
			{
				// avoid roundtrips
				if (value != chordName)
				{
					// Stored as given, like Comment, and bound below through the @chordName
					// parameter.
					chordName = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET chordName = @chordName "
							+ " WHERE "
							+ " id = "
							+ id.ToString();

						command.Parameters.Add(new SQLiteParameter("@chordName", this.chordName));

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the chainage
		/// </summary>
		public override double Chainage
		{
			get => chainage;
			set
			{
				// Writes only when Values.IsEqual reports a difference, so assigning a value it
				// treats as equal changes neither the field nor the row.
				if (!Values.IsEqual(value, chainage))
				{
					chainage = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						// The number is formatted with context.NumberFormat because it becomes
						// part of the SQL text. A decimal comma there would split the value into
						// two items.
						command.CommandText =
							"UPDATE " + tablename + " SET chainage = "
							+ this.chainage.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the GLOBAL CHAINAGE in meter referenced to datum CH 0.0
		/// </summary>
		public override double GlobalChainage
		{
			get => globalChainage;
			set
			{
				if (!Values.IsEqual(value, globalChainage))
				{
					// Same pattern as Chainage: compare with Values.IsEqual, assign, then update
					// the one column.
					globalChainage = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET globalChainage = "
							+ this.globalChainage.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the the easting in xy Koordinatensystem in meter
		/// </summary>
		public override double East
		{
			get => east;
			set
			{
				if (!Values.IsEqual(value, east))
				{
					// Formatted with context.NumberFormat like the other numeric columns.
					east = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET east = "
							+ this.east.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the the northing in xy Koordinatensystem in meter
		/// </summary>
		public override double North
		{
			get => north;
			set
			{
				if (!Values.IsEqual(value, north))
				{
					// Written to the north column only; east and elevation keep their stored
					// values.
					north = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET north = "
							+ this.north.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the elevation in meter
		/// </summary>
		public override double Elevation
		{
			get => elevation;
			set
			{
				if (!Values.IsEqual(value, elevation))
				{
					// One UPDATE per changed coordinate, so setting east, north and elevation
					// costs three round trips.
					elevation = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET elevation = "
							+ this.elevation.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the railInclination considering left from the lontitudinal adjustment of the trolley
		/// </summary>
		public override double RailInclinationLeft
		{
			get => leftInclination;
			set
			{
				if (!Values.IsEqual(value, leftInclination))
				{
					// Written to railInclinationLeft, the column name GetSelectSql and FromReader
					// use for this field.
					leftInclination = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET railInclinationLeft = "
							+ this.leftInclination.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the railInclination considering right from the lontitudinal adjustment of the trolley
		/// </summary>
		public override double RailInclinationRight
		{
			get => rightInclination;
			set
			{
				if (!Values.IsEqual(value, rightInclination))
				{
					// Written to railInclinationRight.
					rightInclination = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET railInclinationRight = "
							+ this.rightInclination.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Measured gauge
		/// </summary>
		public override double MeasGauge
		{
			get => measGauge;
			set
			{
				if (!Values.IsEqual(value, measGauge))
				{
					// Assigned before the write, so after a failed UPDATE the field holds the new
					// gauge while the row may not.
					measGauge = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET measGauge = "
							+ this.measGauge.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Measured cant
		/// </summary>
		public override double MeasCant
		{
			get => measCant;
			set
			{
				if (!Values.IsEqual(value, measCant))
				{
					// Same compare, assign and update sequence as MeasGauge, applied to the
					// measCant column.
					measCant = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET measCant = "
							+ this.measCant.ToString(context.NumberFormat) + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// Returns the geodetic point type of the TREEPOINT
		/// </summary>
		public override RwPointType PointType
		{
			get => type;
			set
			{
				if (type != value)
				{
					// The exact enum comparison above decides whether a write happens. The value
					// is stored as its underlying integer, which FromReader turns back into
					// RwPointType.
					type = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET pointtype = "
							+ Convert.ToInt32(type).ToString() + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		/// <summary>
		/// The Orientation of the trolley
		/// </summary>
		public override TrolleyOrientation TrolleyOrientation
		{
			get
			{
				// Resolved lazily through context.Factory the first time it is read. An id of 0
				// means no orientation, so null is returned. If the factory returns null, the
				// lookup is tried again on the next read.
				if (trolley == null)
					if (trolleyOrientationId != 0)
						trolley = context.Factory.GetTrolleyOrientation(trolleyOrientationId);

				return trolley;
			}
			set
			{
				if (value != trolley)
				{
					// A value that does not implement IIdentifiable, null included, changes
					// neither field. The UPDATE below then rewrites the current
					// trolleyOrientationId.
					if (value is IIdentifiable dbo)
					{
						trolleyOrientationId = dbo.Id;
						trolley = value;
					}

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET trolleyOrientation = "
							+ trolleyOrientationId.ToString() + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}

		}

		/// <summary>
		/// The timestamp of the last change
		/// </summary>
		public override DateTime Timestamp
		{
			get => timestamp;
			set
			{
				if (value != timestamp)
				{
					// Compared exactly with !=, with no tolerance. ToLongDB turns the DateTime
					// into the integer that FromReader later reads back with GetInt64.
					timestamp = value;

					DbCommand command = context.DbManager.Open(true);

					try
					{
						command.CommandText =
							"UPDATE " + tablename + " SET timestamp = "
							+ TimestampConverter
								.ToLongDB(timestamp).ToString() + " WHERE "
							+ " id = "
							+ id.ToString();

						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
					finally
					{
						if (command != null)
							command.Dispose();
					}

					context.DbManager.Close();
				};
			}
		}

		#endregion Properties

		/// <summary>
		/// Creates a database record
		/// </summary>
		/// <param name="job"></param>
		private void Create(
			TrafoJob job,
			string name,
			string code,
			string comment,
			string chordName,
			double chainage,
			double globalChainage,
			double east,
			double north,
			double elevation,
			double measGauge,
			double measCant,
			double inclinationLeft,
			double inclinationRight,
			TrolleyOrientation trolley,
			RwPointType type,
			DateTime timestamp
		)
		{
			// Always 0, taken from GetSortorder.
			this.sortorder = GetSortorder();

			int jobId = 0;

			// A job that is not IIdentifiable, null included, is stored with jobId 0.
			if (job is IIdentifiable)
				jobId = (job as IIdentifiable).Id;

			// Reset first, so a trolley that is not IIdentifiable is stored as id 0 with no cached
			// object.
			trolleyOrientationId = 0;
			this.trolley = null;

			if (trolley is IIdentifiable trolleyOrientation)
			{
				trolleyOrientationId = trolleyOrientation.Id;
				this.trolley = trolley;
			}

			// Name and code go through the same validators as their setters before the field
			// copies are kept.
			this.name = DataChecker.CreateValidPointName(name);
			this.code = DataChecker.CreateValidCode(code);
			this.comment = comment;
			this.chordName = chordName;
			this.chainage = chainage;
			this.globalChainage = globalChainage;
			this.east = east;
			this.north = north;
			this.elevation = elevation;
			this.measGauge = measGauge;
			this.measCant = measCant;
			this.rightInclination = inclinationRight;
			this.leftInclination = inclinationLeft;
			this.type = type;
			this.timestamp = timestamp;

			DbCommand command = context.DbManager.Open(true);

			try
			{
				// The column list is GetSelectSql, so values must keep its order. NULL is passed
				// for id, which is then read back through LAST_INSERT_ROWID. Text goes through the
				// four parameters added below, and numbers are formatted with
				// context.NumberFormat.
				command.CommandText =
				"INSERT INTO " + tablename +
				" (" + GetSelectSql()
				+ ") VALUES(NULL, " + jobId.ToString()
				+ ", @name, @code, @comment, @chordName, " + chainage.ToString(context.NumberFormat)
				+ "," + globalChainage.ToString(context.NumberFormat)
				+ "," + east.ToString(context.NumberFormat)
				+ "," + north.ToString(context.NumberFormat)
				+ "," + elevation.ToString(context.NumberFormat)
				+ "," + measGauge.ToString(context.NumberFormat)
				+ "," + measCant.ToString(context.NumberFormat)
				+ "," + leftInclination.ToString(context.NumberFormat)
				+ "," + rightInclination.ToString(context.NumberFormat)
				+ "," + trolleyOrientationId.ToString()
				+ "," + Convert.ToInt32(type).ToString()
				+ "," + TimestampConverter.ToLongDB(timestamp).ToString()
				+ "," + sortorder.ToString()
				+ ");";

				command.Parameters.Add(new SQLiteParameter("@name", this.name));
				command.Parameters.Add(new SQLiteParameter("@code", this.code));
				command.Parameters.Add(new SQLiteParameter("@comment", this.comment));
				command.Parameters.Add(new SQLiteParameter("@chordName", this.chordName));

				// The id is read back only when the INSERT reports an affected row; otherwise id
				// keeps its previous value.
				if (command.ExecuteNonQuery() != 0)
				{
					// LAST_INSERT_ROWID refers to the last insert on this connection, so this
					// query reuses the same command straight after the INSERT.
					command.CommandText = "SELECT id from " + tablename + " WHERE " +"id = LAST_INSERT_ROWID()";

					// Convert.ToInt32 turns a null scalar into 0, so a failed lookup leaves the
					// point looking unsaved.
					id = Convert.ToInt32(command.ExecuteScalar());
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
				if (command != null)
					command.Dispose();
			}

			context.DbManager.Close();
		}

		#region From ITreePoint

		/// <summary>
		/// Inits the object
		/// </summary>
		/// <param name="job"></param>
		/// <param name="name"></param>
		/// <param name="code"></param>
		/// <param name="comment"></param>
		/// <param name="chainage"></param>
		/// <param name="globalChainage"></param>
		/// <param name="east"></param>
		/// <param name="north"></param>
		/// <param name="elevation"></param>
		/// <param name="inclinationLeft"></param>
		/// <param name="inclinationRight"></param>
		public override void Init(
			TrafoJob job,
			string name,
			string code,
			string comment,
			string chordName,
			double chainage,
			double globalChainage,
			double east,
			double north,
			double elevation,
			double measGauge,
			double measCant,
			double inclinationLeft,
			double inclinationRight,
			TrolleyOrientation trolley,
			RwPointType type,
			DateTime timestamp
		)
		{
			// Always inserts a new row. On an instance that already has a row, Init replaces id
			// with the new row's id rather than updating the old row.
			Create(
				job, name, code, comment, chordName, chainage, globalChainage,
				east, north, elevation,measGauge, measCant, inclinationLeft, inclinationRight,
				trolley, type, timestamp
			);
		}

		/// <summary>
		/// Deletes the point from the database
		/// </summary>
		public override void Delete()
		{
			// Points without a row (id 0 or below) are left alone, so calling Delete twice is
			// harmless.
			if (id > 0)
			{
				// The using block disposes the command before the manager is closed on the success
				// path; the catch closes the manager itself before rethrowing.
				using (DbCommand command = context.DbManager.Open(true))
				{
					command.CommandText = "DELETE FROM " + tablename + " WHERE id = " + id.ToString() + ";";

					try
					{
						command.ExecuteNonQuery();
					}
					catch (Exception)
					{
						context.DbManager.RollBack = true;
						context.DbManager.Close();
						throw;
					}
				}

				context.DbManager.Close();

				// Clearing id makes later Delete calls do nothing and makes Equals treat the point
				// as unsaved. The other fields keep their values.
				id = 0;
			}
		}

		#endregion


	}
}
