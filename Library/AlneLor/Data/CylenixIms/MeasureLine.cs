/*
 * Describes a trolley run through values that are mostly read-only; only Name and Status have
 * setters, so everything else is fixed by the Init call. The raw IMS bytes are kept apart from the
 * properties and pass through ReadRawImsData and WriteRawImsData.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms
{
    /// <summary>
    /// One run of the IMU trolley within a job, with the instruments and calibrations it was measured with.
    /// </summary>
    public abstract class MeasureLine
    {
        public abstract string Name { get; set; }
        public abstract double StartChainage { get; }
        public abstract DateTime StartTime { get; }
        public abstract DateTime EndTime { get; }
        public abstract DateTime Timestamp { get; }
        public abstract ImuMeasLineStatus Status { get; set; }
        public abstract ImsSurveyType SurveyType { get; }
        public abstract bool IsComplete { get; }
        public abstract Trolley Trolley { get; }
        public abstract TrolleyOrientation TrolleyOrientation { get; }
        public abstract TrolleyCalibration TrolleyCalibration { get; }
        public abstract Imu Imu { get; }
        public abstract ImuCalibrationResult ImuCalibration { get; }

        /// <summary>
        /// statistic and isTemporary are taken by Init but not exposed as properties here, so a
        /// copy cannot read them back from its source.
        /// </summary>
        public abstract void Init(Job job, string name, double startChainage, MeasureLineStatistic statistic, byte[] rawImsData,
            DateTime startTime, DateTime endTime, Trolley trolley, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration,
            Imu imu, ImuCalibrationResult imuCalibration, DateTime timestamp, ImuMeasLineStatus status, ImsSurveyType surveyType, bool isTemporary);

        /// <summary>
        /// Copies the line onto another job, sharing its instruments and calibrations.
        /// </summary>
        public void Init(Job job, MeasureLine other)
        {
            // The copy gets null in place of a statistic and false for isTemporary. Its raw data
            // comes from the source's ReadRawImsData.
            Init(job, other.Name, other.StartChainage, null, other.ReadRawImsData(), other.StartTime, other.EndTime, other.Trolley,
                other.TrolleyOrientation, other.TrolleyCalibration, other.Imu, other.ImuCalibration, other.Timestamp, other.Status,
                other.SurveyType, false);
        }

        public abstract byte[] ReadRawImsData();
        public abstract void WriteRawImsData(byte[] data);
        public abstract List<MeasurePoint> GetPointList();
        public abstract void Delete();
    }
}
