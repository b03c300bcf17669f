/// <summary>
/// Keeps one quality-report job's settings in memory and mirrors each change to a SQLite database
/// through the DbManager of a shared DatabaseContext. A job is created in one of two ways. LoadById
/// reads one row and passes it to FromDataReader and the full constructor. Otherwise the short
/// constructor is followed by Init, which writes a new row and takes the new id. Setters write only
/// when the value differs, opening and closing the DbManager around one command keyed by id. The
/// four report booleans share one integer of bit flags, and the linked tracks are held by id and
/// loaded on first read.
/// </summary>
internal class StoredPolishTravelChordJob : global::AlneLor.Data.QualityReport.PolishTravelChordJob, IIdentifiable
{
    /// <summary>
    /// Shared database access; each read and write here opens its DbManager, runs a command and
    /// closes the manager afterwards.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Passed unchanged to the track lookups, to record loading and to jobs built by
    /// FromDataReader.
    /// </summary>
    private bool loadOption;
    /// <summary>
    /// Row id: zero until InitCore or the loading constructor sets it, and reset to zero by Delete.
    /// Equality and hashing use only this value.
    /// </summary>
    private int id;
    /// <summary>
    /// Packed report booleans: bit 0 numerical, bit 1 graphical, bit 2 synthetic, bit 3 force
    /// recalculation.
    /// </summary>
    private int reportFlags;
    /// <summary>
    /// Ids of the linked tracks; zero means no link, and the track getters then return null without
    /// a lookup.
    /// </summary>
    private int referenceTrackId;
    private int measureTrackId;
    /// <summary>
    /// Cache filled on the first read of MeasureTrack while measureTrackId is non-zero.
    /// </summary>
    private global::AlneLor.Data.Common.SplineTrack measureTrack;
    private global::AlneLor.Data.Common.ReferenceTrack referenceTrack;
    private string name;
    private string line;
    private string section;
    private int trackNumber;
    private global::System.DateTime date;
    private double twistBase;
    private double designSpeed;
    private double startChainage;
    private double endChainage;
    private global::AlneLor.TrafoGridInterpolationMethod gridInterpolationMethod;
    private double chordLengthFwdHorizontal;
    private double chordLengthBwdHorizontal;
    private double chordLengthFwdVertical;
    private double chordLengthBwdVertical;
    private global::AlneLor.PolishTravelChordThresholdType thresholdType;
    private bool reportNumerical;
    private bool reportSynthetic;
    private bool reportGraphical;
    private bool forceRecalculation;
    /// <summary>
    /// Table name read from the string table and spliced into most statement texts of this class.
    /// </summary>
    private string tableName = StringTable.pao(15453);

    /// <summary>
    /// Leaves id at zero and all settings at their defaults, so ClearRecords and Delete do nothing
    /// until InitCore stores an id.
    /// </summary>
    internal StoredPolishTravelChordJob(DatabaseContext context, bool loadOption)
    {
        this.context = context;
        this.loadOption = loadOption;
    }

    /// <summary>
    /// Used by FromDataReader to rebuild a stored job. It assigns fields directly and decodes
    /// reportFlags through ApplyReportFlags, so nothing is written back to the database.
    /// </summary>
    internal StoredPolishTravelChordJob(int id, string name, string line, string section, int trackNumber, double chordLengthFwdHorizontal, double chordLengthBwdHorizontal,
        double chordLengthFwdVertical, double chordLengthBwdVertical, double twistBase, double designSpeed,
        global::AlneLor.PolishTravelChordThresholdType thresholdType, int referenceTrackId, int measureTrackId, global::System.DateTime date, double startChainage,
        double endChainage, global::AlneLor.TrafoGridInterpolationMethod gridInterpolationMethod, int reportFlags, DatabaseContext context, bool loadOption) : this(context, loadOption)
    {
        this.id = id;
        this.name = name;
        this.line = line;
        this.section = section;
        this.trackNumber = trackNumber;
        this.chordLengthFwdHorizontal = chordLengthFwdHorizontal;
        this.chordLengthBwdHorizontal = chordLengthBwdHorizontal;
        this.chordLengthFwdVertical = chordLengthFwdVertical;
        this.chordLengthBwdVertical = chordLengthBwdVertical;
        this.twistBase = twistBase;
        this.designSpeed = designSpeed;
        this.thresholdType = thresholdType;
        this.referenceTrackId = referenceTrackId;
        this.measureTrackId = measureTrackId;
        this.date = date;
        this.startChainage = startChainage;
        this.endChainage = endChainage;
        this.gridInterpolationMethod = gridInterpolationMethod;
        ApplyReportFlags(reportFlags);
    }

