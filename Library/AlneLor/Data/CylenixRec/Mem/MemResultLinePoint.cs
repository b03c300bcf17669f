/*
 * Holds a measured point on a result line entirely in memory, as plain fields filled by one of two
 * Init overloads that the constructors call. The station path records the station and fixes the
 * line id at -1, while the line path takes the line id from its caller, and the line constructor
 * passes -1. Name and LineName are read through the attached LineMeasurePoint, and writes to Name
 * go to it as well. The other properties are plain get/set over the stored values, deletion only
 * flips a flag, and undo support is not available.
 */
namespace AlneLor.Data.CylenixRec.Mem
{
    public class MemResultLinePoint : ResultLinePoint
    {
        /// <summary>
        /// Set only by the station overload of Init, so for points built through the line
        /// constructor it stays null and Station returns null.
        /// </summary>
        protected Station m_Station;
        protected string m_Name;
        protected double m_East;
        protected double m_North;
        protected double m_Elevation;
        /// <summary>
        /// Backs Name and LineName, so it must be non-null before either is read or Name is
        /// written.
        /// </summary>
        protected LineMeasurePoint m_MeasPoint;

        /// <summary>
        /// For a point tied to a station rather than to a known line; the line id ends up at -1.
        /// </summary>
        public MemResultLinePoint(Station station, LineMeasurePoint measurepoint, double edmDistance, double internalChainage, double globalChainage, double east, double north, double elevation, double eastCorr, double northCorr, double elevCorr, double azimuth, bool corrected, bool deleted, bool used)
        {
            Init(station, measurepoint, edmDistance, internalChainage, globalChainage, east, north, elevation, eastCorr, northCorr, elevCorr, azimuth, corrected, deleted, used);
        }

        /// <summary>
        /// Passes -1 as the line id, so a caller that needs a real id must set LineId afterwards or
        /// call Init again.
        /// </summary>
        public MemResultLinePoint(ResultLine line, LineMeasurePoint measurepoint, double edmDistance, double internalChainage, double globalChainage, double east, double north, double elevation, double eastCorr, double northCorr, double elevCorr, double azimuth, bool corrected, bool deleted, bool used)
        {
            Init(line, measurepoint, edmDistance, internalChainage, globalChainage, east, north, elevation, eastCorr, northCorr, elevCorr, azimuth, corrected, -1, deleted, used);
        }

        /// <summary>
        /// Unlike the line overload, this one is not marked override and always sets m_LineId to
        /// -1, whatever id the point had before.
        /// </summary>
        public void Init(Station station, LineMeasurePoint measurepoint, double edmDistance, double internalChainage, double globalChainage, double east, double north, double elevation, double eastCorr, double northCorr, double elevCorr, double azimuth, bool corrected, bool deleted, bool used)
        {
            m_Station = station;
            m_MeasPoint = measurepoint;
            m_EdmDistance = edmDistance;
            m_InternalChainage = internalChainage;
            m_GlobalChainage = globalChainage;
            m_East = east;
            m_North = north;
            m_Elevation = elevation;
            m_EastCorr = eastCorr;
            m_NorthCorr = northCorr;
            m_ElevationCorr = elevCorr;
            m_Azimuth = azimuth;
            m_Corrected = corrected;
            m_LineId = -1;
            m_Deleted = deleted;
            m_Used = used;
        }

        /// <summary>
        /// Writes every stored value except m_Station, so re-initialising a point built from a
        /// station keeps its earlier station.
        /// </summary>
        public override void Init(ResultLine line, LineMeasurePoint measurepoint, double edmDistance, double internalChainage, double globalChainage, double east, double north, double elevation, double eastCorr, double northCorr, double elevCorr, double azimuth, bool corrected, int lineId, bool deleted, bool used)
        {
            m_MeasPoint = measurepoint;
            m_EdmDistance = edmDistance;
            m_InternalChainage = internalChainage;
            m_GlobalChainage = globalChainage;
            m_East = east;
            m_North = north;
            m_Elevation = elevation;
            m_EastCorr = eastCorr;
            m_NorthCorr = northCorr;
            m_ElevationCorr = elevCorr;
            m_Azimuth = azimuth;
            m_Corrected = corrected;
            m_LineId = lineId;
            m_Deleted = deleted;
            m_Used = used;
        }

        /// <summary>
        /// Reading or writing this with no measure point attached throws a NullReferenceException.
        /// </summary>
        public override string Name { get { return m_MeasPoint.Name; } set { m_MeasPoint.Name = value; } }
        public override bool Deleted { get { return m_Deleted; } set { m_Deleted = value; } }
        /// <summary>
        /// Removes nothing; deletion is recorded only through the Deleted flag.
        /// </summary>
        public override void Delete() { }
        /// <summary>
        /// Throws NotSupportedException on every read, so undo steps cannot be recorded for these
        /// in-memory points.
        /// </summary>
        public override AlneLor.Undo.IUndoContainer UndoContainer { get { throw new System.NotSupportedException(); } }
        public override Station Station { get { return m_Station; } }
        public override double East { get { return m_East; } set { m_East = value; } }
        public override double North { get { return m_North; } set { m_North = value; } }
        public override double Elevation { get { return m_Elevation; } set { m_Elevation = value; } }
        /// <summary>
        /// Corrected coordinates are kept separately from the raw East, North and Elevation, and
        /// the Corrected flag is stored on its own rather than derived from them.
        /// </summary>
        public override double EastCorrected { get { return m_EastCorr; } set { m_EastCorr = value; } }
        public override double NorthCorrected { get { return m_NorthCorr; } set { m_NorthCorr = value; } }
        public override double ElevationCorrected { get { return m_ElevationCorr; } set { m_ElevationCorr = value; } }
        public override double EdmDistance { get { return m_EdmDistance; } set { m_EdmDistance = value; } }
        public override double InternalChainage { get { return m_InternalChainage; } set { m_InternalChainage = value; } }
        public override double GlobalChainage { get { return m_GlobalChainage; } set { m_GlobalChainage = value; } }
        public override int LineId { get { return m_LineId; } set { m_LineId = value; } }
        public override bool Used { get { return m_Used; } set { m_Used = value; } }
        public override bool Corrected { get { return m_Corrected; } set { m_Corrected = value; } }
        public override LineMeasurePoint LineMeasPoint { get { return m_MeasPoint; } }
        public override string LineName { get { return m_MeasPoint.LineName; } }
        public override double Azimuth { get { return m_Azimuth; } set { m_Azimuth = value; } }
    }
}
