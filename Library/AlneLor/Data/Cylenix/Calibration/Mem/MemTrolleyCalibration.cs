/*
 * Keeps a trolley's calibration settings in memory: the inclination sensor type and calibration,
 * the gauge scale and calibration, the odometer scale and OdometerTpm, the three per-sensor
 * calibration results and a changed flag. Init is the only place that sets the timestamp and
 * derives the serial from the trolley, so it is expected to run before those are read; if it has
 * not run, Serial is null and Timestamp is default(DateTime). Results are held by reference, so
 * edits to a passed-in result object show through here. The angle-table operations always throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Mem
{
    public class MemTrolleyCalibration : TrolleyCalibration
    {
        private DateTime _timestamp;
        private string _serial;
        private InclinationSensorType _inclinationSensor;
        private double _inclinationCalib;
        private double _gaugeScale;
        private double _gaugeCalib;
        private double _odometerScale;
        private double _odometerTpm;
        /// <summary>
        /// A plain flag: no setter in this class touches it, so it changes only when Changed is set
        /// or Init is called.
        /// </summary>
        private bool _changed;
        private Trolley _trolley;
        private InclinationCalibrationResult _inclinationResult;
        private GaugeCalibrationResult _gaugeResult;
        private OdometerCalibrationResult _odometerResult;

        public override string Serial
        {
            get { return _serial; }
            set { this._serial = value; }
        }

        /// <summary>
        /// Read-only from outside; only Init assigns _timestamp.
        /// </summary>
        public override DateTime Timestamp
        {
            get { return _timestamp; }
        }

        public override InclinationSensorType InclinationSensor
        {
            get { return _inclinationSensor; }
            set { this._inclinationSensor = value; }
        }

        public override double InclinationCalib
        {
            get { return _inclinationCalib; }
            set { this._inclinationCalib = value; }
        }

        public override double GaugeScale
        {
            get { return _gaugeScale; }
            set { this._gaugeScale = value; }
        }

        public override double GaugeCalib
        {
            get { return _gaugeCalib; }
            set { this._gaugeCalib = value; }
        }

        public override double OdometerScale
        {
            get { return _odometerScale; }
            set { this._odometerScale = value; }
        }

        public override double OdometerTpm
        {
            get { return _odometerTpm; }
            set { this._odometerTpm = value; }
        }

        public override bool Changed
        {
            get { return _changed; }
            set { this._changed = value; }
        }

        /// <summary>
        /// Takes the serial from the trolley's Name, or an empty string when trolley is null, so a
        /// serial set earlier through the Serial setter is overwritten. For example, Init(null,
        /// ...) leaves Serial as "", not null.
        /// </summary>
        public override void Init(Trolley trolley, DateTime timestamp, InclinationSensorType incSensor, double incCalib, double gaugeScale, double gaugeCalib, double odometerScale, double odometerTpm, InclinationCalibrationResult inclinationSensorCalibrationResult, GaugeCalibrationResult gaugeSensorCalibrationResult, OdometerCalibrationResult odometerCalibrationResult, bool changed)
        {
            this.Trolley = trolley;
            this.Serial = trolley != null ? trolley.Name : "";
            this._timestamp = timestamp;
            this.InclinationSensor = incSensor;
            this.InclinationCalib = incCalib;
            this.GaugeScale = gaugeScale;
            this.GaugeCalib = gaugeCalib;
            this.OdometerScale = odometerScale;
            this.OdometerTpm = odometerTpm;
            // The three results are stored as the same object references that were passed in, not
            // as copies; null is accepted for any of them.
            this.InclinationSensorCalibrationResult = inclinationSensorCalibrationResult;
            this.GaugeSensorCalibrationResult = gaugeSensorCalibrationResult;
            this.OdometerSensorCalibrationResult = odometerCalibrationResult;
            this.Changed = changed;
        }
        public override Trolley Trolley
        {
            get
            {
                return _trolley;
            }
            set
            {
                _trolley = value;
            }
        }

        public override InclinationCalibrationResult InclinationSensorCalibrationResult
        {
            get
            {
                return _inclinationResult;
            }
            set
            {
                _inclinationResult = value;
            }
        }

        public override GaugeCalibrationResult GaugeSensorCalibrationResult
        {
            get
            {
                return _gaugeResult;
            }
            set
            {
                _gaugeResult = value;
            }
        }

        public override OdometerCalibrationResult OdometerSensorCalibrationResult
        {
            get
            {
                return _odometerResult;
            }
            set
            {
                _odometerResult = value;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException, so callers must not ask this type for an angle
        /// table.
        /// </summary>
        public override List<TrolleyAngleRecord> GetAngleTable()
        {
            throw new NotSupportedException();
        }

        public override void ClearAngleTable()
        {
            throw new NotSupportedException();
        }
    }
}
