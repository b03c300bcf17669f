/*
 * Holds one read-only pair of a data value and its angle in memory; the constructor passes a null
 * calibration to Init, which ignores that argument, and Delete always throws
 * NotSupportedException.
 */
using System;

namespace AlneLor.Data.Cylenix.Calibration.Mem
{
    public class MemTrolleyAngleRecord : TrolleyAngleRecord
    {
        private double _data;
        private double _angle;

        public MemTrolleyAngleRecord(double data, double angle)
        {
            Init(null, data, angle);
        }

        public override double Data
        {
            get { return _data; }
        }

        public override double Angle
        {
            get { return _angle; }
        }

        public override void Delete()
        {
            throw new NotSupportedException();
        }

        public override void Init(TrolleyCalibration calib, double data, double angle)
        {
            this._data = data;
            this._angle = angle;
        }
    }
}
