/*
 * Abstract model of one check job and its result rows. The job holds a chainage range, sleeper
 * distance, design speed, radius, gauge track type and a CalcAll flag, plus a list of spline
 * tracks managed through GetTrackList, Add and ClearTracks. The record class is a flat row of a
 * name and doubles, with no Init or Delete of its own.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Settings of one track-standard check between two chainages and the tracks it runs on.
    /// </summary>
    public abstract class Ril8838100
    {
        public abstract string Name { get; set; }
        /// <summary>
        /// DataSource is not a parameter of Init, so it has to be set separately after Init.
        /// </summary>
        public abstract string DataSource { get; set; }
        public abstract double StartChainage { get; set; }
        public abstract double EndChainage { get; set; }
        public abstract double SleeperDistance { get; set; }
        public abstract double DesignSpeed { get; set; }
        public abstract double Radius { get; set; }
        public abstract Ril8838100GaugeTrackType GaugeTrackType { get; set; }
        public abstract bool CalcAll { get; set; }

        /// <summary>
        /// Add appends one track and ClearTracks empties the list; GetTrackList reads back whatever
        /// these two have left.
        /// </summary>
        public abstract List<SplineTrack> GetTrackList();
        public abstract void ClearTracks();
        public abstract void Add(SplineTrack track);
        public abstract void Delete();
        /// <summary>
        /// The parameter order differs from the properties: calcAll comes right after the chainage
        /// range and before sleeperDistance, so positional calls must follow this list.
        /// </summary>
        public abstract void Init(string name, double startChainage, double endChainage, bool calcAll,
            double sleeperDistance, double designSpeed, double radius, Ril8838100GaugeTrackType gaugeTrackType);
    }

    /// <summary>
    /// One row of a track-standard check: moving deviations and their averages per rail, direction
    /// and plane, with cant, twist, gauge and radius at one chainage.
    /// </summary>
    public abstract class Ril8838100Record
    {
        public abstract string Name { get; set; }
        public abstract double Chainage { get; set; }
        /// <summary>
        /// The eight moving deviations cover every combination of rail (Left or Right), plane
        /// (Lateral or Height) and direction (Asc or Desc): 2 × 2 × 2 = 8.
        /// </summary>
        public abstract double LeftDeltaMovingLateralAsc { get; set; }
        public abstract double LeftDeltaMovingHeightAsc { get; set; }
        public abstract double LeftDeltaMovingLateralDesc { get; set; }
        public abstract double LeftDeltaMovingHeightDesc { get; set; }
        public abstract double RightDeltaMovingLateralAsc { get; set; }
        public abstract double RightDeltaMovingHeightAsc { get; set; }
        public abstract double RightDeltaMovingLateralDesc { get; set; }
        public abstract double RightDeltaMovingHeightDesc { get; set; }
        /// <summary>
        /// The same eight combinations repeat here as averages, in the same Left-before-Right order
        /// with Asc before Desc within each plane.
        /// </summary>
        public abstract double LeftDeltaMovingAverageLateralAsc { get; set; }
        public abstract double LeftDeltaMovingAverageHeightAsc { get; set; }
        public abstract double LeftDeltaMovingAverageLateralDesc { get; set; }
        public abstract double LeftDeltaMovingAverageHeightDesc { get; set; }
        public abstract double RightDeltaMovingAverageLateralAsc { get; set; }
        public abstract double RightDeltaMovingAverageHeightAsc { get; set; }
        public abstract double RightDeltaMovingAverageLateralDesc { get; set; }
        public abstract double RightDeltaMovingAverageHeightDesc { get; set; }
        public abstract double Cant { get; set; }
        public abstract double CantAverage { get; set; }
        public abstract double Twist { get; set; }
        public abstract double Gauge { get; set; }
        public abstract double Radius { get; set; }
    }
}
