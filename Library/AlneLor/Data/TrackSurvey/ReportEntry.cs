/*
 * Defines one report entry: an id, its report setup, a chainage, name, code and time, its main
 * points and origin, stakeout and track deltas for lateral, height and cant, two Z heights, a
 * local station and a transformation deviation.
 */
using System.Collections.Generic;

namespace AlneLor.Data.TrackSurvey {
    public interface ReportEntry : IDeletable {
        /// <summary>
        /// Id has only a getter, so callers cannot assign it through this interface.
        /// </summary>
        int Id { get; }
        ReportSetup SetupReport { get; set; }
        KmChainage Chainage { get; set; }
        string Name { get; set; }
        string Code { get; set; }
        string Time { get; set; }
        List<MainpointWithIndex> MainPoints { get; set; }
        Enums.EOrigin Origin { get; set; }

        #region Deltas

        double StakeoutLateral { get; set; }
        double StakeoutHeight { get; set; }
        double StakeoutCant { get; set; }

        double TrackDeltaLateral { get; set; }
        double TrackDeltaHeight { get; set; }
        double TrackDeltaCant { get; set; }
        double StakeoutZHeight { get; set; }
        double GradientZHeight { get; set; }

        #endregion

        KmChainage LocalStation { get; set; }

        double TrafoDeviation { get; set; }

        /// <summary>
        /// Takes the main point list and origin as separate arguments next to the existing entry.
        /// </summary>
        void Init(ReportEntry oReportEntryExisting, List<MainpointWithIndex> listMainPoints, Enums.EOrigin eOrigin);

        void Init(ReportSetup oReportSetup, KmChainage oStation,
              string strName, string strCode, string strTime,
               List<MainpointWithIndex> listMainPoints,
               Enums.EOrigin eOrigin,
                double dStakeoutLateral, double dStakeoutHeight, double dStakeoutCant,
                double dTrackDeltaLateral, double dTrackDeltaHeight, double dTrackDeltaCant,
                double dStakeoutZHeight, double dGradientZHeight,
                KmChainage oLocalStation);

        /// <summary>
        /// Carries the same data as the overload above, except that the three stakeout doubles and
        /// the three track-delta doubles each arrive grouped in one LateralHeightCant.
        /// </summary>
        void Init(ReportSetup oReportSetup, KmChainage oStation,
               string strName, string strCode, string strTime,
               List<MainpointWithIndex> listMainPoints, Enums.EOrigin eOrigin, LateralHeightCant oStakeout,
               LateralHeightCant oTrackDelta, double dStakeoutZHeight, double dGradientZHeight,
               KmChainage oLocalStation);

        void Init();
        bool HasEqualValues(ReportEntry other);
    }
}
