using System;
using System.Collections.Generic;
using System.Linq;

using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Interfaces.Common;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec
{
    /// <summary>
    /// Root of the stored records. Measure data is meant to be written once and then only read,
    /// while result data may be added to and changed.
    /// </summary>
    public abstract class CylenixRecData
    {
        /// <summary>
        /// Per the design notes, callers must not add to or edit this data. It can be read by date
        /// and has to stay sorted by date.
        /// </summary>
        public abstract CylenixRecMeasureData MeasureData { get; }

        /// <summary>
        /// Result lines may be created, changed and deleted, unlike the measure data.
        /// </summary>
        public abstract CylenixRecResultData ResultData { get; }

        /// <summary>
        /// stationID is typed object, so the key type that is accepted is up to the implementing
        /// class.
        /// </summary>
        public abstract Station GetStation(object stationID);

        /// <summary>
        /// Maps a station back to the job that owns it. This is the reverse of Job.Stations.
        /// </summary>
        public abstract Job GetJob(Station station);
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    2) 측정데이타는 날짜에 따라 읽기 가능
    3) 측정데이타는 날짜에 따라 정렬되어 있어야 함
    ********************************************************************/
    #endregion
    public abstract class CylenixRecMeasureData 
    {
        /// <summary>
        /// number of Job instances
        /// </summary>
        public abstract int JobCount { get; }

        #region GetJob methods
        /// <summary>
        /// get job by jobname
        /// </summary>
        /// <param name="jobname">name of the job</param>
        /// <returns>Job object</returns>
        public abstract Job GetJob(string jobname);

        /// <summary>
        /// get job by index
        /// </summary>
        /// <param name="index">index to job</param>
        /// <returns>Job object or exception (out of index)</returns>
        public abstract Job GetJob(int index);
        #endregion GetJob methods

        /// <summary>
        /// access to the Job
        /// </summary>
        public abstract List<Job> Jobs { get; }

        /// <summary>
        /// Parent에 묶여 있는 Job 중 위치 찾기(0~)
        /// </summary>
        public abstract int GetJobIndex(Job job);

        /// <summary>
        /// Db 존재 여부
        /// </summary>
        public abstract bool JobExists(string jobName);

        /// <summary>
        /// just delete data rows except result data
        /// </summary>
        public abstract void DeleteData();

        /// <summary>
        /// returns a Job created a switch datasource
        /// </summary>
        /// <param name="jobName">job name</param>
        /// <param name="recDataSource">datasource</param>
        /// <returns>a Job created a switch datasource</returns>
        public abstract Job CreateJob(string jobName, RecMeasDataSource recDataSource);
        
        /// <summary>
        /// create and return a Stataion
        /// </summary>
        /// <returns>a Station object</returns>
        public abstract Station CreateStation();

        /// <summary>
        /// create a LineMeasurePoint 
        /// </summary>
        /// <returns>a created LineMeasurePoint</returns>
        public abstract LineMeasurePoint CreateLineMeasurePoint();
        
        /// <summary>
        /// create a TopoMeasurePoint 
        /// </summary>
        /// <returns>a created TopoMeasurePoint</returns>
        public abstract TopoMeasurePoint CreateTopoMeasurePoint();
        
        /// <summary>
        /// create a SensorMeasurePoint 
        /// </summary>
        /// <returns>a created SensorMeasurePoint</returns>
        public abstract SensorMeasurePoint CreateSensorMeasurePoint();
       
        /// <summary>
        /// create a ControlMeasurePoint 
        /// </summary>
        /// <returns>a created ControlMeasurePoint</returns>
        public abstract ControlMeasurePoint CreateControlMeasurePoint();

        /// <summary>
        /// create a ProfileMeasurePoint
        /// </summary>
        /// <returns>a created ProfileMeasurePoint</returns>
        public abstract ProfileMeasurePoint CreateProfileMeasurePoint();

        /// <summary>
        /// create an Alignment
        /// </summary>
        /// <returns>a created Alignment</returns>
        public abstract Alignment CreateAlignment();

        /// <summary>
        /// create a Scan
        /// </summary>
        /// <returns>a created Scan</returns>
        public abstract Scan CreateScan();

        /// <summary>
        /// create a ScanPoint
        /// </summary>
        /// <returns>a created ScanPoint</returns>
        public abstract ScanPoint CreateScanPoint();
    }

    /// <summary>
    /// norm gauge and cant base of a measurement
    /// </summary>
    public abstract class Alignment
    {
        /// <summary>
        /// Norm Gauge
        /// </summary>
        protected double m_NormGauge;
        /// <summary>
        /// Cant Base
        /// </summary>
        protected double m_CantBase;
        /// <summary>
        /// Timestamp
        /// </summary>
        protected DateTime m_Timestamp;

        /// <summary>
        /// access to the creation date
        /// </summary>
        public abstract DateTime Date { get; }
        /// <summary>
        /// access to the NormGauge
        /// </summary>
        public abstract double NormGauge { get; set; }
        /// <summary>
        /// access to the CantBase
        /// </summary>
        public abstract double CantBase { get; set; }

        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="timestamp">DateTime data for this data instance</param>
        /// <param name="normGauge">Norm Gauge(m)</param>
        /// <param name="cantBase">Cant Base(m)</param>
        public abstract void Init(DateTime timestamp, double normGauge, double cantBase);
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 결과데이타(Res_)는 추가 수정 가능
    ********************************************************************/
    #endregion
    public abstract class CylenixRecResultData
    {
        #region ResultLines
        /// <summary>
        /// Result_Line개수 반환
        /// </summary>
        public abstract int ResultLineCount { get; }

        /// <summary>
        /// Result_Line을 방번호로 찾기
        /// </summary>
        public abstract ResultLine GetResultLine(int index);

        /// <summary>
        /// Result_Line을 방번호로 찾기
        /// </summary>
        public abstract List<ResultLine> ResultLines { get; }
        
        /// <summary>
        /// Result_Line 찾아서 방번호 찾기
        /// </summary>
        public abstract int GetResultLineIndex(ResultLine resLine);

        /// <summary>
        /// Result_Line 추가
        /// </summary>
        public abstract ResultLine CreateResultLine(string name,RecMeasDataSource datasource);

        /// <summary>
        /// Result_LinePoint 추가
        /// </summary>
        public abstract ResultLinePoint CreateResultLinePoint();
        
        /// <summary>
        /// Result_LineTopoPoint 추가
        /// </summary>
        public abstract ResultLineTopoPoint CreateResultLineTopoPoint();
        
        /// <summary>
        /// Result_Line 삭제
        /// </summary>
        public abstract bool DeleteResultLine(int index);
        #endregion

        /// <summary>
        /// string representation
        /// </summary>
        /// <returns>names of the result lines</returns>
        public override string ToString()
        {
            // An empty ResultLines list yields only the prefix. ResultLines must not return null,
            // because foreach over null throws NullReferenceException.
            string str = "CylenixRecResultData:";
            foreach(var s in ResultLines)
            {
                // Each name is preceded by a tab, so the output splits on tabs into the prefix and
                // the names.
                str += "\t"+s.Name;
            }
            return str;
        }
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    ********************************************************************/
    #endregion
    public abstract class Job
    {
        /// <summary>
        /// Job
        /// </summary>
        protected String m_Name;
        /// <summary>
        /// deleted flag
        /// </summary>
        protected bool m_Deleted;

        #region properties

        /// <summary>
        /// access to the JobName
        /// </summary>
        public abstract string JobName { get; set; }
        /// <summary>
        /// access to the Deleted
        /// </summary>
        public abstract bool Deleted { get; set; }
        #endregion
       
        #region initializer
        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="name">the name of the job </param>
        /// <param name="datasource">data source</param>
        /// <param name="timestamp">timestamp</param>
        // ReSharper disable InconsistentNaming
        public abstract void Init(string name, RecMeasDataSource datasource, DateTime timestamp);
        // ReSharper restore InconsistentNaming

 
        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="name">jobname </param>
        /// <param name="recMeasDataSource">data source type</param>
        public void Init(String name, RecMeasDataSource recMeasDataSource)
        {
            // The timestamp is the local time of this call, so two jobs created in sequence get
            // different timestamps. Use the three-argument overload when the time must be fixed.
            Init(name, recMeasDataSource, DateTime.Now);
        }
        #endregion initializer

        #region Data attributes

        /// <summary>
        /// get or set MeasDataSource.
        /// </summary>
        public abstract RecMeasDataSource MeasDataSource { get; set; }

        /// <summary>
        /// get or set Timestamp.
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion Data attributes

        #region Child access members

        /// <summary>
        /// get the number of all Station instances
        /// </summary>
        public abstract int StationCount { get; }

        /// <summary>
        /// The index is the same position that GetStationIndex returns. GetStationIndex returns -1
        /// when the station is absent, so that value must not be passed here.
        /// </summary>
        public abstract Station GetStation(int index);

        /// <summary>
        /// Shown in ToString in list order, which is the order GetStation(int) indexes.
        /// </summary>
        public abstract List<Station> Stations { get; }

        /// <summary>
        /// Station 찾아서 방번호 찾기
        /// </summary>
        /// <param name="station">station to find</param>
        /// <returns>index of the found station or (-1) when not found</returns>
        public abstract int GetStationIndex(Station station);

        // scan

        /// <summary>
        /// get the number of all Scan instances
        /// </summary>
        public abstract int ScanCount{ get; }

        /// <summary>
        /// The scan counterpart of GetStation(int), bounded by ScanCount.
        /// </summary>
        public abstract Scan GetScan(int index);

        /// <summary>
        /// Scans are listed after stations in ToString, so the tab-separated output holds all
        /// stations first and then all scans.
        /// </summary>
        public abstract List<Scan> Scans { get; }

        #endregion

        #region Convenience members
        /// <summary>
        /// Stations and Scans must both return non-null lists, since foreach over null throws. A
        /// null JobName does not throw, because null concatenates as empty.
        /// </summary>
        public override string ToString()
        {
            string str = JobName;
            foreach (var s in Stations)
            {
                // Relies on each Station's own ToString, so the line grows with every station.
                str += "\t"+s.ToString();
            }
            foreach (var s in Scans)
            {
                // Same tab separation as the stations, so a reader cannot tell where stations end
                // and scans begin without the counts.
                str += "\t"+s.ToString();
            }
            return str;
        }
        #endregion
    
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    ********************************************************************/
    #endregion
    public abstract class PointMeasureLine : MeasureLine
    {
        #region Child access members

        /// <summary>
        /// get the number of all LineMeasurePoint instances
        /// </summary>
        public abstract int MeasurePointCount { get; }

        /// <summary>
        /// access to the MeasurePoints
        /// </summary>
        public abstract List<LineMeasurePoint> MeasurePoints { get; }
        #endregion

        #region Convenience members
        /// <summary>
        /// Uses the field m_Name inherited from MeasureLine rather than the Name property. Both
        /// hold the same value, because Name only returns m_Name.
        /// </summary>
        public override string ToString()
        {
            // MeasurePointCount is abstract, so this text reflects whatever count the implementing
            // class reports at call time.
            return String.Format("PointMeasureLine {0} {1}", m_Name, MeasurePointCount);
        }
        #endregion
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    ********************************************************************/
    #endregion
    public abstract class MeasureLine
    {
        /// <summary>
        /// line identifier
        /// </summary>
        protected string m_Name;
        /// <summary>
        /// Station instance
        /// </summary>
        protected Station m_Station;
        /// <summary>
        /// get line identifier
        /// </summary>
        public String Name { get { return m_Name; } }
        /// <summary>
        /// get station instance
        /// </summary>
        public Station Station { get { return m_Station; } }
    }

    /// <summary>
    /// common data of a measured point
    /// </summary>
    public abstract class MeasurePoint : VelreRo
    {
        /// <summary>
        /// Code
        /// </summary>
        protected string m_Code;
        /// <summary>
        /// Line name
        /// </summary>
        protected string m_LineName;
        /// <summary>
        /// deleted flag
        /// </summary>
        protected bool m_Deleted;
        /// <summary>
        /// Horizontal Circle Angle(rad)
        /// </summary>
        protected double m_HorCircle;
        /// <summary>
        /// Vertical Circle Angle(rad)
        /// </summary>
        protected double m_VertCircle;
        /// <summary>
        /// Edm Distance(m)
        /// </summary>
        protected double m_EdmDist;
        /// <summary>
        /// Local East(m)
        /// </summary>
        protected double m_LocalEast;
        /// <summary>
        /// Local North(m)
        /// </summary>
        protected double m_LocalNorth;
        /// <summary>
        /// Local Elevation(m)
        /// </summary>
        protected double m_LocalElevation;
        /// <summary>
        /// Delta Lateral(m)
        /// </summary>
        protected double m_DeltaLateral;
        /// <summary>
        /// Delta Elevation(m)
        /// </summary>
        protected double m_DeltaElevation;
        /// <summary>
        /// Delta Cant(m)
        /// </summary>
        protected double m_DeltaCant;
        /// <summary>
        /// Timestamp
        /// </summary>
        protected DateTime m_Timestamp;

        #region properties

        /// <summary>
        /// access to the LineName
        /// </summary>
        public abstract string LineName { get; set; }
        /// <summary>
        /// access to the Code
        /// </summary>
        public abstract string Code { get; set; }
        /// <summary>
        /// access to the Deleted
        /// </summary>
        public abstract bool Deleted { get; set; }
        /// <summary>
        /// access to the HorCircle
        /// </summary>
        public abstract double HorCircle { get; set; }
        /// <summary>
        /// access to the VerCircle
        /// </summary>
        public abstract double VerCircle { get; set; }
        /// <summary>
        /// access to the EdmDist
        /// </summary>
        public abstract double EdmDist { get; set; }
        /// <summary>
        /// access to the creation date
        /// </summary>
        public abstract DateTime Date { get; }
        /// <summary>
        /// access to the LocalEast
        /// </summary>
        public abstract double LocalEast { get; set; }
        /// <summary>
        /// access to the LocalNorth
        /// </summary>
        public abstract double LocalNorth { get; set; }
        /// <summary>
        /// access to the LocalElevation
        /// </summary>
        public abstract double LocalElevation { get; set; }
        /// <summary>
        /// access to the DeltaLateral
        /// </summary>
        public abstract double DeltaLateral { get; set; }
        /// <summary>
        /// access to the DeltaElevation
        /// </summary>
        public abstract double DeltaElevation { get; set; }
        /// <summary>
        /// access to the DeltaCant
        /// </summary>
        public abstract double DeltaCant { get; set; }
        /// <summary>
        /// access to the Target
        /// </summary>
        public abstract Target Target { get; set; }
        /// <summary>
        /// access to the TrolleyOrientation
        /// </summary>
        public abstract TrolleyOrientation TrolleyOrientation { get; set; }
        /// <summary>
        /// access to the Trolley
        /// </summary>
        public abstract Trolley Trolley { get; set; }
        /// <summary>
        /// access to the Weather
        /// </summary>
        public abstract Weather Weather { get; set; }
        #endregion
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    ********************************************************************/
    #endregion
    public abstract class LineMeasurePoint : MeasurePoint, IGlobalChainage
    {
        /// <summary>
        /// Inclination(Rail Slope)
        /// </summary>
        protected double m_Inclination;
        /// <summary>
        /// Gauge
        /// </summary>
        protected double m_Gauge;
        /// <summary>
        /// True Chainage
        /// </summary>
        protected double m_TrueChainage;
        /// <summary>
        /// Global Chainage
        /// </summary>
        protected double m_GlobalChainage;

        #region properties

        /// <summary>
        /// access to the Inclination
        /// </summary>
        public abstract double Inclination { get; set; }
        /// <summary>
        /// access to the Gauge
        /// </summary>
        public abstract double Gauge { get; set; }
        /// <summary>
        /// access to the TrueChainage
        /// </summary>
        public abstract double TrueChainage { get; set; }

        /// <summary>
        /// access to the GlobalChainage
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// access to the RailincutFix
        /// </summary>
        public abstract double RailIncFix { get; set; }
        /// <summary>
        /// access to the RailincutMove
        /// </summary>
        public abstract double RailIncMove { get; set; }

        /// <summary>
        /// access to the PointType
        /// </summary>
        public abstract LinePointType PointType { get; set; }
        #endregion
      
        /// <summary>
        /// Initializer for data generation or precise modificaion
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="weather">Weather instance instance</param>
        /// <param name="trolley">Trolley instance instance</param>
        /// <param name="trolleyOri">TrolleyOrietaion instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="target2">Target instance instance</param>
        /// <param name="alignment">Alignment instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measLine">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        /// <param name="east">East(m)</param>
        /// <param name="north">North(m)</param>
        /// <param name="elevation">Elevation(m)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="horCircle">Horizontal Circle Angle(rad)</param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="edmDistance2">Edm Distance2(m)</param>
        /// <param name="horCircle2">Horizontal Circle Angle2(rad)</param>
        /// <param name="vertCircle2">Vertical Circle Angle2(rad)</param>
        /// <param name="truechainage">Trur Chainage(m)</param>
        /// <param name="globalchainage">Global Chainage(m)</param>
        /// <param name="inclination">Inclination( ) </param>
        /// <param name="gauge">Gauge(m)</param>
        /// <param name="localEast">Local East(m)</param> 
        /// <param name="localNorth">Local North(m)</param> 
        /// <param name="localElevation">Local Elevation(m)</param> 
        /// <param name="deltaLateral">Delta Lateral(m)</param>
        /// <param name="deltaElevation">Delta Elevation(m)</param> 
        /// <param name="deltaCamber">Delta Camber(m)</param>
        /// <param name="railIncFix">Rail inclination fix(k ohne e)</param>
        /// <param name="railIncMove">Rail inclination moved(k mit e)</param>
        /// <param name="pointType">Point Type</param>
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Target target2, Alignment alignment, String name, String code,
                                 String measLine, DateTime timestamp, bool deleted,
                                 double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
                                 double edmDistance2, double horCircle2, double vertCircle2,
                                 double truechainage, double globalchainage, double inclination, double gauge,
                                 double localEast, double localNorth, double localElevation,
                                 double deltaLateral, double deltaElevation, double deltaCamber,
                                 double railIncFix, double railIncMove, LinePointType pointType);

        /// <summary>
        /// initializer without second target data, local and delta values
        /// </summary>
        public void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Alignment alignment, String name, String code,
                                 String measLine, DateTime timestamp, bool deleted,
                                 double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
                                 double truechainage, double globalchainage, double inclination, double gauge,
                                 LinePointType pointType)
        {
            // 1e8 marks values this overload has no data for: the three second-target readings and
            // both rail inclinations. Code reading EdmDist2, HorCircle2, VertCircle2, RailIncFix
            // or RailIncMove has to treat 1e8 as "not measured". As a distance it would be 100,000
            // km.
            double FAKEVAL = 1e8;

            // The order must match the full Init exactly. After the first-target readings come the
            // three second-target values (marker), then chainages, inclination and gauge. Next
            // come local east/north/elevation (0) and delta lateral/elevation/camber (0), then
            // rail inclination fix/move (marker). Local and delta values here are real zeros, so
            // they cannot be told apart from a measured 0. Target2 is always null from this
            // overload.
            Init(station, weather, trolley, trolleyOri, target, null, alignment, name, code, measLine, timestamp, deleted,
                 east, north, elevation, edmDistance, horCircle, vertCircle,
                 FAKEVAL, FAKEVAL, FAKEVAL,
                 truechainage, globalchainage, inclination, gauge,
                 0, 0, 0,
                 0, 0, 0,
                 FAKEVAL, FAKEVAL, pointType);
        }

        /// <summary>
        /// access to the Target2
        /// </summary>
        public abstract Target Target2 { get; set; }
        /// <summary>
        /// access to the HorCircle2
        /// </summary>
        public abstract double HorCircle2 { get; set; }
        /// <summary>
        /// access to the VertCircle2
        /// </summary>
        public abstract double VertCircle2 { get; set; }
        /// <summary>
        /// access to the EdmDist2
        /// </summary>
        public abstract double EdmDist2 { get; set; }
        /// <summary>
        /// access to the IsProfilerPointAttached
        /// </summary>
        public abstract bool IsProfilerPointAttached { get; set; }

        /// <summary>
        /// Each point exposes its own undo container, and it is read-only here, so callers cannot
        /// swap it.
        /// </summary>
        public abstract IUndoContainer UndoContainer { get; }
    }

    #region docs
    /********************************************************************
    ▣ 설계요령
    1) 측정데이타(Mes_)는 추가 수정 금지
    ********************************************************************/
    #endregion
    public abstract class ControlMeasurePoint : MeasurePoint
    {
        /// <summary>
        /// Delta East
        /// </summary>
        protected double m_DeltaEast;
        /// <summary>
        /// Delta North
        /// </summary>
        protected double m_DeltaNorth;
        /// <summary>
        /// Delta Disatnce
        /// </summary>
        protected double m_DeltaDistance;
        /// <summary>
        /// Delta Angle
        /// </summary>
        protected double m_DeltaAngle;
        #region properties

        /// <summary>
        /// access to the DeltaEast
        /// </summary>
        public abstract double DeltaEast { get; set; }
        /// <summary>
        /// access to the m_DeltaNorth
        /// </summary>
        public abstract double DeltaNorth { get; set; }
        /// <summary>
        /// access to the DeltaDistance
        /// </summary>
        public abstract double DeltaDistance { get; set; }
        /// <summary>
        /// access to the DeltaAngle
        /// </summary>
        public abstract double DeltaAngle { get; set; }
        #endregion
 
        #region initializer


        /// <summary>
        /// initializer without a slave data
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="weather">Weather instance instance</param>
        /// <param name="trolley">Trolley instance instance</param>
        /// <param name="trolleyOri">TrolleyOrientation instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="alignment">Alignment instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measLine">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        /// <param name="east">East(m)</param>
        /// <param name="north">North(m)</param>
        /// <param name="elevation">Elevation(m)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="horCircle">Horizontal Circle Angle(rad)</param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="deltaEast">Delta East(m)</param>
        /// <param name="deltaNorth">Delta North(m)</param>
        /// <param name="deltaElev">Delta Elevation(m)</param>
        /// <param name="deltaDistance">Delta Distance(m)</param>
        /// <param name="deltaAngle">Delta Angle(rad)</param>
        /// <param name="deltaLateral">Delta Lateral(m)</param>
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Alignment alignment, String name, String code,
                                  String measLine, DateTime timestamp, bool deleted,
                                  double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
                                  double deltaEast, double deltaNorth, double deltaElev, double deltaDistance, double deltaAngle,
                                  double deltaLateral);

        /// <summary>
        /// initializer with measure data
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="weather">Weather instance instance</param>
        /// <param name="trolley">Trolley instance instance</param>
        /// <param name="trolleyOri">TrolleyOrientation instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="alignment">Alignment instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measLine">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        /// <param name="east">East(m)</param>
        /// <param name="north">North(m)</param>
        /// <param name="elevation">Elevation(m)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="horCircle">Horizontal Circle Angle(rad)</param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="deltaEast">Delta East(m)</param>
        /// <param name="deltaNorth">Delta North(m)</param>
        /// <param name="deltaElev">Delta Elevation(m)</param>
        /// <param name="deltaDistance">Delta Distance(m)</param>
        /// <param name="deltaAngle">Delta Angle(rad)</param>
        /// <param name="deltaLateral">Delta Lateral(m)</param>
        /// <param name="deltaCamber">Delta Camber(m)</param>
        /// <param name="localEast">Local East(m)</param> 
        /// <param name="localNorth">Local North(m)</param> 
        /// <param name="localElevation">Local Elevation(m)</param>        
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Alignment alignment, String name, String code,
                                  String measLine, DateTime timestamp, bool deleted,
                                  double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
                                  double deltaEast, double deltaNorth, double deltaElev, double deltaDistance, double deltaAngle,
                                  double deltaLateral, double deltaCamber,
                                  double localEast, double localNorth, double localElevation);
        #endregion initializer

        /// <summary>
        /// Each control point has its own read-only undo container, as LineMeasurePoint does.
        /// </summary>
        public abstract IUndoContainer UndoContainer { get; }
    }

    /// <summary>
    /// This does not derive from MeasurePoint and repeats several of its members itself.
    /// MeasurePoint has no setter, so the linked LineMeasurePoint comes only from the Init
    /// overloads that take a point. The overloads without one take chainage, global chainage,
    /// inclination and gauge directly instead.
    /// </summary>
    public abstract class ProfileMeasurePoint
    {
        /// <summary>
        /// access to the Inclination
        /// </summary>
        public abstract double Inclination { get; set; }
        /// <summary>
        /// access to the Gauge
        /// </summary>
        public abstract double Gauge { get; set; }
        /// <summary>
        /// access to the Chainage
        /// </summary>
        public abstract double Chainage { get; set; }

        /// <summary>
        /// Set together with Chainage by the Init overloads that take no LineMeasurePoint.
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        #region MeasurePoint Input

        /// <summary>
        /// access to the Name
        /// </summary>
        public abstract string Name { get; set; }
        /// <summary>
        /// access to the Code
        /// </summary>
        public abstract string Code { get; set; }
        /// <summary>
        /// access to the LineName
        /// </summary>
        public abstract string LineName { get; set; }
        /// <summary>
        /// access to the CreationDate
        /// </summary>
        public abstract DateTime Date { get; }
        /// <summary>
        /// access to the LocalEast
        /// </summary>
        public abstract double LocalEast { get; set; }
        /// <summary>
        /// access to the LocalNorth
        /// </summary>
        public abstract double LocalNorth { get; set; }
        /// <summary>
        /// access to the LocalHeight
        /// </summary>
        public abstract double LocalElevation { get; set; }
        /// <summary>
        /// access to the DeltaLateral
        /// </summary>
        public abstract double DeltaLateral { get; set; }
        /// <summary>
        /// access to the DeltaElevation
        /// </summary>
        public abstract double DeltaElevation { get; set; }
        /// <summary>
        /// access to the DeltaCant
        /// </summary>
        public abstract double DeltaCant { get; set; }
        /// <summary>
        /// access to the EdmDistance
        /// </summary>
        public abstract double EdmDistance { get; set; }
        /// <summary>
        /// access to the VerticalCircle
        /// </summary>
        public abstract double VerticalCircle { get; set; }
        /// <summary>
        /// access to the Deleted
        /// </summary>
        public abstract bool Deleted { get; set; }
        /// <summary>
        /// Db map
        /// </summary>
        public abstract DBNormRail DBNorm { get; set; }

        /// <summary>
        /// access to the LineMeasurePoint
        /// </summary>
        public abstract LineMeasurePoint MeasurePoint { get; }

        /// <summary>
        /// access to the Profiler
        /// </summary>
        public abstract Profiler Profiler { get; set; }
        /// <summary>
        /// access to the Target
        /// </summary>
        public abstract Target Target { get; set; }
        #endregion MeasurePoint Input

        #region Initializer
        /// <summary>
        /// initializer used in data acquision using the state machnine
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="point">LinePoint instance of the referenced matching point</param>
        /// <param name="profiler">Profiler instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measline">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="eastLocal">Local east at the profiler instrument(m)</param>
        /// <param name="elevLocal">Local elevation at the profiler instrument(m)</param>
        /// <param name="dbNorm">GB</param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        public abstract void Init(Station station, LineMeasurePoint point, Profiler profiler, Target target, String name, String code, String measline,
                                  DateTime timestamp, double vertCircle, double edmDistance,
                                  double eastLocal, double elevLocal,
                                  DBNormRail dbNorm, bool deleted);

        /// <summary>
        /// initializer used in data acquision without the state machnine
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="profiler">Profiler instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measline">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="chainage">Chainage(m)</param>
        /// <param name="globalChainage">Global Chainage(m)z</param>
        /// <param name="inclination">Inclination()</param>
        /// <param name="gauge">Gauge(m)</param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="eastLocal">Local east at the profiler instrument(m)</param>
        /// <param name="elevLocal">Local elevation at the profiler instrument(m)</param>
        /// <param name="dbNorm">GB</param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        public abstract void Init(Station station, Profiler profiler, Target target, String name, String code, String measline,
                                  DateTime timestamp, double chainage, double globalChainage, double inclination, double gauge, double vertCircle, double edmDistance,
                                  double eastLocal, double elevLocal,
                                  DBNormRail dbNorm, bool deleted);


        /// <summary>
        /// initializer used to generate a database from imported files, which has delta info.
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="point">LinePoint instance of the referenced matching point</param>
        /// <param name="profiler">Profiler instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measline">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="eastLocal">Local east at the profiler instrument(m)</param>
        /// <param name="northLocal">Local north at the profiler instrument(m)</param>
        /// <param name="elevLocal">Local elevation at the profiler instrument(m)</param>
        /// <param name="deltaLateral">Delta Lateral(m)</param>
        /// <param name="deltaElevation">Delta Elevation(m)</param>
        /// <param name="deltaCamber">Delta Camber(m)</param>
        /// <param name="dbNorm">GB</param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        public abstract void Init(Station station, LineMeasurePoint point, Profiler profiler, Target target, String name, String code, String measline,
                                  DateTime timestamp, double vertCircle, double edmDistance,
                                  double eastLocal, double northLocal, double elevLocal, double deltaLateral, double deltaElevation, double deltaCamber,
                                  DBNormRail dbNorm, bool deleted);

        /// <summary>
        /// initializer used to generate a database from imported files, which has delta info.
        /// </summary>
        /// <param name="station">Station instace parent instance</param>
        /// <param name="profiler">Profiler instance instance</param>
        /// <param name="target">Target instance instance</param>
        /// <param name="name">Name asigned </param>
        /// <param name="code">the code(string) </param>
        /// <param name="measline">the measurement line(string) </param>
        /// <param name="timestamp">DateTime data for this data instance </param>
        /// <param name="chainage">Chainage(m)</param>
        /// <param name="globalChainage">Global Chainage(m)z</param>
        /// <param name="inclination">Inclination()</param>
        /// <param name="gauge">Gauge(m)</param>
        /// <param name="vertCircle">Vertical Circle Angle(rad)</param>
        /// <param name="edmDistance">Edm Distance(m)</param>
        /// <param name="eastLocal">Local east at the profiler instrument(m)</param>
        /// <param name="northLocal">Local north at the profiler instrument(m)</param>
        /// <param name="elevLocal">Local elevation at the profiler instrument(m)</param>
        /// <param name="deltaLateral">Delta Lateral(m)</param>
        /// <param name="deltaElevation">Delta Elevation(m)</param>
        /// <param name="deltaCamber">Delta Camber(m)</param>
        /// <param name="dbNorm">GB</param>
        /// <param name="deleted">flag for unwanted(deleted) data</param>
        public abstract void Init(Station station, Profiler profiler, Target target, String name, String code, String measline,
                                  DateTime timestamp, double chainage, double globalChainage, double inclination, double gauge, double vertCircle, double edmDistance,
                                  double eastLocal, double northLocal, double elevLocal, double deltaLateral, double deltaElevation, double deltaCamber,
                                  DBNormRail dbNorm, bool deleted);
    #endregion Initializer
    }

    #region docs
    /********************************************************************
    ▣ 설계요령    
    1) 결과데이타(Res_)는 추가 수정 가능
    ********************************************************************/
    #endregion
    public abstract class ResultLine
    {
        /// <summary>
        /// unique name
        /// </summary>
        protected string m_Name;

        // ReSharper disable InconsistentNaming

        /// <summary>
        /// true:피팅이 완료된 라인
        /// </summary>
        public abstract bool FitCompleted { get; }

        /// <summary>
        /// sorted or unsorted
        /// </summary>
        public abstract bool Sorted { get; set; }

        /// <summary>
        /// LineCenter Coordinates for GCX converter switch
        /// </summary>
        public abstract bool IsTrackCenterCoord { get; set; }

        /// <summary>
        /// 현재 DB의 모든 Result_Line 중 가장 큰 ID를 조회한다.
        /// </summary>
        /// <returns>
        /// 현재 DB에 저장된 모든 Result_Line의 ID 중 가장 큰 ID
        /// </returns>
        public abstract int MaxLineId { get; }
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// access to the Name
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// access to the MeasurementSource. Telemetry or Offline
        /// </summary>
        public abstract RecMeasDataSource MeasDataSource { get; set; }
        
        /// <summary>
        /// 현재 Result_Line이 해당 측정데이터 Line을 가지고 있는지 System.Boolean으로 반환
        /// </summary>
        public abstract bool HasMeasureLine(MeasureLine line);

        /// <summary>
        /// if this Result_Line's lineName matches, this means the Result_Line has the
        /// measure data
        /// </summary>
        public abstract bool HasMeasureLine(Station station, string lineName);
        
        /// <summary>
        /// 지정된 포인트들을 결과포인트에 추가 한다.
        /// <param name="points">포인트 배열</param> 
        /// </summary>
        public abstract void AddResultLinePoints(List<ResultLinePoint> points);

        #region "functions to control the corresponding Measure Line"

        /// <summary>
        /// 결과 라인에서 지정된 측정 라인을 제거한다. 
        /// 제거한 측정라인에 대하여
        /// ABS_FUNC, CUMMUL_FUNC이 실행된다. 
        /// <param name="line">결과 라인에서 제거할 측정 라인</param> 
        /// </summary>
        public abstract void RemoveMeasureLine(MeasureLine line);

        /// <summary>
        /// 결과 라인에서 지정된 측정 라인을 제거한다. 
        /// 제거한 측정라인에 대하여
        /// ABS_FUNC, CUMMUL_FUNC이 실행된다. 
        /// <param name="station">Station 인스턴스</param> 
        /// <param name="lineName">Line 이름</param> 
        /// </summary>
        public abstract void RemoveMeasureLine(Station station, string lineName);
        #endregion "functions to control the corresponding Measure Lines"

        /// <summary>
        /// 현재 결과 라인의 Result_LinePoint들을 System.Collections.Generic.List<ResultLinePoint>으로 반환
        /// </summary>
        public abstract List<ResultLinePoint> ResultLinePoints { get; }

        /// <summary>
        /// 현재 결과 라인의 측정 라인(Result_MeasureLine)들을 null입력 없이 System.Collections.Generic.List<ResultMeasureLine>으로 반환
        /// </summary>
        public abstract List<ResultMeasureLine> MeasureLines { get; }

        /// <summary>
        /// 현재 결과 라인이 가리키고 있는 Result_LinePoint들의 연관객체 관리(동기화)를 위해(연관테이블 갱신/제거)
        /// 결과 라인을 삭제한다.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Result_LinePoint 외의 Result_TopoPoint들을 System.Collections.Generic.List<ResultLineTopoPoint>으로 반환
        /// </summary>
        public abstract List<ResultLineTopoPoint> TopoPoints{ get; }

        /// <summary>
        /// Result_LinePoint 외의 Result_TopoPoint들을 모두 제거 Stem, Height, Misc, Vindex ...
        /// </summary>
        public abstract void ClearTopoPoints();

        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="name">name of the result line</param>
        /// <param name="recMeasData">data source</param>
        /// <param name="sorted">sorted or unsorted</param>
        // ReSharper disable InconsistentNaming
        public abstract void Init(string name, RecMeasDataSource recMeasData, bool sorted);
    }
}
