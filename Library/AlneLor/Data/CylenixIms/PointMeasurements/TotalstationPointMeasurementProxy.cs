using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    /// <summary>
    /// Adapter that exposes a TotalstationMeasurement2 record as a
    /// TotalstationProfilerPointMeasurement; every property reads and writes the wrapped record
    /// directly, so there is no separate copy to keep in sync.
    /// </summary>
    internal class TotalstationPointMeasurementProxy : TotalstationProfilerPointMeasurement, IIdentifiable
    {
        #region private fields
        private DatabaseContext mownr;

        private TotalstationMeasurement2 mowns;
        #endregion
        #region constructors
        /// <summary>
        /// isNew is not used; this constructor always creates a new record bound to owner.
        /// </summary>
        public TotalstationPointMeasurementProxy(DatabaseContext owner, bool isNew)
        {
            mownr = owner;

            mowns = new TotalstationMeasurement2(owner);
        }

        /// <summary>
        /// Wraps an existing record loaded from the database instead of creating a new one.
        /// </summary>
        internal TotalstationPointMeasurementProxy(TotalstationMeasurement2 databaseObject, DatabaseContext owner)
        {
            mownr = owner;

            mowns = databaseObject;
        }
        #endregion

        public override double Chainage
        {
            get { return mowns.Chainage; }
            set { mowns.Chainage = value; }
        }

        public override double GlobalChainage
        {
            get { return mowns.GlobalChainage; }
            set { mowns.GlobalChainage = value; }
        }

        public override string Code
        {
            get { return mowns.Code; }
            set { mowns.Code = value; }
        }

        public override DateTime Timestamp
        {
            get { return mowns.Timestamp; }
            set { mowns.Timestamp = value; }
        }

        public override TargetOffsetOrigin TotalstationOffsetOrigin
        {
            get { return mowns.TotalstationOffsetOrigin; }
            set { mowns.TotalstationOffsetOrigin = value; }
        }

        public override Totalstation Totalstation
        {
            get { return mowns.TotalStation; }
            set { mowns.TotalStation = value; }
        }

        public override Data.Cylenix.Calibration.TotalstationCalibration TotalstationCalibration
        {
            get { return mowns.TotalStationCalibration; }
            set { mowns.TotalStationCalibration = value; }
        }

        public override Weather Weather
        {
            get { return mowns.Weather; }
            set { mowns.Weather = value; }
        }

        public override Target Target
        {
            get { return mowns.Target; }
            set { mowns.Target = value; }
        }

        public override TrolleyOrientation TrolleyOri
        {
            get { return mowns.TrolleyOri; }
            set { mowns.TrolleyOri = value; }
        }

        public override double RefEast
        {
            get { return mowns.RefEast; }
            set { mowns.RefEast = value; }
        }

        public override double RefNorth
        {
            get { return mowns.RefNorth; }
            set { mowns.RefNorth = value; }
        }

        public override double RefElevation
        {
            get { return mowns.RefElevation; }
            set { mowns.RefElevation = value; }
        }

        public override double DeltaLateral
        {
            get { return mowns.DeltaLateral; }
            set { mowns.DeltaLateral = value; }
        }

        public override double DeltaHeight
        {
            get { return mowns.DeltaHeight; }
            set { mowns.DeltaHeight = value; }
        }

        public override double Inclination
        {
            get { return mowns.Inclination; }
            set { mowns.Inclination = value; }
        }

        public override double Gauge
        {
            get { return mowns.Gauge; }
            set { mowns.Gauge = value; }
        }

        public override double CantMeas
        {
            get { return mowns.CantMeas; }
            set { mowns.CantMeas = value; }
        }

        public override double CantRef
        {
            get { return mowns.CantRef; }
            set { mowns.CantRef = value; }
        }

        public override string Name
        {
            get { return mowns.Name; }
            set { mowns.Name = value; }
        }

        public override double East
        {
            get { return mowns.East; }
            set { mowns.East = value; }
        }

        public override double North
        {
            get { return mowns.North; }
            set { mowns.North = value; }
        }

        public override double Elevation
        {
            get { return mowns.Elevation; }
            set { mowns.Elevation = value; }
        }

        /// <summary>
        /// Read-only because the Id belongs to the wrapped record.
        /// </summary>
        public int Id
        {
            get { return mowns.Id; }
        }

        public override Tribrach Tribrach
        {
            get { return mowns.Tribrach; }
            set { mowns.Tribrach = value; }
        }

        /// <summary>
        /// Sd maps to DistanceStdDev, and Hz and V map to HorizontalAngle and VerticalAngle, so
        /// these names differ from the record's column names.
        /// </summary>
        public override double Sd
        {
            get { return mowns.DistanceStdDev; }
            set { mowns.DistanceStdDev = value; }
        }

        public override double Hz
        {
            get { return mowns.HorizontalAngle; }
            set { mowns.HorizontalAngle = value; }
        }

        public override double V
        {
            get { return mowns.VerticalAngle; }
            set { mowns.VerticalAngle = value; }
        }

        public override double RawHz
        {
            get { return mowns.RawHz; }
            set { mowns.RawHz = value; }
        }

        public override double RawV
        {
            get { return mowns.RawV; }
            set { mowns.RawV = value; }
        }

        public override double OrientationHz
        {
            get { return mowns.OrientationHz; }
            set { mowns.OrientationHz = value; }
        }

        public override void Init(double rEast, double rNorth, string name, string code, double rElevation, double deltaL, double deltaH, double incl, double east, double north, double elev, double gauge, double cantMeas, double cantRef, double sd, double hz, double v, double rawHz, double rawV, double orientHz, double chainage, double globalChainage, DateTime timestamp, TargetOffsetOrigin targetOffOrigin, Totalstation totalstation, Data.Cylenix.Calibration.TotalstationCalibration calibration, Tribrach tribrach, Target target, TrolleyOrientation trolleyOri, Weather weather)
        {
            mowns.Init(rEast, rNorth, name, code, rElevation, deltaL, deltaH, incl, east, north, elev, gauge,
                cantMeas, cantRef, sd, hz, v, rawHz, rawV, orientHz, chainage, globalChainage, timestamp, targetOffOrigin, totalstation, calibration, tribrach,
                target, trolleyOri, weather);
        }

        /// <summary>
        /// Delete does not always remove the record; it depends on the epoch view check below.
        /// </summary>
        public override void Delete()
        {
            bool epochAssigned;
            System.Data.Common.DbCommand cmd = mownr.DbManager.Open(true);
            try
            {
                // The count is built by concatenating the record Id and the integer value of
                // MeasurementType, both numeric, into the SQL text.
                cmd.CommandText = "SELECT COUNT (*) FROM TotalstationProfilerEpochMeasurementView WHERE pgref = " + mowns.Id + " and pgtype = " + Convert.ToInt32(MeasurementType) + " and epochTableExists = True";
                // The record is deleted only when the count is exactly 1; a count of 0 or of 2 or
                // more leaves it in place without reporting anything to the caller.
                epochAssigned = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            // The manager is closed only after the command is disposed, and this is skipped when
            // the query throws, because the exception leaves the method before this line.
            mownr.DbManager.Close();
            // Deletion runs after the connection opened for the count has been closed, so
            // mowns.Delete works without that connection being open.
            if (epochAssigned)
                mowns.Delete();
        }

        public override PointMeasurement Clone()
        {
            // The clone gets a new, empty TotalstationMeasurement2 on the same context, and Init
            // then copies the values over, so the two proxies never share one record.
            TotalstationPointMeasurementProxy tmpClone = new TotalstationPointMeasurementProxy(this.mownr, false);
            tmpClone.Init((TotalstationProfilerPointMeasurement)this);
            return tmpClone;
        }

        public override bool Equals(object right)
        {
            // Equality is delegated to the wrapped record and receives the compared object
            // unchanged, so comparing two proxies depends on how TotalstationMeasurement2.Equals
            // treats a proxy argument.
            return mowns.Equals(right);
        }

        public override int GetHashCode()
        {
            // The hash is the record Id, so a proxy whose Id changes after it is added to a
            // hash-based collection can no longer be found there.
            return this.Id;
        }
    }
}
