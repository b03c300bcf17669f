using System;
using System.Globalization;

using Brimeto.Rw.Core.Devices.IMU.Merge.Connection;

namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
    /// <summary>
    /// IMU merge settings.
    /// </summary>
    /// <remarks>
    /// immutable
    /// </remarks>
    public class ImuMergeSettings
    {
        /// <summary>
        /// Direction tolerances are kept as 1 - cos(angle), so they compare straight against 1 -
        /// dot product of two unit directions without calling acos per connection.
        /// </summary>
        private readonly double _nearDirectionToleranceDotThreshold;
        private readonly double _farDirectionToleranceDotThreshold;
        /// <summary>
        /// Far lateral and vertical tolerances are derived in the constructor from the near
        /// tolerances, the maximum segment distance and the far direction tolerance; they cannot be
        /// set directly.
        /// </summary>
        private readonly double _farLateralDeviationTolerance;
        private readonly double _farVerticalDeviationTolerance;

        #region Limits

        private const double c_minDistanceValueBetweenSegments = 0.1;
        private const double c_maxDistanceValueBetweenSegments = 10.0;
        /// <summary>
        /// Direction limits are in radians; the range checks compare the raw argument against these
        /// bounds with no unit conversion.
        /// </summary>
        private const double c_minDirectionTolerancePitchRadian = 0.0017453292519943296;
        private const double c_maxDirectionTolerancePitchRadian = 0.08726646259971647;
        /// <summary>
        /// The far direction tolerance has its own higher ceiling; its floor is the near tolerance
        /// passed in, not a constant.
        /// </summary>
        private const double c_maxFarDirectionTolerancePitchRadian = 0.17453292519943295;
        private const double c_minLateralAndVerticalDeviationTolerance = 0.001;
        private const double c_maxLateralAndVerticalDeviationTolerance = 0.05;

        #endregion

        #region Defaults

        private const double NearDirectionTolerancePitchRadian = 0.03490658503988659;
        private const double FarDirectionTolerancePitchRadian = 0.06981317007977318;
        private const double DefaultNearLateralDeviationTolerance = 0.03;
        private const double DefaultNearVerticalDeviationTolerance = 0.03;

        /// <summary>
        /// Default IMU merge settings.
        /// </summary>
        public static readonly ImuMergeSettings Default = new ImuMergeSettings(1.0, 1.0, NearDirectionTolerancePitchRadian, FarDirectionTolerancePitchRadian, DefaultNearLateralDeviationTolerance, DefaultNearVerticalDeviationTolerance);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ImuMergeSettings"/> class.
        /// </summary>
        /// <param name="maximumSegmentDistance">The maximum segment distance.</param>
        /// <param name="targetSplineResolution">The target spline resolution.</param>
        public ImuMergeSettings(double maximumSegmentDistance, double targetSplineResolution) : this(maximumSegmentDistance, targetSplineResolution, NearDirectionTolerancePitchRadian, FarDirectionTolerancePitchRadian, DefaultNearLateralDeviationTolerance, DefaultNearVerticalDeviationTolerance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImuMergeSettings"/> class.
        /// </summary>
        /// <param name="maximumSegmentDistance">The maximum segment distance.</param>
        /// <param name="targetSplineResolution">The target spline resolution.</param>
        /// <param name="nearDirectionTolerance">The near direction tolerance.</param>
        /// <param name="farDirectionTolerance">The far direction tolerance.</param>
        /// <param name="nearLateralDeviationTolerance">The near lateral deviation tolerance.</param>
        /// <param name="nearVerticalDeviationTolerance">The near vertical deviation tolerance.</param>
        public ImuMergeSettings(double maximumSegmentDistance, double targetSplineResolution, double nearDirectionTolerance, double farDirectionTolerance, double nearLateralDeviationTolerance, double nearVerticalDeviationTolerance)
        {
            CheckRange(c_minDistanceValueBetweenSegments, maximumSegmentDistance, c_maxDistanceValueBetweenSegments, nameof(maximumSegmentDistance));
            CheckRange(c_minDistanceValueBetweenSegments, targetSplineResolution, c_maxDistanceValueBetweenSegments, nameof(targetSplineResolution));
            CheckRange(c_minDirectionTolerancePitchRadian, nearDirectionTolerance, c_maxDirectionTolerancePitchRadian, nameof(nearDirectionTolerance));
            // The near value is the lower bound here, so far is never smaller than near and the
            // tolerance interpolated between them never shrinks as the gap grows. This line must
            // stay after the near check, or an unchecked near value could become the floor.
            CheckRange(nearDirectionTolerance, farDirectionTolerance, c_maxFarDirectionTolerancePitchRadian, nameof(farDirectionTolerance));
            CheckRange(c_minLateralAndVerticalDeviationTolerance, nearLateralDeviationTolerance, c_maxLateralAndVerticalDeviationTolerance, nameof(nearLateralDeviationTolerance));
            CheckRange(c_minLateralAndVerticalDeviationTolerance, nearVerticalDeviationTolerance, c_maxLateralAndVerticalDeviationTolerance, nameof(nearVerticalDeviationTolerance));

            MaximumSegmentDistance = maximumSegmentDistance;
            TargetSplineResolution = targetSplineResolution;
            NearDirectionTolerance = nearDirectionTolerance;
            FarDirectionTolerance = farDirectionTolerance;
            NearLateralDeviationTolerance = nearLateralDeviationTolerance;
            NearVerticalDeviationTolerance = nearVerticalDeviationTolerance;

            // A tolerance of 0.0349 rad gives 1 - cos = about 0.000609, so the dot product of the
            // two directions must stay above about 0.99939.
            _nearDirectionToleranceDotThreshold = 1.0 - Math.Cos(nearDirectionTolerance);
            _farDirectionToleranceDotThreshold = 1.0 - Math.Cos(farDirectionTolerance);

            // Lateral drift over the longest allowed gap at the far angle. With the defaults, 1.0
            // * sin(0.0698) is about 0.0698, so the far lateral and vertical tolerances are about
            // 0.03 + 0.0698 = 0.0998. Because this is added after the range checks, far values may
            // exceed the 0.05 cap that applies to near values.
            double distanceDeltaBetweenSegments = maximumSegmentDistance * Math.Sin(farDirectionTolerance);
            _farLateralDeviationTolerance = nearLateralDeviationTolerance + distanceDeltaBetweenSegments;
            _farVerticalDeviationTolerance = nearVerticalDeviationTolerance + distanceDeltaBetweenSegments;
        }

        /// <summary>
        /// Gets the maximum segment distance.
        /// </summary>
        /// <value>
        /// The maximum segment distance.
        /// </value>
        public double MaximumSegmentDistance { get; }

        /// <summary>
        /// Gets the target spline resolution.
        /// </summary>
        /// <value>
        /// The target spline resolution.
        /// </value>
        public double TargetSplineResolution { get; }

        /// <summary>
        /// Gets the near direction tolerance.
        /// </summary>
        /// <value>
        /// The near direction tolerance.
        /// </value>
        public double NearDirectionTolerance { get; }

        /// <summary>
        /// Gets the far direction tolerance.
        /// </summary>
        /// <value>
        /// The far direction tolerance.
        /// </value>
        public double FarDirectionTolerance { get; }

        /// <summary>
        /// Gets the near lateral deviation tolerance.
        /// </summary>
        /// <value>
        /// The near lateral deviation tolerance.
        /// </value>
        public double NearLateralDeviationTolerance { get; }

        /// <summary>
        /// Gets the far lateral deviation tolerance.
        /// </summary>
        /// <value>
        /// The far lateral deviation tolerance.
        /// </value>
        public double FarLateralDeviationTolerance => _farLateralDeviationTolerance;

        /// <summary>
        /// Gets the near vertical deviation tolerance.
        /// </summary>
        /// <value>
        /// The near vertical deviation tolerance.
        /// </value>
        public double NearVerticalDeviationTolerance { get; }

        /// <summary>
        /// Gets the far vertical deviation tolerance.
        /// </summary>
        /// <value>
        /// The far vertical deviation tolerance.
        /// </value>
        public double FarVerticalDeviationTolerance => _farVerticalDeviationTolerance;

        /// <summary>
        /// Determines the connection quality.
        /// </summary>
        /// <param name="dataConnection">The data connection.</param>
        /// <returns></returns>
        internal ImuDataConnectionQuality GetConnectionQuality(ImuDataConnection dataConnection)
        {
            // Station is the signed along-track gap between the segments. Only its magnitude is
            // tested against the maximum distance here, so overlaps beyond that length are also
            // rejected.
            double station = dataConnection.Offset.Station;
            double absStation = Math.Abs(station);
            if (absStation > MaximumSegmentDistance)
            {
                // One distance limit, two outcomes: the overlap flag decides which failure is
                // reported.
                if (dataConnection.IsOverlap)
                {
                    return ImuDataConnectionQuality.TooMuchOverlap;
                }
                return ImuDataConnectionQuality.TooFarAway;
            }

            // t runs from 0 at the joint to 1 at the maximum distance. A negative station, which
            // is an overlap, is clamped to 0 and gets the strictest near tolerances. Example:
            // station 0.5 with maximum 1.0 gives t = 0.5, halfway between the near and far
            // tolerances.
            double t = station > 0 ? station / MaximumSegmentDistance : 0;

            double dotProduct = dataConnection.DirectionDotProduct;
            double directionTolerance = GetMaxValueAtT(t, _nearDirectionToleranceDotThreshold, _farDirectionToleranceDotThreshold);
            // The checks run in a fixed order, so only the first failure is reported: direction,
            // then lateral, then vertical. The absolute value also catches a dot product rounded
            // slightly above 1.
            if (Math.Abs(1.0 - dotProduct) > directionTolerance)
            {
                return ImuDataConnectionQuality.DirectionMissMatch;
            }

            double lateral = dataConnection.Offset.Lateral;
            double maxLateralDeviation = GetMaxValueAtT(t, NearLateralDeviationTolerance, FarLateralDeviationTolerance);
            if (Math.Abs(lateral) > maxLateralDeviation)
            {
                return ImuDataConnectionQuality.LateralError;
            }

            double height = dataConnection.Offset.Height;
            double maxHeightDeviation = GetMaxValueAtT(t, NearVerticalDeviationTolerance, FarVerticalDeviationTolerance);
            if (Math.Abs(height) > maxHeightDeviation)
            {
                return ImuDataConnectionQuality.VerticalError;
            }

            return ImuDataConnectionQuality.Valid;
        }

        /// <summary>
        /// Gets the maximum value at t.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <param name="nearValue">The near value.</param>
        /// <param name="farValue">The far value.</param>
        /// <returns></returns>
        private static double GetMaxValueAtT(double t, double nearValue, double farValue)
        {
            // Linear interpolation; it is only called with t in [0, 1], so the result stays
            // between near and far.
            return nearValue + t * (farValue - nearValue);
        }

        /// <summary>
        /// Checks the range greater operator.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="value">The value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        private static void CheckRange(double minValue, double value, double maxValue, string paramName)
        {
            // NaN fails every comparison and would pass the bounds test below, so it and infinity
            // are rejected first.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                throw new ArgumentOutOfRangeException(paramName, paramName + ResourceStrings.GetString(65379) + value.ToString());
            }
            // Both bounds are inclusive.
            if (value < minValue || value > maxValue)
            {
                string message = string.Format(NumberFormatInfo.InvariantInfo, "{0} = {1} must be >= {2} and <= {3}", paramName, value, minValue, maxValue);
                throw new ArgumentOutOfRangeException(paramName, message);
            }
        }
    }
}
