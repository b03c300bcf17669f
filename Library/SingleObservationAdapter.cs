using AlneLor;
using AlneLor.Data.Cylenix;

/// <summary>
/// Measurement that belongs to no backsight. It has the same fields as a setup observation and is
/// stored in the same record type.
/// </summary>
internal class SingleObservationAdapter : SingleObservation, IIdentifiable
{
    private DatabaseContext mDb;
    private bool mWriteToLoggerDb = false;
    private ObservationRecord wObservationDb;

    public SingleObservationAdapter(DatabaseContext db, bool writeToLoggerDb)
    {
        mDb = db;
        mWriteToLoggerDb = writeToLoggerDb;
        wObservationDb = new ObservationRecord(mDb, mWriteToLoggerDb);
    }

    override public void Init(double hz, double v, double sd, double rawHz, double rawV, Face face, int round, System.DateTime timestamp)
    {
        // Target id 0 together with SingleMeasurement state keeps these rows out of every
        // backsight's observation list.
        int targetId = 0;
        wObservationDb.Update(targetId, ChannelMode.SingleMeasurement, hz, v, sd, rawHz, rawV, face, round, timestamp);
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
