using System;
using System.Linq;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Vorsys;
using AlneLor.Data.Cylenix;

/// <summary>
/// Adapts a stored ProfilerPoint to the VorsysProfilerPoint model: every property reads and writes
/// straight through to m_store, so a change here is a change to the stored record. The linked
/// survey point is held apart and only referenced in the store by its id.
/// </summary>
internal class ProfilerPointAdapter : AlneLor.Data.Vorsys.VorsysProfilerPoint, IIdentifiable
{
    private ProfilerPoint m_store = null;
    private bool m_isDeep = false;
    /// <summary>
    /// Database context handed in by the caller; it supplies the factory for trolley, target and
    /// profiler objects and is used when the linked survey point is loaded.
    /// </summary>
    private DatabaseContext databaseContext;
    /// <summary>
    /// Cache of the linked survey point; it stays null until the point is loaded or assigned.
    /// </summary>
    private SqlVorsysPoint m_vorsysPoint;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="store">stored profiler point</param>
    /// <param name="ori">database context</param>
    /// <param name="isdeep">indicates if linked points are loaded deep</param>
    public ProfilerPointAdapter(ProfilerPoint store, DatabaseContext ori, bool isdeep)
    {
        databaseContext = ori;
        m_isDeep = isdeep;
        m_store = store;
    }

    /// <summary>
    /// Vorsys Measure Point
    /// </summary>
    public override VorsysPoint Measurepoint
    {
        get
        {
            // The survey point is loaded on the first read. A Sequence of 0 means no point is
            // linked, so nothing is loaded and null comes back; that null is not cached, so each
            // later read checks the store again.
            VorsysPoint esmp = m_vorsysPoint;
            if (esmp == null)
            {
                if (m_store.Sequence != 0)
                    m_vorsysPoint = SqlVorsysPoint.Load(m_store.Sequence, databaseContext, m_isDeep);
            }
            return m_vorsysPoint;
        }
        set
        {
            // Only a SqlVorsysPoint can be linked, since only it carries a database id. Any other
            // value, or null, writes 0 and so unlinks the point in the store, and clears the cache
            // with it.
            SqlVorsysPoint esmp = value as SqlVorsysPoint;
            int id = 0;
            m_vorsysPoint = esmp;
            if (esmp != null)
            {
                id = m_vorsysPoint.Id;
            }
            m_store.Sequence = id;
        }
    }

    /// <summary>
    /// initializes a VorsysProfilerPoint
    /// </summary>
    /// <param name="job">Parent job</param>
    /// <param name="field">Parent field</param>
    /// <param name="data">Source data</param>
    /// <param name="measpoint">Source measure point data</param>
    /// <param name="emProfCalib">Emulator profiler calibration</param>
    /// <param name="emTrolleyCalib">Emulator trolley calibration</param>
    public override void Init(
        Job job,
        MastField field,
        VorsysProfilerPoint data,
        VorsysPoint measpoint,
        AlneLor.Data.Cylenix.Calibration.ProfilerCalibration emProfCalib,
        AlneLor.Data.Cylenix.Calibration.TrolleyCalibration emTrolleyCalib
        )
    {
        // Each related object is built fresh through the context factory from its source
        // counterpart, so the new record does not share these objects with data. A null source
        // part stays null.
        TrolleyOrientation estor = null;
        if (data.TrolleyOri != null)
        {
            estor = this.databaseContext.Factory.GetTrolleyOrientation();
            estor.Init(data.TrolleyOri);
        }
        Target esot = null;
        if (data.Target != null)
        {
            esot = this.databaseContext.Factory.GetTarget();
            esot.Init(data.Target);
        }
        Profiler esop = null;
        if (data.Profiler != null)
        {
            esop = this.databaseContext.Factory.GetProfiler();
            esop.Init(data.Profiler);
        }
        Trolley esot_ = null;
        if (data.Trolley != null)
        {
            esot_ = this.databaseContext.Factory.GetTrolley();
            esot_.Init(data.Trolley);
        }
        // Passes the source values and the freshly built objects on to the full Init below, which
        // writes the new record.
        this.Init(
            job,
            field,
            data.Chainage,
            data.GlobalChainage,
            data.Name,
            data.Code,
            data.East,
            data.North,
            data.Elevation,
            data.RefEast,
            data.RefNorth,
            data.RefElevation,
            data.Distance,
            data.Angle,
            data.DeltaLateral,
            data.DeltaHeight,
            data.Gauge,
            data.Inclination,
            data.CantMeas,
            data.CantRef,
            data.RefChainage,
            data.RefLateral,
            data.RefHeight,
            data.Timestamp,
            data.ProfilerOffsetOrigin,
            data.PointType,
            data.PointDestination,
            data.RailTrackHeightPosition,
            esop,
            emProfCalib,
            esot,
            esot_,
            emTrolleyCalib,
            estor,
            measpoint
);
    }

