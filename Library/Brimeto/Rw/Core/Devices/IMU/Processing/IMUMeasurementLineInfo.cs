/*
 * Bundles the points, leveling records and calibration data of one measurement line. The
 * constructors that take arguments turn a missing leveling into an empty array, so LevelingList is
 * null after construction only with the deserialization constructor.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public class IMUMeasurementLineInfo
    {
        private IList<IMUPointInfo> _points;
        private LevelingData[] _levelingList;
        private CalibrationData _calibrationData;

        [Obsolete("CTOR for deserialization only")]
        public IMUMeasurementLineInfo()
        {
        }

        public IMUMeasurementLineInfo(IList<IMUPointInfo> points, LevelingData leveling, CalibrationData calibrationData)
        {
            CalibrationData = calibrationData;
            LevelingList = leveling != null ? new[] { leveling } : Array.Empty<LevelingData>();
            Points = points;
        }

        /// <summary>
        /// Converts calibrationHp through GetCalibrationData before delegating; a null one passes
        /// on as null.
        /// </summary>
        public IMUMeasurementLineInfo(IList<IMUPointInfo> points, LevelingData[] levelingList, CalibrationDataHp calibrationHp)
            : this(
                points,
                levelingList,
                (calibrationHp == null) ? null : calibrationHp.GetCalibrationData())
        {
        }

        public IMUMeasurementLineInfo(IList<IMUPointInfo> points, LevelingData[] levelingList, CalibrationData calibrationData)
        {
            CalibrationData = calibrationData;
            LevelingList = levelingList ?? Array.Empty<LevelingData>();
            Points = points;
        }

        /// <summary>
        /// Setters assign directly, without copying or checking the values.
        /// </summary>
        public IList<IMUPointInfo> Points { get => _points; set => _points = value; }

        public LevelingData[] LevelingList { get => _levelingList; set => _levelingList = value; }

        public CalibrationData CalibrationData { get => _calibrationData; set => _calibrationData = value; }
    }
}
