/*
 * Holds the values of one calculation result behind an abstract TrafoResult whose properties are
 * all abstract get/set pairs of doubles, AIPoint objects and Direction values. TrafoResultFull
 * backs every property with a private field. Its constructor seeds each number with NaN, each
 * point with a new AIPoint and each Direction with Direction.NULL. Clone builds a fresh instance
 * through that constructor and then copies every value over. Instances share no state, except
 * AIPoint references that callers hand in through setters.
 */
namespace TortaDex
{
    /// <summary>
    /// Base for calculation results. It declares every result value, but a subclass may support
    /// only some of them and throw for the rest, so callers must know which kind they hold.
    /// </summary>
    public abstract class TrafoResult
    {
        /// <summary>
        /// Protected, so instances come only from subclasses such as TrafoResultFull and
        /// TrafoResultMinimal; it does no work, and each subclass sets its own starting values.
        /// </summary>
        protected TrafoResult()
        {
        }

        /// <summary>
        /// Each override must return an independent copy; results hold mutable AIPoint objects that
        /// would otherwise be shared.
        /// </summary>
        public abstract TrafoResult Clone();

        /// <summary>
        /// TrafoResultMinimal throws NotSupportedException on both get and set of DeltaH, so code
        /// holding a plain TrafoResult should read it only when it knows the object is a
        /// TrafoResultFull.
        /// </summary>
        public abstract double DeltaH
        {
            get;
            set;
        }


        /// <summary>
        /// TrafoResultFull starts this point with NaN coordinates and an empty name, while
        /// TrafoResultMinimal throws on any access.
        /// </summary>
        public abstract AIPoint MeasuredPoint
        {
            get;
            set;
        }


        /// <summary>
        /// Both subclasses support Station: TrafoResultFull starts it at NaN, and
        /// TrafoResultMinimal copies it from its TrafoRecord.
        /// </summary>
        public abstract double Station
        {
            get;
            set;
        }


        /// <summary>
        /// LinePoint is unsupported in TrafoResultMinimal, whereas RefLinePoint below is stored
        /// there as a clone of the record's point.
        /// </summary>
        public abstract AIPoint LinePoint
        {
            get;
            set;
        }


        public abstract AIPoint RefLinePoint
        {
            get;
            set;
        }


        /// <summary>
        /// PointLeft, PointRight, RefPointLeft and RefPointRight all throw in TrafoResultMinimal;
        /// only TrafoResultFull holds them.
        /// </summary>
        public abstract AIPoint PointLeft
        {
            get;
            set;
        }


        public abstract AIPoint PointRight
        {
            get;
            set;
        }


        public abstract AIPoint RefPointLeft
        {
            get;
            set;
        }


        public abstract AIPoint RefPointRight
        {
            get;
            set;
        }


        /// <summary>
        /// Lateral, RefLateral, SlopeLateral, RefSlopeLateral and the three MP values that follow
        /// all throw NotSupportedException in TrafoResultMinimal on both read and write.
        /// </summary>
        public abstract double Lateral
        {
            get;
            set;
        }


        public abstract double RefLateral
        {
            get;
            set;
        }


        public abstract double SlopeLateral
        {
            get;
            set;
        }


        public abstract double RefSlopeLateral
        {
            get;
            set;
        }


        public abstract double CrossDistanceMP
        {
            get;
            set;
        }


        public abstract double SlopeCrossDistanceMP
        {
            get;
            set;
        }


        public abstract double SlopeHeightOverCrossRaillineMP
        {
            get;
            set;
        }


        /// <summary>
        /// In TrafoResultMinimal the getter returns RefCant and the setter throws, so assigning
        /// Cant through a TrafoResult reference fails unless the object is a TrafoResultFull. For
        /// example, a minimal result with RefCant 0.12 reports Cant 0.12.
        /// </summary>
        public abstract double Cant
        {
            get;
            set;
        }


        public abstract double RefCant
        {
            get;
            set;
        }

        /// <summary>
        /// Gauge follows the same pattern as Cant in TrafoResultMinimal: reading returns RefGauge
        /// and writing throws.
        /// </summary>
        public abstract double Gauge
        {
            get;
            set;
        }


        public abstract double RefGauge
        {
            get;
            set;
        }

        /// <summary>
        /// Both subclasses keep StationOnChainage separate from Station, and neither value is
        /// derived from the other here.
        /// </summary>
        public abstract double StationOnChainage
        {
            get;
            set;
        }