    /// <summary>
    /// inits a VorsysProfilerPoint
    /// </summary>
    public override void Init(
        Job job,
        MastField field,
        double chainage,
        double globalchainage,
        string name,
        string code,
        double east,
        double north,
        double elevation,
        double refeast,
        double refnorth,
        double refelevation,
        double distance,
        double angle,
        double deltalateral,
        double deltaheight,
        double gauge,
        double inclination,
        double canting,
        double cantref,
        double refchainage,
        double reflateral,
        double refheight,
        DateTime timestamp,
        AlneLor.TargetOffsetOrigin originOffset,
        AlneLor.ProfilerPointType pointType,
        AlneLor.ProfilerPointDestination destination,
        AlneLor.RailTrackPosition heightrefstype,
        Profiler profiler,
        ProfilerCalibration emProfCalib,
        Target target,
        Trolley trolley,
        TrolleyCalibration emTrolleyCalib,
        AlneLor.Data.Cylenix.TrolleyOrientation trolleyOri,
        VorsysPoint measurepoint
        )
    {
        // Ids default to 0, which the store gets when a job, field or survey point is missing or
        // cannot give an id.
        int intJobId = 0; 
        int intFieldId = 0;
        int intPointId = 0;
        if (job!=null)
        {
            // A job or field that does not implement IIdentifiable is stored with id 0, the same
            // as a null one.
            if (job is IIdentifiable)
                intJobId = (job as IIdentifiable).Id;
        }
        if (field != null)
        {
            if (field is IIdentifiable)
                intFieldId = (field as IIdentifiable).Id;
        }

        // Only a SqlVorsysPoint is cached and linked; any other survey point is stored as id 0.
        SqlVorsysPoint esmp = measurepoint as SqlVorsysPoint;
        if (esmp != null)
        {
            m_vorsysPoint = esmp;
            intPointId = m_vorsysPoint.Id;
        }
        
        // InsertNew writes a new record. This differs from the Init without a job and field, which
        // calls m_store.Init and carries no job, field or survey point ids.
        m_store.InsertNew(intJobId, intFieldId, chainage, globalchainage, name, code, east, north, elevation, refeast, refnorth, refelevation, distance, angle, deltalateral, deltaheight, gauge, inclination, canting, cantref, refchainage, 
            reflateral, refheight, timestamp, originOffset, pointType, destination,heightrefstype, profiler, emProfCalib, target, trolley, emTrolleyCalib, trolleyOri, intPointId);
    }

    #region overrides

    /// <summary>
    /// Chainage of the rail position in [m]; no reference chainage, no offset
    /// </summary>
    public override double Chainage
    {
        get
        {
            return this.m_store.Chainage;
        }
        set
        {
            this.m_store.Chainage = value;
        }
    }

