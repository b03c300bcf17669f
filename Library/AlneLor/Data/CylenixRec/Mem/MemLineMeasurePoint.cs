/*
 * Keeps every value of a line measure point in private or inherited fields, so each overridden
 * property is a plain read or write with nothing else behind it. Values arrive either through the
 * constructor, which forwards to a shorter Init overload, or through the long Init override here.
 * The long Init also accepts a second target with its own EDM and circle readings, local
 * coordinates, deltas and rail increments. Init writes straight into fields, except for Name,
 * East, North and Elevation, which go through their properties. Undo is not available for these
 * points.
 */
using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixRec.Mem {
    public class MemLineMeasurePoint : LineMeasurePoint {
        
        private Station     m_Station;
        private Trolley     m_Trolley;
        /// <summary>
        /// MeasurePointFactory creates a line measure point only when the trolley orientation is
        /// non-null and creates a topo point otherwise, so points built through it always carry an
        /// orientation.
        /// </summary>
        private TrolleyOrientation m_TrolleyOri;
        private Target      m_Target;
        /// <summary>
        /// The second target and the readings in m_EdmDistance2, m_HorCircle2 and m_VertCircle2
        /// belong together. They are exposed through Target2, EdmDist2, HorCircle2 and VertCircle2,
        /// and only the long Init or those setters set them.
        /// </summary>
        private Target      m_Target2;
        private Weather     m_Weather;
        private Alignment   m_Alignment;
        private double      m_EdmDistance2;
        private double      m_HorCircle2;
        private double      m_VertCircle2;

        private double      m_East;
        private double      m_North;
        private double      m_Elevation;
        private string      m_Name;
        private double      m_RailIncFix;
        private double      m_RailIncMove;
        private LinePointType m_LinePointType;
        private bool        m_IsProfilerPointAttached;

        /// <summary>
        /// The 22 arguments match the shorter Init overload, not the long override below. A second
        /// target, second readings, local coordinates, deltas and rail increments therefore cannot
        /// be given here; set them through their properties or the long Init.
        /// </summary>
        public MemLineMeasurePoint(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target,
            Alignment alignment, string name, string code, string measLine, DateTime timestamp,
            bool deleted, double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle
            , double truechainage, double globalChainage, double inclination, double gauge, LinePointType lpType) {

            Init(station, weather, trolley, trolleyOri, target, alignment, name, code, measLine, timestamp, deleted, east, north, elevation, edmDistance, horCircle, vertCircle, truechainage, globalChainage, inclination, gauge, lpType);
        }


        /// <summary>
        /// Overwrites every field of the point, so it can be called again to reuse an instance. The
        /// order of the assignments does not matter, because no setter in this class reads another
        /// field.
        /// </summary>
        public override void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Target target2, 
            Alignment alignment, string name, string code, string measLine, DateTime timestamp, bool deleted, double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
            double edmDistance2, double horCircle2, double vertCircle2,
            double truechainage, double globalChainage, double inclination, double gauge, double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant, double railIncFix, double railIncMove, LinePointType lpType) {
            m_Station = station;
            m_Weather = weather;
            m_Trolley = trolley;
            m_TrolleyOri = trolleyOri;
            m_Target = target;
            m_Target2 = target2;
            m_Alignment = alignment;
            // Name, East, North and Elevation go through their virtual properties rather than the
            // fields. With the overrides in this class the result is the same as direct
            // assignment, but a subclass overriding one of those setters would run its own code
            // during Init.
            Name = name;
            // m_Code, m_LineName, m_Timestamp, m_Deleted and the other fields not declared in this
            // class are inherited; only the fields declared above are private to it.
            m_Code = code;
            m_LineName = measLine;
            m_Timestamp = timestamp;
            m_Deleted = deleted;
            East = east;
            North = north;
            Elevation = elevation;
            m_EdmDist = edmDistance;
            m_HorCircle = horCircle;
            m_VertCircle = vertCircle;
            m_EdmDistance2 = edmDistance2;
            m_HorCircle2 = horCircle2;
            m_VertCircle2 = vertCircle2;
            m_TrueChainage = truechainage;
            m_GlobalChainage = globalChainage;
            m_Inclination = inclination;
            m_Gauge = gauge;
            m_DeltaLateral = deltaLateral;
            m_DeltaCant = deltaCant;
            m_DeltaElevation = deltaElevation;
            m_RailIncFix = railIncFix;
            m_RailIncMove = railIncMove;
            m_LocalEast = localEast;
            m_LocalNorth = localNorth;
            m_LocalElevation = localElevation;
            m_LinePointType = lpType;

            // The long Init always resets this flag, so reinitialising a reused instance clears
            // any earlier attachment; otherwise only the IsProfilerPointAttached setter changes
            // it.
            m_IsProfilerPointAttached = false;
        }

        public override string Name {
            get {
                return m_Name;
            }
            set {
                m_Name = value;
            }
        }

        public override string Code {
            get {
                return m_Code;
            }
            set {
                // The comparison only skips assigning an equal string. No notification or undo
                // step happens either way, so this setter, like those of Deleted and LineName,
                // acts as a plain assignment.
                if (value != m_Code) {
                    m_Code = value;
                }
            }
        }

        public override bool Deleted {
            get {
                return m_Deleted;
            }
            set {
                if (value != m_Deleted) {
                    m_Deleted = value;
                }
            }

        }

        public override double HorCircle {
            get {
                return m_HorCircle;
            }
            set {
                m_HorCircle = value;
            }
        }

        /// <summary>
        /// VerCircle reads m_VertCircle, while the counterpart for the second target is spelled
        /// VertCircle2.
        /// </summary>
        public override double VerCircle {
            get {
                return m_VertCircle;
            }
            set {
                m_VertCircle = value;
            }
        }

        public override double EdmDist {
            get {
                return m_EdmDist;
            }
            set {
                m_EdmDist = value;
            }
        }

        public override double East {
            get {
                return m_East;
            }
            set {
                m_East = value;
            }
        }

        public override double North {
            get {
                return m_North;
            }
            set {
                m_North = value;
            }
        }

        public override double Elevation {
            get {
                return m_Elevation;
            }
            set {
                m_Elevation = value;
            }
        }

        public override double LocalEast {
            get {
                return m_LocalEast;
            }
            set {
                m_LocalEast = value;
            }
        }

        public override double LocalNorth {
            get {
                return m_LocalNorth;
            }
            set {
                m_LocalNorth = value;
            }
        }

        public override double LocalElevation {
            get {
                return m_LocalElevation;
            }
            set {
                m_LocalElevation = value;
            }
        }

        public override double DeltaLateral {
            get {
                return m_DeltaLateral;
            }
            set {
                m_DeltaLateral = value;
            }
        }
        public override double DeltaCant {
            get {
                return m_DeltaCant;
            }
            set {
                m_DeltaCant = value;
            }
        }

        public override double DeltaElevation {
            get {
                return m_DeltaElevation;
            }
            set {
                m_DeltaElevation = value;
            }
        }

        public override double RailIncFix {
            get {
                return m_RailIncFix;
            }
            set {
                m_RailIncFix = value;
            }
        }

        public override double RailIncMove {
            get {
                return m_RailIncMove;
            }
            set {
                m_RailIncMove = value;
            }
        }

        /// <summary>
        /// The setter stores any value, including null, without checks.
        /// </summary>
        public override Target Target {
            get {
                return m_Target;
            }
            set {
                m_Target = value;
            }
        }

        public override Target Target2 {
            get {
                return m_Target2;
            }
            set {
                m_Target2 = value;
            }
        }

        /// <summary>
        /// The second-target readings are independent of EdmDist, HorCircle and VerCircle, and
        /// nothing here keeps the two sets consistent.
        /// </summary>
        public override double EdmDist2 {
            get {
                return m_EdmDistance2;
            }
            set {
                m_EdmDistance2 = value;
            }
        }

        public override double HorCircle2 {
            get {
                return m_HorCircle2;
            }
            set {
                m_HorCircle2 = value;
            }
        }

        public override double VertCircle2 {
            get {
                return m_VertCircle2;
            }
            set {
                m_VertCircle2 = value;
            }
        }

        public override TrolleyOrientation TrolleyOrientation {
            get {
                return m_TrolleyOri;
            }
            set {
                m_TrolleyOri = value;
            }
        }

        public override Trolley Trolley {
            get {
                return m_Trolley;
            }
            set {
                m_Trolley = value;
            }
        }

        public override Weather Weather {
            get {
                return m_Weather;
            }
            set {
                m_Weather = value;
            }
        }

        public override double Inclination {
            get {
                return m_Inclination;
            }
            set {
                m_Inclination = value;
            }
        }

        public override double Gauge {
            get {
                return m_Gauge;
            }
            set {
                m_Gauge = value;
            }
        }

        /// <summary>
        /// TrueChainage and GlobalChainage are stored independently; nothing here derives one from
        /// the other.
        /// </summary>
        public override double TrueChainage {
            get {
                return m_TrueChainage;
            }
            set {
                m_TrueChainage = value;
            }
        }

        public override double GlobalChainage {
            get {
                return m_GlobalChainage;
            }
            set {
                m_GlobalChainage = value;
            }
        }

        public override string LineName {
            get {
                return m_LineName;
            }
            set {
                if (value != m_LineName) {
                    m_LineName = value;
                }
            }
        }

        /// <summary>
        /// Read-only: the timestamp can change only through a call to Init.
        /// </summary>
        public override DateTime Date {
            get {
                return m_Timestamp;
            }
        }

        public override LinePointType PointType {
            get {
                return m_LinePointType;
            }
            set {
                m_LinePointType = value;
            }
        }

        /// <summary>
        /// Every access throws NotSupportedException, so code that records undo steps must never be
        /// handed an instance of this class.
        /// </summary>
        public override AlneLor.Undo.IUndoContainer UndoContainer {
            get {
                throw new NotSupportedException();
            }
        }

        public override bool IsProfilerPointAttached {
            get { return m_IsProfilerPointAttached; }
            set { m_IsProfilerPointAttached = value; }
        }
    }
}
