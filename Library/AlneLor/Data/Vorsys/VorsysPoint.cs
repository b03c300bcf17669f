/*
 * Abstract measured point in the Vorsys data, holding chainage, code, gauge, raw instrument
 * readings, coordinates, deltas and the trolley setup it was measured with. Concrete classes
 * implement the storage and the abstract Init overloads. This base adds the overload chains that
 * fill in defaults, plus two derived properties. The long value-based Init forwards through one
 * overload that adds isBasePoint = false and another that adds VorsysPointStatus.OK. The copying
 * Init overloads forward with the source point's own TrolleyCalibration.
 */
using System;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;


namespace AlneLor.Data.Vorsys
{
    public abstract class VorsysPoint : VelreRo, IDeltaGaugePoint
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract string Code { get; set; }
        public abstract double DeltaCant { get; set; }
        public abstract double Gauge { get; set; }
        public abstract DateTime Date { get; set; }
        public abstract TrolleyOrientation TrolleyOri { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract Target Target { get; set; }

        public abstract double HorizontalCircle { get; set; }
        public abstract double VerticalCircle { get; set; }
        public abstract double Distance { get; set; }
        public abstract double Alpha { get; set; }
        public abstract double LineAzimuth { get; set; }
        public abstract double Cant { get; set; }
        public abstract double ElevationCorrected { get; set; }
        public abstract VorsysPointType PointType { get; set; }

        public abstract string MastfieldName { get; set; }


        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaElevation { get; set; }

        public abstract void Delete();
        public abstract VorsysPointStatus PointStatus { get; set; }

        /// <summary>
        /// Sets every value at once, including the base-point flag and the point status. The
        /// non-abstract value-based overloads below end here.
        /// </summary>
        public abstract void Init(Job job, MastField mf, VorsysPointType pointType,
                                  string name, double chainage, double globalChainage,
                                  string code, double gauge, double deltaLateral, double deltaElevation, double deltacant,
                                  double horizontalCircle, double verticalCircle, double sd, double alpha,
                                  double east, double north, double elevation, double cant, double elevationCorrected,
                                  bool isBasePoint,
                                  DateTime ts,
                                  TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Target target, VorsysPointStatus pointStatus);

        public void Init(Job job, MastField mf, VorsysPointType pointType,
                         string name, double chainage, double globalChainage,
                         string code, double gauge, double deltaLateral, double deltaElevation, double deltacant,
                         double horizontalCircle, double verticalCircle, double sd, double alpha,
                         double east, double north, double elevation, double cant, double elevationCorrected,
                         DateTime ts,
                         TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Target target)
        {
            // Adds isBasePoint = false and lands in the next overload, which in turn adds the OK
            // status. The remaining arguments are passed in the same order.
            Init(job, mf, pointType, name, chainage, globalChainage,  code, gauge, deltaLateral, deltaElevation, deltacant, horizontalCircle, verticalCircle, sd, alpha, east, north, elevation, cant, elevationCorrected, false, ts, trolleyOri, trolleyCalibration, target);
        }


        public void Init(Job job, MastField mf, VorsysPointType pointType,
                         string name, double chainage, double globalChainage,
                         string code, double gauge, double deltaLateral, double deltaElevation, double deltacant,
                         double horizontalCircle, double verticalCircle, double sd, double alpha,
                         double east, double north, double elevation, double cant, double elevationCorrected, bool isBasePoint,
                         DateTime ts,
                         TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Target target)
        {
            // Every point initialised through these value-based helpers starts with status OK; use
            // the abstract overload for any other status.
            Init(job, mf, pointType, name, chainage, globalChainage, code, gauge, deltaLateral, deltaElevation, deltacant, horizontalCircle, verticalCircle, sd, alpha, east, north, elevation, cant, elevationCorrected, isBasePoint, ts, trolleyOri, trolleyCalibration, target, VorsysPointStatus.OK);
        }


        public void Init(Job job, MastField mf, VorsysPoint point)
        {
            // Copies the source point and keeps its own calibration. A null point throws
            // NullReferenceException here.
            Init(job, mf, point, point.TrolleyCalibration);
        }

        public void Init(Job job, MastField mf, VorsysPoint point, VorsysPointType pointType)
        {
            // Same as the previous overload, but sets a new point type on the copy.
            Init(job, mf, point, pointType, point.TrolleyCalibration);
        }

        public abstract void Init(Job job, MastField mf, VorsysPoint point, TrolleyCalibration calibration);
        public abstract void Init(Job job, MastField mf, VorsysPoint point, VorsysPointType pointType, TrolleyCalibration calibration);
        /// <summary>
        /// Copies from a point with a new type and takes neither a job nor a mast field.
        /// </summary>
        public abstract void Init(VorsysPoint point, VorsysPointType pointType);


        /// <summary>
        /// Alias for DeltaElevation: reading or writing DeltaHeight goes straight to it, so the two
        /// always agree.
        /// </summary>
        public double DeltaHeight { get { return DeltaElevation; } set { DeltaElevation = value; } }

        /// <summary>
        /// Height reference side taken from the trolley orientation. With no orientation set it
        /// returns Side.NONE instead of throwing.
        /// </summary>
        public Side HRefSide
        {
            get
            {
                if (TrolleyOri != null)
                {
                    return TrolleyOri.HeightRefSide;
                }
                else
                {
                    return Side.NONE;
                }
            }
        }

        /// <summary>
        /// Set through the isBasePoint argument of Init; the shorter value-based helper passes
        /// false.
        /// </summary>
        public abstract bool IsBasePoint { get; set; }
    }
}
