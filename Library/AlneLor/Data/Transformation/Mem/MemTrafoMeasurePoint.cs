/*
 * Holds one measured point of a transformation job in memory, keeping its names, chainages,
 * coordinates, gauge, cant, rail inclinations, trolley orientation, point type and timestamp as
 * plain fields. All three constructors end in the field-wise Init. That Init stores every value
 * and then, if the job is a MemTrafoJob, adds the point to that job's measure point list. A point
 * built without a job, or with a job of another kind, belongs to no list. Delete does not touch
 * any job, so a point is removed from a job through the job's own methods.
 */
using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.Transformation.Mem
{
    public class MemTrafoMeasurePoint : TrafoMeasurePoint
    {
        /// <summary>
        /// Fills empty strings, the same value 100000000.0 for all nine numbers, a null trolley
        /// orientation, RwPointType.Unknown and DateTime.MinValue. No job is given, so the point is
        /// registered nowhere. MemTrafoJob's copying Init creates points this way and then calls
        /// Init with itself as the job.
        /// </summary>
        public MemTrafoMeasurePoint() : this("", "", "", "", 100000000.0, 100000000.0, 100000000.0, 100000000.0, 100000000.0, 100000000.0, 100000000.0, 100000000.0, 100000000.0, null, RwPointType.Unknown, DateTime.MinValue) { }

        /// <summary>
        /// Passes a null job to the full constructor, so the point gets its values but is not added
        /// to any list.
        /// </summary>
        public MemTrafoMeasurePoint(string name, string code, string comment, string chordName, double chainage, double globalchainage, double east, double north, double elevation, double measGauge, double measCant, double railInclinationLeft, double railInclinationRight, TrolleyOrientation trolleyOri, RwPointType pointType, DateTime timestamp) : this(null, name, code, comment, chordName, chainage, globalchainage, east, north, elevation, measGauge, measCant, railInclinationLeft, railInclinationRight, trolleyOri, pointType, timestamp) { }

        public MemTrafoMeasurePoint(TrafoJob trafoJob, string name, string code, string comment, string chordName, double chainage, double globalchainage, double east, double north, double elevation, double measGauge, double measCant, double railInclinationLeft, double railInclinationRight, TrolleyOrientation trolleyOri, RwPointType pointType, DateTime timestamp)
        {

            // Because the constructor calls Init, a point made with a MemTrafoJob is already in
            // that job's list when the constructor returns.
            this.Init(trafoJob, name, code, comment, chordName, chainage, globalchainage, east, north, elevation, measGauge, measCant, railInclinationLeft, railInclinationRight, trolleyOri, pointType, timestamp);
        }

        /// <summary>
        /// As on the job, each property here only stores and returns its field, with no checks.
        /// </summary>
        private String name;
        public override String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private string code;
        public override string Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

        private string comment;
        public override string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        private string chordName;
        public override string ChordName
        {
            get { return this.chordName; }
            set { this.chordName = value; }
        }

        private double chainage;
        public override double Chainage
        {
            get { return this.chainage; }
            set { this.chainage = value; }
        }

        private double globalChainage;
        public override double GlobalChainage
        {
            get { return this.globalChainage; }
            set { this.globalChainage = value; }
        }

        private double east;
        public override double East
        {
            get { return this.east; }
            set { this.east = value; }
        }

        private double north;
        public override double North
        {
            get { return this.north; }
            set { this.north = value; }
        }

        private double elevation;
        public override double Elevation
        {
            get { return this.elevation; }
            set { this.elevation = value; }
        }

        private double railInclinationLeft;
        public override double RailInclinationLeft
        {
            get { return this.railInclinationLeft; }
            set { this.railInclinationLeft = value; }
        }

        private double railInclinationRight;
        public override double RailInclinationRight
        {
            get { return this.railInclinationRight; }
            set { this.railInclinationRight = value; }
        }

        private double measGauge;
        public override double MeasGauge
        {
            get { return this.measGauge; }
            set { this.measGauge = value; }
        }

        private double measCant;
        public override double MeasCant
        {
            get { return this.measCant; }
            set { this.measCant = value; }
        }

        private RwPointType pointType;
        public override RwPointType PointType
        {
            get { return this.pointType; }
            set { this.pointType = value; }
        }

        private TrolleyOrientation trolleyOrientation;
        public override TrolleyOrientation TrolleyOrientation
        {
            get { return this.trolleyOrientation; }
            set { this.trolleyOrientation = value; }
        }

        private DateTime timestamp;
        public override DateTime Timestamp
        {
            get { return this.timestamp; }
            set { this.timestamp = value; }
        }

        public override void Init(TrafoJob trafoJob, string name, string code, string comment, string chordName, double chainage, double globalchainage, double east, double north, double elevation, double measGauge, double measCant, double railInclinationLeft, double railInclinationRight, TrolleyOrientation trolleyOri, RwPointType pointType, DateTime timestamp)
        {
            this.Name = name;
            this.Code = code;
            this.Comment = comment;
            this.ChordName = chordName;
            this.Chainage = chainage;
            this.GlobalChainage = globalchainage;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
            this.MeasCant = measCant;
            this.MeasGauge = measGauge;
            this.RailInclinationLeft = railInclinationLeft;
            this.RailInclinationRight = railInclinationRight;
            this.TrolleyOrientation = trolleyOri;
            this.PointType = pointType;
            this.Timestamp = timestamp;

            // The fields are set first, so the point is complete when it enters the list. The
            // as-cast gives null for a null job or for a job that is not a MemTrafoJob, and the
            // method then returns without registering the point. Each call adds the point again
            // without checking for duplicates, so calling Init twice with one job puts this point
            // in the list twice.
            MemTrafoJob memTrafoJob = trafoJob as MemTrafoJob;
            if (memTrafoJob == null) return;
            memTrafoJob.TrafoMeasurePointList.Add(this);
        }

        /// <summary>
        /// Does nothing, so the point stays in any job list it was added to.
        /// MemTrafoJob.DeleteMeasurePoint or ClearMeasurePoints removes it from there.
        /// </summary>
        public override void Delete()
        {
        }
    }
}