    public override string Name
    {
        get { return name; }
        set
        {
            if (value != name)
            {
                // The comparison above uses the raw value, but the field receives the result of
                // CreateValidName, so it can differ from what the caller assigned.
                name = global::AlneLor.Data.Helper.DataChecker.CreateValidName(value);
                // Open(true) returns the command to run; the finally block disposes it even if the
                // write throws, while the Close below runs only when no exception escapes.
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(15443)}{tableName}{StringTable.pao(15467)}{id}";
                    // The name goes in as a SQLite parameter rather than being spliced into the
                    // text, so quotes inside it need no escaping.
                    command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(15502), name));
                    command.ExecuteNonQuery();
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

    public override string Line
    {
        get { return line; }
        set
        {
            if (value != line)
            {
                // Same write pattern as Name, but the value is stored as given, with no
                // CreateValidName step.
                line = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(15495)}{tableName}{StringTable.pao(15519)}{id}";
                    command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(15522), line));
                    command.ExecuteNonQuery();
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

    public override string Section
    {
        get { return section; }
        set
        {
            if (value != section)
            {
                // Stored without cleaning, then passed as a parameter like Line.
                section = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(15547)}{tableName}{StringTable.pao(15539)}{id}";
                    command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(15574), section));
                    command.ExecuteNonQuery();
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

