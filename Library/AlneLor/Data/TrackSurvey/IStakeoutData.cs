/*
 * Pairs actual and expected stakeout values: a station plus lateral and height deltas, each in
 * plain and inclined form. Every actual member has an expected counterpart with the same stem.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface IStakeoutData {
        // Actual
        double StationActual { get; set; }
        double DeltaLateralActual { get; set; }
        double DeltaHeightActual { get; set; }
        double DeltaLateralInclinedActual { get; set; }
        double DeltaHeightInclinedActual { get; set; }

        // Expected
        double StationExpected { get; set; }

        double DeltaLateralExpected { get; set; }
        double DeltaHeightExpected { get; set; }
        double DeltaLateralInclinedExpected { get; set; }
        double DeltaHeightInclinedExpected { get; set; }
    }
}