        /// <summary>
        /// TrafoResultMinimal takes this value from the record's direction, mapping LINKS to LEFT,
        /// RECHTS to RIGHT and anything else to Direction.NULL; TrafoResultFull starts with
        /// Direction.NULL.
        /// </summary>
        public abstract Direction HeightRefLine
        {
            get;
            set;
        }


        public abstract Direction PositionRefLine
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Result type that stores every value declared by TrafoResult, so none of its accessors throw.
    /// </summary>
    public sealed class TrafoResultFull : TrafoResult
    {
        /// <summary>
        /// Every number starts as NaN and every point as an empty AIPoint, so a result that is
        /// never filled is distinguishable from a real zero. The nulls on the point properties are
        /// overwritten a few lines below, so after construction no point property is null.
        /// </summary>
        public TrafoResultFull()
        {
            // An unset value stays NaN, and NaN == NaN is false in C#, so callers must test with
            // double.IsNaN rather than comparing to double.NaN.
            Cant = double.NaN;
            Lateral = double.NaN;
            RefLateral = double.NaN;
            Gauge = double.NaN;
            RefCant = double.NaN;
            RefGauge = double.NaN;
            Station = double.NaN;
            StationOnChainage = double.NaN;
            SlopeLateral = double.NaN;
            RefSlopeLateral = double.NaN;
            PointLeft = null;
            PointRight = null;
            LinePoint = null;
            RefPointLeft = null;
            RefPointRight = null;
            RefLinePoint = null;
            CrossDistanceMP = double.NaN;
            SlopeCrossDistanceMP = double.NaN;
            SlopeHeightOverCrossRaillineMP = double.NaN;
            // These points come from AIPoint's parameterless constructor with no coordinates set
            // here, so unlike MeasuredPoint they carry whatever defaults that constructor gives.
            PointLeft = new AIPoint();
            PointRight = new AIPoint();
            LinePoint = new AIPoint();
            RefPointLeft = new AIPoint();
            RefPointRight = new AIPoint();
            RefLinePoint = new AIPoint();
            // Direction.NULL marks the reference line side as not yet determined.
            HeightRefLine = Direction.NULL;
            PositionRefLine = Direction.NULL;
            // The measured point gets an empty name and NaN coordinates instead of default values,
            // so an unfilled point reads as unknown.
            MeasuredPoint = new AIPoint() { Name = string.Empty, East = double.NaN, North = double.NaN, Elevation = double.NaN, TH = double.NaN };
            // No value here depends on another, so the order of these assignments matters only for
            // the point properties that are written twice above.
            DeltaH = double.NaN;
        }

        /// <summary>
        /// Deep copy: each point goes through the null-tolerant Clone extension, so a null point
        /// stays null in the copy and no AIPoint is shared. A property added to this class must
        /// also be copied here, or the copy keeps the constructor's NaN/empty default.
        /// </summary>
        public override TrafoResult Clone()
        {
            // Starting from a new instance means any value not copied below stays at the
            // constructor default.
            var r = new TrafoResultFull();
            // Each point is cloned rather than assigned, so changing a point on the copy leaves
            // the original untouched. The new AIPoint objects that the constructor just created
            // for r are replaced.
            r.RefLinePoint = this.RefLinePoint.Clone();
            r.RefPointLeft = this.RefPointLeft.Clone();
            r.RefPointRight = this.RefPointRight.Clone();
            r.LinePoint = this.LinePoint.Clone();
            r.PointLeft = this.PointLeft.Clone();
            r.PointRight = this.PointRight.Clone();
            r.MeasuredPoint = this.MeasuredPoint.Clone();
            // Numbers are copied as values, so NaN stays NaN and the copy reads as unfilled
            // wherever the source did.
            r.Cant = this.Cant;
            r.CrossDistanceMP = this.CrossDistanceMP;
            r.DeltaH = this.DeltaH;
            r.Gauge = this.Gauge;
            // The Direction values are assigned as they are, without a Clone call.
            r.HeightRefLine = this.HeightRefLine;
            r.Lateral = this.Lateral;
            r.PositionRefLine = this.PositionRefLine;
            r.RefCant = this.RefCant;
            r.RefGauge = this.RefGauge;
            r.RefLateral = this.RefLateral;
            r.RefSlopeLateral = this.RefSlopeLateral;
            r.SlopeCrossDistanceMP = this.SlopeCrossDistanceMP;
            r.SlopeHeightOverCrossRaillineMP = this.SlopeHeightOverCrossRaillineMP;
            r.SlopeLateral = this.SlopeLateral;
            r.Station = this.Station;
            r.StationOnChainage = this.StationOnChainage;
            // Returned as TrafoResult; every property is declared on the base type, so callers
            // need no cast to read the copied values.
            return r;
        }

