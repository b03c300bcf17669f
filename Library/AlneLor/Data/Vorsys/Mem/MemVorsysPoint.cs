/*
 * Keeps one surveyed Vorsys point in memory as plain properties, with nothing stored elsewhere. It
 * holds circle readings and distance, track geometry, coordinates, and references to the target
 * and the trolley setup. The long Init assigns all values in one call. The shorter Init overloads
 * copy another VorsysPoint by forwarding its values to an Init overload, taking the mast field,
 * point type or calibration from their own parameters where they have them. Only the date, mast
 * field name and point type have backing fields, which give them starting values before any Init
 * runs.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using System.Data.SQLite;

namespace AlneLor.Data.Vorsys.Mem
{
    public class MemVorsysPoint : VorsysPoint
    {
        #region Private Member Attributes

        /// <summary>
        /// Holds the default DateTime until Init or the Date setter assigns a timestamp.
        /// </summary>
        private DateTime mDate = new DateTime();
        private string mMastfieldname = "";
        /// <summary>
        /// A point counts as LINE until Init or the PointType setter says otherwise.
        /// </summary>
        private VorsysPointType mPointType = VorsysPointType.LINE;

        #endregion

        #region Public Member Attributes

        public override double Chainage { get; set; }
        public override double GlobalChainage { get; set; }
        public override string Code { get; set; }
        public override double DeltaCant { get; set; }
        public override double Gauge { get; set; }
        public override TrolleyOrientation TrolleyOri { get; set; }
        public override TrolleyCalibration TrolleyCalibration { get; set; }
        public override Target Target { get; set; }
        public override double HorizontalCircle { get; set; }
        public override double VerticalCircle { get; set; }
        public override double Distance { get; set; }
        public override double Alpha { get; set; }
        public override double LineAzimuth { get; set; }
        public override double Cant { get; set; }
        public override double ElevationCorrected { get; set; }
        public override VorsysPointType PointType
        {
            get { return mPointType; }
            set { mPointType = value; }
        }
        public override DateTime Date
        {
            get { return mDate; }
            set { mDate = value; }
        }
        public override string MastfieldName
        {
            get { return mMastfieldname; }
            set { mMastfieldname = value; }
        }
        public override double DeltaLateral { get; set; }
        public override double DeltaElevation { get; set; }

        #endregion

        #region Public Methods

        public override void Delete()
        {

        }

        /// <summary>
        /// Assigns each argument to its property as given, without checks; job is not used. The
        /// argument sd becomes Distance, ts becomes Date, and deltacant becomes DeltaCant.
        /// </summary>
        public override void Init(Job job, MastField mf, VorsysPointType pointType, string name, double chainage, double globalChainage,
            string code, double gauge, double deltaLateral, double deltaElevation, double deltacant,
            double horizontalCircle, double verticalCircle, double sd, double alpha, double east, double north, double elevation,
            double cant, double elevationCorrected, bool isBasePoint, DateTime ts, TrolleyOrientation trolleyOri,
            TrolleyCalibration trolleyCalib, Target target, VorsysPointStatus pointStatus)
        {
            Name = name;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            Code = code;
            East = east;
            North = north;
            Elevation = elevation;
            ElevationCorrected = elevationCorrected;
            Gauge = gauge;
            Cant = cant;
            DeltaCant = deltacant;
            DeltaElevation = deltaElevation;
            DeltaLateral = deltaLateral;
            Alpha = alpha;
            HorizontalCircle = horizontalCircle;
            VerticalCircle = verticalCircle;
            Distance = sd;
            Target = target;
            TrolleyOri = trolleyOri;
            TrolleyCalibration = trolleyCalib;
            PointStatus = pointStatus;
            IsBasePoint = isBasePoint;
            mDate = ts;
            mPointType = pointType;
            // With a null mf the mast field name keeps whatever it held before. A fresh point
            // keeps its starting value, and a re-initialised point keeps its earlier name instead
            // of losing it.
            if (mf != null)
            {
                mMastfieldname = mf.Name;
            }
        }

        /// <summary>
        /// Copies point's own point type and all its measurements and coordinates, but takes the
        /// mast field and calibration from the arguments. point must be non-null, because every
        /// argument is read from it.
        /// </summary>
        public override void Init(Job job, MastField mf, VorsysPoint point, TrolleyCalibration trolleyCalib)
        {
            Init(job, mf, point.PointType, point.Name, point.Chainage, point.GlobalChainage,
                point.Code, point.Gauge, point.DeltaLateral, point.DeltaElevation, point.DeltaCant,
                point.HorizontalCircle, point.VerticalCircle, point.Distance, point.Alpha, point.East, point.North, point.Elevation,
                point.Cant, point.ElevationCorrected, point.IsBasePoint, point.Date, point.TrolleyOri,
                trolleyCalib, point.Target);
        }

        /// <summary>
        /// Does the same copy as the overload above, except that the point type comes from
        /// pointType. This lets a point be copied into a different category while keeping its
        /// measurements.
        /// </summary>
        public override void Init(Job job, MastField mf, VorsysPoint point, VorsysPointType pointType, TrolleyCalibration trolleyCalib)
        {
            Init(job, mf, pointType, point.Name, point.Chainage, point.GlobalChainage,
                point.Code, point.Gauge, point.DeltaLateral, point.DeltaElevation, point.DeltaCant,
                point.HorizontalCircle, point.VerticalCircle, point.Distance, point.Alpha, point.East, point.North, point.Elevation,
                point.Cant, point.ElevationCorrected, point.IsBasePoint, point.Date, point.TrolleyOri,
                trolleyCalib, point.Target);
        }
        /// <summary>
        /// Copies the source point with the given pointType and its own calibration. No mast field object
        /// is available here, so the inner Init leaves the name unchanged.
        /// </summary>
        public override void Init(VorsysPoint point, VorsysPointType pointType)
        {
            Init(null, null, pointType, point.Name, point.Chainage, point.GlobalChainage,
                point.Code, point.Gauge, point.DeltaLateral, point.DeltaElevation, point.DeltaCant,
                point.HorizontalCircle, point.VerticalCircle, point.Distance, point.Alpha, point.East, point.North, point.Elevation,
                point.Cant, point.ElevationCorrected, point.IsBasePoint, point.Date, point.TrolleyOri,
                point.TrolleyCalibration, point.Target);
            // Assigned after the inner Init, so the source's mast field name is the final value on
            // this point whatever the inner call left there.
            MastfieldName = point.MastfieldName;
        }

        #endregion

        #region Public Properties

        public override string Name { get; set; }
        public override double East { get; set; }
        public override double North { get; set; }
        public override double Elevation { get; set; }
        public override bool IsBasePoint { get; set; }
        public override VorsysPointStatus PointStatus { get; set; }

        #endregion

    }
}
