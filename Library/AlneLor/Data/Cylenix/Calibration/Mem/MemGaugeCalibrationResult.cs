/*
 * Keeps one gauge calibration result purely in private fields, giving the abstract
 * GaugeCalibrationResult members a plain in-memory backing. Both constructors route through Init,
 * which writes every value through the overridden setters, so the copy constructor takes a
 * snapshot of another result's nine values at construction time, and later changes to that source
 * do not show here. No property validates or converts anything: whatever is passed, including a
 * null serial or NaN, is stored and returned unchanged.
 */
using System;

namespace AlneLor.Data.Cylenix.Calibration.Mem
{
    public class MemGaugeCalibrationResult : GaugeCalibrationResult
    {
        /// <summary>
        /// Backing store for the nine overridden properties, one field per property; in this class
        /// they are written only through the setters, either from Init or by callers.
        /// </summary>
        private string _serial;
        private DateTime _timestamp;
        private double _calibNew;
        private double _calibOld;
        private double _referenceValue;
        private double _scale;
        private double _gauge;
        private double _refGauge;
        private double _cantBase;

        /// <summary>
        /// Copies the values from any GaugeCalibrationResult; a null argument fails with
        /// NullReferenceException on the first property read.
        /// </summary>
        public MemGaugeCalibrationResult(GaugeCalibrationResult gaugeResult)
        {
            Init(gaugeResult.Serial, gaugeResult.Timestamp, gaugeResult.CalibNew, gaugeResult.CalibOld, gaugeResult.Scale, gaugeResult.Gauge, gaugeResult.ReferenceValue, gaugeResult.RefGauge, gaugeResult.CantBase);
        }

        /// <summary>
        /// The doubles are positional, in the order scale, gauge, refValue, refGauge, cantBase,
        /// which differs from the inclination result's order, so swapped arguments compile without
        /// complaint.
        /// </summary>
        public MemGaugeCalibrationResult(string serial, DateTime timestamp, double calibNew, double calibOld, double scale, double gauge, double refValue, double refGauge, double cantBase)
        {
            Init(serial, timestamp, calibNew, calibOld, scale, gauge, refValue, refGauge, cantBase);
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

        public override double Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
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
        /// Overwrites all nine values at once, so calling it again on an existing object replaces
        /// the whole result; the setters only store, so the order of the assignments carries no
        /// meaning.
        /// </summary>
        public override void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double scale, double gauge, double refValue, double refGauge, double cantBase)
        {
            Serial = serial;
            Timestamp = timestamp;
            CalibNew = calibNew;
            CalibOld = calibOld;
            Scale = scale;
            Gauge = gauge;
            ReferenceValue = refValue;
            RefGauge = refGauge;
            CantBase = cantBase;
        }
    }
}
