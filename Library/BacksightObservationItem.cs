using AlneLor;
using AlneLor.Data.Cylenix;

/// <summary>
/// Observation to a backsight. All values live in the wrapped observation record, and this class
/// only forwards to it.
/// </summary>
internal class BacksightObservationItem : SetupObservation, IIdentifiable
{
    private DatabaseContext mDb;
    private bool mWriteToLoggerDb = false;
    private ObservationRecord wObservationDb;

    public BacksightObservationItem(DatabaseContext db, bool writeToLoggerDb)
    {
        mDb = db;
        mWriteToLoggerDb = writeToLoggerDb;
        wObservationDb = new ObservationRecord(mDb, mWriteToLoggerDb);
    }

    /// <summary>
    /// The backsight id goes into the record's target_id column, which is the key GetObservations
    /// filters on. A backsight that does not implement IIdentifiable gives 0.
    /// </summary>
    override public void Init(SetupBacksight backsight, double hz, double v, double sd, double rawHz, double rawV, Face face, int round, System.DateTime timestamp)
    {
        int targetId = 0;
        IIdentifiable keyAccessor = backsight as IIdentifiable;
        if (keyAccessor != null)
            targetId = keyAccessor.Id;
        // Stored in Normal state, so GetObservations returns it and deleting the backsight marks
        // it.
        wObservationDb.Update(targetId, ChannelMode.Normal, hz, v, sd, rawHz, rawV, face, round, timestamp);
    }

    /// <summary>
    /// Return the face
    /// </summary>
    override public Face Face
    {
        get
        {
            return wObservationDb.Face;
        }
        set
        {
            wObservationDb.Face = value;
        }
    }

    /// <summary>The measured horizontal angle in specified unit, correct in current setup</summary>
    override public double Hz
    {
        get
        {
            return wObservationDb.Hz;
        }
        set
        {
            wObservationDb.Hz = value;
        }
    }

    /// <summary>The measured vertical angle in specified unit, correct in current setup</summary>
    override public double V
    {
        get
        {
            return wObservationDb.V;
        }
        set
        {
            wObservationDb.V = value;
        }
    }

    /// <summary>The measured distance in meters wibh all corrections</summary>
    override public double Sd
    {
        get
        {
            return wObservationDb.Sd;
        }
        set
        {
            wObservationDb.Sd = value;
        }
    }
    /// <summary>The measured horizontal angle without setup parameters</summary>
    override public double RawHz
    {
        get
        {
            return wObservationDb.RawHz;
        }
        set
        {
            wObservationDb.RawHz = value;
        }
    }

    /// <summary>The measured vertical angle without setup parameters</summary>
    override public double RawV
    {
        get
        {
            return wObservationDb.RawV;
        }
        set
        {
            wObservationDb.RawV = value;
        }
    }

    /// <summary>The number of the measured observations</summary>
    override public int Round
    {
        get
        {
            return wObservationDb.Round;
        }
        set
        {
            wObservationDb.Round = value;
        }
    }

    /// <summary>The timestamp of when the point is measured</summary>
    override public System.DateTime Timestamp
    {
        get
        {
            return wObservationDb.Timestamp;
        }
        set
        {
            wObservationDb.Timestamp = value;
        }
    }

    override public void Delete()
    {
        wObservationDb.Delete();
    }

    public int Id
    {
        get
        {
            return wObservationDb.Id;
        }
    }
}