    /// <summary>
    /// Theoretical chainage of the rail position in [m]; no reference chainage, no offset
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return this.m_store.GlobalChainage;
        }
        set
        {
            this.m_store.GlobalChainage = value;
        }
    }

    /// <summary>
    /// Code of the profiler point
    /// </summary>
    public override string Code
    {
        get
        {
            return this.m_store.Code;
        }
        set
        {
            this.m_store.Code = value;
        }
    }

    /// <summary>
    /// date/time of measurement
    /// </summary>
    public override DateTime Timestamp
    {
        get
        {
            return this.m_store.Timestamp;
        }
        set
        {
            this.m_store.Timestamp = value;
        }
    }

    /// <summary>
    /// Profiler used to create the points
    /// </summary>
    public override Profiler Profiler
    {
        get
        {
            return this.m_store.Profiler;
        }
        set
        {
            this.m_store.Profiler = value;
        }
    }

    /// <summary>
    /// Calibration of the profiler when created.
    /// </summary>
    public override ProfilerCalibration ProfilerCalibration
    {
        get
        {
            return this.m_store.ProfilerCalibration;
        }
        set
        {
            this.m_store.ProfilerCalibration = value;
        }
    }

    /// <summary>
    /// Target used for alignment of the profiler
    /// </summary>
    public override Target Target
    {
        get
        {
            return this.m_store.Target;
        }
        set
        {
            this.m_store.Target = value;
        }
    }
    
    /// <summary>
    /// Distance from profiler to rail point in [mm]
    /// </summary>
    public override double Distance
    {
        get
        {
            return this.m_store.Distance;
        }
        set
        {
            this.m_store.Distance = value;
        }
    }

    /// <summary>
    /// Direction/angle of the rail point from profiler view in [rad] in reference to the rail perpendicular, trolley corrected
    /// </summary>
    public override double Angle
    {
        get
        {
            return this.m_store.Angle;
        }
        set
        {
            this.m_store.Angle = value;
        }
    }

    /// <summary>
    /// Orientation of the trolley in its coordinate/reference system
    /// </summary>
    public override AlneLor.Data.Cylenix.TrolleyOrientation TrolleyOri
    {
        get
        {
            return this.m_store.TrolleyOri;
        }
        set
        {
            this.m_store.TrolleyOri = value;
        }

    }

    /// <summary>
    /// East coordinate of rail point in field coordinate system
    /// </summary>
    public override double RefEast
    {
        get
        {
            return this.m_store.RefEast;
        }
        set
        {
            this.m_store.RefEast = value;
        }
    }

    /// <summary>
    /// North coordinate of rail point in field coordinate system
    /// </summary>
    public override double RefNorth
    {
        get
        {
            return this.m_store.RefNorth;
        }
        set
        {
            this.m_store.RefNorth = value;
        }
    }

    /// <summary>
    /// Elevation coordinate of rail point in field coordinate system
    /// </summary>
    public override double RefElevation
    {
        get
        {
            return this.m_store.RefElevation;
        }
        set
        {
            this.m_store.RefElevation = value;
        }
    }

    /// <summary>
    /// Delta lateral of rail point in [mm]
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return this.m_store.DeltaLateral;
        }
        set
        {
            this.m_store.DeltaLateral = value;
        }
    }

    /// <summary>
    /// Delta height of rail point in [mm]
    /// </summary>
    public override double DeltaHeight
    {
        get
        {
            return this.m_store.DeltaHeight;
        }
        set
        {
            this.m_store.DeltaHeight = value;
        }
    }

    /// <summary>
    /// Inclination of rail point side in [rad]
    /// </summary>
    public override double Inclination
    {
        get
        {
            return this.m_store.Inclination;
        }
        set
        {
            this.m_store.Inclination = value;
        }
    }

    /// <summary>
    /// Gauge computed to all available points in [mm]
    /// </summary>
    public override double Gauge
    {
        get
        {
            return this.m_store.Gauge;
        }
        set
        {
            this.m_store.Gauge = value;
        }
    }

    /// <summary>
    /// Computed cant [rad] for track, assuming the rail heights are in different parts of the matrix
    /// </summary>
    public override double CantMeas
    {
        get
        {
            return this.m_store.CantMeas;
        }
        set
        {
            this.m_store.CantMeas = value;
        }
    }

    /// <summary>
    /// Reference cant [rad] for track
    /// </summary>
    public override double CantRef
    {
        get
        {
            return this.m_store.CantRef;
        }
        set
        {
            this.m_store.CantRef = value;
        }
    }


    /// <summary>
    /// Type of the profiler point
    /// </summary>
    public override AlneLor.ProfilerPointType PointType
    {
        get
        {
            return this.m_store.PointType;
        }
        set
        {
            this.m_store.PointType = value;
        }
    }

    /// <summary>
    /// Reference lateral of the profiler point
    /// </summary>
    public override double RefLateral
    {
        get
        {
            return this.m_store.RefLateral;
        }
        set
        {
            this.m_store.RefLateral = value;
        }
    }

    /// <summary>
    /// Design height of rail point before profiler offset [mm]
    /// </summary>
    public override double RefHeight
    {
        get
        {
            return this.m_store.RefHeight;
        }
        set
        {
            this.m_store.RefHeight = value;
        }
    }

    /// <summary>
    /// Chainage of rail position in alignment in [m]
    /// </summary>
    public override double RefChainage
    {
        get
        {
            return this.m_store.RefChainage;
        }
        set
        {
            this.m_store.RefChainage = value;
        }
    }

    /// <summary>
    /// indicates if the offset of the trackalignment target has been used
    /// </summary>
    public override AlneLor.TargetOffsetOrigin ProfilerOffsetOrigin
    {
        get
        {
            return this.m_store.ProfilerOffsetOrigin;
        }
        set
        {
            this.m_store.ProfilerOffsetOrigin = value;
        }
    }


    /// <summary>
    /// Destination of the profiler point
    /// </summary>
    public override AlneLor.ProfilerPointDestination PointDestination
    {
        get
        {
            return this.m_store.PointDestination;
        }
        set
        {
            this.m_store.PointDestination = value;
        }
    }


    /// <summary>
    /// Heightreference of the rail head
    /// </summary>
    public override AlneLor.RailTrackPosition RailTrackHeightPosition
    {
        get
        {
            return this.m_store.RailTrackHeightPosition;
        }
        set
        {
            this.m_store.RailTrackHeightPosition = value;
        }
    }

    #region public void Init(...)
    /// <summary>
    /// inits a VorsysProfilerPoint
    /// </summary>
    public override void Init(
        double chainage,
        double globalchainage,
        string name,
        string code,
        double east,
        double north,
        double elevation,
        double refeast,
        double refnorth,
        double refelevation,
        double distance,
        double angle,
        double deltalateral,
        double deltaheight,
        double gauge,
        double inclination,
        double canting,
        double cantref,
        double refchainage,
        double reflateral,
        double refheight,
        DateTime timestamp,
        AlneLor.TargetOffsetOrigin originOffset,
        AlneLor.ProfilerPointType pointType,
        AlneLor.ProfilerPointDestination destination,
        AlneLor.RailTrackPosition heightrefstype,
        AlneLor.Data.Cylenix.Profiler profiler, 
        AlneLor.Data.Cylenix.Calibration.ProfilerCalibration emProfCalib, 
        AlneLor.Data.Cylenix.Target target, 
        AlneLor.Data.Cylenix.Trolley trolley, 
        AlneLor.Data.Cylenix.Calibration.TrolleyCalibration emTrolleyCalib, 
        AlneLor.Data.Cylenix.TrolleyOrientation trolleyOri
        )
    {
        // Calls m_store.Init instead of InsertNew and passes no job, field or survey point, so any
        // existing survey point link is left untouched.
        this.m_store.Init(chainage, globalchainage, name, code, east, north, elevation, refeast, refnorth, refelevation, distance, angle, deltalateral, deltaheight, gauge, inclination, canting, cantref, refchainage, reflateral, refheight,
            timestamp, originOffset, pointType, destination, heightrefstype, profiler, emProfCalib, target, trolley, emTrolleyCalib, trolleyOri);
    }
    #endregion

    /// <summary>
    /// deletes the VorsysProfilerPoint
    /// </summary>
    public override void Delete()
    {
        // The linked survey point is deleted first, and reading Measurepoint loads it from the
        // database if it is not cached yet. Only then is the stored profiler point itself deleted.
        if (Measurepoint != null)
            Measurepoint.Delete();
        this.m_store.Delete();
    }

    /// <summary>
    /// name of the point
    /// </summary>
    public override string Name
    {
        get
        {
            return this.m_store.Name;
        }
        set
        {
            this.m_store.Name = value;
        }
    }

    /// <summary>
    /// East coordinate of point
    /// </summary>
    public override double East
    {
        get
        {
            return this.m_store.East;
        }
        set
        {
            this.m_store.East = value;
        }
    }

    /// <summary>
    /// North coordinate of point
    /// </summary>
    public override double North
    {
        get
        {
            return this.m_store.North;
        }
        set
        {
            this.m_store.North = value;
        }
    }

    /// <summary>
    /// Elevation in master coordinate system
    /// </summary>
    public override double Elevation
    {
        get
        {
            return this.m_store.Elevation;
        }
        set
        {
            this.m_store.Elevation = value;
        }
    }

    /// <summary>
    /// the id of the point
    /// </summary>
    public int Id
    {
        get
        {
            return this.m_store.Id;
        }
    }

    /// <summary>
    /// Trolley used for the point
    /// </summary>
    public override AlneLor.Data.Cylenix.Trolley Trolley
    {
        get
        {
            return this.m_store.Trolley;
        }
        set
        {
            this.m_store.Trolley = value;
        }
    }

    /// <summary>
    /// Trolley calibration at point creation time
    /// </summary>
    public override AlneLor.Data.Cylenix.Calibration.TrolleyCalibration TrolleyCalibration
    {
        get
        {
            return this.m_store.TrolleyCalibration;
        }
        set
        {
            this.m_store.TrolleyCalibration = value;
        }
    }

    /// <summary>
    /// Validates the profiler point
    /// </summary>
    public override bool IsValid
    {
        get
        {
            // A point counts as valid only once it has a store with a database id above 0, so an
            // adapter that was never inserted reports false.
            return (this.m_store != null && this.m_store.Id > 0);
        }
    }

    #endregion
}
