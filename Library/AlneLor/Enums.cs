namespace AlneLor
{
    /// <summary>
    /// Kind of alignment; NONE is 0, the default for an unset field.
    /// </summary>
    public enum AlignmentType
    {
        /// <summary>
        /// undefined
        /// </summary>
        NONE,

        /// <summary>
        /// horizontal alignment
        /// </summary>
        HORIZONTAL,

        /// <summary>
        /// vertical alignment
        /// </summary>
        VERTICAL,

        /// <summary>
        /// cant alignment
        /// </summary>
        CANT
    }

    /// <summary>
    /// Negative values are problems and OK is positive, so a sign test tells them apart.
    /// </summary>
    public enum ErrorStatus
    {
        ERROR = -2,

        WARNING = -1,

        UNDEFINED = 0,

        OK = 1,

        Null = UNDEFINED,

        Normal = OK,

        Warning = WARNING,

        Unacceptable = ERROR
    }

    /// <summary>
    /// sign of difference
    /// </summary>
    public enum SignOfDifferences
    {
        /// <summary>
        /// measured value - reference value
        /// </summary>
        MeasMinusRef = 0,

        /// <summary>
        /// reference value - measured value
        /// </summary>
        RefMinusMeas = 1
    }

    /// <summary>
    /// used to distinguish between project types
    /// </summary>
    public enum ProjectType
    {
        /// <summary>
        /// undefined/not set
        /// </summary>
        UNDEFINED = 0,

        /// <summary>
        /// old recoridng project type
        /// </summary>
        GEDOREC = 1,

        /// <summary>
        /// old VORSYS project
        /// </summary>
        VORSYS,

        /// <summary>
        /// RM80 project
        /// </summary>
        GEDOTRACK,

        /// <summary>
        ///  project for viewing ImuMeasurement measurements created in MANTIS
        /// </summary>
        GEDOIMS,

        /// <summary>
        /// track bar project
        /// </summary>
        TRACKBAR,

        /// <summary>
        /// track survey project
        /// </summary>
        TRACKSURVEY,

        /// <summary>
        /// used for import of any project
        /// </summary>
        COMMON = 8,

        Audit = 9,

        GEONAV = 10,

        TRACK = 11,

        Data
    }

    /// <summary>
    /// Target platform; PC is 0 and so the default.
    /// </summary>
    public enum ProjectPlatform
    {
        /// <summary>
        /// PC with Windows OS
        /// </summary>
        PC,

        /// <summary>
        /// PC with other OS then windows, and handheld devices/apps
        /// </summary>
        MOBILE,

        Desktop,

        Windows,

        X64,

        GMS,

        GEODESIGNER
    }

    /// <summary>
    /// Model errors while opening
    /// </summary>
    public enum OpenErrors
    {
        /// <summary>
        /// valid db file, can be opened
        /// </summary>
        NONE = 1,

        /// <summary>
        /// error while opening
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// the desired file doesn't exist
        /// </summary>
        FILENOTFOUND,

        /// <summary>
        /// the desired file is the unital tmp-file, needs to be saved-as
        /// </summary>
        TMPFILE,

        /// <summary>
        /// the desired file was not used before and had no sgp
        /// </summary>
        NEWPROJECTFILE,

        /// <summary>
        /// the desired file ist forbidden to open
        /// </summary>
        OLDPROJECTFILE,

        /// <summary>
        /// milestone file access error
        /// </summary>
        NOACCESS,

        /// <summary>
        /// overlay file access error
        /// </summary>
        NOWRITEACCESS,

        OK = NONE
    }

    /// <summary>
    /// Inclination sensor maker; Unknown is 0.
    /// </summary>
    public enum InclinationSensorType
    {
        Unknown,

        Amos,

        Mact,

        Murata
    }

    /// <summary>
    /// Values are implicit from 0 in order, so inserting an entry shifts every later stored value.
    /// </summary>
    public enum GNSS_SolutionType
    {
        GNSSST_NullPosition,

        GNSSST_Autonomous,

        GNSSST_SBAS,

        GNSSST_RTCM,

        GNSSST_RTKFloat,

        GNSSST_RTKFix,

        GNSSST_Checking,

        GNSSST_Inertial,

        GNSSST_RTKWAFloat,

        GNSSST_RTKWAFix,

        GNSSST_OmniSTARVBS,

        GNSSST_OmniSTARHP,

        GNSSST_RTKxFloat,

        GNSSST_RTKxFix,

        GNSSST_RTK,

        GNSSST_RTKWA,

        GNSSST_RTKx,

        /// <summary>
        /// Prefix GNST differs from the others; renaming it breaks code that uses the name.
        /// </summary>
        GNST_RTX,

        GNSSST_RTXFast
    }

    /// <summary>
    /// Event codes start at 3001; None is 0.
    /// </summary>
    public enum GNSS_State
    {
        GNSSState_None = 0,

        GNSSState_InitialisationMethodChanged = 3001,

        GNSSState_CoordinateSystemChanged = 3002,

        GNSSState_NewGnssStreamedObservation = 3003,

        GNSSState_GnssSurveyStarted = 3004,

        GNSSState_GnssSurveyEnded = 3005,

        GNSSState_GnssConnected = 3006,

        GNSSState_GnssDisconnected = 3007,

        GNSSState_AntennaHeightChanged = 3008
    }

    public enum DBNormRail
    {
        UNDEFINED = 0,

        INNEREDGE = 1,

        MIDDLETOP = 2
    }

    /// <summary>
    /// Explicit values, likely stored, so keep them fixed.
    /// </summary>
    public enum JalneLinTrackType
    {
        Unknown = 0,

        DBNorm = 1,

        Singapore = 2,

        Switzerland = 3,

        Manually = 4,

        DB2020 = 5
    }

    public enum SRTrackType
    {
        PLAIN_LINE = 0,

        NR60_SC = 1,

        SC_CONCRETE = 2,

        SC_TIMBER = 3
    }

    /// <summary>
    /// Values up to 19 are explicit; All = 999 is a selector for iteration, not a stored point
    /// kind.
    /// </summary>
    public enum RwPointType
    {
        /// <summary>
        /// contains all directly on main pole at chainage/vertices, centerline-design, no entity in DB
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// control point measurement
        /// </summary>
        ControlPoint = 1,

        /// <summary>
        /// topo point in track measurement
        /// </summary>
        TopoPoint = 2,

        /// <summary>
        /// (main)pole point in track single-view measurement
        /// </summary>
        SinglePoint = 3,

        /// <summary>
        /// (main)pole point of measurement done by automatic data collection using profiler
        /// </summary>
        ContinousPoint = 4,

        /// <summary>
        /// pole/rail constraint point
        /// </summary>
        ConstraintPoint = 5,

        /// <summary>
        /// coded point with additional information stored
        /// </summary>
        CodedPoint = 6,

        /// <summary>
        /// platform point
        /// </summary>
        PlatformPoint = 7,

        /// <summary>
        /// Pole point resulting from nochord measurement
        /// </summary>
        PoleNoChord = 8,

        /// <summary>
        /// position of static chord of Platform, design-centerline, no entity in DB
        /// </summary>
        ChordStartEnd = 9,

        /// <summary>
        /// GNSS point in track measurement
        /// </summary>
        GNSSPoint = 10,

        /// <summary>
        /// railswitch-start point
        /// </summary>
        RailSwitchStart = 11,

        /// <summary>
        /// railswitch-end point
        /// </summary>
        RailSwitchEnd = 12,

        /// <summary>
        /// measurement-pause start point
        /// </summary>
        MeasurementPauseStart = 13,

        /// <summary>
        /// measurement-pause end point
        /// </summary>
        MeasurementPauseEnd = 14,

        /// <summary>
        /// IMS-scan start point
        /// </summary>
        IMSScanStart = 15,

        /// <summary>
        /// IMS-scan stopt point
        /// </summary>
        IMSScanStop = 16,

        /// <summary>
        /// Height reference marks from automatic and manual marking.
        /// </summary>
        HeightReferenceAutoMark = 17,

        HeightReferenceManualMark = 18,

        /// <summary>
        /// Institut for railway engineering and transport-control systems center spline design, describes distance from pole to track, no entity in database
        /// </summary>
        MainPointPosition = 19,

        /// <summary>
        /// all valid points, project-depending, for iterating over all
        /// </summary>
        All = 999
    }

    /// <summary>
    /// type of point data source
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Value 0 means unknown source; the rest are implicit from 1.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// CYLENIX Rec &amp; Alu Bar -> tachymeter measurement
        /// </summary>
        VORSYSMEAS,

        /// <summary>
        /// VORSYS only, imported by txt file
        /// </summary>
        VORSYSTRAFO,

        /// <summary>
        /// data got loaded from *.clc file in CYLENIX REC
        /// </summary>
        RECTRAFO,

        /// <summary>
        /// data got loaded from a txt file and was driven by an ims-line
        /// </summary>
        IMSTRAFO
    }

    /// <summary>
    /// type of target in railway application
    /// </summary>
    public enum TargetTypeRw
    {
        /// <summary>
        /// -1 marks an unknown target; 2 and values between 4 and 100 are unused.
        /// </summary>
        Target_Unknown = -1,

        /// <summary>
        /// Reflectorless (direct reflex) target setting.
        /// </summary>
        DirectReflex = 0,

        /// <summary>
        /// Default target setting.
        /// </summary>
        Target_Default = 1,

        /// <summary>
        /// 360°/ BrimetoSSeries prism.
        /// </summary>
        Brimeto360_BrimetoSSeries = 3,

        /// <summary>
        /// Brimetos multitrack prism.
        /// </summary>
        BrimetoMultitrack = 4,

        /// <summary>
        /// Brimeto active prism (e.g. A-RWP 1.1 or A-RWP 2.0).
        /// </summary>
        BrimetoRwActivePrism = 100,

        /// <summary>
        /// Brimeto (passive) Multitrack.
        /// </summary>
        BrimetoMultitrackPassive = 101,

        BrimetoSlimPrism = 2
    }
    
    /// <summary>
    /// Only one method is defined.
    /// </summary>
    public enum PrecamberCalcMethod
    {
        /// <summary>
        /// parabola, using center_gradient and end_gradient
        /// </summary>
        Parabola
    }

    /// <summary>
    /// CYLENIX TrolleyType
    /// </summary>
    public enum TrolleyType
    {
        /// <summary>
        /// default, targets attached, prism measurement
        /// </summary>
        PRISM = 1,

        /// <summary>
        /// BrimetoSSeries tachymeter mounted, target board
        /// </summary>
        TACHY
    }

    /// <summary>
    /// CYLENIX TrolleySystem
    /// </summary>
    public enum TrolleySystem
    {
        /// <summary>
        /// CYLENIX REC
        /// </summary>
        GEDOREC = 0,

        /// <summary>
        /// VORSYS
        /// </summary>
        VORSYS
    }

    /// <summary>
    /// CYLENIX TrolleyTribrach
    /// </summary>
    public enum TrolleyTribrach
    {
        /// <summary>
        /// Default tribrach is 0.
        /// </summary>
        Default = 0,

        /// <summary>
        /// TRIBRACH AD12, mounted via prism-holders, ring changes depending on trolleytype
        /// </summary>
        GEO_AD12,

        /// <summary>
        /// TribrachHolder point somewhere in the middle of trolley
        /// </summary>
        Fixed
    }

    /// <summary>
    /// All = 0 selects every sensor kind.
    /// </summary>
    public enum SensorType
    {
        All = 0,

        /// <summary>
        /// Inclination
        /// </summary>
        Inclination,

        /// <summary>
        /// Gauge
        /// </summary>
        Gauge,

        /// <summary>
        /// odometer
        /// </summary>
        Odometer,

        /// <summary>
        /// profiler
        /// </summary>
        Profiler,

        /// <summary>
        /// imu
        /// </summary>
        Imu,

        /// <summary>
        /// Implicit value 6, after Imu.
        /// </summary>
        Totalstation
    }

    /// <summary>
    /// Slab track calculation based on points or on a fixed distance.
    /// </summary>
    public enum SlabTrackCalcMethod
    {
        PointBased = 0,

        FixDistance = 1
    }

    /// <summary>
    /// Where the slab track calculation starts.
    /// </summary>
    public enum SlabTrackCalcStartType
    {
        FirstMeasuredPoint = 0,

        AtChainage = 1,

        AtPoint = 2,

        LastMeasuredPoint = 3
    }

    /// <summary>
    /// Report kind for slab track results.
    /// </summary>
    public enum SlabTrackReportType
    {
        /// <summary>
        /// calculate with dummy-points, ignore missing
        /// </summary>
        Intermediate = 0,

        /// <summary>
        /// show only valid/measured points
        /// </summary>
        Final = 1
    }

    /// <summary>
    /// Tolerance set chosen for checks.
    /// </summary>
    public enum ToleranceType
    {
        Release = 0,

        NewAcceptance = 1,

        DuaAcceptance = 2
    }

    /// <summary>
    /// Status of a slab track point; InsertedDummy marks a point added during calculation.
    /// </summary>
    public enum SlabTrackPointStatus
    {
        Undefined = 0,

        Normal = 1,

        Inactive = 2,

        InsertedDummy = 3
    }

    /// <summary>
    /// Kind of slab track point.
    /// </summary>
    public enum SlabTrackPointType
    {
        Sleeper = 0,

        SwitchStart = 1,

        SwitchEnd = 2,

        MainPoint = 3,

        Constraint = 4,

        RefPoint = 5,

        ControlPoint = 6
    }

    /// <summary>
    /// Distance units; UNDEFINED = 0 means no unit set.
    /// </summary>
    public enum DistanceUnit
    {
        UNDEFINED = 0,

        METER = 1,

        FEET = 2,

        USSURVEYFEET = 3
    }

    public enum AngleUnit
    {
        UNDEFINED = 0,

        DEG = 1,

        DMS = 2,

        GON = 3
    }

    /// <summary>
    /// FARENHEID is the enum name as written; renaming breaks callers.
    /// </summary>
    public enum TemperatureUnit
    {
        UNDEFINED = 0,

        CELSIUS = 1,

        FARENHEID = 2
    }

    public enum PressureUnit
    {
        UNDEFINED = 0,

        MILLIBAR = 1,

        PASCAL = 2
    }

    /// <summary>
    /// Database backend.
    /// </summary>
    public enum DataBaseProvider
    {
        SQLITE = 0,

        SQLCE = 1
    }

    public enum RecMeasDataSource
    {
        UNKNOWN = 0,

        REC = 1,

        TRACK = 2,

        Mixed
    }

    /// <summary>
    /// Refraction correction; the names carry the coefficient used.
    /// </summary>
    public enum RefractionType
    {
        NONE = 0,

        CURV_ONLY = 1,

        FACTOR_0_13 = 2,

        FACTOR_0_142 = 3
    }

    /// <summary>
    /// Resection method; UNSUPPORTED = 999 lies outside the used range.
    /// </summary>
    public enum ResectionType
    {
        HELMERT = 1,

        STANDARD = 2,

        STATION_SETUP_PLUS = 3,

        FROM_SC_FILE = 4,

        LOCAL = 5,

        UNSUPPORTED = 999
    }

    /// <summary>
    /// type of the TotalStationFace
    /// </summary>
    public enum Face
    {
        /// <summary>
        /// no Face changed (only when Recording is started)
        /// </summary>
        None = 0,

        /// <summary>
        /// Total Station: telescope direct to object
        /// </summary>
        Face1 = 1,

        /// <summary>
        /// Total Station: telescope mirrored to object
        /// </summary>
        Face2 = 2
    }

    /// <summary>
    /// left right side of the track
    /// </summary>
    public enum Side
    {
        /// <summary>
        /// not at any pole
        /// </summary>
        NONE = 0,

        /// <summary>
        /// left pole
        /// </summary>
        LEFT,

        /// <summary>
        /// right pole
        /// </summary>
        RIGHT,

        /// <summary>
        /// center of point
        /// </summary>
        CENTER
    }

    /// <summary>
    /// NULL = 2 marks no direction, unlike Side where NONE is 0.
    /// </summary>
    public enum Direction
    {
        LEFT = 0,

        RIGHT = 1,

        NULL = 2
    }

    /// <summary>
    /// Position on the track that a value refers to.
    /// </summary>
    public enum TrackPosition
    {
        Unknown = 0,

        Axis,

        TrackCenter,

        LeftRail,

        RightRail
    }

    /// <summary>
    /// left versus right user interface for input/editing of measurements
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// same orientation as recording
        /// </summary>
        MEASURE = 0,

        /// <summary>
        /// axis is always at left (independent of measure direction)
        /// </summary>
        TAMPING = 1
    }

    /// <summary>
    /// Flag-like powers of two, but XY, XZ, YZ and XYZ are own bits, not unions of X, Y and Z.
    /// </summary>
    public enum PointDimension
    {
        None = 0,

        X = 1,

        Y = 2,

        Z = 4,

        XY = 8,

        XZ = 16,

        YZ = 32,

        XYZ = 64
    }
    
    /// <summary>
    /// Alignment track variant.
    /// </summary>
    public enum AlignTrackType
    {
        DEFAULT = 0,

        /// <summary>
        /// not used for DEFAULT-type
        /// </summary>
        SOLVALIX = 1
    }

    /// <summary>
    /// Rail point used for a measurement.
    /// </summary>
    public enum RailTrackPosition
    {
        Unknown,

        RailHeadCenter,

        RailGaugeSide
    }

    public enum TampDataAppendMode
    {
        /// <summary>
        /// append all from the converted tamping-file
        /// </summary>
        APPENDALL,

        /// <summary>
        /// overwrite old existing values
        /// </summary>
        OVERWRITEOLD,

        /// <summary>
        /// only append new not existing values
        /// </summary>
        APPENDNEW,

        /// <summary>
        /// remove old values and fill with all new ones
        /// </summary>
        CLEAROLD,

        /// <summary>
        /// replace by name, used for artificial names
        /// </summary>
        REPLACEBYNAME
    }

    /// <summary>
    /// Implicit values from 0.
    /// </summary>
    public enum TampingType
    {
        /// <summary>
        /// only high/left tamping data available
        /// </summary>
        HV,

        /// <summary>
        /// point lost
        /// </summary>
        LOST,

        /// <summary>
        /// Stabilisation kinds, values 2 and 3.
        /// </summary>
        STAB1,

        STAB2,

        /// <summary>
        /// corresponding to GMT-KVP alignment data
        /// </summary>
        DUA
    }

    /// <summary>
    /// MountingParts of the TotalStation
    /// </summary>
    public enum TargetOffsetOrigin
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// standard prism, prism-rod
        /// </summary>
        AAP = 1,

        /// <summary>
        /// Reflectorless or direct reflex
        /// </summary>
        AAE = 2,

        /// <summary>
        /// composit center prism
        /// </summary>
        CCP = 3,

        /// <summary>
        /// composit center reflectorless
        /// </summary>
        CCE = 4,

        /// <summary>
        /// axis prism
        /// </summary>
        AGP = 5,

        /// <summary>
        /// composit axis prism
        /// </summary>
        CGP = 6,

        /// <summary>
        /// centered on topo-point centroid, using secondary/swinging prism
        /// </summary>
        CeCeP = 7,

        /// <summary>
        /// centered on topo-point centroid, using reflectorless/Steglatte/SLT
        /// </summary>
        CeCeE = 8,

        /// <summary>
        /// use TotalStation positioned above primary prism center height
        /// </summary>
        PosHeiP = 9
    }

    /// <summary>
    /// Modus for point classification
    /// </summary>
    public enum PointClassification
    {
        /// <summary>
        /// Values 4, 9 and 10 are unused; keep the numbers as they are.
        /// </summary>
        UNKNOWN = 0,

        CONTROL = 1,

        TOPO = 2,

        LINE = 3,

        CONSTRAINT = 5,

        POLE = 6,

        SENSOR = 7,

        PROFILE = 8,

        CALIBRATION = 11,

        GC_VALUES = 12,

        NO_INIT,

        BLOCKING_ATTACHMENT_POINT,

        MAST
    }

    /// <summary>
    /// Kind of mast.
    /// </summary>
    public enum MastType
    {
        /// <summary>
        /// not defined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Referenmast
        /// </summary>
        Refpoint = 1,

        /// <summary>
        /// Relativmast
        /// </summary>
        Relative = 2,

        /// <summary>
        /// GNSS-Mast
        /// </summary>
        Gnss = 3
    }

    /// <summary>
    /// Point status in VORSYS data.
    /// </summary>
    public enum VorsysPointStatus
    {
        OK = 0,

        KinkError = 1
    }

    /// <summary>
    /// VORSYS point kinds; TEMPPLATFORM = 51 is far from the rest.
    /// </summary>
    public enum VorsysPointType
    {
        UNKNOWN = 0,

        TOPO = 2,

        LINE = 3,

        CONSTRAINT = 5,

        POLE = 6,

        PLATFORM = 7,

        CODED = 8,

        PROFILE = 9,

        CONTINOUS = 10,

        POLENOCHORD = 11,

        TEMPPLATFORM = 51,

        TACHYMETER
    }

    /// <summary>
    /// Where data came from.
    /// </summary>
    public enum OriginType
    {
        UNDEFINED = 0,

        MEASDATA = 1,

        ANALYSIS = 2,

        VORPOP = 3,

        TRANSFORMATION = 4,

        TAMP = 5,

        QR = 6
    }

    /// <summary>
    /// IMU point kinds; numbers differ from RwPointType for the same names, so cast only through a
    /// mapping.
    /// </summary>
    public enum ImuPointType
    {
        Undefined = 0,

        Start = 1,

        Stop = 2,

        Topo = 3,

        Track = 4,

        GNSSPoint = 5,

        RailSwitchStart = 6,

        RailSwitchEnd = 7,

        MeasurementPauseStart = 8,

        MeasurementPauseEnd = 9,

        ConstraintPoint = 10,

        PlatformPoint = 11,

        IMSScanStart = 12,

        IMSScanStop = 13,

        HeightReferenceAutoMark = 14,

        HeightReferenceManualMark = 15,

        TriggerSignal = 16,

        CameraAutomaticPhoto = 17,

        CameraManualPhoto = 18,

        All = 999
    }

    /// <summary>
    /// defines how to use imu-points in graphic display
    /// </summary>
    public enum ImuPointUsageType
    {
        /// <summary>
        /// show azimuth changes
        /// </summary>
        AnalysisOverview,

        /// <summary>
        /// show points as potential tamping points
        /// </summary>
        Tamp
    }

    /// <summary>
    /// Values 4 and 5 are unused.
    /// </summary>
    public enum ImuPointMeasurement
    {
        Undefined = 0,

        Profiler = 1,

        Coordinate = 2,

        Gnss = 3,

        RelativeCoordinate = 6,

        TotalStationProfilerMeasurement = 7,

        TotalstationSetupMeasurement = 8
    }

    /// <summary>
    /// Status of an IMU measurement line.
    /// </summary>
    public enum ImuMeasLineStatus
    {
        UNDEFINED = 0,

        ERROR = 1,

        OK = 2
    }

    /// <summary>
    /// Kind of IMU analysis.
    /// </summary>
    public enum ImuAnalysisType
    {
        UNDEFINED = 0,

        MEASUREMENT = 1,

        ABSOLUTE = 2,

        RELATIVE = 3
    }

    /// <summary>
    /// DATACHANGED marks an analysis whose inputs changed since it ran.
    /// </summary>
    public enum ImuAnalysisStatus
    {
        UNDEFINED = 0,

        ERROR = 1,

        OK = 2,

        DATACHANGED = 3
    }

    /// <summary>
    /// Values match AxisType for PARABOLA, BLOSS, COSINUSOID, BLOSS_1F and 14.
    /// </summary>
    public enum RampType
    {
        LINEAR = 0,

        PARABOLA = 3,

        BLOSS = 4,

        COSINUSOID = 10,

        S_SHAPE = 12,

        BLOSS_1F = 13,

        WIENER_BOGEN = 14,

        Const = 1,

        Straight = LINEAR,

        Clothoide = 2,

        WienerBogen = WIENER_BOGEN,

        RevClothoide = 22,

        RevWienerBogen = 23,

        WienerSule = 29
    }

    /// <summary>
    /// Kind of ramp points.
    /// </summary>
    public enum RampPointType
    {
        /// <summary>
        /// line-points
        /// </summary>
        LATERAL = 1,

        /// <summary>
        /// axis-points
        /// </summary>
        ELEVATION = 2
    }

    /// <summary>
    /// None = -1 is the unset value, not 0.
    /// </summary>
    public enum ProjectImsCoordinateFormat
    {
        /// <summary>
        /// usually DMS is used
        /// </summary>
        None = -1,

        /// <summary>
        /// Degree Decimal
        /// </summary>
        Degree = 0,

        /// <summary>
        /// Deg Min SecDecimals
        /// </summary>
        Dms = 1
    }

    /// <summary>
    /// Result of connecting IMS lines; only Valid is usable.
    /// </summary>
    public enum ImsLineConnectionStatus
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// valid connection
        /// </summary>
        Valid = 1,

        TooFarAway = 2,

        TooMuchOverlap = 3,

        DirectionMissMatch = 4,

        LateralError = 5,

        VerticalError = 6,

        ConnectionAlreadyUsed = 7,

        ConnectedToLeftOverSegment = 8
    }

    /// <summary>
    /// Kind of IMS survey.
    /// </summary>
    public enum ImsSurveyType
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,

        AbsoluteTrackSurvey = 1,

        RelativeTrackGeometry = 2,

        Scanning = 3,

        /// <summary>
        /// universal surveytype, after each museasurement replan, no recalc
        /// </summary>
        RefPointCheck = 4,

        RefPointCheckEx = 5
    }

    /// <summary>
    /// method how to calculate the vertical-alignment by distributing the values between v-points using it's own parameters
    /// </summary>
    public enum VertAlignRoundingMethod
    {
        /// <summary>
        /// no rounding, straight-lines between vpoints
        /// </summary>
        NONE = 0,

        /// <summary>
        /// circle
        /// </summary>
        CIRCLE,

        /// <summary>
        /// parabola
        /// </summary>
        PARABOLA,

        /// <summary>
        /// rounding as the alignment element gives it
        /// </summary>
        AlignmentElement
    }

    /// <summary>
    /// additional modifications for VertAlignRoundingMethod
    /// </summary>
    public enum VertAlignRoundingType
    {
        /// <summary>
        /// circle hill-top
        /// </summary>
        HILLTOP = -1,

        /// <summary>
        /// default
        /// </summary>
        NONE = 0,

        /// <summary>
        /// circle tub
        /// </summary>
        TUB = 1
    }

    /// <summary>
    /// Simplified element kind; unlike AxisType, Unknown is 0.
    /// </summary>
    public enum HorizontalElementType
    {
        Unknown = 0,

        StraightLine = 1,

        CircularArc,

        TransitionCurve
    }

    /// <summary>
    /// type of the horizontal-alignment elements
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Values are fixed and shared with RampType where names match.
        /// </summary>
        STRAIGHTLINE = 0,

        CIRCULARARC = 1,

        CLOTHOID = 2,

        PARABOLA = 3,

        BLOSS = 4,

        SINUSOID = 5,

        DIRECTIONCHANGE = 6,

        CHAINAGEJUMP = 7,

        CUBICPARABOLA = 8,

        ALIGMENTEND = 9,

        COSINUSOID = 10,

        CUBICPARABOLA_GR = 11,

        SCHRAMM1 = 12,

        BLOSS_1F = 13,

        VIENNAARC = 14,

        CUBICPARABOLA_KOREA = 15,

        CUBICPARABOLA_ITALY = 16,

        CUBICPARABOLA_NSW = 17,

        CUBIC_SPIRAL = 18,

        CUBICPARABOLA_MX = 19,
        /// <remarks>
        /// this value should be used only for initialization</remarks>
        NONE = 99,

        /// <summary>
        /// Names of the survey controller (GO); where a type exists above it has its value.
        /// </summary>
        Circle = CIRCULARARC,

        Chainage_Jump = CHAINAGEJUMP,

        NullValue = NONE,

        ClothoideLeft = CLOTHOID,

        ClothoideRight = 20,

        WienerBogenLeft = VIENNAARC,

        WienerBogenRight = 21,

        RevClothoide = 22,

        RevWienerBogen = 23,

        BlochkurveLeft = BLOSS,

        BlochkurveRight = 24,

        RevBlochkurve = 25,

        GoschkurveLeft = 26,

        GoschkurveRight = 27,

        RevGoschkurve = 28,

        WienerSule = 29,

        RevWienerSule = 30,

        KosinoidKlothoide = COSINUSOID
    }

    /// <summary>
    /// Fit method for IMU analysis.
    /// </summary>
    public enum ImuAnalysisFitMethod
    {
        Undefined = 0,

        SingleLineFit = 1,

        CombinedFit = 2
    }

    /// <summary>
    /// Weighting used in line fits.
    /// </summary>
    public enum LineFitWeighting
    {
        EQUAL_WEIGHTS = 0,

        DISTANCE_BASED = 1,

        EXTENDED_AVERAGE = 2,

        WEIGHTED_AVARAGE = 3
    }

    /// <summary>
    /// Part of the rail a profiler point targets.
    /// </summary>
    public enum ProfilerPointDestination
    {
        Unknown = 0,

        RailHead = 1,

        RailWeb = 2,

        RailAxis = 3
    }

    /// <summary>
    /// Kind of profiler point.
    /// </summary>
    public enum ProfilerPointType
    {
        Unknown = 0,

        Platform = 1,

        Refpoint = 2,

        Clearance = 3,

        AdjacentTrack = 4
    }

    /// <summary>
    /// Whether the scale factor is fixed or solved.
    /// </summary>
    public enum ScaleFactorType
    {
        FIXED = 1,

        FREE = 2
    }

    /// <summary>
    /// Chainage direction; UNDEFINED = 0.
    /// </summary>
    public enum ChainageOrder
    {
        UNDEFINED = 0,

        ASCENDING = 1,

        DESCENDING = 2
    }

    public enum PointProjectionSystem
    {
        /// <summary>
        /// project to horiz or vert plane (standard)
        /// </summary>
        HorizontalVertical = 0,

        /// <summary>
        /// Projection onto the canted plane.
        /// </summary>
        CantedPerpendicular = 1
    }

    /// <summary>
    /// Threshold class for travel chord checks.
    /// </summary>
    public enum PolishTravelChordThresholdType
    {
        Unknown,

        Check,

        RunningRepair,

        Reconstruction
    }

    /// <summary>
    /// Trolley adapter position; UNDEFINED = 0.
    /// </summary>
    public enum TrolleyAdapterPosition
    {
        UNDEFINED = 0,

        FIX = 1,

        MOVE = 2,

        CENTER = 3,

        DELTARIGHT = 4
    }

    /// <summary>
    /// Grid interpolation choice for transformations.
    /// </summary>
    public enum TrafoGridInterpolationMethod
    {
        Undefined,

        NoGrid,

        AutomaticStartEndStation,

        ManualStartEndStation,

        StationsFromFile        
    }

    /// <summary>
    /// 00.21e Gleislageart
    /// </summary>
    public enum Ril8838100GaugeTrackType
    {
        /// <summary>
        /// Hauptgleis
        /// </summary>
        MainTrack,

        /// <summary>
        /// Nebengleis freie Strecke
        /// </summary>
        SideTrack,

        /// <summary>
        /// Implicit value 2.
        /// </summary>
        LightRailway
    }

    /// <summary>
    /// NONE = 0 means success.
    /// </summary>
    public enum ImportErrorType
    {
        NONE = 0,

        UNKNOWN,

        UNSUPPORTED_FILE_FORMAT,

        UNSUPPORTED_VERSION,

        /// <summary>
        /// right XML, but no right project settings
        /// </summary>
        WRONG_PROJECT_SETTINGS,

        /// <summary>
        /// corrupted file
        /// </summary>
        FILE_CORRUPT,

        /// <summary>
        /// Implicit value 6.
        /// </summary>
        MISSING_TROLLEY_DATA
    }

    public enum GaugeErrorDistributionMethod
    {
        /// <summary>
        /// RIL 883.0100 table disregarding distance of reference-value with radius-nominal
        /// </summary>
        DBStandard = 0,

        /// <summary>
        /// Spreads the error over both sides.
        /// </summary>
        BothSides = 1      
    }

    /// <summary>
    /// Upgrade that changes stored results.
    /// </summary>
    public enum BreakingChangesUpgrade
    {
        None,

        /// <summary>
        /// ((x, y), refpt) when updating in old tracksurvey-projetc (obsolete)
        /// </summary>
        TransformationNew,

        /// <summary>
        /// travelchord used reference-point values at anchor-points
        /// </summary>
        TravelChordNew
    }

    /// <summary>
    /// FIT_REQUIRED is 0, so a new status starts as needing a fit.
    /// </summary>
    public enum FitStatus
    {
        FIT_REQUIRED,

        /// <summary>
        /// less than 2 points measured or identical points
        /// </summary>
        FIT_NOT_POSSIBLE,

        FIT_DONE
    }

    /// <summary>
    /// NONE = 99 lies outside the severity range 0 to 3.
    /// </summary>
    public enum ErrorMsgType
    {
        HEADER = 0,

        NOTE = 1,

        WARNING = 2,

        ERROR = 3,

        NONE = 99
    }

    /// <summary>
    /// Only Unknown is defined.
    /// </summary>
    public enum GnssAntennaType
    {
        Unknown,
    }

    public enum GnssMeasurementMode
    {
        Unknown,
    }

    public enum LinePointType
    {
        /// <summary>
        /// Standard mode
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Der Constraint-Punkt
        /// </summary>
        Constraint = 2,

        /// <summary>
        /// Ein Mast ohne Verkettung des Rffekts
        /// </summary>
        Pole = 3,

        /// <summary>
        /// der Code-Punkt
        /// </summary>
        Coded = 4,

        /// <summary>
        /// a point measured by a track bar survey
        /// </summary>
        Measured = 5
    }

    /// <summary>
    /// Alignment class of a main point.
    /// </summary>
    public enum MainPointClass
    {
        UNDEF = 0,

        HORIZONTAL = 1,

        VERTICAL = 2,

        CANT = 3
    }

    /// <summary>
    /// Values 30 and 41 to 47 are unused; codes are fixed and may be stored.
    /// </summary>
    public enum MainPointType
    {
        UNKNOWN = 0,

        CANTEND = 1,

        CANTSTART = 2,

        VAEND = 3,

        VASTART = 4,

        AXISEND = 5,

        AXISSTART = 6,

        NONE = 7,

        /// <summary>
        /// Coordinates ANGLE /BEGIN
        /// </summary>
        BA = 8,

        /// <summary>
        /// Coordinates ANGLE /END
        /// </summary>
        BE = 9,

        /// <summary>
        /// Coordinates X,Y / BEGIN
        /// </summary>
        UA = 10,

        /// <summary>
        /// Coordinates X,Y / END
        /// </summary>
        UE = 11,

        /// <summary>
        /// Coordinates X,Y Arithmetischer Basispunkt / BEGIN
        /// </summary>
        UAB = 12,

        /// <summary>
        /// Coordinates X,Y Arithmetischer Basispunkt / END
        /// </summary>
        UEB = 13,

        /// <summary>
        /// Radius und Richtung: Reference Point
        /// </summary>
        RP = 14,

        /// <summary>
        /// Radius und Richtung: arithmetischer Basispunkt / Übergangsbogen
        /// </summary>
        KS = 15,

        /// <summary>
        /// Values must stay as listed.
        /// </summary>
        UAS = 16,

        UES = 17,

        /// <summary>
        /// Tangentenschnittpunkt bei T-T-Def, oder arithm. BP bei schwierigen VP
        /// </summary>
        UAC = 18,

        UEC = 19,

        /// <summary>
        /// Bezugspunkt, gibt die Symmetrie an
        /// </summary>
        BW = 20,

        AA = 21,

        AE = 22,

        NW = 23,

        RA = 24,

        RE = 25,

        RAB = 26,

        REB = 27,

        UAss = 28,

        UEss = 29,

        RAss = 31,

        REss = 32,

        UAs = 33,

        UEs = 34,

        RAs = 35,

        REs = 36,

        UAwb = 37,

        UEwb = 38,

        RAwb = 39,

        REwb = 40,

        /// <summary>
        /// Coordinates X,Y Arithmetischer Basispunkt / BEGIN in relativer System
        /// </summary>
        UAbs = 48,

        /// <summary>
        /// Coordinates X,Y Arithmetischer Basispunkt / END in relativer System
        /// </summary>
        UEbs = 49,

        /// <summary>
        /// Radius und Richtung: arithmetischer Basispunkt / Übergangsbogen in relativer System
        /// </summary>
        RAbs = 50,

        REbs = 51,

        RAsins = 52,

        REsins = 53,

        RAcoss = 54,

        REcoss = 55,

        LASTANG = 56,

        /// <summary>
        /// Values from 201 are a separate block.
        /// </summary>
        NWoA = 201,

        BasisW = 202,

        Schere = 203,

        UAcp = 204,

        UEcp = 205,

        UAwc = 206,

        UEwc = 207,

        SPLINESTART = 208,

        SPLINEEND = 209,

        LASTSIN = 210
    }
}