        /// <summary>
        /// Each override from here on is a plain field-backed get/set without checks. Any double,
        /// including NaN or infinity, and any AIPoint, including null, is stored and returned
        /// unchanged.
        /// </summary>
        private double deltaH;
        public override double DeltaH
        {

            get
            {
                return deltaH;
            }

            set
            {
                deltaH = value;
            }
        }


        /// <summary>
        /// The setter keeps the caller's reference rather than a copy, so later changes the caller
        /// makes to that AIPoint show up in this result; Clone is what detaches it.
        /// </summary>
        private AIPoint measuredPoint;
        public override AIPoint MeasuredPoint
        {
            get
            {
                return measuredPoint;
            }

            set
            {
                measuredPoint = value;
            }
        }


        private double station;
        public override double Station
        {
            get
            {
                return station;
            }

            set
            {
                station = value;
            }
        }


        private AIPoint linePoint;
        public override AIPoint LinePoint
        {
            get
            {
                return linePoint;
            }

            set
            {
                linePoint = value;
            }
        }


        private AIPoint refLinePoint;
        public override AIPoint RefLinePoint
        {
            get
            {
                return refLinePoint;
            }

            set
            {
                refLinePoint = value;
            }
        }


        private AIPoint pointLeft;
        public override AIPoint PointLeft
        {
            get
            {
                return pointLeft;
            }

            set
            {
                pointLeft = value;
            }
        }


        private AIPoint pointRight;
        public override AIPoint PointRight
        {
            get
            {
                return pointRight;
            }

            set
            {
                pointRight = value;
            }
        }


        private AIPoint refPointLeft;
        public override AIPoint RefPointLeft
        {
            get
            {
                return refPointLeft;
            }

            set
            {
                refPointLeft = value;
            }
        }


        private AIPoint refPointRight;
        public override AIPoint RefPointRight
        {
            get
            {
                return refPointRight;
            }

            set
            {
                refPointRight = value;
            }
        }


        private double lateral;
        public override double Lateral
        {
            get
            {
                return lateral;
            }

            set
            {
                lateral = value;
            }
        }


        private double refLateral;
        public override double RefLateral
        {
            get
            {
                return refLateral;
            }

            set
            {
                refLateral = value;
            }
        }


        private double slopeLateral;
        public override double SlopeLateral
        {
            get
            {
                return slopeLateral;
            }

            set
            {
                slopeLateral = value;
            }
        }


        private double refSlopeLateral;
        public override double RefSlopeLateral
        {
            get
            {
                return refSlopeLateral;
            }

            set
            {
                refSlopeLateral = value;
            }
        }


        private double crossDistanceMP;
        public override double CrossDistanceMP
        {
            get
            {
                return crossDistanceMP;
            }

            set
            {
                crossDistanceMP = value;
            }
        }


        private double slopeCrossDistanceMP;
        public override double SlopeCrossDistanceMP
        {
            get
            {
                return slopeCrossDistanceMP;
            }

            set
            {
                slopeCrossDistanceMP = value;
            }
        }


        private double slopeHeightOverCrossRaillineMP;
        public override double SlopeHeightOverCrossRaillineMP
        {
            get
            {
                return slopeHeightOverCrossRaillineMP;
            }

            set
            {
                slopeHeightOverCrossRaillineMP = value;
            }
        }


        private double cant;
        public override double Cant
        {
            get
            {
                return cant;
            }

            set
            {
                cant = value;
            }
        }


        private double refCant;
        public override double RefCant
        {
            get
            {
                return refCant;
            }

            set
            {
                refCant = value;
            }
        }


        private double gauge;
        public override double Gauge
        {
            get
            {
                return gauge;
            }

            set
            {
                gauge = value;
            }
        }


        private double refGauge;
        public override double RefGauge
        {
            get
            {
                return refGauge;
            }

            set
            {
                refGauge = value;
            }
        }


        private double stationOnChainage;
        public override double StationOnChainage
        {
            get
            {
                return stationOnChainage;
            }

            set
            {
                stationOnChainage = value;
            }
        }

        /// <summary>
        /// Before the constructor body runs, this field holds the default value of Direction, but
        /// the constructor immediately sets Direction.NULL.
        /// </summary>
        private Direction heightRefLine;
        public override Direction HeightRefLine
        {
            get
            {
                return heightRefLine;
            }

            set
            {
                heightRefLine = value;
            }
        }


        private Direction positionRefLine;
        public override Direction PositionRefLine
        {
            get
            {
                return positionRefLine;
            }

            set
            {
                positionRefLine = value;
            }
        }

    }
}
