using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

using System.Data.SQLite;

using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;

#region Inner Classes

    /// <summary>
    /// A spline track that is stored in the database.
    /// </summary>
    class StoredSplineTrack : SplineTrack, IIdentifiable
    {

#region Private Variables

        private DatabaseContext context;
        private string tableName = StringTable.Get(192621);

#endregion Private Variables

#region Protected Variables

        /// <summary>
        /// The flag passed in when this instance was created...
        /// </summary>
        protected bool IsTemporary;

#endregion Protected Variables

#region Construtors

        /// <summary>
        /// Create an empty route segment
        /// </summary>
        public StoredSplineTrack(DatabaseContext database, bool isTemporary) 
        {
            context = database;
            IsTemporary = isTemporary;
        }
        

        /// <summary>
        /// Create a track from the values read from the database...
        /// </summary>
        public StoredSplineTrack(int trackId, string trackName, double distance, DateTime time, int trackType, int sourceId, int trackState, DatabaseContext database, bool isTemporary) : this(database, isTemporary)
        {
            id = trackId;
            name = trackName;
            timestamp = time;
            pointDistance = distance;
            state = trackState;
        }

#endregion Construtors

#region Member Variables

        private int id;
        private int state;
        private string name;
        private DateTime timestamp;
        private double pointDistance;

#endregion Member Variables

#region Track Properties

        /// <summary>
        /// Gets and sets the name of this road segment.
        /// </summary>
        public override string Name
        {
            get { return name; }

            set
            {
                //
                // Save to the database...
                if (name != value)
                {
                    name = DataChecker.CreateValidName(value);
                    DbCommand command = context.DbManager.Open(true);
                    try
                    {
                        command.CommandText = StringTable.Get(192614);
                        command.CommandText += tableName + StringTable.Get(192638);
                        command.CommandText += id.ToString();
                        // The name goes in as a parameter, while the id is appended to the SQL
                        // text directly.
                        command.Parameters.Add(new SQLiteParameter(StringTable.Get(192642), name));
                        command.ExecuteNonQuery();
                    }
                    finally { if (command != null) { command.Dispose(); } }
                    context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Gets and sets the Timestamp of this road segment.
        /// </summary>
        public override DateTime Timestamp
        {
            get { return timestamp; }
            set
            {
                //
                // Save to the database...
                if (value != timestamp)
                {
                    timestamp = value;
                    DbCommand command = context.DbManager.Open(true);
                    try
                    {
                        command.CommandText = StringTable.Get(192667);
                        command.CommandText += tableName + StringTable.Get(192659);
                        // The time is stored as the long value from TimestampConverter, which
                        // matches the GetInt64 read in FromReader.
                        command.CommandText += TimestampConverter.ToLongDB(timestamp).ToString();
                        command.CommandText += StringTable.Get(192680) + id.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally { if (command != null) { command.Dispose(); } }
                    context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Gets and sets the type of this track.
        /// </summary>
        internal override ToggleState TrackType
        {

            // Has no change check, so every assignment writes to the database, even when the type
            // has not changed.
            set
            {
                //
                // Save to the database...
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(192699);
                    command.CommandText += tableName + StringTable.Get(192691);
                    command.CommandText += Convert.ToInt32(value).ToString() + StringTable.Get(192712) + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
            }
        }
        
        /// <summary>
        /// The segment this is based on...
        /// </summary>
        internal override IIdentifiable Source
        {
            set 
            {
                // A null source is stored as id zero.
                int sourceId = 0;
                if (value != null)
                {
                    sourceId = value.Id;
                }
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(192731);
                    command.CommandText += tableName + StringTable.Get(192723);
                    command.CommandText += sourceId.ToString() + StringTable.Get(192744) + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
            }
        }

        /// <summary>
        /// The distance between the points in meters...
        /// </summary>
        public override double PointDistance
        {
            get { return pointDistance; }
            set
            {
                
                //
                // Save to the database...
                if (!Values.IsEqual(value, pointDistance))
                {
                    pointDistance = value;
                    DbCommand command = context.DbManager.Open(true);
                    try
                    {
                        command.CommandText = StringTable.Get(192763);
                        command.CommandText += tableName + StringTable.Get(192755);
                        // Formatted with the context's number format, so the decimal separator in
                        // the SQL text does not depend on the current culture.
                        command.CommandText += pointDistance.ToString(context.NumberFormat);
                        command.CommandText += StringTable.Get(193288) + id.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally { if (command != null) { command.Dispose(); } }
                    context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Returns the raw track for processing.
        /// </summary>
        /// <returns></returns>
        public override byte[] ReadRawTrack()
        {

            byte[] rawTrack = null;
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.Get(193307);
                command.CommandText += tableName + StringTable.Get(193323);
                command.CommandText += id.ToString();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // If more than one row matches, the last one read wins; when no rows match,
                    // the result is null.
                    while (reader.Read())
                    {
                        rawTrack = BlobReader.ReadBlob(reader);
                    }
                }
            }

            context.DbManager.Close();
            return rawTrack;

        }

        /// <summary>
        /// Writes the raw track to the database...
        /// </summary>
        public override void WriteRawTrack(byte[] rawTrack)
        {
            //
            // Save to the database...
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.Get(193342);
                command.CommandText += tableName + StringTable.Get(193334);
                command.CommandText += id.ToString();
                // Passed as a binary parameter, because raw bytes cannot be appended to the
                // command text.
                SQLiteParameter parameter = new SQLiteParameter(StringTable.Get(193372), DbType.Binary);
                parameter.Value = rawTrack;
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
            }

            context.DbManager.Close();

        }
        
        /// <summary>
        /// Create a new track and initialize it in the database...
        /// </summary>
        public override void Init(string trackName, double distance, DateTime time)
        {

            // Given the default track type and no source, which stores a source id of zero.
            InitTrack(trackName, distance, time, default(ToggleState), null);

        }

        /// <summary>
        /// Create a new track and initialize it in the database using copy from an existing track...
        /// </summary>
        internal override void Init(string trackName, double distance, DateTime time, ToggleState trackType, IIdentifiable source)
        {

            InitTrack(trackName, distance, time, trackType, source);

        }

        /// <summary>
        /// Create a new track and initialize it in the database using copy from an existing track...
        /// </summary>
        private void InitTrack(string trackName, double distance, DateTime time, ToggleState trackType, IIdentifiable source)
        {

            name = DataChecker.CreateValidName(trackName);
            timestamp = time;
            pointDistance = distance;
            int typeValue = (int)trackType;
            int sourceId = 0;
            if (source != null){ sourceId = source.Id;}
            // New tracks always start with state zero.
            state = 0;
            
            DbCommand command = context.DbManager.Open(true);

            try
            {
                command.CommandText = StringTable.Get(193366);
                command.CommandText += tableName + StringTable.Get(193385);
                command.CommandText += ColumnList();
                command.CommandText += StringTable.Get(193383);
                command.CommandText += pointDistance.ToString(context.NumberFormat) + StringTable.Get(193392);
                command.CommandText += TimestampConverter.ToLongDB(timestamp).ToString() + StringTable.Get(193392);
                command.CommandText += typeValue.ToString() + StringTable.Get(193392);
                command.CommandText += sourceId.ToString() + StringTable.Get(193392);
                command.CommandText += state.ToString() + StringTable.Get(193422);
                command.Parameters.Add(new SQLiteParameter(StringTable.Get(193415), name));
                // The new id is read back only when the insert reported a changed row; otherwise
                // id stays at its earlier value, which is zero for a new instance.
                if (command.ExecuteNonQuery() != 0)
                {
                    command.CommandText = StringTable.Get(193409);
                    command.CommandText += tableName + StringTable.Get(193451);
                    // The insert and this id query run on the same open command, so the id comes
                    // back before the manager is closed.
                    id = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            finally { if (command != null) { command.Dispose(); } }
            context.DbManager.Close();
            
        }

        /// <summary>
        /// Delete this from the database...
        /// </summary>
        internal override void Delete()
        {

            // This loop runs at most once; it acts as a guarded block that is skipped when the
            // track has no positive id. Setting id to zero afterwards makes a second Delete do
            // nothing.
            while (id > 0)
            {
                using (DbCommand command = context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(193448);
                    command.CommandText += tableName + StringTable.Get(193467);
                    command.CommandText += id.ToString() + StringTable.Get(193456);
                    command.ExecuteNonQuery();
                }
                context.DbManager.Close();
                id = 0;
            }

        }

#endregion Track Properties

#region Public Methods

        /// <summary>
        /// Gets the Unique Id of this track.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// Is this equal to the input?
        /// </summary>
        public override bool Equals(object other)
        {
            // Equality uses only the id, so two unsaved tracks with id zero compare equal.
            // GetHashCode is not overridden in this class.
            StoredSplineTrack track = other as StoredSplineTrack;
            if (track != null)
            {
                return id == track.Id;
            }

            return false;
        }

#endregion Public Methods

#region Static Methods

        /// <summary>
        /// Gets the track with the given id from the database...
        /// </summary>
        public static StoredSplineTrack FindById(int trackId, DatabaseContext database, bool isTemporary)
        {
            StoredSplineTrack track = null;
            // This loop runs at most once and ends at the break; ids of zero or less skip the
            // query and return null.
            while (trackId > 0)
            {
                DbCommand command = database.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(193485);
                    command.CommandText += ColumnList() + StringTable.Get(193477);
                    command.CommandText += trackId.ToString();
                    try
                    {
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                track = FromReader(reader, database, isTemporary);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // On a failed read the rollback flag is set and the manager is closed
                        // before rethrowing, so the normal Close after the block is never reached
                        // on this path.
                        database.DbManager.RollBack = true;
                        database.DbManager.Close();
                        throw;
                    }
                }
                finally { if (command != null) { command.Dispose(); } }
                database.DbManager.Close();
                break;
            }
            return track;
        }


        /// <summary>
        /// Gets the tracks of the given parent and type from the database...
        /// </summary>
        internal static List<StoredSplineTrack> ListByParentAndKind(ToggleState kind, int parentId, DatabaseContext database ,bool isTemporary)
        {
            List<StoredSplineTrack> tracks = new List<StoredSplineTrack>();
            // This loop also runs at most once; a negative parentId returns an empty list without
            // touching the database.
            while (parentId >= 0)
            {
                using (DbCommand command = database.DbManager.Open(true))
                {
                    command.CommandText = StringTable.Get(193516);
                    command.CommandText += ColumnList() + StringTable.Get(193508);
                    command.CommandText += parentId.ToString() + StringTable.Get(193035);
                    command.CommandText += Convert.ToInt32(kind).ToString();
                    try
                    {
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                tracks.Add(FromReader(reader, database ,isTemporary));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        database.DbManager.RollBack = true;
                        database.DbManager.Close();
                        throw;
                    }
                }
                database.DbManager.Close();
                break;
            }
            return tracks;
        }

        /// <summary>
        /// Gets the road segment from a DataReader...  The reader must select fields in the
        /// correct order...
        /// </summary>
        public static StoredSplineTrack FromReader(DbDataReader reader, DatabaseContext database, bool isTemporary)
        {
            // Column order is fixed: id, name, point distance, timestamp as a 64-bit value, type,
            // source and state. The select text from ColumnList must return them in exactly this
            // order. A null reader gives null.
            if (reader != null)
            {
                //
                // Selects must be in this order...
                return new StoredSplineTrack(reader.GetInt32(0), reader.GetString(1), reader.GetDouble(2),
                    TimestampConverter.ConvertTimeStamp(reader.GetInt64(3)),
                    reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6), database, isTemporary);
            }
            return null;
        }

        /// <summary>
        /// Deletes a road segment given it's segment id...
        /// </summary>
        public static void DeleteById(int trackId, DatabaseContext database)
        {
            // Deletion goes through FindById, so an id with no matching row deletes nothing.
            while (trackId > 0)
            {
                StoredSplineTrack track =null;
                if (trackId > 0)
                {
                    track = FindById(trackId, database, false);
                }
                if (track != null)
                {
                    track.Delete();
                }
                break;
            }
        }

        /// <summary>
        /// Load up the select data fields...
        /// </summary>
        public static string ColumnList()
        {
            string columns = StringTable.Get(193024);
            return columns;
        }

#endregion Static Methods

    }








    /// <summary>
    /// This class implements the CTrackFilter
    /// </summary>
    class ValueRangeFilter: ValueFilter, IDescribed
    {
        private string fieldName;

        /// <summary>
        /// Constructor to initialize this...
        /// </summary>
        public ValueRangeFilter()
        {
            
            fieldName = "";
        }

        /// <summary>
        /// The Start Value of this...
        /// </summary>
        public override double StartValue 
        {
            get { return m_StartValue; }
            set { m_StartValue = value; }
        }

        /// <summary>
        /// The End Value of this...
        /// </summary>
        public override double EndValue
        {
            get { return m_EndValue; }
            set { m_EndValue = value; }
        }

        /// <summary>
        /// The text values of this filter...
        /// </summary>
        public string Description
        {
            get 
            {
                string text = "";

                // A NaN bound is left out. With both bounds NaN the text is empty; with only one,
                // no joining text is added.
                if (!Values.IsNan(m_StartValue))
                {
                    // The values are written with the current culture's default ToString, not a
                    // fixed format.
                    text = text + StringTable.Get(193066) + fieldName + StringTable.Get(193064) + m_StartValue.ToString();
                }
                if (!Values.IsNan(m_EndValue))
                {
                    if (text.Length > 0) { text += StringTable.Get(193061); }
                    text = text + StringTable.Get(193066) + fieldName + StringTable.Get(193087) + m_EndValue.ToString();
                }

                return text;
            }
        }
        
    }








    /// <summary>
    /// This class implements the CTrackVerticalAlignment
    /// </summary>
    class StoredVerticalAlignment : VerticalAlignment
    {
        /// <summary>
        /// The ID of this allignment
        /// </summary>
        protected int RecordId;

        /// <summary>
        /// The Parent ID of this allignment
        /// </summary>
        protected int ParentRecordId;

        /// <summary>
        /// The name of the database table for this set of elements...
        /// </summary>
        protected string TableName;

        /// <summary>
        /// Counts the number of items in the current elements...
        /// </summary>
        protected int CachedElementCount;

        /// <summary>
        /// Ids of the elements...
        /// </summary>
        protected int[] ElementIndices;

        /// <summary>
        /// Our parent object...
        /// </summary>
        private DatabaseContext context;

        /// <summary>
        /// The flag passed on to the alignments and elements created from this one...
        /// </summary>
        protected bool IsNew;

        /// <summary>
        /// Was this read from a GVP?
        /// </summary>
        protected bool IsFromGvp;

        /// <summary>
        /// The stored bit mask of this alignment...
        /// </summary>
        protected int Flags;

        /// <summary>
        /// Creates an instance of this object
        /// </summary>
        public StoredVerticalAlignment(bool isNew, DatabaseContext database)
        {
            context = database;
            // ResetDefaults runs before IsNew is set, so the table name and a cached count of
            // minus one are in place before any load.
            ResetDefaults();
            IsNew = isNew;
        }

        /// <summary>
        /// Initialize this...
        /// </summary>
        public StoredVerticalAlignment(int alignmentId, bool isNew, DatabaseContext database) : this(isNew, database)
        {
            LoadFromDatabase(alignmentId);
        }

        /// <summary>
        /// Used to return an instance from a query of the database...
        /// </summary>
        public StoredVerticalAlignment(int alignmentId, string alignmentName, int parentId, int flags, bool isNew, DatabaseContext database): this(isNew, database)
        {
            RecordId = alignmentId;
            ParentRecordId = parentId;
            m_Name = alignmentName;
            // Sets both the checked and from-GVP fields from the stored mask, keeping the raw mask
            // as well.
            ApplyFlags(flags);
        }

        /// <summary>
        /// Reloads the ids of the elements...
        /// </summary>
        public void Refresh()
        {
            LoadElementIndices();
        }

        /// <summary>
        /// Initializes the class values to the default ones...
        /// </summary>
        public void ResetDefaults()
        {
            RecordId = 0;
            ParentRecordId = 0;
            m_Name = "";
            m_Checked = true;
            IsFromGvp = false;
            Flags = 0;
            CachedElementCount = -1;
            ElementIndices = null;
            TableName = StringTable.Get(193084);
        }

        /// <summary>
        /// Reads this alignment from the database.
        /// </summary>
        private void LoadFromDatabase(int alignmentId)
        {
            DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.Get(193078);
                command.CommandText += TableName + StringTable.Get(193115);
                command.CommandText += alignmentId.ToString() + StringTable.Get(193134);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // When no row is found, the defaults from ResetDefaults stay, with RecordId
                    // zero, so IsPersisted is false.
                    if (reader.Read())
                    {
                        RecordId = alignmentId;
                        m_Name = reader.GetString(0);
                        ParentRecordId = reader.GetInt32(1);
                        ApplyFlags(reader.GetInt32(2));
                    }
                }
            }
            finally { if (command != null) { command.Dispose(); } }
            context.DbManager.Close();
        }

        /// <summary>
        /// Initialize this...
        /// </summary>
        public override void Init(string name)
        {
            Create(name, true, false, null);
        }

        /// <summary>
        /// Initialize this...
        /// </summary>
        public override void Init(string name, bool checkedOk, VerticalAlignment parent)
        {
            Create(name, checkedOk, false, parent);
        }

        /// <summary>
        /// Initializes this...
        /// </summary>
        public override void Init(string name, VerticalAlignment parent)
        {
            Create(name, true, false,parent);
        }

        /// <summary>
        /// Initialize this...
        /// </summary>
        private void Create(string name, bool checkedOk, bool fromGvp, VerticalAlignment parent)
        {
            DbCommand command = context.DbManager.Open(true);
            try
            {
                ParentRecordId = 0;
                if (parent != null)
                {
                    // A parent that is not a StoredVerticalAlignment leaves the parent id at zero,
                    // which means no parent.
                    if (parent is StoredVerticalAlignment)
                    {
                        ParentRecordId = ((StoredVerticalAlignment)parent).Key;
                    }
                }
                m_Checked = checkedOk;
                IsFromGvp = fromGvp;
                Flags = BuildFlags();
                command.CommandText = StringTable.Get(193131);
                command.CommandText += TableName + StringTable.Get(193150);
                command.CommandText += ParentRecordId.ToString() + StringTable.Get(193174);
                command.CommandText += Flags.ToString() + StringTable.Get(193172);
                m_Name = DataChecker.CreateValidName(name);
                command.Parameters.Add(new SQLiteParameter(StringTable.Get(193170), m_Name));
                // As with tracks, RecordId is filled in only when the insert changed a row; if
                // not, it stays zero and IsPersisted reports false.
                if (command.ExecuteNonQuery() != 0)
                {
                    command.CommandText = StringTable.Get(193196);
                    command.CommandText += TableName + StringTable.Get(193206);
                    RecordId = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            finally{if (command != null) { command.Dispose(); } }
            context.DbManager.Close();
        }

        /// <summary>
        /// Gets and sets the name of this vertical alignment
        /// </summary>
        public override string Name
        {
            get { return m_Name; }
            set
            {
                if (value != m_Name)
                {
                    m_Name = DataChecker.CreateValidName(value);
                    DbCommand command = context.DbManager.Open(true);
                    try
                    {
                        command.CommandText = StringTable.Get(193203);
                        command.CommandText += TableName + StringTable.Get(193227);
                        command.CommandText += RecordId.ToString();
                        command.Parameters.Add(new SQLiteParameter(StringTable.Get(193261), m_Name));
                        command.ExecuteNonQuery();
                    }
                    finally { if (command != null) { command.Dispose(); } }
                    context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Gets and sets the checked flag of this vertical alignment
        /// </summary>
        public override bool CheckedOk
        {
            get { return m_Checked; }
            set
            {
                bool newValue = value;
                if (newValue != m_Checked)
                {
                    m_Checked = value;
                    // The change goes through StoredFlags, which writes to the database only when
                    // the whole mask differs.
                    StoredFlags = BuildFlags();
                }
            }
        }

        /// <summary>
        /// Gets and sets whether this vertical alignment came from a GVP
        /// </summary>
        public override bool FromGVP
        {
            get { return IsFromGvp; }
            set
            {
                bool newValue = value;
                if (newValue != IsFromGvp)
                {
                    IsFromGvp = value;
                    StoredFlags = BuildFlags();
                }
            }
        }

        /// <summary>
        /// The first bit stores the Checkok and the second stores the FromGVP...
        /// </summary>
        private int StoredFlags
        {
            get { return Flags; }
            set 
            { 
                int newValue = value;
                if(newValue != Flags)
                {
                    Flags = value;
                    DbCommand command = context.DbManager.Open(true);
                    try
                    {
                        command.CommandText = StringTable.Get(193255);
                        command.CommandText += TableName + StringTable.Get(193279);
                        command.CommandText += Flags.ToString() + StringTable.Get(193268);
                        command.CommandText += RecordId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally { if (command != null) { command.Dispose(); } }
                    context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Deletes this...
        /// </summary>
        public override void Delete()
        {
            // Runs at most once. The three statements run in order using the same id, and RecordId
            // is cleared only after all of them have run, so an exception part way through leaves
            // the id set.
            while (RecordId != 0)
            {
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(193799);
                    command.CommandText += RecordId.ToString() + StringTable.Get(193835);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.Get(193832);
                    command.CommandText += RecordId.ToString() + StringTable.Get(193835);
                    command.ExecuteNonQuery();
                    command.CommandText = StringTable.Get(193863);
                    command.CommandText += RecordId.ToString();
                    command.ExecuteNonQuery();
                    RecordId = 0;
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
                break;
            }
        }

        /// <summary>
        /// Gets the track that this vertical alignment is derived from...
        /// </summary>
        public override VerticalAlignment Parent
        {
            get
            {
                VerticalAlignment parent;
                if (HasParent)
                {
                    // Reads the parent fresh from the database on every call. A parent id with no
                    // matching row gives null.
                    parent = new StoredVerticalAlignment(ParentRecordId, IsNew, context);
                    if (((StoredVerticalAlignment)parent).IsPersisted)
                    {
                        return parent;
                    }
                }
                return null;
            }
        }
        
        /// <summary>
        /// Gets the count of the number of elements in the element array.
        /// </summary>
        public override int ElementCount
        {
            get
            {
                CountElements();
                return CachedElementCount;
            }
        }

        /// <summary>
        /// Gets the element at a certain index...
        /// </summary>
        public override VerticalAlignmentElement GetElementAt(int index)
        {
            // Each call to Elements runs a new query, so this fetches the whole list up to twice
            // for a single element. A negative index is not checked and would throw.
            if (index < Elements.Count)
            {
                return Elements[index];
            }
            return null;
        }

        /// <summary>
        /// Gets the elements of this alignment from the database...
        /// </summary>
        public override List<VerticalAlignmentElement> Elements
        {
            get
            {
                //
                // Use em...
                VerticalAlignmentElement element;
                List<VerticalAlignmentElement> elements = new List<VerticalAlignmentElement>();
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(193915);
                    command.CommandText += RecordId.ToString() + StringTable.Get(194040);
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns seven and eight hold the rounding enums as integers; the
                            // remaining columns are read by fixed position, as the element
                            // constructor expects.
                            VertAlignRoundingType roundingType = ((VertAlignRoundingType)Enum.ToObject(typeof(VertAlignRoundingType), reader.GetInt32(7)));
                            VertAlignRoundingMethod roundingMethod = ((VertAlignRoundingMethod)Enum.ToObject(typeof(VertAlignRoundingMethod), reader.GetInt32(8)));
                            element = new StoredVerticalAlignment2(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), roundingType, roundingMethod, reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14), IsNew, context);
                            elements.Add(element);
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
                return elements;
            }
        }

        /// <summary>
        /// Clears this of elements...
        /// </summary>
        public override void ClearElements()
        {
            //
            // Use em...
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.Get(193544);
                command.CommandText += RecordId.ToString() + StringTable.Get(193575);
                command.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }

        /// <summary>
        /// Deletes to the end...
        /// </summary>
        public override void DeleteToEnd(VerticalAlignmentElement start)
        {
            StoredVerticalAlignment2 element = start as StoredVerticalAlignment2;
            if (element != null)
            {
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.Get(193573);
                    command.CommandText += RecordId.ToString() + StringTable.Get(193604);
                    // Uses the element's Order value as the cut-off point. A start element that is
                    // not a stored element is ignored.
                    command.CommandText += element.Order.ToString();
                    command.ExecuteNonQuery();
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
            }
        }

        /// <summary>
        /// Gets the count of the number of elements in the element array.
        /// </summary>
        private int CountElements()
        {
            DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.Get(193623);
                command.CommandText += RecordId.ToString() + StringTable.Get(193677);
                CachedElementCount = Convert.ToInt32(command.ExecuteScalar());
            }
            finally { if (command != null) { command.Dispose(); } }
            context.DbManager.Close();
            return CachedElementCount;
        }

        /// <summary>
        /// This gets all the ids of the elements for this alignment...
        /// </summary>
        private void LoadElementIndices()
        {
            // Cleared first so that an alignment with no elements ends up with a null array rather
            // than ids left over from an earlier load.
            ElementIndices = null;
            CountElements();
            if (CachedElementCount > 0)
            {
                DbCommand command = context.DbManager.Open(true);
                ElementIndices = new int[CachedElementCount];
                try
                {
                    command.CommandText = StringTable.Get(193675);
                    command.CommandText += RecordId.ToString() + StringTable.Get(193703);
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Stops at whichever comes first, the end of the rows or the cached count,
                        // so a row added between the count query and this read can never overflow
                        // the array.
                        for (int index = 0; (reader.Read() && (index < CachedElementCount)); index++)
                        {
                            ElementIndices[index] = Convert.ToInt32(reader[StringTable.Get(193720)]);
                        }
                    }
                }
                finally { if (command != null) { command.Dispose(); } }
                context.DbManager.Close();
            }
        }

        /// <summary>
        /// This sets some of the passed in variables...
        /// </summary>
        private void ApplyFlags(int flags)
        {
            m_Checked = IsBitSet(flags, 0);
            IsFromGvp = IsBitSet(flags, 1);
            Flags = flags;
        }

        /// <summary>
        /// This sets the Bit mask...
        /// </summary>
        private int BuildFlags()
        {
            int flags = 0;
            SetBit(ref flags, m_Checked, 0);
            SetBit(ref flags, IsFromGvp, 1);
            return flags;
        }

        /// <summary>
        /// This reads a bit from the input...
        /// </summary>
        private bool IsBitSet(int flags, int bit)
        {
            // Bit 0 holds checked and bit 1 holds from-GVP. For example, a mask of 3 means both
            // are set, and a mask of 2 means only from-GVP is set.
            return (flags & (1 << bit)) != 0;
        }

        /// <summary>
        /// This sets the value on the input...
        /// </summary>
        private void SetBit(ref int flags, bool isSet, int bit)
        {
            if (isSet)
            {
                flags |= (1 << bit);
            }
            else
            {
                // Clearing a bit keeps any other bits in the mask. BuildFlags, however, starts
                // from zero, so only bits 0 and 1 survive a rebuild.
                flags &= ~(1 << bit);
            }
        }

        /// <summary>
        /// Gets the id of this alignment.
        /// </summary>
        public int Key
        {
            get { return RecordId; }
        }

        /// <summary>
        /// Does this have a valid ID???
        /// </summary>
        public bool IsPersisted
        {
            get { return RecordId > 0; }    
        }

        /// <summary>
        /// Gets if this object has a parent.
        /// </summary>
        public override bool HasParent
        {
            get { return ParentRecordId > 0; }
        }

        /// <summary>
        /// Is this a Parent of the input?
        /// </summary>
        public override bool IsParent(VerticalAlignment other)
        {
            // Matches only when the other alignment's parent id equals this one's id; an unsaved
            // alignment with id zero matches every alignment that has no parent.
            return ((other is StoredVerticalAlignment) && (((StoredVerticalAlignment)other).ParentKey == RecordId));
        }

        /// <summary>
        /// Serializes the track as a GVP
        /// </summary>
        public override string ToString()
        {
            // The name and each element's text are each followed by the same separator.
            string text = StringTable.Get(193717) + m_Name + StringTable.Get(193742);
            List<VerticalAlignmentElement> elements = Elements;
            foreach (VerticalAlignmentElement element in elements)
            {
                text += element.ToString() + StringTable.Get(193742);
            }
            return text;
        }

        /// <summary>
        /// Gets the id of the parent alignment.
        /// </summary>
        public int ParentKey
        {
            get { return ParentRecordId; }
        }

        /// <summary>
        /// Just returns the id hash for better performance...
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is the id, so it agrees with Equals. It changes when the id is assigned on
            // create or cleared on delete, so an entry must not be kept in a hashed collection
            // across those calls.
            return RecordId;
        }

        /// <summary>
        /// Is this equal to the input?
        /// </summary>
        public override bool Equals(object other)
        {
            StoredVerticalAlignment alignment = other as StoredVerticalAlignment;
            if (alignment != null)
            {
                return RecordId == alignment.Key;
            }

            return false;
        }
    }

#endregion Inner Classes
