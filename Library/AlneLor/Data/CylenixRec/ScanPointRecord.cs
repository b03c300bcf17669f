/*
 * Keeps one scan point's survey values (name, grid coordinates, EDM distance, circle readings,
 * local coordinates and deltas) in memory and mirrors them to a database table. A record is loaded
 * by its PointID, built from given values without touching the database, or inserted as a new row
 * through the Init overloads, after which its id is the highest PointID in the table. Each
 * property setter that sees a changed value stores it in its field and then issues a single-column
 * UPDATE keyed on that id. All database work goes through the shared DatabaseContext. A command is
 * obtained from DbManager.Open(true), used and disposed, then DbManager.Close() is called.
 * tableName is set by the parameterless Init, which every constructor runs first, so every query
 * depends on that step.
 */
using AlneLor.TalvoDor;
using System.Data;

namespace AlneLor.Data.CylenixRec
{
    /// <summary>
    /// Builds on ScanPoint, whose m_-prefixed fields hold the measurement values; the fields
    /// declared here hold the id, name, grid coordinates, context and table name.
    /// </summary>
    class ScanPointRecord : ScanPoint
    {
        /// <summary>
        /// PointID of the backing row, used in the WHERE clause of every UPDATE; -1 until a row is
        /// loaded or inserted.
        /// </summary>
        protected int recordId;
        /// <summary>
        /// Shared context that supplies DbManager for commands and NumberFormat for writing doubles
        /// into SQL text.
        /// </summary>
        private DatabaseContext database;
        protected string pointName;
        protected double eastCoord;
        protected double northCoord;
        protected double elevationValue;
        /// <summary>
        /// Table that every query targets; the parameterless Init sets it to "ScanPoint" and
        /// nothing else here changes it.
        /// </summary>
        protected string tableName;

        /// <summary>
        /// Root of the constructor chain: stores the context and applies the defaults, including
        /// tableName, before any query can run.
        /// </summary>
        public ScanPointRecord(DatabaseContext cylenix)
        {
            database = cylenix;
            Init();
        }

        /// <summary>
        /// Chains to the context constructor first so tableName is set before the SELECT; if no row
        /// has this PointID, the defaults stay and Id remains -1.
        /// </summary>
        public ScanPointRecord(int pointID, DatabaseContext cylenix) : this(cylenix)
        {
            Init(pointID);
        }

        public ScanPointRecord(int pointID, string name, double east, double north, double elevation,
                                double edmDist, double horCircle, double vertCircle,
                                double localEast, double localNorth, double localElevation, double deltaLateral,
                                double deltaElevation, double deltaCant, DatabaseContext cylenix) : this(cylenix)
        {
            // Fields are assigned directly, so unlike the setters no row is written; pointID is
            // taken as given and later setters update whatever row carries it.
            recordId = pointID;
            pointName = name;
            eastCoord = east;
            northCoord = north;
            m_EdmDist = edmDist;
            elevationValue = elevation;
            m_HorCircle = horCircle;
            m_VertCircle = vertCircle;
            m_LocalEast = localEast;
            m_LocalNorth = localNorth;
            m_LocalElevation = localElevation;
            m_DeltaLateral = deltaLateral;
            m_DeltaElevation = deltaElevation;
            m_DeltaCant = deltaCant;
        }

        /// <summary>
        /// Loads the row with this PointID and reads only its first result row. Columns are read by
        /// position, 0 as the name and 1 to 12 as doubles in the order below, so the table's column
        /// layout must match that order.
        /// </summary>
        private void Init(int pointID)
        {
            // Open(true) hands back a command from the shared manager; the using block disposes
            // it, and DbManager.Close runs separately below.
            using (var command = database.DbManager.Open(true))
            {
                command.CommandText = $"SELECT * FROM {tableName} WHERE PointID = {pointID}";

                using (var reader = command.ExecuteReader())
                {
                    // When Read returns false no field is touched, so the record keeps its
                    // defaults and its -1 id.
                    if (reader.Read())
                    {
                        // The id comes from the argument, not from the row.
                        recordId = pointID;
                        pointName = reader.GetString(0);
                        eastCoord = reader.GetDouble(1);
                        northCoord = reader.GetDouble(2);
                        m_EdmDist = reader.GetDouble(3);
                        elevationValue = reader.GetDouble(4);
                        m_HorCircle = reader.GetDouble(5);
                        m_VertCircle = reader.GetDouble(6);
                        m_LocalEast = reader.GetDouble(7);
                        m_LocalNorth = reader.GetDouble(8);
                        m_LocalElevation = reader.GetDouble(9);
                        m_DeltaLateral = reader.GetDouble(10);
                        m_DeltaElevation = reader.GetDouble(11);
                        m_DeltaCant = reader.GetDouble(12);
                    }
                }
            }

            // Runs after the using block, so the command is already disposed when the manager is
            // closed.
            database.DbManager.Close();
        }

