/*
 * Holds an inclination calibration result in memory, backing every abstract
 * InclinationCalibrationResult property with a private field. Besides the common serial, timestamp
 * and new and old calibration values, it keeps two inclination readings, one per side, plus the
 * reference value, gauge, reference gauge and cant base. Both constructors hand their values to
 * Init, which assigns them through the setters, so copying from another result captures its values
 * once and does not track later changes. Nothing is checked or converted on the way in.
 */
using System;

namespace AlneLor.Data.Cylenix.Calibration.Mem
{
    public class MemInclinationCalibrationResult : InclinationCalibrationResult
    {
        /// <summary>
        /// One field per overridden property, ten in all; the setters store without checks, so NaN
        /// or a null serial comes back exactly as given.
        /// </summary>
        private string _serial;
        private DateTime _timestamp;
        private double _calibNew;
        private double _calibOld;
        private double _inclinationSide1;
        private double _inclinationSide2;
        private double _referenceValue;
        private double _gauge;
        private double _refGauge;
        private double _cantBase;

        /// <summary>
        /// Reads the ten values from the source result in Init's parameter order; a null source
        /// throws NullReferenceException at the first property access.
        /// </summary>
        public MemInclinationCalibrationResult(InclinationCalibrationResult incResult)
        {
            Init(incResult.Serial, incResult.Timestamp, incResult.CalibNew, incResult.CalibOld, incResult.InclinationSide1, incResult.InclinationSide2, incResult.ReferenceValue, incResult.Gauge, incResult.RefGauge, incResult.CantBase);
        }

        /// <summary>
        /// The order here is refValue then gauge, the reverse of the gauge result's gauge then
        /// refValue; all these parameters are doubles, so a mix-up still compiles.
        /// </summary>
        public MemInclinationCalibrationResult(string serial, DateTime timestamp, double calibNew, double calibOld, double inclinationSide1, double inclinationSide2, double refValue, double gauge, double refGauge, double cantBase)
        {
            Init(serial, timestamp, calibNew, calibOld, inclinationSide1, inclinationSide2, refValue, gauge, refGauge, cantBase);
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

        public override double InclinationSide1
        {
            get
            {
                return _inclinationSide1;
            }
            set
            {
                _inclinationSide1 = value;
            }
        }

        public override double InclinationSide2
        {
            get
            {
                return _inclinationSide2;
            }
            set
            {
                _inclinationSide2 = value;
            }
        }

        public override double ReferenceValue
        {
            get
            {
                return _referenceValue;
            }
            set
            {
                _referenceValue = value;
            }
        }

        public override double Gauge
        {
            get
            {
                return _gauge;
            }
            set
            {
                _gauge = value;
            }
        }

        public override double RefGauge
        {
            get
            {
                return _refGauge;
            }
            set
            {
                _refGauge = value;
            }
        }

        public override double CantBase
        {
            get
            {
                return _cantBase;
            }
            set
            {
                _cantBase = value;
            }
        }

        /// <summary>
        /// Replaces every stored value in one call; InclinationSide1 and InclinationSide2 are kept
        /// as separate values, and this class computes nothing from the two sides.
        /// </summary>
        public override void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double inclinationSide1, double inclinationSide2, double refValue, double gauge, double refGauge, double cantBase)
        {
            Serial = serial;
            Timestamp = timestamp;
            CalibNew = calibNew;
            CalibOld = calibOld;
            InclinationSide1 = inclinationSide1;
            InclinationSide2 = inclinationSide2;
            ReferenceValue = refValue;
            Gauge = gauge;
            RefGauge = refGauge;
            CantBase = cantBase;
        }
    }
}
