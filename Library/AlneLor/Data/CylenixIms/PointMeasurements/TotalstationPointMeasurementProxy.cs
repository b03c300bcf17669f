/*
 * Adapts a TotalstationMeasurement2 database record so it can be used as a
 * TotalstationProfilerPointMeasurement. Each overridden property reads and writes the record
 * directly, so the proxy caches no values of its own. A proxy either creates a fresh record bound
 * to a DatabaseContext or wraps a record that already exists. Init fills every value in one call,
 * and Clone builds a second proxy with its own record. Delete first asks an epoch view, through
 * the context's DbManager, whether the record should be removed.
 */
using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    internal class TotalstationPointMeasurementProxy : TotalstationProfilerPointMeasurement, IIdentifiable
    {
        #region private fields
        /// <summary>
        /// Supplies the DbManager that Delete queries and is handed on to clones, so a clone works
        /// against the same database.
        /// </summary>
        private DatabaseContext context;

        /// <summary>
        /// Backing store for every property below; all reads and writes go to this object.
        /// </summary>
        private TotalstationMeasurement2 record;
        #endregion
        #region constructors
        /// <summary>
        /// Always creates a new record bound to owner, whatever isNew says, so the proxy starts
        /// with an unsaved record rather than a loaded one.
        /// </summary>
        public TotalstationPointMeasurementProxy(DatabaseContext owner, bool isNew)
        {
            context = owner;

            record = new TotalstationMeasurement2(owner);
        }

        /// <summary>
        /// Wraps a record that already exists, so property changes land on that same object.
        /// </summary>
        internal TotalstationPointMeasurementProxy(TotalstationMeasurement2 databaseObject, DatabaseContext owner)
        {
            context = owner;

            record = databaseObject;
        }
        #endregion

        public override double Chainage
        {
            get { return record.Chainage; }
            set { record.Chainage = value; }
        }

        public override double GlobalChainage
        {
            get { return record.GlobalChainage; }
            set { record.GlobalChainage = value; }
        }

        public override string Code
        {
            get { return record.Code; }
            set { record.Code = value; }
        }

        public override DateTime Timestamp
        {
            get { return record.Timestamp; }
            set { record.Timestamp = value; }
        }

        public override TargetOffsetOrigin TotalstationOffsetOrigin
        {
            get { return record.TotalstationOffsetOrigin; }
            set { record.TotalstationOffsetOrigin = value; }
        }

        public override Totalstation Totalstation
        {
            get { return record.TotalStation; }
            set { record.TotalStation = value; }
        }

        public override Data.Cylenix.Calibration.TotalstationCalibration TotalstationCalibration
        {
            get { return record.TotalStationCalibration; }
            set { record.TotalStationCalibration = value; }
        }

        public override Weather Weather
        {
            get { return record.Weather; }
            set { record.Weather = value; }
        }

        public override Target Target
        {
            get { return record.Target; }
            set { record.Target = value; }
        }

        public override TrolleyOrientation TrolleyOri
        {
            get { return record.TrolleyOri; }
            set { record.TrolleyOri = value; }
        }

        public override double RefEast
        {
            get { return record.RefEast; }
            set { record.RefEast = value; }
        }

        public override double RefNorth
        {
            get { return record.RefNorth; }
            set { record.RefNorth = value; }
        }

        public override double RefElevation
        {
            get { return record.RefElevation; }
            set { record.RefElevation = value; }
        }

        public override double DeltaLateral
        {
            get { return record.DeltaLateral; }
            set { record.DeltaLateral = value; }
        }

        public override double DeltaHeight
        {
            get { return record.DeltaHeight; }
            set { record.DeltaHeight = value; }
        }

        public override double Inclination
        {
            get { return record.Inclination; }
            set { record.Inclination = value; }
        }

        public override double Gauge
        {
            get { return record.Gauge; }
            set { record.Gauge = value; }
        }

        public override double CantMeas
        {
            get { return record.CantMeas; }
            set { record.CantMeas = value; }
        }

        public override double CantRef
        {
            get { return record.CantRef; }
            set { record.CantRef = value; }
        }

        public override string Name
        {
            get { return record.Name; }
            set { record.Name = value; }
        }

        public override double East
        {
            get { return record.East; }
            set { record.East = value; }
        }

        public override double North
        {
            get { return record.North; }
            set { record.North = value; }
        }

        public override double Elevation
        {
            get { return record.Elevation; }
            set { record.Elevation = value; }
        }

        /// <summary>
        /// Read-only because it only exposes the record's identity; it also serves IIdentifiable
        /// and GetHashCode.
        /// </summary>
        public int Id
        {
            get { return record.Id; }
        }

        public override Tribrach Tribrach
        {
            get { return record.Tribrach; }
            set { record.Tribrach = value; }
        }

        /// <summary>
        /// The base-class names differ from the record's: Sd is stored as DistanceStdDev, and Hz
        /// and V below map to HorizontalAngle and VerticalAngle.
        /// </summary>
        public override double Sd
        {
            get { return record.DistanceStdDev; }
            set { record.DistanceStdDev = value; }
        }

        public override double Hz
        {
            get { return record.HorizontalAngle; }
            set { record.HorizontalAngle = value; }
        }

        public override double V
        {
            get { return record.VerticalAngle; }
            set { record.VerticalAngle = value; }
        }

        /// <summary>
        /// The raw angles and OrientationHz are stored as separate fields, next to the Hz and V
        /// values.
        /// </summary>
        public override double RawHz
        {
            get { return record.RawHz; }
            set { record.RawHz = value; }
        }

        public override double RawV
        {
            get { return record.RawV; }
            set { record.RawV = value; }
        }

        public override double OrientationHz
        {
            get { return record.OrientationHz; }
            set { record.OrientationHz = value; }
        }

        public override void Init(double rEast, double rNorth, string name, string code, double rElevation, double deltaL, double deltaH, double incl, double east, double north, double elev, double gauge, double cantMeas, double cantRef, double sd, double hz, double v, double rawHz, double rawV, double orientHz, double chainage, double globalChainage, DateTime timestamp, TargetOffsetOrigin targetOffOrigin, Totalstation totalstation, Data.Cylenix.Calibration.TotalstationCalibration calibration, Tribrach tribrach, Target target, TrolleyOrientation trolleyOri, Weather weather)
        {
            // The arguments are passed in the same order as the parameters; many are doubles, so
            // swapping two would still compile and would quietly store values in the wrong fields.
            record.Init(rEast, rNorth, name, code, rElevation, deltaL, deltaH, incl, east, north, elev, gauge,
                cantMeas, cantRef, sd, hz, v, rawHz, rawV, orientHz, chainage, globalChainage, timestamp, targetOffOrigin, totalstation, calibration, tribrach,
                target, trolleyOri, weather);
        }

        public override void Delete()
        {
            // Decides whether the record is deleted. It is only set from the count query below.
            bool epochAssigned;
            System.Data.Common.DbCommand cmd = context.DbManager.Open(true);
            try
            {
                // Counts rows in the epoch view that match this record's Id and measurement type
                // and have epochTableExists set to True. Because Id is an int, the concatenated
                // text holds only digits there.
                cmd.CommandText = "SELECT COUNT (*) FROM TotalstationProfilerEpochMeasurementView WHERE pgref = " + record.Id + " and pgtype = " + Convert.ToInt32(MeasurementType) + " and epochTableExists = True";
                // Only a count of exactly 1 sets the flag. A count of 0, or of 2 or more, leaves
                // the record in place.
                epochAssigned = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
            }
            finally
            {
                // The command is disposed even when the query throws. In that case the exception
                // leaves the method before Close runs and before anything is deleted.
                if (cmd != null)
                    cmd.Dispose();
            }
            context.DbManager.Close();
            // Deletion runs after the connection opened for the count has been closed, so
            // record.Delete works without that connection being open.
            if (epochAssigned)
                record.Delete();
        }

        public override PointMeasurement Clone()
        {
            // The isNew argument does not change anything here; the constructor still gives the
            // clone a new record of its own, so edits to the clone never reach this record.
            TotalstationPointMeasurementProxy tmpClone = new TotalstationPointMeasurementProxy(this.context, false);
            // The cast selects the Init overload that takes a whole measurement, not the
            // many-parameter one above, so every value is copied from this proxy.
            tmpClone.Init((TotalstationProfilerPointMeasurement)this);
            return tmpClone;
        }

        public override bool Equals(object right)
        {
            // Equality is decided by the wrapped record's Equals, with the argument passed as
            // given.
            return record.Equals(right);
        }

        public override int GetHashCode()
        {
            // Uses the record's Id, so two proxies that wrap records with the same Id get the same
            // hash.
            return this.Id;
        }
    }
}