        /// <summary>
        /// Short form for points without local or delta values: forwards to the full overload with
        /// all six set to 0.
        /// </summary>
        public override void Init(Scan scan, string name, double east, double north, double elevation, double edmDist, double horCircle, double vertCircle)
        {
            Init(scan, name, east, north, elevation, edmDist, horCircle, vertCircle, 0, 0, 0, 0, 0, 0);
        }

        public override void Init(Scan scan, string name, double east, double north, double elevation, double edmDist, double horCircle, double vertCircle, double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant)
        {
            using (var command = database.DbManager.Open(true))
            {
                // A scan that is not a StoredScan is linked with scan ID 0.
                int scanID = 0;

                if (scan is StoredScan storedScan)
                    scanID = storedScan.ScanId;

                // Each double is turned into text with database.NumberFormat, so its written form
                // depends on that provider; scanID is an int and is inserted as is.
                command.CommandText = $"INSERT INTO {tableName} " +
                                      $"(SurveyControl_ScanID, Name, East, North, Elevation, EDMDist, HorCircle, VertCircle, LocalEast, LocalNorth, LocalElevation, DeltaLateral, DeltaElevation, DeltaCant) " +
                                      $"VALUES ({scanID}, @Name, {east.ToString(database.NumberFormat)}, {north.ToString(database.NumberFormat)}, {elevation.ToString(database.NumberFormat)}, {edmDist.ToString(database.NumberFormat)}, {horCircle.ToString(database.NumberFormat)}, {vertCircle.ToString(database.NumberFormat)}, {localEast.ToString(database.NumberFormat)}, {localNorth.ToString(database.NumberFormat)}, {localElevation.ToString(database.NumberFormat)}, {deltaLateral.ToString(database.NumberFormat)}, {deltaElevation.ToString(database.NumberFormat)}, {deltaCant.ToString(database.NumberFormat)})";

                // Only the name is bound as a parameter; every other value is already part of the
                // command text.
                command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("Name", name));
                
                // Fields change only when the INSERT reports an affected row; on 0 the object
                // keeps its previous values and id, which stays -1 for a fresh record.
                if (command.ExecuteNonQuery() != 0)
                {
                    // The same command is reused with new text to read back the highest PointID
                    // and take it as this row's id. For example, if rows 1 to 41 exist, the insert
                    // is followed by reading 42.
                    command.CommandText = $"SELECT PointID FROM {tableName} ORDER BY PointID DESC LIMIT 1";

                    // ExecuteScalar returns an object, so Convert.ToInt32 turns it into the id.
                    recordId = System.Convert.ToInt32(command.ExecuteScalar());
                    pointName = name;
                    m_HorCircle = horCircle;
                    m_VertCircle = vertCircle;
                    m_EdmDist = edmDist;
                    eastCoord = east;
                    northCoord = north;
                    elevationValue = elevation;
                    m_LocalEast = localEast;
                    m_LocalNorth = localNorth;
                    m_LocalElevation = localElevation;
                    m_DeltaLateral = deltaLateral;
                    m_DeltaElevation = deltaElevation;
                    m_DeltaCant = deltaCant;
                }
            }

            database.DbManager.Close();
        }

        /// <summary>
        /// Defaults: an empty name, 1e+08 in the coordinates, EDM distance and circle readings, and
        /// -1 as the id. Local and delta values are left as the base class holds them.
        /// </summary>
        private void Init()
        {
            pointName = "";
            eastCoord = 1e+08;
            northCoord = 1e+08;
            m_EdmDist = 1e+08;
            elevationValue = 1e+08;
            m_HorCircle = 1e+08;
            m_VertCircle = 1e+08;
            tableName = "ScanPoint";
            recordId = -1;
        }

