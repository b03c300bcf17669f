/*
 * Declares an abstract job in which all data, point lists and statistics are left to subclasses,
 * and only the short Init overload has a body. A job is set up through Init, and Clone returns a
 * copy whose temporary flag the caller chooses.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.CylenixIms
{
    /// <summary>
    /// A measurement job of the IMU trolley.
    /// </summary>
    public abstract class Job
    {
        public abstract string Name { get; set; }
        public abstract string Guid { get; }
        public abstract DateTime Timestamp { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract RefPointList RefpointList { get; set; }
        public abstract ImuAnalysisStatus Status { get; set; }
        public abstract ImuAnalysisType AnalysisType { get; set; }
        public abstract List<JobLinkStatistic> LinkStatistic { get; }
        public abstract void Init(string name, string guid, ReferenceTrack refTrack, RefPointList refPointList, SplineTrack splineTrack, DateTime time, ImuAnalysisStatus status, ImuAnalysisType type, bool isTemporary);
        /// <summary>
        /// Subclasses implement only the full Init, and this overload calls it with defaults: the
        /// tracks, reference points and spline are null, the time is the current local time, status
        /// and analysis type are UNDEFINED, and the job is not temporary.
        /// </summary>
        public void Init(string name, string guid)
        {
            Init(name, guid, null, null, null, DateTime.Now, ImuAnalysisStatus.UNDEFINED, ImuAnalysisType.UNDEFINED, false);
        }
        public abstract void Delete();
        public abstract SplineTrack Spline { get; set; }
        public abstract List<MeasureLine> MeasureLines { get; }
        public abstract List<MeasurePoint> MeasurePointsAtLine { get; }
        public abstract List<MeasurePoint> MeasurePointsWithoutLine { get; }
        public abstract List<MeasurePoint> GetMeasurePoints(bool isAtLine, ImuPointType pointType);
        public abstract void ClearLinkStatistic();
        public abstract List<MeasurePoint> GetRelatedPoints(MeasurePoint point);
        public abstract Job Clone(bool isTemporary);
    }
}
