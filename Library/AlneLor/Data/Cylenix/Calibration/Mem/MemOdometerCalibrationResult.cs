/*
 * Stores an odometer calibration result in memory, with only the serial, the timestamp and the new
 * and old calibration values. The copy constructor and the value constructor both call Init, which
 * sets the four values through the plain setters, so a copy is a snapshot of the source at
 * construction time.
 */
using System;

namespace AlneLor.Data.Cylenix.Calibration.Mem
{
    public class MemOdometerCalibrationResult : OdometerCalibrationResult
    {
        private string _serial;
        private DateTime _timestamp;
        private double _calibNew;
        private double _calibOld;

        /// <summary>
        /// A null calibResult throws NullReferenceException when its Serial is read.
        /// </summary>
        public MemOdometerCalibrationResult(OdometerCalibrationResult calibResult)
        {
            Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld);
        }

        public MemOdometerCalibrationResult(string serial, DateTime timestamp, double calibNew, double calibOld)
        {
            Init(serial, timestamp, calibNew, calibOld);
        }

        public override string Serial
        {
            get
            {
                return _serial;
            }
            set
            {
                _serial = value;
            }
        }

        public override DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }

        public override double CalibNew
        {
            get
            {
                return _calibNew;
            }
            set
            {
                _calibNew = value;
            }
        }

        public override double CalibOld
        {
            get
            {
                return _calibOld;
            }
            set
            {
                _calibOld = value;
            }
        }

        /// <summary>
        /// Overwrites all four values, so calling it again replaces the whole result; nothing is
        /// validated, and a null serial is kept as is.
        /// </summary>
        public override void Init(string serial, DateTime timestamp, double calibNew, double calibOld)
        {
            Serial = serial;
            Timestamp = timestamp;
            CalibNew = calibNew;
            CalibOld = calibOld;
        }
    }
}