    public override int TrackNumber
    {
        get { return trackNumber; }
        set
        {
            if ((value) != (trackNumber))
            {
                trackNumber = value;
                var command = context.DbManager.Open(true);
                try
                {
                    // The integer is placed straight into the statement text with no parameter,
                    // since an int's ToString yields only digits and a sign.
                    command.CommandText =
                        $"{StringTable.pao(15599)}{tableName}{StringTable.pao(15591)}{trackNumber.ToString()}{StringTable.pao(15612)}{id}";
                    command.ExecuteNonQuery();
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

    public override double TwistBase
    {
        get { return twistBase; }
        set
        {
            // Doubles are compared with Values.IsEqual instead of !=, so a value that helper
            // treats as equal causes no write and keeps the old field.
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, twistBase))
            {
                twistBase = value;
                var command = context.DbManager.Open(true);
                try
                {
                    // The value is formatted with context.NumberFormat, so the written text
                    // follows the context's number format rather than the thread culture.
                    command.CommandText =
                        $"{StringTable.pao(16143)}{tableName}{StringTable.pao(16135)}{twistBase.ToString(context.NumberFormat)}{StringTable.pao(16156)}{id}";
                    command.ExecuteNonQuery();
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

    public override double DesignSpeed
    {
        get { return designSpeed; }
        set
        {
            // Same compare-then-write pattern as TwistBase, with its own string-table entries.
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, designSpeed))
            {
                designSpeed = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16175)}{tableName}{StringTable.pao(16167)}{designSpeed.ToString(context.NumberFormat)}{StringTable.pao(16188)}{id}";
                    command.ExecuteNonQuery();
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
    /// All four chord-length setters follow the TwistBase pattern; each has its own string-table
    /// entries, so each writes only its own value.
    /// </summary>
    public override double ChordLengthFwdHorizontal
    {
        get { return chordLengthFwdHorizontal; }
        set
        {
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, chordLengthFwdHorizontal))
            {
                chordLengthFwdHorizontal = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16207)}{tableName}{StringTable.pao(16199)}{chordLengthFwdHorizontal.ToString(context.NumberFormat)}{StringTable.pao(16220)}{id}";
                    command.ExecuteNonQuery();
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

    public override double ChordLengthBwdHorizontal
    {
        get { return chordLengthBwdHorizontal; }
        set
        {
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, chordLengthBwdHorizontal))
            {
                chordLengthBwdHorizontal = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16239)}{tableName}{StringTable.pao(16231)}{chordLengthBwdHorizontal.ToString(context.NumberFormat)}{StringTable.pao(16252)}{id}";
                    command.ExecuteNonQuery();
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

    public override double ChordLengthFwdVertical
    {
        get { return chordLengthFwdVertical; }
        set
        {
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, chordLengthFwdVertical))
            {
                chordLengthFwdVertical = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16271)}{tableName}{StringTable.pao(16263)}{chordLengthFwdVertical.ToString(context.NumberFormat)}{StringTable.pao(16284)}{id}";
                    command.ExecuteNonQuery();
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

    public override double ChordLengthBwdVertical
    {
        get { return chordLengthBwdVertical; }
        set
        {
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, chordLengthBwdVertical))
            {
                chordLengthBwdVertical = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16303)}{tableName}{StringTable.pao(16295)}{chordLengthBwdVertical.ToString(context.NumberFormat)}{StringTable.pao(16316)}{id}";
                    command.ExecuteNonQuery();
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

    public override global::System.DateTime Date
    {
        get { return date; }
        set
        {
            if (value != date)
            {
                date = value;
                var command = context.DbManager.Open(true);
                try
                {
                    // The date is written as the long from TimestampConverter.ToLongDB.
                    // FromDataReader reads column 14 back as Int64 through ConvertTimeStamp, so
                    // the two conversions must stay paired.
                    command.CommandText =
                        $"{StringTable.pao(16335)}{tableName}{StringTable.pao(16327)}{(global::AlneLor.Conversions.TimestampConverter.ToLongDB(date).ToString())}{StringTable.pao(16348)}{id}";
                    command.ExecuteNonQuery();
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

    public override double StartChainage
    {
        get { return startChainage; }
        set
        {
            // Start and end chainage use the same IsEqual check and NumberFormat formatting as the
            // other doubles.
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, startChainage))
            {
                startChainage = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(16367)}{tableName}{StringTable.pao(16359)}{startChainage.ToString(context.NumberFormat)}{StringTable.pao(16380)}{id}";
                    command.ExecuteNonQuery();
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

    public override double EndChainage
    {
        get { return endChainage; }
        set
        {
            if (!global::AlneLor.TalvoDor.Constants.Values.IsEqual(value, endChainage))
            {
                endChainage = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(15887)}{tableName}{StringTable.pao(15879)}{endChainage.ToString(context.NumberFormat)}{StringTable.pao(15900)}{id}";
                    command.ExecuteNonQuery();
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

    public override global::AlneLor.PolishTravelChordThresholdType ThresholdType
    {
        get { return thresholdType; }
        set
        {
            if (value != thresholdType)
            {
                thresholdType = value;
                var command = context.DbManager.Open(true);
                try
                {
                    // The enum is written as its integer value. FromDataReader turns column 11
                    // back with Enum.ToObject, which also accepts integers that match no named
                    // member.
                    command.CommandText =
                        $"{StringTable.pao(15919)}{tableName}{StringTable.pao(15911)}{(global::System.Convert.ToInt32(thresholdType).ToString())}{StringTable.pao(15932)}{id}";
                    command.ExecuteNonQuery();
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

    public override global::AlneLor.TrafoGridInterpolationMethod GridInterpolationMethod
    {
        get { return gridInterpolationMethod; }
        set
        {
            if (value != gridInterpolationMethod)
            {
                gridInterpolationMethod = value;
                var command = context.DbManager.Open(true);
                try
                {
                    // Written as an integer like ThresholdType and read back from column 17 the
                    // same way.
                    command.CommandText =
                        $"{StringTable.pao(15951)}{tableName}{StringTable.pao(15943)}{(global::System.Convert.ToInt32(gridInterpolationMethod).ToString())}{StringTable.pao(15964)}{id}";
                    command.ExecuteNonQuery();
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

    public override bool ReportNumerical
    {
        get { return reportNumerical; }
        set
        {
            // Only the field changes here; the recomputed flags go to StoredReportFlags, which
            // performs the single database write.
            bool newValue = value;
            bool oldValue = reportNumerical;
            if (newValue != oldValue)
            {
                reportNumerical = value;
                // Example: with only graphical set the flags are 2; setting numerical true
                // recomputes 3, which StoredReportFlags writes.
                StoredReportFlags = ComputeReportFlags();
            }
        }
    }

    public override bool ReportGraphical
    {
        get { return reportGraphical; }
        set
        {
            bool newValue = value;
            bool oldValue = reportGraphical;
            if (newValue != oldValue)
            {
                reportGraphical = value;
                // Graphical lives at bit 1; clearing it on flags 3 recomputes 1.
                StoredReportFlags = ComputeReportFlags();
            }
        }
    }

    public override bool ReportSynthetic
    {
        get { return reportSynthetic; }
        set
        {
            bool newValue = value;
            bool oldValue = reportSynthetic;
            if (newValue != oldValue)
            {
                reportSynthetic = value;
                // Synthetic lives at bit 2; setting it on flags 1 recomputes 5.
                StoredReportFlags = ComputeReportFlags();
            }
        }
    }

    public override bool ForceRecalculation
    {
        get { return forceRecalculation; }
        set
        {
            bool newValue = value;
            bool oldValue = forceRecalculation;
            if (newValue != oldValue)
            {
                forceRecalculation = value;
                // Force recalculation sits at bit 3 of the same integer, so setting it on flags 3
                // produces 11.
                StoredReportFlags = ComputeReportFlags();
            }
        }
    }

    public override global::AlneLor.Data.Common.SplineTrack MeasureTrack
    {
        get
        {
            // With id zero the getter returns null without touching the database. If FindById
            // returns null, the cache stays null and the lookup repeats on the next read.
            if (measureTrack == null)
            {
                if (measureTrackId != 0)
                {
                    measureTrack = StoredSplineTrack.FindById(measureTrackId, context, loadOption);
                }
            }

            return measureTrack;
        }
        set
        {
            // Returns early when the assigned track carries the id already linked, so no delete
            // and no write happen.
            if (value is IIdentifiable linked && measureTrackId != 0 && linked.Id == measureTrackId)
                return;
            // ClearMeasureTrack calls Delete on the previously linked track before the new link is
            // set, so replacing the measure track removes the old one.
            ClearMeasureTrack();
            if (value != null)
            {
                // A value that does not implement IIdentifiable leaves the id at zero and the
                // cache null, and zero is then written, the same as assigning null.
                if (value is IIdentifiable item)
                {
                    measureTrackId = item.Id;
                    measureTrack = value;
                }
            }

            // Reassigning the currently linked measure track returns before this point, so the
            // track is kept.
            var command = context.DbManager.Open(true);
            try
            {
                // The id, zero when unlinked, is spliced into the statement text for this job's
                // row.
                command.CommandText =
                    $"{StringTable.pao(15983)}{tableName}{StringTable.pao(15975)}{measureTrackId.ToString()}{StringTable.pao(15996)}{id}";
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override global::AlneLor.Data.Common.ReferenceTrack ReferenceTrack
    {
        get
        {
            // Same lazy pattern as MeasureTrack, using SqliteReferenceTrack.FindById.
            if (referenceTrack == null)
                if (referenceTrackId != 0)
                    referenceTrack = SqliteReferenceTrack.FindById(referenceTrackId, context, loadOption);

            return referenceTrack;
        }
        set
        {
            // Unlike the measure track, the old reference track is only unlinked here, not
            // deleted. There is no early return, so assigning the same track writes its id again.
            ClearReferenceTrack();
            if (value != null)
            {
                if (value is IIdentifiable item)
                {
                    referenceTrackId = item.Id;
                    referenceTrack = value;
                }
            }

            var command = context.DbManager.Open(true);
            try
            {
                command.CommandText =
                    $"{StringTable.pao(16015)}{tableName}{StringTable.pao(16007)}{referenceTrackId.ToString()}{StringTable.pao(16028)}{id}";
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override void ClearRecords()
    {
        // Nothing runs for an unsaved or deleted job, whose id is zero.
        if (id > 0)
        {
            var command = context.DbManager.Open(true);
            try
            {
                // The statement text is built from string-table entries around the id alone,
                // without tableName.
                command.CommandText =
                    $"{StringTable.pao(16047)}{id.ToString()}{StringTable.pao(16078)}";
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override void Delete()
    {
        if (id > 0)
        {
            var command = context.DbManager.Open(true);
            try
            {
                // Links are cleared before the two statements run. ClearMeasureTrack deletes the
                // linked measure track, loading it first if needed, while the reference track is
                // only unlinked.
                ClearReferenceTrack();
                ClearMeasureTrack();
                // Two statements run on the same command: the first is keyed only by id, the
                // second uses tableName and id.
                command.CommandText =
                    $"{StringTable.pao(16075)}{id.ToString()}{StringTable.pao(16106)}";
                command.ExecuteNonQuery();
                command.CommandText =
                    $"{StringTable.pao(16103)}{tableName}{StringTable.pao(16122)}{id.ToString()}{StringTable.pao(16106)}";
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
            // Resetting id makes later Delete and ClearRecords calls do nothing.
            id = 0;
        }
    }

    public override void Init(string name, string line, string section, int trackNumber, double chordLengthFwdHorizontal, double chordLengthBwdHorizontal, double chordLengthFwdVertical, double chordLengthBwdVertical, double twistBase,
        double designSpeed, global::AlneLor.PolishTravelChordThresholdType thresholdType, global::System.DateTime date, double startChainage, double endChainage,
        global::AlneLor.TrafoGridInterpolationMethod gridInterpolationMethod, bool reportNumerical, bool reportGraphical, bool reportSynthetic)
    {
        // Public entry point for a new job. It passes null for both tracks, so the new row stores
        // track ids of zero.
        InitCore(name, line, section, trackNumber, chordLengthFwdHorizontal, chordLengthBwdHorizontal, chordLengthFwdVertical, chordLengthBwdVertical, twistBase, designSpeed, thresholdType, null, null, date, startChainage, endChainage, gridInterpolationMethod, reportNumerical, reportGraphical, reportSynthetic);
    }

    private void InitCore(string name, string line, string section, int trackNumber, double chordLengthFwdHorizontal, double chordLengthBwdHorizontal, double chordLengthFwdVertical, double chordLengthBwdVertical, double twistBase, double designSpeed,
        global::AlneLor.PolishTravelChordThresholdType thresholdType, global::AlneLor.Data.Common.ReferenceTrack referenceTrack,
        global::AlneLor.Data.Common.SplineTrack measureTrack, global::System.DateTime date, double startChainage, double endChainage,
        global::AlneLor.TrafoGridInterpolationMethod gridInterpolationMethod, bool reportNumerical, bool reportGraphical, bool reportSynthetic)
    {
        // forceRecalculation always starts false here, so the initial flags use only bits 0 to 2.
        // For example, numerical and synthetic true give 5.
        this.forceRecalculation = false;
        this.reportNumerical = reportNumerical;
        this.reportGraphical = reportGraphical;
        this.reportSynthetic = reportSynthetic;
        this.reportFlags = ComputeReportFlags();
        // Cleaned the same way as in the Name setter before insertion.
        this.name = global::AlneLor.Data.Helper.DataChecker.CreateValidName(name);
        this.line = line;
        this.section = section;
        this.trackNumber = trackNumber;
        this.chordLengthBwdHorizontal = chordLengthBwdHorizontal;
        this.chordLengthFwdHorizontal = chordLengthFwdHorizontal;
        this.chordLengthBwdVertical = chordLengthBwdVertical;
        this.chordLengthFwdVertical = chordLengthFwdVertical;
        this.designSpeed = designSpeed;
        this.twistBase = twistBase;
        this.thresholdType = thresholdType;
        this.date = date;
        this.startChainage = startChainage;
        this.endChainage = endChainage;
        this.gridInterpolationMethod = gridInterpolationMethod;
        // Both track ids start at zero and are taken from the arguments only when those implement
        // IIdentifiable. The track objects are not cached here, so the getters load them by id
        // later.
        this.referenceTrackId = 0;
        this.measureTrackId = 0;
        if (referenceTrack is IIdentifiable referenceItem)
        {
            this.referenceTrackId = referenceItem.Id;
        }

        if (measureTrack is IIdentifiable measureItem)
        {
            this.measureTrackId = measureItem.Id;
        }

        var command = context.DbManager.Open(true);
        try
        {
            // Numbers, enum integers, track ids, the timestamp and the flags are spliced into the
            // text, and GetColumnList supplies the column list. Name, line and section go in as
            // parameters.
            command.CommandText =
                $"{StringTable.pao(12559)}{tableName}{StringTable.pao(12546)}{GetColumnList()}{StringTable.pao(12544)}{this.trackNumber.ToString()}{StringTable.pao(12598)}{this.chordLengthFwdHorizontal.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.chordLengthBwdHorizontal.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.chordLengthFwdVertical.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.chordLengthBwdVertical.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.twistBase.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.designSpeed.ToString(context.NumberFormat)}{StringTable.pao(12598)}{(global::System.Convert.ToInt32(this.thresholdType).ToString())}{StringTable.pao(12598)}{this.referenceTrackId.ToString()}{StringTable.pao(12598)}{this.measureTrackId.ToString()}{StringTable.pao(12598)}{(global::AlneLor.Conversions.TimestampConverter.ToLongDB(this.date).ToString())}{StringTable.pao(12598)}{this.startChainage.ToString(context.NumberFormat)}{StringTable.pao(12598)}{this.endChainage.ToString(context.NumberFormat)}{StringTable.pao(12598)}{(global::System.Convert.ToInt32(this.gridInterpolationMethod).ToString())}{StringTable.pao(12595)}{this.reportFlags.ToString()}{StringTable.pao(12593)}";
            command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(12620), this.name));
            command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(12613), this.line));
            command.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter(StringTable.pao(12638), this.section));
            command.ExecuteNonQuery();
            // The new id comes from a second statement run on the same command right after the
            // insert, before DbManager is closed.
            command.CommandText =
                $"{StringTable.pao(12628)}{tableName}{StringTable.pao(12670)}";
            id = global::System.Convert.ToInt32(command.ExecuteScalar());
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        context.DbManager.Close();
    }

    public override global::System.Collections.Generic.List
        <global::AlneLor.Data.QualityReport.PolishTravelChordRecord> GetRecords()
    {
        // An empty list is returned when the reader yields no rows.
        var records = new global::System.Collections.Generic.List<global::AlneLor.Data.QualityReport.PolishTravelChordRecord>();
        var command = context.DbManager.Open(true);
        try
        {
            // Rows come from the table named by PolishTravelChordEntry.GetTableName, selected with
            // this job's id. Each row becomes a record through PolishTravelChordEntry.FromReader
            // with the same context and loadOption.
            command.CommandText =
                $"{StringTable.pao(12667)}{PolishTravelChordEntry.GetTableName()}{StringTable.pao(12659)}{id.ToString()}{StringTable.pao(12696)}";
            try
            {
                using (global::System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        records.Add(PolishTravelChordEntry.FromReader(reader, context, loadOption));
                    }
                }
            }
            catch (global::System.Exception)
            {
                // On a read failure the manager is flagged for rollback and closed here before
                // rethrowing, because the Close after the finally block is then skipped. The
                // finally block still disposes the command.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        context.DbManager.Close();
        return records;
    }

    /// <summary>
    /// Calls Delete on the linked measure track, loading it first if it was never read, then
    /// clears the id.
    /// </summary>
    private void ClearMeasureTrack()
    {
        if (measureTrackId != 0)
        {
            if (MeasureTrack != null)
                MeasureTrack.Delete();
            measureTrackId = 0;
        }

        // The cache is dropped even when the id was already zero.
        measureTrack = null;
    }

    /// <summary>
    /// Only forgets the link in memory; nothing is deleted or written, so callers write the id
    /// themselves.
    /// </summary>
    private void ClearReferenceTrack()
    {
        referenceTrackId = 0;
        referenceTrack = null;
    }


    /// <summary>
    /// Used by the four report booleans to write the whole flags integer in one statement. It does
    /// nothing when the recomputed flags equal the stored ones.
    /// </summary>
    private int StoredReportFlags
    {
        get { return reportFlags; }
        set
        {
            if ((value) != (reportFlags))
            {
                reportFlags = value;
                var command = context.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        $"{StringTable.pao(12694)}{tableName}{StringTable.pao(12718)}{reportFlags.ToString()}{StringTable.pao(12707)}{id}";
                    command.ExecuteNonQuery();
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

    private void ApplyReportFlags(int flags)
    {
        // Example: flags 10 (binary 1010) give graphical and force recalculation true, numerical
        // and synthetic false.
        reportNumerical = IsBitSet(flags, 0);
        reportGraphical = IsBitSet(flags, 1);
        reportSynthetic = IsBitSet(flags, 2);
        forceRecalculation = IsBitSet(flags, 3);
        // The raw integer is kept as given, including any bits above 3. ComputeReportFlags returns
        // only bits 0 to 3, so such bits are dropped when a boolean later changes.
        reportFlags = flags;
    }

    private int ComputeReportFlags()
    {
        // Starts from zero, so the result depends only on the four booleans and lies between 0 and
        // 15.
        int flags = 0;
        SetBit(ref flags, reportNumerical, 0);
        SetBit(ref flags, reportGraphical, 1);
        SetBit(ref flags, reportSynthetic, 2);
        SetBit(ref flags, forceRecalculation, 3);
        return flags;
    }

    private bool IsBitSet(int flags, int bit)
    {
        // Shifts 1 left by the bit index and masks. For bit 2 on flags 5 this gives 5 & 4 = 4, so
        // true.
        return ((flags) & (1 << bit)) != 0;
    }

    private void SetBit(ref int flags, bool set, int bit)
    {
        if (set)
        {
            flags = flags | (1 << bit);
        }
        else
        {
            // Clears the bit with the complement mask; clearing bit 0 of 5 gives 5 & ~1 = 4.
            flags = flags & (~(1 << bit));
        }
    }

    public override bool Equals(object other)
    {
        // Equality is by id only, matching GetHashCode. Two jobs that both have id zero are
        // therefore equal, and an object of any other type is never equal.
        if (other is StoredPolishTravelChordJob job)
        {
            return job.Id == id;
        }

        return false;
    }

    /// <summary>
    /// Same id comparison as Equals, typed to the base job class.
    /// </summary>
    public bool IsSameJob(global::AlneLor.Data.QualityReport.PolishTravelChordJob other)
    {
        if (other is StoredPolishTravelChordJob job)
        {
            return job.Id == id;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return id;
    }

    /// <summary>
    /// Read-only; only the constructors, InitCore and Delete change the backing id.
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// Supplies the column list text used by the insert in InitCore and the select in LoadById, so
    /// FromDataReader's indexes 0 to 18 rely on it.
    /// </summary>
    public static string GetColumnList()
    {
        return StringTable.pao(12726);
    }

    public static StoredPolishTravelChordJob LoadById(int id, DatabaseContext context, bool loadOption)
    {
        StoredPolishTravelChordJob job = null;
        // An id of zero or below returns null without opening the database.
        if (id <= 0)
            return job;

        var command = context.DbManager.Open(true);
        try
        {
            command.CommandText =
                $"{StringTable.pao(12797)}{GetColumnList()}{StringTable.pao(12789)}{id.ToString()}";
            try
            {
                using (global::System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    // Only the first row is read; when none matches, null is returned.
                    if (reader.Read())
                    {
                        job = FromDataReader(reader, context, loadOption);
                    }
                }
            }
            catch (global::System.Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        context.DbManager.Close();
        return job;
    }

    public static StoredPolishTravelChordJob FromDataReader(global::System.Data.Common.DbDataReader reader, DatabaseContext context, bool loadOption)
    {
        if (reader != null)
        {
            // Columns are read by fixed index: 0 id, 1 to 3 name, line and section, 4 track
            // number, 5 to 8 chord lengths, 9 twist base, 10 design speed, 11 threshold, 12 and 13
            // reference and measure track ids, 14 timestamp, 15 and 16 chainages, 17 interpolation
            // method, 18 report flags.
            return new StoredPolishTravelChordJob(reader.GetInt32(0), reader.GetString(1), reader.GetString(2),
                reader.GetString(3), reader.GetInt32(4), reader.GetDouble(5),
                reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8),
                reader.GetDouble(9), reader.GetDouble(10), (global::AlneLor.PolishTravelChordThresholdType) global::System.Enum
                    .ToObject(typeof(global::AlneLor.PolishTravelChordThresholdType), reader.GetInt32(11)),
                reader.GetInt32(12), reader.GetInt32(13), global::AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(reader.GetInt64(14)), reader.GetDouble(15),
                reader.GetDouble(16), (global::AlneLor.TrafoGridInterpolationMethod) global::System.Enum.ToObject(
                    typeof(global::AlneLor.TrafoGridInterpolationMethod), reader.GetInt32(17)), reader.GetInt32(18), context, loadOption);
        }

        // A null reader gives a null job rather than an exception.
        return null;
    }
}
