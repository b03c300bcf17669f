/*
 * Turns a list of measured prism points into one local track description per point. A B-spline is
 * fitted through the points after a minimum-distance filter, and each point is placed on it,
 * either by its knot value or by projection. The spline tangent and the point's inclination give a
 * local frame. An optional narrow-curve gauge correction is found by looking ahead along the
 * spline. The prism point is then shifted sideways and vertically in that frame to give the track
 * point. Enumeration is lazy, and the correction and the side of the previous look-ahead carry
 * over from one point to the next, so points must be handled in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track.Prism
{
    public class PrismReduction
    {
        public enum GaugeCorrectionMode
        {
            None,
            CylenixCe1,
            CylenixCe2,
            TrackBar
        }

        public const double IgnoreNarrowCurveGaugeCorrectionWhenBelow = 0.0001;
        public const double MinDistance = 1;

        /// <summary>
        /// Look-ahead lengths per correction mode, chosen by the two selector methods below and
        /// passed on as right and left side corrections.
        /// </summary>
        const double CylenixCe1Constant = 0.84;
        const double CylenixCe2Constant = 0.76;
        const double TrackBarConstant = 0.295;

        const double CylenixCe1MeasurementConstant = 0.43;
        const double CylenixCe2MeasurementConstant = 0.37;

        readonly double _refGauge;
        readonly double _cantBase;
        /// <summary>
        /// The caller's list itself is kept, not a copy, so later changes to it show up in the next
        /// enumeration.
        /// </summary>
        readonly List<TrackDataPoint> _prismData;
        readonly bool _prismAttachedToFixedSide;
        readonly bool _fixedSideLeft;
        readonly Vector2D _relativePrismPosition;
        readonly GaugeCorrectionMode _narrowCurveCorrection;

        /// <summary>
        /// Rejects null, fewer than two points, and an undefined or zero-length prism offset;
        /// gauge, cant base and mode are stored without checks.
        /// </summary>
        public PrismReduction(List<TrackDataPoint> prismData, bool prismAttachedToFixedSide, Vector2D relativePrismPosition, bool fixedSideLeft, double refGauge, double cantBase, GaugeCorrectionMode narrowCurveCorrection)
        {
            if (prismData == null)
            {
                throw new ArgumentNullException();
            }
            if(prismData.Count < 2)
            {
                throw new ArgumentException("Need at least two prism data points");
            }
            if (relativePrismPosition.IsUndefined || relativePrismPosition.SquaredLength() <= 0)
            {
                throw new ArgumentException("relativePrismPosition is undefined: " + relativePrismPosition.ToString());
            }
            _prismAttachedToFixedSide = prismAttachedToFixedSide;
            _fixedSideLeft = fixedSideLeft;
            _relativePrismPosition = relativePrismPosition;

            _refGauge = refGauge;
            _cantBase = cantBase;
            _narrowCurveCorrection = narrowCurveCorrection;
            _prismData = prismData;
        }

        public bool PrismAttachedToFixedSide
        {
            get
            {
                return _prismAttachedToFixedSide;
            }
        }

        public bool FixedSideLeft
        {
            get
            {
                return _fixedSideLeft;
            }
        }

        public Vector2D RelativePrismPosition
        {
            get
            {
                return _relativePrismPosition;
            }
        }

        public GaugeCorrectionMode NarrowCurveCorrection
        {
            get
            {
                return _narrowCurveCorrection;
            }
        }

        public IEnumerable<ILocalTrackInfo> EnumerateAllTrackInfos()
        {
            // Filled by the filter's callback; a flagged point is matched to the next spline knot
            // instead of being projected.
            var nonExactDuplicatesFlags = new bool[_prismData.Count];
            //compute a BSpline which does not have two points at an exactly identical position
            IEnumerable<Point3D> filteredBSplinePoints = _prismData.FilterMinDistance(prism => prism.GetPoint(), MinDistance, i => nonExactDuplicatesFlags[i] = true).Select(prism => prism.GetPoint());
            var spline = new BSpline(filteredBSplinePoints);
            // The 1e-05 and 15 settings are passed straight through to the projection.
            var splineProject = BSplineProjection.CreateProjection(spline, true, 1e-05, 15);

            // Advances once per flagged point, so flagged points are paired with knots in
            // sequence.
            int knotIndex = 0;
            double measurementConstant = GediConstant(_narrowCurveCorrection);
            double fixedSideConstant = GediFixedSideConstant(_narrowCurveCorrection);
            // Declared outside the loop, so a correction stays in force until a later narrow-curve
            // check replaces it; the last point, which is never checked, reuses it.
            double correctionMm = 0;
            // Look-ahead side shared across points and updated by reference in the narrow-curve
            // check.
            Side prevSide = Side.Right;
            for (int i = 0; i < _prismData.Count; i++)
            {
                var prism = _prismData[i];
                Point3D prismPoint = prism.GetPoint();

                //compensate 'dracht' as that is not measured by the 52 and is always applied by this software
                double bofak = _fixedSideLeft ? prism.Inclination : -prism.Inclination;

                //retrieve T-value and tangent vector of T-SPLINE at measurement position
                //using this value is important, as T-SPLINE position should match measurement! In order to avoid rounding errors
                Point3D tsplinePointOnSpline;
                Vector3D tangentOnBspline;
                double tsplineT;
                if (nonExactDuplicatesFlags[i])
                {
                    tsplineT = spline.KnotValueForIndex(knotIndex++);
                    tsplinePointOnSpline = spline.EvaluateAtParametric(tsplineT, out tangentOnBspline);
                }
                else
                {
                    BSplineProjectionResult projectResult = splineProject.Project(prismPoint);
                    tsplinePointOnSpline = projectResult.PointOnSpline;
                    tangentOnBspline = projectResult.Tangent;
                    tsplineT = projectResult.ParametricSplineLocation;
                }

                var cs = new CoordinateSystem3D(tangentOnBspline, bofak); //compute orientation for 15m
                double gaugeAdjustment;
                // The last point is skipped because the look-ahead would run past the spline end.
                if (_narrowCurveCorrection != GaugeCorrectionMode.None && i < _prismData.Count - 1)
                {
                    //checking if curve is narrow and we want to correct PLPC

                    bool isNarrowCurve = IsNarrowCurveGaugeCorrection(spline, tsplineT, tsplinePointOnSpline, cs, _fixedSideLeft, measurementConstant, fixedSideConstant, ref prevSide, out gaugeAdjustment);
                    if(isNarrowCurve)
                    {
                        correctionMm = gaugeAdjustment;
                    }
                }

                double lengtePrism = prism.Gauge + correctionMm; //correct prism based on PLPC/CYLENIX

                //application of PLPC as measurements by 52 are referred to the measurement point and not to the prism
                double shiftRailGA;
                // Same-side case: with X 0.1, gauge 1.435 and no correction the shift is -0.1 +
                // 0.7175 = 0.6175; the other branch gives -0.6175. Here the correction nets to
                // minus half its value, because the corrected gauge also contains it.
                if (_fixedSideLeft == _prismAttachedToFixedSide)
                {
                    //for instance left side is fixed & left railfoot is reference OR right side is fixed & right railfoot as reference
                    //then we need to move outside
                    shiftRailGA = -_relativePrismPosition.X - correctionMm + lengtePrism / 2;
                }
                else
                {
                    shiftRailGA = _relativePrismPosition.X + correctionMm - lengtePrism / 2;
                }

                // Vertical offset of the prism is removed along the frame's third axis.
                double dBO = -_relativePrismPosition.Y;

                Point3D aelsPunt15M = prismPoint + shiftRailGA * cs.Axis1 + dBO * cs.Axis3;

                yield return new StandardGaugeTrackInfo(tsplineT, double.NaN, aelsPunt15M, +tangentOnBspline, bofak,
                  lengtePrism, 0, prism.HeightReferenceRail, prism.PositionReferenceRail,
                  _refGauge, _cantBase);
            }
        }

        /// <summary>
        /// Consumes the lazy enumeration into an array sized to the input and throws if fewer items
        /// than input points came out.
        /// </summary>
        public ILocalTrackInfo[] GetAllTrackInfos()
        {
            int count = _prismData.Count;
            var result = new ILocalTrackInfo[count];
            int i = 0;
            foreach(var item in EnumerateAllTrackInfos())
            {
                result[i++] = item;
            }
            if (i != count)
                throw new ConstraintException("Some points have been omitted in the result");
            return result;
        }

        /// <summary>
        /// Supplies the right-side look-ahead constant; None gives zero and an unlisted mode
        /// throws.
        /// </summary>
        private static double GediConstant(GaugeCorrectionMode correctionMode)
        {
            switch(correctionMode)
            {
                case GaugeCorrectionMode.None:
                    return 0;
                case GaugeCorrectionMode.CylenixCe1:
                    return CylenixCe1MeasurementConstant;
                case GaugeCorrectionMode.CylenixCe2:
                    return CylenixCe1Constant;
                case GaugeCorrectionMode.TrackBar:
                    return TrackBarConstant;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Supplies the left-side look-ahead constant; TrackBar gives zero, so a left look-ahead
        /// has no length.
        /// </summary>
        private static double GediFixedSideConstant(GaugeCorrectionMode correctionMode)
        {
            switch (correctionMode)
            {
                case GaugeCorrectionMode.None:
                    return 0;
                case GaugeCorrectionMode.CylenixCe1:
                    return CylenixCe2MeasurementConstant;
                case GaugeCorrectionMode.CylenixCe2:
                    return CylenixCe2Constant;
                case GaugeCorrectionMode.TrackBar:
                    return 0;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Measures how far the spline point a short way ahead lies from a plane through the
        /// current point built from the frame's first axis, and returns that distance as the gauge
        /// correction. It throws when the spline is shorter than the right-side constant.
        /// </summary>
        private static bool IsNarrowCurveGaugeCorrection(BSpline tSpline, double tSplineT, Point3D tsplinePointOnSpline, CoordinateSystem3D cs, bool fixedSideLeft, double rightSideCorrection, double leftSideCorrection,ref Side prevSide, out double correctionGauge)
        {
            double checkDistance = tSpline.Length();

            if (checkDistance < rightSideCorrection)
            {
                throw new ConstraintException(ResourceStrings.GetString(43091));
            }

            var cutPlane = new Plane3D(tsplinePointOnSpline, cs.Axis1);

            // Look-ahead length is turned into a parameter step, for example a 50 length and 0.43
            // constant give 0.5 * 0.43 / 50 = 0.0043.
            double checkDistanceInParam = CalculateCheckDistance(checkDistance, prevSide, rightSideCorrection, leftSideCorrection);

            double tNew = tSplineT + checkDistanceInParam;
            // If the look-ahead leaves the spline, the result is NaN and false, so the caller
            // keeps its previous correction.
            if (tNew > 1)
            {
                correctionGauge = double.NaN;
                return false;
            }

            Point3D pointNew = tSpline.EvaluateAtParametric(tNew);
            correctionGauge = CalculateCutplaneSignedDistance(fixedSideLeft, cutPlane, pointNew);

            // Zero counts as right.
            Side newSide = correctionGauge >= 0 ? Side.Right : Side.Left;

            // When the point ahead lies on the other side, the side is switched and the distance
            // is measured again with that side's look-ahead, clamped to the spline end.
            if (newSide != prevSide)
            {
                prevSide = newSide;
                checkDistanceInParam = CalculateCheckDistance(checkDistance, prevSide, rightSideCorrection, leftSideCorrection);

                tNew = Math.Min(tSplineT + checkDistanceInParam, 1);
                pointNew = tSpline.EvaluateAtParametric(tNew);
                correctionGauge = CalculateCutplaneSignedDistance(fixedSideLeft, cutPlane, pointNew);
            }

            // Corrections smaller than 0.0001 in size are reported as not narrow.
            return Math.Abs(correctionGauge) >= IgnoreNarrowCurveGaugeCorrectionWhenBelow;
        }

        /// <summary>
        /// The step is half the side's constant divided by the spline length; a zero constant gives
        /// a zero step.
        /// </summary>
        private static double CalculateCheckDistance(double checkDistanceMm, Side side, double rightSideCorrection, double leftSideCorrection)
        {
            if(side == Side.Right)
            {
                return 0.5 * rightSideCorrection / checkDistanceMm;
            }
            return 0.5 * leftSideCorrection / checkDistanceMm;
        }

        /// <summary>
        /// Sign is flipped for a right fixed side, so a positive result always means the Right
        /// side.
        /// </summary>
        private static double CalculateCutplaneSignedDistance(bool fixedSideLeft, Plane3D cutPlane, Point3D point)
        {
            if (fixedSideLeft)
                return cutPlane.SignedDistance(point);
            return -cutPlane.SignedDistance(point);
        }
    }
}
