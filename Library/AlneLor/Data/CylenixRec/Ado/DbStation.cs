/*
 * Maps one row of the SQLite rec_station table onto a Station object and keeps the row and the
 * object in step. Getters return cached fields. Each setter first records a statement that writes
 * the old value back onto the undo stack, then updates the field and writes that column for the
 * row's id. A new row comes from Init through Save, which inserts and reads back
 * last_insert_rowid; existing rows are built by FindById, FindByRowId or FindByName through
 * FromDataReader. Measure points, backsights and measure lines are queried from dimension views
 * keyed by the station id, and each query opens a command from the shared DbManager, disposes it
 * and then calls Close.
 */
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;
using AlneLor.Undo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace AlneLor.Data.CylenixRec.Ado
{
    /// <summary>
    /// Station backed by one rec_station row: every column is held in a field so reads need no
    /// query, while setters write through at once; equality and the hash code follow the database
    /// id.
    /// </summary>
    public class DbStation : Station, IJobIdentity, IIdentifiable
    {
        #region Private Fields

        /// <summary>
        /// Context shared by every query here, supplying the DbManager that opens and closes
        /// commands, the NumberFormat used for numeric literals and the Factory used to load
        /// weather.
        /// </summary>
        private DatabaseContext m_Dbc;
        /// <summary>
        /// Row id of rec_station: -1 after Reset, set from last_insert_rowid by Save or from the
        /// reader when loaded, and 0 after Delete; every update statement uses it in its where
        /// clause.
        /// </summary>
        private int m_Id;
        private int m_JobId;
        /// <summary>
        /// Cached count of measure lines; -1 means not yet queried, so MeasureLineCount queries
        /// only while it is negative and a count of 0 stays cached.
        /// </summary>
        private int m_MeasureLineCount;
        /// <summary>
        /// Value of the weather_id column; the Weather getter loads an object only when it is
        /// greater than 0, and Save writes 0 when no identifiable weather is given.
        /// </summary>
        private int m_WeatherId;
        /// <summary>
        /// Stored in the MeasureLinesCount column at ordinal 17 of DbQueryOrder; Save always writes
        /// 0 here.
        /// </summary>
        private int m_Reserved;
        /// <summary>
        /// Bit field stored in the ResecTypeMap column; bit 0 mirrors m_ImportChanges.
        /// </summary>
        private int m_ImportMap;
        /// <summary>
        /// Measure line names ordered by their number column; null until GetMeasureLineNames fills
        /// it, and it stays null when the count is 0.
        /// </summary>
        private string[] m_MeasureLines;
        protected string m_StationCode;
        protected double m_InstrHeight;
        protected double m_ScaleFactor;
        protected double _ProjectionScale;
        protected double m_HzOrientVal;
        protected double m_RawElevation;
        protected bool m_ElevComp;
        protected ScaleFactorType m_ScaleType;
        protected ResectionType m_ResecType;
        protected DateTime m_Timestamp;
        protected bool m_Deleted;
        private bool m_ImportChanges;
        protected string m_Name;
        protected double m_East;
        /// <summary>
        /// Weather object cached by the first getter call that finds a positive m_WeatherId; the
        /// setter also replaces it.
        /// </summary>
        private Weather m_StationWeather;
        protected double m_North;
        protected double m_Elevation;
        /// <summary>
        /// Set to true by the constructor; when true each setter pushes an inverse statement, and
        /// the flag is handed to the records built by the list getters.
        /// </summary>
        protected bool m_UndoNeeded;
        /// <summary>
        /// Collects the inverse statements of setter calls; UndoContainer hands it out and puts a
        /// fresh stack in its place.
        /// </summary>
        protected DbUndoStack m_UndoStack;
        /// <summary>
        /// Timestamp column name used by Delete and ImportMapSave, while the Date setter and Save
        /// write the literal tms column.
        /// </summary>
        private string m_Tsname = TimestampConverter.ColumnName;

        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor that every other constructor chains to, so Reset runs first and every
        /// field starts from its default before any loaded values overwrite it.
        /// </summary>
        internal DbStation(DatabaseContext dbc)
        {
            m_Dbc = dbc;

            Reset();

            m_UndoNeeded = true;
            // The undo stack works on the same DbManager as this station's own commands.
            m_UndoStack = new DbUndoStack(m_Dbc.DbManager);
        }

        /// <summary>
        /// Builds a station from values read out of rec_station; m_MeasureLineCount and
        /// m_MeasureLines keep their Reset values, so measure lines are loaded only on first use.
        /// </summary>
        internal DbStation(int id,
            int jobId,
            string name,
            string code,
            DateTime timestamp,
            double instrumentHeight,
            double scaleFactor,
            ScaleFactorType scaleFactorType,
            double projectionScale,
            double hzOrientVal,
            double east,
            double north,
            double elevation,
            double rawElevation,
            bool elevComp,
            ResectionType resecType,
            int weatherId,
            int reserved,
            bool deleted,
            int importMap,
            DatabaseContext dbc) : this(dbc)
        {
            m_Id = id;
            m_JobId = jobId;
            m_Timestamp = timestamp;
            m_Name = name;
            m_StationCode = code;
            m_InstrHeight = instrumentHeight;
            m_ResecType = resecType;
            m_ElevComp = elevComp;
            m_ScaleType = scaleFactorType;
            m_ScaleFactor = scaleFactor;
            m_HzOrientVal = hzOrientVal;
            m_East = east;
            m_North = north;
            m_Elevation = elevation;
            m_RawElevation = rawElevation;
            m_WeatherId = weatherId;
            m_Reserved = reserved;
            m_Deleted = deleted;
            _ProjectionScale = projectionScale;

            // Stores the raw map and sets m_ImportChanges from its bit 0; for example an import
            // map of 5 gives ImportChanges true.
            ImportMapFromDataValue(importMap);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets ids and m_MeasureLineCount to -1, coordinates, heights, orientation and scale
        /// factor to 1e8, the projection scale to 1 and both enums to their first-listed defaults;
        /// IsValid stays false until an id above 0 is assigned.
        /// </summary>
        private void Reset()
        {
            m_Id = -1;
            m_JobId = -1;
            m_WeatherId = -1;
            m_MeasureLineCount = -1;
            m_MeasureLines = null;
            m_East = 1e8;
            m_North = 1e8;
            m_Elevation = 1e8;
            m_Name = "";
            m_StationCode = "";
            m_ScaleFactor = 1e8;
            _ProjectionScale = 1;
            m_ScaleType = ScaleFactorType.FIXED;
            m_ResecType = ResectionType.STANDARD;
            m_InstrHeight = 1e8;
            m_HzOrientVal = 1e8;
            m_ElevComp = false;
            m_Timestamp = TimestampConverter.DefaultDateTime;
            m_ImportChanges = false;
            m_ImportMap = 0;
        }

        #endregion

        #region Public methods and properties

        #region Main

        /// <summary>
        /// Creates a new database row for this station: fields are set here first, and Save then
        /// inserts the row and reassigns them only when the insert reports an affected row.
        /// </summary>
        public override bool Init(Job job,
            string name,
            string code,
            DateTime timeStamp,
            double instrHeight,
            ResectionType resecType,
            bool elevComputed,
            ScaleFactorType scaleType,
            double scaleFactor,
            double projectionScale,
            double hzOrientVal,
            double east,
            double north,
            double elevation,
            double rawElevation,
            Weather weather,
            bool deleted)
        {
            m_Timestamp = timeStamp;
            m_Name = name;
            m_StationCode = code;
            m_InstrHeight = instrHeight;
            m_HzOrientVal = hzOrientVal;
            m_ResecType = resecType;
            m_ElevComp = elevComputed;
            m_ScaleType = scaleType;
            m_ScaleFactor = scaleFactor;
            m_East = east;
            m_North = north;
            m_Elevation = elevation;
            m_RawElevation = rawElevation;
            m_Deleted = deleted;
            _ProjectionScale = projectionScale;

            // Save's return value is not checked, and Init reports true whether or not a row was
            // inserted.
            Save(job, timeStamp, name, code, instrHeight, resecType, elevComputed, scaleType,
                scaleFactor, projectionScale, hzOrientVal, east, north, elevation, rawElevation,
                weather, deleted);

            return true;
        }

        /// <summary>
        /// Each set first checks for a change, then pushes an undo update bound to the old name,
        /// assigns the field and runs the same update bound to the new name.
        /// </summary>
        public override string StationName
        {
            get { return m_Name; }
            set
            {
                // A null value throws before anything is recorded or written, because Equals is
                // called on it.
                if (!value.Equals(m_Name))
                {
                    if (m_UndoNeeded)
                    {
                        // For id 5 the text becomes "update rec_station set nam=:nam where id =
                        // 5", and the parameter carries the old name, so replaying it restores the
                        // previous value.
                        m_UndoStack.PushBack(string.Format("update rec_station set {0}=:{0} " +
                            "where id = {1}", "nam", m_Id), new SQLiteParameter("nam", m_Name));
                    }

                    m_Name = value;

                    // The command must be disposed before Close is called on the manager; the same
                    // Open, dispose, Close order is used by every write in this class.
                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = string.Format("update rec_station set {0}=:{0} " +
                            "where id = {1}", "nam", m_Id);
                        // The name goes in as a bound parameter and not as text spliced into the
                        // statement.
                        dbc.Parameters.Add(new SQLiteParameter("nam", m_Name));
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern as StationName, but for the cod column bound through the :cod parameter.
        /// </summary>
        public override string StationCode
        {
            get { return m_StationCode; }
            set
            {
                if (!value.Equals(m_StationCode))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(string.Format("update rec_station set {0}=:{0} " +
                            "where id = {1}", "cod", m_Id), new SQLiteParameter("cod", m_StationCode));
                    }

                    m_StationCode = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = string.Format("update rec_station set {0}=:{0} " +
                            "where id = {1}", "cod", m_Id);
                        dbc.Parameters.Add(new SQLiteParameter("cod", m_StationCode));
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Numeric setters splice the value in as a literal formatted with the context's
        /// NumberFormat; with a dot as separator, id 7 and an old height of 1.5 give the undo text
        /// "update rec_station set instrument_height=1.5 where id = 7".
        /// </summary>
        public override double InstrumentHeight
        {
            get { return m_InstrHeight; }
            set
            {
                // Values.IsEqual decides whether anything changes; when it reports equal, neither
                // the undo stack nor the database is touched.
                if (!Values.IsEqual(value, m_InstrHeight))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set instrument_height=" + m_InstrHeight.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_InstrHeight = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set instrument_height=" +
                            m_InstrHeight.ToString(m_Dbc.NumberFormat) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same write-through and undo pattern for the scale_factor column.
        /// </summary>
        public override double ScaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                if (!Values.IsEqual(value, m_ScaleFactor))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set scale_factor=" + m_ScaleFactor.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_ScaleFactor = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set scale_factor=" +
                            m_ScaleFactor.ToString(m_Dbc.NumberFormat) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern for projection_scale; after Reset this field is 1, unlike the other numeric
        /// fields.
        /// </summary>
        public override double ProjectionScale
        {
            get { return _ProjectionScale; }
            set
            {
                if (!Values.IsEqual(value, _ProjectionScale))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set projection_scale=" + _ProjectionScale.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    _ProjectionScale = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set projection_scale=" +
                            _ProjectionScale.ToString(m_Dbc.NumberFormat) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern for the hz_orientation column.
        /// </summary>
        public override double HzOrientation
        {
            get { return m_HzOrientVal; }
            set
            {
                if (!Values.IsEqual(value, m_HzOrientVal))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set hz_orientation=" + m_HzOrientVal.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_HzOrientVal = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set hz_orientation=" +
                            m_HzOrientVal.ToString(m_Dbc.NumberFormat) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern for the e column.
        /// </summary>
        public override double East
        {
            get { return m_East; }
            set
            {
                if (!Values.IsEqual(value, m_East))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set e=" + m_East.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_East = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set e=" + m_East.ToString(m_Dbc.NumberFormat) +
                            " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern for the n column.
        /// </summary>
        public override double North
        {
            get { return m_North; }
            set
            {
                if (!Values.IsEqual(value, m_North))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set n=" + m_North.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_North = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set n=" + m_North.ToString(m_Dbc.NumberFormat) +
                            " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Writes only the h column; RawElevation, by contrast, sets both raw_elevation and h to
        /// the same value.
        /// </summary>
        public override double Elevation
        {
            get { return m_Elevation; }
            set
            {
                if (!Values.IsEqual(value, m_Elevation))
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set h=" + m_Elevation.ToString(m_Dbc.NumberFormat)
                            + " where id = " + m_Id);
                    }

                    m_Elevation = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set h=" + m_Elevation.ToString(m_Dbc.NumberFormat) +
                            " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The bool is stored as 0 or 1 through Convert.ToInt32, both in the undo text and in the
        /// update.
        /// </summary>
        public override bool ElevComp
        {
            get { return m_ElevComp; }
            set
            {
                if (value != m_ElevComp)
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set elevation_compensation=" + Convert.ToInt32(m_ElevComp)
                            + " where id = " + m_Id);
                    }

                    m_ElevComp = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set elevation_compensation=" +
                            Convert.ToInt32(m_ElevComp) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The enum goes to scale_type as its underlying integer, so renumbering ScaleFactorType
        /// would change what stored rows mean.
        /// </summary>
        public override ScaleFactorType ScaleType
        {
            get { return m_ScaleType; }
            set
            {
                if (value != m_ScaleType)
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack("update rec_station set scale_type=" + Convert.ToInt32(m_ScaleType)
                            + " where id = " + m_Id);
                    }

                    m_ScaleType = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set scale_type=" +
                            Convert.ToInt32(m_ScaleType) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The enum goes to resec_type as its underlying integer, the same way ScaleType is stored.
        /// </summary>
        public override ResectionType ResecType
        {
            get { return m_ResecType; }
            set
            {
                if (value != m_ResecType)
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack("update rec_station set resec_type=" + Convert.ToInt32(m_ResecType)
                            + " where id = " + m_Id);
                    }

                    m_ResecType = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set resec_type=" +
                            Convert.ToInt32(m_ResecType) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Only flips the deleted flag of the row; BackSights, LineMeasurePoints and
        /// MeasureLineCount filter their rows on deleted flags of their own tables.
        /// </summary>
        public override bool Deleted
        {
            get { return m_Deleted; }
            set
            {
                if (value != m_Deleted)
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack("update rec_station set deleted=" + Convert.ToInt32(m_Deleted)
                            + " where id = " + m_Id);
                    }

                    m_Deleted = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set deleted=" +
                            Convert.ToInt32(m_Deleted) + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// The ToDB string is spliced into the statement as is, so it must already be a literal
        /// SQLite accepts; the undo text uses the same conversion of the old timestamp.
        /// </summary>
        public override DateTime Date
        {
            get { return m_Timestamp; }
            set
            {
                if (m_Timestamp != value)
                {
                    if (m_UndoNeeded)
                    {
                        m_UndoStack.PushBack(
                            "update rec_station set tms=" + TimestampConverter.ToDB(m_Timestamp)
                            + " where id = " + m_Id);
                    }

                    m_Timestamp = value;
                    string tms = TimestampConverter.ToDB(m_Timestamp);

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set tms=" + tms +
                            " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Inserts a new rec_station row whose values follow DbQueryOrder one for one: NULL for id
        /// so SQLite assigns the rowid, then job id, the bound name and code, the timestamp and the
        /// remaining columns in order.
        /// </summary>
        private bool Save(Job job,
            DateTime timestamp,
            string name,
            string code,
            double instrHeight,
            ResectionType resecType,
            bool elevComputed,
            ScaleFactorType scaleFactorType,
            double scaleFactor,
            double projectionScale,
            double hzOrientVal,
            double east,
            double north,
            double elevation,
            double rawElevation,
            Weather weather,
            bool deleted)
        {
            bool ret = true;

            // Both are reset before the insert, so a new row always starts with 0 in
            // MeasureLinesCount and ResecTypeMap; m_ImportChanges itself is not reset here.
            m_Reserved = 0;
            m_ImportMap = 0;

            int weatherId = 0;
            // A null weather, or one that does not implement IIdentifiable, leaves weatherId at 0,
            // which the Weather getter treats as no weather.
            IIdentifiable identifiableWeather = weather as IIdentifiable;
            if (identifiableWeather != null)
            {
                weatherId = identifiableWeather.Id;
            }

            int loadedJobId;
            // Only a MeasurementJob supplies a database id; any other job, including null, stores
            // job_id 0.
            if (job is MeasurementJob)
            {
                loadedJobId = (job as MeasurementJob).DbId;
            }
            else
            {
                loadedJobId = 0;
            }

            DbCommand dbc = m_Dbc.DbManager.Open(true);

            try
            {
                string tms = TimestampConverter.ToDB(timestamp);

                // Numbers use NumberFormat, and bools and enums become integers, so the column
                // order here must match DbQueryOrder exactly.
                dbc.CommandText = "insert into rec_station (" + DbQueryOrder() + ") values (NULL," + loadedJobId.ToString() + ",:nam,:cod"
                    + "," + tms + "," + instrHeight.ToString(m_Dbc.NumberFormat)
                    + "," + scaleFactor.ToString(m_Dbc.NumberFormat) + "," + Convert.ToInt32(scaleFactorType).ToString()
                    + "," + projectionScale.ToString(m_Dbc.NumberFormat) + "," + hzOrientVal.ToString(m_Dbc.NumberFormat)
                    + "," + east.ToString(m_Dbc.NumberFormat) + "," + north.ToString(m_Dbc.NumberFormat)
                    + "," + elevation.ToString(m_Dbc.NumberFormat) + "," + rawElevation.ToString(m_Dbc.NumberFormat)
                    + "," + Convert.ToInt32(elevComputed).ToString() + "," + Convert.ToInt32(resecType).ToString()
                    + "," + weatherId.ToString() + "," + m_Reserved.ToString() + "," + Convert.ToInt32(deleted).ToString()
                    + "," + m_ImportMap.ToString() + ")";

                // The name and code are bound as parameters.
                dbc.Parameters.Add(new SQLiteParameter("nam", name));
                dbc.Parameters.Add(new SQLiteParameter("cod", code));

                // Fields are updated only when the insert affected a row; otherwise the object
                // keeps the values Init assigned and m_Id stays as it was.
                if (dbc.ExecuteNonQuery() != 0)
                {
                    // The same command, and therefore the same connection, reads last_insert_rowid
                    // so the id returned is the one just inserted.
                    dbc.CommandText = "select last_insert_rowid()";
                    m_Id = Convert.ToInt32(dbc.ExecuteScalar());
                    m_JobId = loadedJobId;
                    m_Name = name;
                    m_StationCode = code;
                    m_InstrHeight = instrHeight;
                    m_ScaleFactor = scaleFactor;
                    m_ScaleType = scaleFactorType;
                    m_HzOrientVal = hzOrientVal;
                    m_East = east;
                    m_North = north;
                    m_ResecType = resecType;
                    m_Elevation = elevation;
                    m_RawElevation = rawElevation;
                    m_WeatherId = weatherId;
                    m_ElevComp = elevComputed;
                    m_Deleted = deleted;
                    _ProjectionScale = projectionScale;
                }
            }
            finally
            {
                dbc?.Dispose();
            }

            m_Dbc.DbManager.Close();

            // ret is never changed, so Save returns true whenever it does not throw.
            return ret;
        }

        /// <summary>
		/// Gets the id in the db
		/// </summary>
		public int Id
        {
            // The rec_station rowid, as described for m_Id.
            get { return m_Id; }
        }

        /// <summary>
        /// Each read runs a fresh query joining instrument, backsight and dimension rows for this
        /// station; only pairs where both the backsight and the instrument row have deleted = 0 are
        /// returned.
        /// </summary>
        public override List<BackSight> BackSights
        {
            get
            {
                List<BackSight> retList = new List<BackSight>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = "select " + BackSightRecord.GetTableName() + ", bsid.number from rec_backsight_instrument bsi, "
                        + "rec_backsight bs, rec_backsight_instrument_dim_view bsid where bsi.station_id = " + m_Id + " and bsi.id = bsid.id and bsi.backsight_id = "
                        + "bs.id and bs.deleted = 0 and bsi.deleted = 0";

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // BackSightRecord reads the columns named by its GetTableName, and the
                            // extra bsid.number column follows them in the select list.
                            retList.Add(BackSightRecord.FromDataReader(dbReader, m_Dbc, m_UndoNeeded));
                        }
                    }
                }
                catch (Exception)
                {
                    // On any failure the manager is flagged to roll back and closed before the
                    // exception goes on, while the finally still disposes the command.
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Joins line measure points to their point measure line, whose station_id must match this
        /// station; only line measure points with deleted = 0 are kept.
        /// </summary>
        public override List<LineMeasurePoint> LineMeasurePoints
        {
            get
            {
                List<LineMeasurePoint> retList = new List<LineMeasurePoint>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = "select " + DbLinePoint.GetTableName() + ", lrd.number, plbd.number, snd.number "
                        + "from rec_measure_line_dim_view lrd, rec_point_measure_line_dim_view plbd, rec_sensor_number_dim_view snd, rec_line_measure_point_dim_view lmpd, "
                        + "rec_line_measure_point lmp, rec_point_measure_line pl, rec_measure_line l where lmp.point_measure_line_id = pl.id and "
                        + "pl.station_id = " + m_Id + " and lmp.deleted = 0 and lmp.id = lmpd.id and pl.id = plbd.id and lmp.beam_sensor_nr = snd.id and l.id = lrd.id";

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            retList.Add(DbLinePoint.ReadPoint(dbReader, m_Dbc, m_UndoNeeded));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Selects dimension view rows whose ids belong to topo points of this station; the query
        /// itself has no deleted filter.
        /// </summary>
        public override List<TopoMeasurePoint> TopoMeasurePoints
        {
            get
            {
                List<TopoMeasurePoint> retList = new List<TopoMeasurePoint>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = "select " + DbTopoPointRecord.GetTableName() + " from rec_measure_topo_point_dim_view tpd where id in (select id from "
                        + "rec_measure_topo_point where station_id = " + m_Id + ")";

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            retList.Add(DbTopoPointRecord.FromReader(dbReader, m_Dbc, m_UndoNeeded));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Reads sensor points directly from rec_measure_sensor_point; the constructor arguments
        /// follow the 17 select-list columns by ordinal 0 to 16.
        /// </summary>
        public override List<SensorMeasurePoint> SensorMeasurePoints
        {
            get
            {
                List<SensorMeasurePoint> retList = new List<SensorMeasurePoint>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = dbc.CommandText = "select id, network_name, net_station, height, " +
                        "deleted, ch1, ch2, ch3, ch4, ch5, ch6, ch7, auz, cal, meas, meas_stat, cal_stat from rec_measure_sensor_point where station_id = " + m_Id;

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            retList.Add(new DbSensorMeasurePoint(dbReader.GetInt32(0),
                                dbReader.GetString(1), dbReader.GetString(2), dbReader.GetString(3), Convert.ToBoolean(dbReader.GetInt32(4)),
                                dbReader.GetDouble(5), dbReader.GetDouble(6), dbReader.GetDouble(7),
                                dbReader.GetDouble(8), dbReader.GetDouble(9), dbReader.GetDouble(10),
                                dbReader.GetDouble(11), dbReader.GetInt32(12), dbReader.GetInt32(13),
                                dbReader.GetInt32(14), dbReader.GetInt32(15), dbReader.GetInt32(16), m_Dbc));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Only rows of rec_measure_point_dim_view with a non-null spoken_wkt are returned for this
        /// station.
        /// </summary>
        public override List<ControlMeasurePoint> ControlMeasurePoints
        {
            get
            {
                List<ControlMeasurePoint> retList = new List<ControlMeasurePoint>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = dbc.CommandText = "select id, resource_id, point_from, " +
                        "point_to, mirror_type, point_role_type, staff_type, from_code, to_code, target_code, tms, deleted, spoken_wkt, targ_e, targ_n, " +
                        "targ_h, targ_pez, targ_dez, staff_e, staff_n, staff_h, staff_dez, measure_wkt, ang_offset, cu_delta_d, cmore, emore, nmore, psmore, dzmore from " +
                         "rec_measure_point_dim_view where spoken_wkt is not null and station_id = " + m_Id;

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // Arguments are taken by ordinal and not in select-list order, so
                            // changing the column list means rechecking each ordinal passed to the
                            // DbControlMeasurePoint constructor.
                            retList.Add(new DbControlMeasurePoint(dbReader.GetInt32(0), dbReader.GetInt32(1), dbReader.GetInt32(24), dbReader.GetInt32(26), dbReader.GetInt32(27),
                                dbReader.GetInt32(25), dbReader.GetInt32(23), dbReader.GetString(2), dbReader.GetString(3), dbReader.GetString(4), Convert.ToDateTime(dbReader.GetString(5)),
                                Convert.ToBoolean(dbReader.GetInt32(6)), dbReader.GetDouble(7), dbReader.GetDouble(8), dbReader.GetDouble(9), dbReader.GetDouble(10), dbReader.GetDouble(11),
                                dbReader.GetDouble(12), dbReader.GetDouble(13), dbReader.GetDouble(14), dbReader.GetDouble(15), dbReader.GetDouble(18), dbReader.GetDouble(17), dbReader.GetDouble(16),
                                dbReader.GetDouble(19), dbReader.GetDouble(20), dbReader.GetDouble(21), dbReader.GetDouble(22), m_Dbc));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Deletes a station. Measure points are deleted too.
        /// </summary>
        public override void Delete()
        {
            // The using block disposes the command before the Close after it, keeping the same
            // dispose-then-close order as the other methods.
            using (DbCommand dbc = m_Dbc.DbManager.Open(true))
            {
                try
                {
                    // Dimension rows for backsight instruments go first because the subquery finds
                    // them through rec_backsight; deleting the backsights before this step would
                    // leave the join empty.
                    dbc.CommandText = "delete from rec_backsight_instrument_number_dim where id in (select bsid.id from rec_backsight_instrument_number_dim_view "
                        + "bsid, rec_backsight bsi, rec_backsight_instrument bsii where bsid.instrument = bsii.id and bsi.id = bsii.backsight_id and bsii.station_id = " + m_Id + ")";
                    dbc.ExecuteNonQuery();

                    // Backsights are found through rec_backsight_instrument rows that still
                    // reference this station.
                    dbc.CommandText = "delete from rec_backsight where id in (select backsight_id from rec_backsight_instrument where station_id = " +
                                               m_Id + ")";
                    dbc.ExecuteNonQuery();

                    // Removes dimension rows of this station's point measure lines; the
                    // rec_point_measure_line rows that the next step joins through stay in place.
                    dbc.CommandText = "delete from rec_point_measure_line_dim where id in (select id from rec_point_measure_line where station_id = " + m_Id + ")";
                    dbc.ExecuteNonQuery();

                    // Line measure point dimension rows are found through their point measure
                    // line's station_id.
                    dbc.CommandText = "delete from rec_line_measure_point_dim where id in (select lmp.id from rec_line_measure_point lmp, rec_point_measure_line pml where "
                        + "lmp.point_measure_line_id = pml.id and pml.station_id = " + m_Id + ")";
                    dbc.ExecuteNonQuery();

                    // Removes dimension rows of this station's topo points.
                    dbc.CommandText = "delete from rec_measure_topo_point_dim where id in (select id from rec_measure_topo_point where station_id = " + m_Id + ")";
                    dbc.ExecuteNonQuery();

                    // Measure points are not removed but marked deleted, detached by setting
                    // station_id to 0, and stamped with the current time in the timestamp column.
                    dbc.CommandText = "update rec_measure_point set deleted = 1, station_id = 0, "
                        + m_Tsname + "= " + DateTime.Now.ToDB() + " where station_id = " + m_Id;
                    dbc.ExecuteNonQuery();

                    // With the id at 0, IsValid turns false and later updates use where id = 0.
                    m_Id = 0;
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
            }

            m_Dbc.DbManager.Close();
        }

        /// <summary>
        /// Selects profile point dimension rows whose ids belong to this station's profile measure
        /// points; StoredMeasurePoint2 reads them column by column.
        /// </summary>
        public override List<ProfileMeasurePoint> ProfileMeasurePoints
        {
            get
            {
                List<ProfileMeasurePoint> retList = new List<ProfileMeasurePoint>();

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = dbc.CommandText = "select " + StoredMeasurePoint2.GetTableName() + " from "
                        + "rec_profile_measure_point_dim_view pmpd where id in (select id from rec_profile_measure_point where station_id = " + m_Id + ")";

                    using (DbDataReader dbReader = dbc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            retList.Add(StoredMeasurePoint2.ReadPoint(dbReader, m_Dbc, m_UndoNeeded));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();

                return retList;
            }
        }

        /// <summary>
        /// Counts once and caches; a result of 0 is cached too, because the query runs only while
        /// the field is negative.
        /// </summary>
        public override int MeasureLineCount
        {
            get
            {
                if (m_MeasureLineCount < 0) GetMeasureLineCount();

                return m_MeasureLineCount;
            }
        }

        /// <summary>
        /// Gets a measure line of this station by its index
        /// </summary>
        /// <param name="index">The index of the measure line</param>
        /// <returns>The requested measure line object</returns>
        public override PointMeasureLine GetMeasureLine(int index)
        {
            // Loads the names when they are missing; when the count is 0 they stay null and this
            // load repeats on every call.
            PointMeasureLine retMl = null;

            if (m_MeasureLines is null)
            {
                GetMeasureLineNames();
            }

            // Indices at or beyond the count give null, and so does a line without measure points,
            // which means MeasureLines can contain null entries.
            if (index < MeasureLineCount)
            {
                // The line is built from its name, the entry at that index in the number-ordered
                // array.
                StationMeasureLine ml = new StationMeasureLine(this, m_MeasureLines[index], m_Dbc);

                if (ml.HasMeasurePoints)
                {
                    return ml;
                }
            }

            return retMl;

        }

        /// <summary>
        /// Builds the line straight from the given name without consulting the cached names; null
        /// is returned when it has no measure points.
        /// </summary>
        public override PointMeasureLine GetMeasureLine(string lineName)
        {
            PointMeasureLine retMl = null;

            StationMeasureLine ml = new StationMeasureLine(this, lineName, m_Dbc);

            if (ml.HasMeasurePoints)
            {
                return ml;
            }

            return retMl;
        }

        /// <summary>
        /// Gets the assigned measure lines to this station
        /// </summary>
        /// <returns>The requested list of measure line objects</returns>
        public override List<PointMeasureLine> MeasureLines
        {
            // Calls GetMeasureLine for each index below the count; with a count of 0 the list is
            // empty.
            get
            {
                if (m_MeasureLines is null)
                {
                    GetMeasureLineNames();
                }

                List<PointMeasureLine> measureLines = new List<PointMeasureLine>();

                for (int i = 0; i < m_MeasureLineCount; i++)
                {
                    measureLines.Add(GetMeasureLine(i));
                }

                return measureLines;
            }
        }

        /// <summary>
        /// Gets the assigned measure lines to this station
        /// </summary>
        /// <returns>The requested list of measure line names</returns>
        public override List<string> MeasureLineNames
        {
            // Copies the cached names into a new list, so callers cannot change the cache through
            // it.
            get
            {
                if (m_MeasureLines is null)
                {
                    GetMeasureLineNames();
                }

                List<string> res = new List<string>();

                for (int i = 0; i < m_MeasureLineCount; i++)
                {
                    res.Add(m_MeasureLines[i]);
                }

                return res;
            }
        }

        /// <summary>
        /// Counts this station's point measure line dimension rows with deleted = 0
        /// (Convert.ToInt32(false) gives 0) and stores the result in m_MeasureLineCount as well as
        /// returning it.
        /// </summary>
        private int GetMeasureLineCount()
        {
            DbCommand dbc = m_Dbc.DbManager.Open(true);

            try
            {
                dbc.CommandText = "select count(*) from rec_point_measure_line_dim_view l where id in (select id from rec_point_measure_line where station_id = " +
                    m_Id + ") and deleted = " + Convert.ToInt32(false);

                using (DbDataReader dbReader = dbc.ExecuteReader())
                {
                    int cnt = 0;

                    // A "select count(*)" yields a single row, and its value is the number of
                    // lines.
                    while (dbReader.Read() == true)
                    {
                        // If no row came back, cnt stays 0.
                        cnt = Convert.ToInt32(dbReader[0]);
                    }

                    m_MeasureLineCount = cnt;
                }
            }
            finally
            {
                dbc?.Dispose();
            }

            m_Dbc.DbManager.Close();
            return m_MeasureLineCount;
        }

        /// <summary>
        /// Always recounts before reading, so the array size matches the current database state.
        /// </summary>
        private void GetMeasureLineNames()
        {

            DbStation station = this;

            station.m_MeasureLines = null;

            int cnt = GetMeasureLineCount();

            // With no lines the method returns early and leaves m_MeasureLines null.
            if (m_MeasureLineCount <= 0)
            {
                return;
            }

            station.m_MeasureLines = new string[m_MeasureLineCount];

            DbCommand dbc = m_Dbc.DbManager.Open(true);

            try
            {
                // Ordering by number fixes which name sits at which index for GetMeasureLine.
                dbc.CommandText = "select * from rec_point_measure_line_dim_view l where id in (select id from rec_point_measure_line where station_id = " +
                 m_Id + ") and deleted = " + Convert.ToInt32(false) + " order by l.number";

                using (DbDataReader dbReader = dbc.ExecuteReader())
                {
                    // The loop stops at whichever ends first, the rows or the array, so extra rows
                    // are ignored and missing rows leave null entries.
                    for (int i = 0; dbReader.Read() && i < m_MeasureLineCount; ++i)
                    {
                        m_MeasureLines[i] = Convert.ToString(dbReader["number"]);
                    }
                }
            }
            finally
            {
                dbc?.Dispose();
            }

            m_Dbc.DbManager.Close();
        }

        /// <summary>
        /// Lazy getter: with m_WeatherId at 0 or below it returns null, otherwise the object comes
        /// from the factory on first use and is cached.
        /// </summary>
        public override Weather Weather
        {
            get
            {
                if (m_StationWeather is null)
                {
                    if (m_WeatherId > 0)
                    {
                        m_StationWeather = m_Dbc.Factory.GetWeather(m_WeatherId);
                    }
                }

                return m_StationWeather;
            }
            set
            {
                // Only a DbWeather whose Id differs from the stored one is applied; null or other
                // Weather types are ignored without error.
                if (value is DbWeather weather && weather.Id != m_WeatherId)
                {
                    m_StationWeather = value;

                    if (m_UndoNeeded)
                    {
                        // The undo text restores the old weather_id column; the cached object is
                        // already replaced at this point.
                        m_UndoStack.PushBack("update rec_station set weather_id=" + m_WeatherId
                            + " where id = " + m_Id);
                    }

                    m_WeatherId = weather.Id;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set weather_id=" +
                            m_WeatherId + " where id = " + m_Id;
                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// True only once the row has an id above 0: false after Reset (-1) and after Delete (0).
        /// </summary>
        public bool IsValid
        {
            get { return m_Id > 0; }
        }

        /// <summary>
        /// Overridden equals instance member
        /// </summary>
        /// <param name="obj">The other object</param>
        /// <returns>True in case of a hit</returns>
        public override bool Equals(object obj)
        {
            // Compares ids only, so two stations that were never saved (both -1) count as equal.
            return obj is DbStation && ((DbStation)obj).Id == m_Id;
        }

        #endregion

        #region Undo

        /// <summary>
        /// Hands the current undo stack to the caller and starts a fresh one, so each read returns
        /// only the changes made since the previous read.
        /// </summary>
        public override IUndoContainer UndoContainer
        {
            get
            {
                DbUndoStack uc = m_UndoStack;

                m_UndoStack = new DbUndoStack(m_Dbc.DbManager);

                return uc;
            }
        }

        #endregion

        #region HashCode

        /// <summary>
        /// The job_id column: set by Save from MeasurementJob.DbId or 0, or loaded from the row.
        /// </summary>
        public int JobId
        {
            get { return m_JobId; }
        }

        /// <summary>
        /// Overridden get hashcode method
        /// </summary>
        /// <returns>The id hashcode</returns>
        public override int GetHashCode()
        {
            // Combines id and job id; for example id 5 and job id 2 give 5 * 29 + 2 = 147.
            return m_Id.GetHashCode() * 29 + m_JobId.GetHashCode();
        }

        #endregion

        #region Various Members

        /// <summary>
        /// Setting it writes the same value to raw_elevation and h in one update, and the undo text
        /// restores both old values together.
        /// </summary>
        public override double RawElevation
        {
            get { return m_RawElevation; }

            set
            {
                if (!Values.IsEqual(value, m_RawElevation))
                {
                    if (m_UndoNeeded)
                    {
                        // For old raw 10 and old h 12 the undo text sets raw_elevation=10 and
                        // h=12, so undoing brings back both columns, not just the one the setter
                        // was named for.
                        m_UndoStack.PushBack(
                            "update rec_station set raw_elevation=" + m_RawElevation.ToString(m_Dbc.NumberFormat) +
                            ",h=" + m_Elevation.ToString(m_Dbc.NumberFormat) +
                            " where id = " + m_Id);
                    }

                    // The cached elevation changes as well, so Elevation reports the new value
                    // right after this call.
                    m_Elevation = value;
                    m_RawElevation = value;

                    DbCommand dbc = m_Dbc.DbManager.Open(true);

                    try
                    {
                        dbc.CommandText = "update rec_station set raw_elevation=" +
                            m_RawElevation.ToString(m_Dbc.NumberFormat) +
                            ",h=" + m_Elevation.ToString(m_Dbc.NumberFormat) +
                            " where id = " + m_Id;

                        dbc.ExecuteNonQuery();
                    }
                    finally
                    {
                        dbc?.Dispose();
                    }

                    m_Dbc.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Alias of StationName, so it follows the same change check, undo and write path.
        /// </summary>
        public override string Name
        {
            get => StationName;
            set => StationName = value;
        }


        /// <summary>
        /// Checks measure, topo and sensor point tables in that order for rows of this station with
        /// deleted = 0, and stops at the first table with a match.
        /// </summary>
        public override bool ContainsMeasurePoints()
        {
            bool retVal = false;

            using (DbCommand dbc = m_Dbc.DbManager.Open(true))
            {
                try
                {
                    dbc.CommandText = "select count(*) from rec_measure_point " +
                        "where station_id = " + m_Id + " and deleted = 0";

                    // ExecuteScalar returns the single count value; any count above 0 answers the
                    // question.
                    retVal = Convert.ToInt32(dbc.ExecuteScalar()) > 0;

                    if (!retVal)
                    {
                        dbc.CommandText = "select count(*) from rec_measure_topo_point " +
                            "where station_id = " + m_Id + " and deleted = 0";

                        retVal = Convert.ToInt32(dbc.ExecuteScalar()) > 0;
                    }

                    if (!retVal)
                    {
                        dbc.CommandText = "select count(*) from rec_measure_sensor_point " +
                            "where station_id = " + m_Id + " and deleted = 0";

                        retVal = Convert.ToInt32(dbc.ExecuteScalar()) > 0;
                    }
                }
                catch (Exception)
                {
                    m_Dbc.DbManager.RollBack = true;
                    m_Dbc.DbManager.Close();

                    throw;
                }
            }

            m_Dbc.DbManager.Close();

            return retVal;
        }

        #endregion

        #region IStation Members

        /// <summary>
        /// Not stored for this station: the getter returns null and the setter throws
        /// NotSupportedException.
        /// </summary>
        public override Tribrach Tribrach
        {
            get { return null; }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same as Tribrach: null on read, NotSupportedException on write.
        /// </summary>
        public override Totalstation TotalStation
        {
            get { return null; }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The setter stores the flag, then rebuilds the map and saves it only when the rebuilt
        /// value differs from m_ImportMap.
        /// </summary>
        public override bool ImportChanges
        {
            get { return m_ImportChanges; }
            set
            {
                m_ImportChanges = value;
                ImportMapSave(ExportMapToDataValue());
            }
        }

        /// <summary>
        /// Splits a stored map: bit 0 becomes ImportChanges, and the whole value is kept as the
        /// current map.
        /// </summary>
        private void ImportMapFromDataValue(int value)
        {
            m_ImportChanges = GetBit(value, 0);
            m_ImportMap = value;
        }

        /// <summary>
        /// Builds the map from 0, so the result carries only bit 0: 1 when ImportChanges is true,
        /// otherwise 0.
        /// </summary>
        private int ExportMapToDataValue()
        {
            int retVal = 0;
            SetBit(ref retVal, m_ImportChanges, 0);

            return retVal;
        }

        /// <summary>
        /// Skips the write when nothing changed; otherwise it writes the map and the current time
        /// in one update, without pushing an undo entry.
        /// </summary>
        private void ImportMapSave(int value)
        {
            if (value != m_ImportMap)
            {
                m_ImportMap = value;

                DbCommand dbc = m_Dbc.DbManager.Open(true);

                try
                {
                    dbc.CommandText = "update rec_station set " + m_Tsname + "=" + DateTime.Now.ToDB() +
                                                    ",ResecTypeMap=" + m_ImportMap.ToString() + " where id = " + m_Id;
                    dbc.ExecuteNonQuery();
                }
                finally
                {
                    dbc?.Dispose();
                }

                m_Dbc.DbManager.Close();
            }
        }

        /// <summary>
        /// Tests one bit; for example value 5 at position 0 gives 5 &amp; 1 = 1, so true.
        /// </summary>
        private bool GetBit(int value, int pos)
        {
            return ((value & (1 << pos)) != 0);
        }

        /// <summary>
        /// Sets or clears one bit in place; value 4 with true at position 0 becomes 5, and 5 with
        /// false at position 0 becomes 4.
        /// </summary>
        private void SetBit(ref int value, bool bitvalue, int pos)
        {
            if (bitvalue)
            {
                value = value | (1 << pos);
            }
            else
            {
                value = value & (~(1 << pos));
            }
        }

        #endregion

        /// <summary>
        /// Column order shared by Save's insert values and FromDataReader's ordinals 0 to 19, so
        /// the three must change together.
        /// </summary>
        public static string DbQueryOrder()
        {
            return "id,job_id,nam,cod,tms,instrument_height,scale_factor,scale_type,projection_scale,hz_orientation,e,n,h,raw_elevation,elevation_compensation,"
                + "resec_type,weather_id,MeasureLinesCount,deleted,ResecTypeMap";
        }

        /// <summary>
        /// Loads one station by rowid; ids of 0 or below return null without any query.
        /// </summary>
        internal static DbStation FindById(int id, DatabaseContext dbc)
        {
            DbStation dbStation = null;
            if (id > 0)
            {
                DbCommand dbCmd = dbc.DbManager.Open(true);

                try
                {
                    // The select list is DbQueryOrder followed by id again, and FromDataReader
                    // reads ordinals 0 to 19.
                    dbCmd.CommandText = "select " + DbQueryOrder() + "," + "id" + " from rec_station where id = " + id.ToString();

                    using (DbDataReader dbReader = dbCmd.ExecuteReader())
                    {
                        // Only the first row is read; with no match the method returns null.
                        if (dbReader.Read())
                        {
                            dbStation = FromDataReader(dbReader, dbc);
                        }
                    }
                }
                catch (Exception)
                {
                    dbc.DbManager.RollBack = true;
                    dbc.DbManager.Close();

                    throw;
                }
                finally
                {
                    dbCmd?.Dispose();
                }

                dbc.DbManager.Close();
            }

            return dbStation;
        }

        /// <summary>
        /// Builds a station from the current row by ordinal in DbQueryOrder order, or returns null
        /// for a null reader.
        /// </summary>
        internal static DbStation FromDataReader(DbDataReader dbReader, DatabaseContext dbc)
        {
            // tms is read as a string and parsed with Convert.ToDateTime; Enum.ToObject accepts
            // stored integers even when they match no named member.
            return dbReader != null ? new DbStation(
                            dbReader.GetInt32(0),                               // id
                            dbReader.GetInt32(1),                               // job_id
                            dbReader.GetString(2),                              // nam
                            dbReader.GetString(3),                              // cod
                            Convert.ToDateTime(dbReader.GetString(4)),          // tms
                            dbReader.GetDouble(5),                              // instrument_height
                            dbReader.GetDouble(6),                              // scale_factor
                            (ScaleFactorType)Enum.ToObject(typeof(ScaleFactorType), dbReader.GetInt32(7)), // scale_type
                            dbReader.GetDouble(8),                              // projection_scale
                            dbReader.GetDouble(9),                              // hz_orientation
                            dbReader.GetDouble(10),                             // e
                            dbReader.GetDouble(11),                             // n
                            dbReader.GetDouble(12),                             // h
                            dbReader.GetDouble(13),                             // raw_elevation
                            Convert.ToBoolean(dbReader.GetInt32(14)),           // elevation_compensation
                            (ResectionType)Enum.ToObject(typeof(ResectionType), dbReader.GetInt32(15)), // resec_type
                            dbReader.GetInt32(16),                              // weather_id
                            dbReader.GetInt32(17),                              // reserved
                            Convert.ToBoolean(dbReader.GetInt32(18)),           // deleted
                            dbReader.GetInt32(19),                              // import map
                            dbc                                                 // dbc
                ) : null;
        }

        /// <summary>
        /// Finds the station id matching both the user and the name, then loads that row through
        /// FindByRowId.
        /// </summary>
        internal static DbStation FindByName(string name, string userName, DatabaseContext dbc)
        {
            int id = 0;
            DbCommand dbCmd = dbc.DbManager.Open(true);

            try
            {
                // The lookup filters on the sg_user column with userName and on the station's own
                // name in rec_station.
                dbCmd.CommandText = "select station_id from rec_station_name_app_dim_view where sg_user = :sg_user "
                    + "and station_id in (select id from rec_station where nam = :nam)";

                dbCmd.Parameters.Add(new SQLiteParameter("sg_user", userName));
                dbCmd.Parameters.Add(new SQLiteParameter("nam", name));

                // With no matching row ExecuteScalar returns null and Convert.ToInt32 gives 0,
                // which leads to a null result.
                id = Convert.ToInt32(dbCmd.ExecuteScalar());
            }
            finally
            {
                dbCmd?.Dispose();
            }

            dbc.DbManager.Close();

            // The first command is closed before FindByRowId opens its own, so the two lookups
            // never share an open command.
            return id > 0 ? FindByRowId(id, userName, dbc) : null;
        }

        /// <summary>
        /// Same load as FindById but without the positive-id check; userName is not used in the
        /// query.
        /// </summary>
        internal static DbStation FindByRowId(int id, string userName, DatabaseContext dbc)
        {
            DbStation dbStation = null;
            DbCommand dbCmd = dbc.DbManager.Open(true);

            try
            {
                dbCmd.CommandText = "select " + DbQueryOrder() + "," + "id" + " from rec_station where id = " + id.ToString();

                try
                {
                    using (DbDataReader dbReader = dbCmd.ExecuteReader())
                    {
                        if (dbReader.Read())
                        {
                            dbStation = FromDataReader(dbReader, dbc);
                        }
                    }
                }
                catch (Exception)
                {
                    dbc.DbManager.RollBack = true;
                    dbc.DbManager.Close();

                    throw;
                }
            }
            finally
            {
                dbCmd?.Dispose();
            }

            dbc.DbManager.Close();

            return dbStation;
        }

        #endregion
    }
}