        /// <summary>
        /// Strings are compared with !=, which is ordinal equality, so only a real change writes;
        /// the new name is bound as a parameter rather than placed in the text.
        /// </summary>
        public override string Name
        {
            get
            {
                return pointName;
            }
            set
            {
                if (value != pointName)
                {
                    // The field is assigned before the UPDATE, so the getter returns the new name
                    // whatever the write does.
                    pointName = value;

                    // Same sequence as the numeric setters: open, run one UPDATE keyed on
                    // recordId, dispose in finally, then close.
                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET Name = @Name " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("Name", pointName));

                        // The affected-row count is ignored; if no row carries recordId, the table
                        // is unchanged while the field keeps the new value.
                        dbCommand.ExecuteNonQuery();                        
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Doubles are compared through IsEqual rather than ==, so a value it treats as equal to
        /// the stored one causes no write.
        /// </summary>
        public override double HorCircle
        {
            get
            {
                return m_HorCircle;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_HorCircle))
                {
                    m_HorCircle = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        // The value is formatted with NumberFormat, just as in the INSERT, so a
                        // value written here reads back the same way.
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET HorCircle = {m_HorCircle.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The property is named VerCircle, but it is backed by m_VertCircle and writes the
        /// VertCircle column.
        /// </summary>
        public override double VerCircle
        {
            get
            {
                return m_VertCircle;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_VertCircle))
                {
                    m_VertCircle = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET VertCircle = {m_VertCircle.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Backed by m_EdmDist and written to the EDMDist column, the same column the INSERT fills
        /// from edmDist.
        /// </summary>
        public override double EdmDist
        {
            get
            {
                return m_EdmDist;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_EdmDist))
                {
                    m_EdmDist = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET EDMDist = {m_EdmDist.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Grid easting, held in eastCoord; like every setter, it writes only after IsEqual reports
        /// a change.
        /// </summary>
        public override double East
        {
            get
            {
                return eastCoord;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, eastCoord))
                {
                    eastCoord = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET East = {eastCoord.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Grid northing, held in northCoord and written to the North column.
        /// </summary>
        public override double North
        {
            get
            {
                return northCoord;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, northCoord))
                {
                    northCoord = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET North = {northCoord.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Held in elevationValue, which the parameterless Init sets to 1e+08 until a load or
        /// insert replaces it.
        /// </summary>
        public override double Elevation
        {
            get
            {
                return elevationValue;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, elevationValue))
                {
                    elevationValue = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET Elevation = {elevationValue.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The local coordinates and the deltas are 0 after the short Init overload, and after a
        /// load they hold whatever the row stored.
        /// </summary>
        public override double LocalEast
        {
            get
            {
                return m_LocalEast;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_LocalEast))
                {
                    m_LocalEast = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET LocalEast = {m_LocalEast.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Local northing; its UPDATE targets the LocalNorth column of the row with recordId.
        /// </summary>
        public override double LocalNorth
        {
            get
            {
                return m_LocalNorth;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_LocalNorth))
                {
                    m_LocalNorth = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET LocalNorth = {m_LocalNorth.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Local elevation; its UPDATE targets the LocalElevation column of the row with recordId.
        /// </summary>
        public override double LocalElevation
        {
            get
            {
                return m_LocalElevation;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_LocalElevation))
                {
                    m_LocalElevation = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET LocalElevation = {m_LocalElevation.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Backed by m_DeltaLateral and written to the DeltaLateral column, column 10 in the
        /// positional read.
        /// </summary>
        public override double DeltaLateral
        {
            get
            {
                return m_DeltaLateral;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_DeltaLateral))
                {
                    m_DeltaLateral = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET DeltaLateral = {m_DeltaLateral.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Backed by m_DeltaElevation and written to the DeltaElevation column, column 11 in the
        /// positional read.
        /// </summary>
        public override double DeltaElevation
        {
            get
            {
                return m_DeltaElevation;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_DeltaElevation))
                {
                    m_DeltaElevation = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET DeltaElevation = {m_DeltaElevation.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Backed by m_DeltaCant and written to the DeltaCant column, column 12 and the last one
        /// read by position.
        /// </summary>
        public override double DeltaCant
        {
            get
            {
                return m_DeltaCant;
            }
            set
            {
                if (!TalvoDor.Constants.Values.IsEqual(value, m_DeltaCant))
                {
                    m_DeltaCant = value;

                    var dbCommand = database.DbManager.Open(true);

                    try
                    {
                        dbCommand.CommandText = $"UPDATE {tableName} " +
                                                $"SET DeltaCant = {m_DeltaCant.ToString(database.NumberFormat)} " +
                                                $"WHERE PointID = {recordId}";

                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }

                    database.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Read-only; -1 for a record that was neither loaded nor inserted.
        /// </summary>
        public int Id
        {
            get
            {
                return recordId;
            }
        }

        /// <summary>
        /// True only for a positive id: the -1 default gives false, and so would a PointID of 0.
        /// </summary>
        public bool IsPersisted
        {
            get
            {
                return recordId > 0;
            }
        }
    }
}
