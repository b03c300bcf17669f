using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

internal sealed class ProjectionCorrection : IEquatable<ProjectionCorrection>
{
	public const double SplineDegree = 3;

	/// <summary>
	/// The distance in chainage units from an element's start or end within which a correction is
	/// attempted. Points farther inside an element get none.
	/// </summary>
	private const double k_DesignCorrectionTransitionLength = 3;

	private const string TAG = "DesignProjectionCorrection";

	private readonly Func<double, double> m_convertor;

	private readonly HorizontalTrackElement[] m_horizontalTrackElements;

	private readonly BSpline m_referenceAlignment;

	internal IEnumerable<HorizontalTrackElement> TrackElements => m_horizontalTrackElements;

	internal BSpline Spline => m_referenceAlignment;

	internal ProjectionCorrection(BSpline referenceAlignment, Func<double, double> convertor, IEnumerable<HorizontalTrackElement> horizontalTrackElements)
	{
		// Only the spline and the convertor are required. The element list may be null.
		if (referenceAlignment == null || convertor == null)
		{
			throw new ArgumentNullException();
		}

		m_referenceAlignment = referenceAlignment;
		m_convertor = convertor;

		// Elements with zero or negative length are dropped, so they can never be matched by
		// chainage. A null sequence gives an empty array, and every lookup then returns false.
		m_horizontalTrackElements = horizontalTrackElements == null ? new HorizontalTrackElement[0] : horizontalTrackElements.Where(e => e.Length > 0).ToArray();
	}

	/// <summary>
	/// Gets the design reference line related 3D offset to be applied on the projecting
	/// </summary>
	/// <param name="location">The location to correct.</param>
	/// <param name="locationOnReferenceLine"> The chainage at reference line.</param>
	/// <param name="correction">The calculated correction</param>
	public bool TryGetCorrectedPoint(Point3D location, double locationOnReferenceLine, out Vector3D correction)
	{
		// A zero vector is returned whenever the method returns false.
		correction = default(Vector3D); // If has no correction use zero vector
		if (TryGetDesignElement(locationOnReferenceLine, out var element))
		{
			double distToElementStart = locationOnReferenceLine - element.LocalStartChainage;
			double distToElementEnd = element.LocalEndChainage - locationOnReferenceLine;

			var spline = Spline;
			var splineKnots = spline.Knots;

			// find the interpolation segment
			if (distToElementStart < k_DesignCorrectionTransitionLength)
			{
				// if close to start interpolate as staight line with start corner or if transition with a arc
				double unlimited = m_convertor(element.LocalStartChainage);
				if (!TryGetParameterInterval(splineKnots, unlimited, out int startParamSpan))
				{
					// but outside of the alignment
					return false;
				}
				// Steps back one span when the snapped span reaches the last span or beyond.
				if (startParamSpan >= splineKnots.Length - 1 - 3)
				{
					startParamSpan--;
				}

				// find the correction
				correction = GetCorrection(element.RadiusStart, spline, startParamSpan, location, Side.Left);
				return true;
			}
			else if (distToElementEnd < k_DesignCorrectionTransitionLength)
			{
				// if close to end interpolate as staight line with end corner or if transition with a arc
				double unlimited = m_convertor(element.LocalEndChainage);
				if (!TryGetParameterInterval(splineKnots, unlimited, out int endParamSpan))
				{
					// but outside of the alignment
					return false;
				}

				// For the end of an element, any span above 3 is stepped back one, so the
				// candidate segment is taken from the knot before.
				if (endParamSpan > 3)
				{
					endParamSpan--;
				}

				// find the correction
				correction = GetCorrection(element.RadiusEnd, spline, endParamSpan, location, Side.Right);
				return true;
			}
			else
			{
				// do not have correction for other than transition points
				return false;
			}

		}
		else
		{
			return false;
		}
	}

	private bool TryGetDesignElement(double localChainage, out HorizontalTrackElement output)
	{
		var matchedElements = m_horizontalTrackElements.Length;
		if (matchedElements == 0)
		{
			output = null;
			return false;
		}

		if (!TryFindHorizontalElementInUnsortedList(localChainage, out int index))
		{
			output = null;
			return false;
		}

		output = m_horizontalTrackElements[index];
		return IsDesignElementValid(output);
	}

	private static Vector3D GetCorrection(double radius, BSpline spline, int spanIndex, Point3D location, Side side)
	{
		// start of the span
		Point3D projectedPoint = spline.EvaluateAtParametric(spline.Knots[spanIndex]);

		// end of the span
		Point3D nextPoint = spline.EvaluateAtParametric(spline.Knots[spanIndex + 1]);

		// get the surface interpolation
		TrackSample projection = GetProjectionResult(true, projectedPoint, nextPoint, radius, location, side);

		// and now the direction on the surface
		return projection.Direction;
	}

	public bool TryProjectOntoSpline(BSplineProjection projector, BSplineProjectionResult result, double chainageAlongAlignment, out BSplineProjectionResult correctedResult)
	{
		if (projector == null || result is null)
		{
			throw new ArgumentNullException();
		}

		bool is3D = projector.Is3D;

		if (!this.GetCorrectedPoint(result, is3D, chainageAlongAlignment, out var correctionProjectionResult))
		{
			// the result is not need a correction
			correctedResult = null;
			return false;
		}

		// find the projection value
		correctedResult = projector.Project(correctionProjectionResult.Position);
		Point3D projectedPoint = correctedResult.PointOnSpline;
		var parametricSplineLocation = correctedResult.ParametricSplineLocation;

		Point3D originalPoint = result.OriginalPoint;

		// Distance is measured in plan for 2D projectors and in space for 3D projectors, matching
		// projector.Is3D.
		double distanceT = is3D ?
			Point3D.Distance(originalPoint, projectedPoint) :
			Point3D.Distance2D(originalPoint, projectedPoint);

		Vector3D designCorrection = correctionProjectionResult.Direction;

		// Build the corrected result with the new values
		correctedResult = new BSplineProjectionResult(parametricSplineLocation, originalPoint,
			projectedPoint, designCorrection, distanceT, is3D);

		return true;
	}

	/// <summary>
	/// Get the correction from a projection result
	/// </summary>
	/// <returns>True if a correction was found</returns>
	private bool GetCorrectedPoint(BSplineProjectionResult result, bool is3D, double chainageAlongAlignment, out TrackSample output)
	{
		output = TrackSample.Unset;

		var matchedElements = m_horizontalTrackElements.Length;
		if (matchedElements == 0 || result == null)
		{
			output = TrackSample.Unset;
			return false;
		}

		// get the correct design element
		if (!TryFindHorizontalElementInUnsortedList(chainageAlongAlignment, out int index))
		{
			output = TrackSample.Unset;
			return false;
		}

		var row = m_horizontalTrackElements[index];
		if (!IsDesignElementValid(row))
		{
			output = TrackSample.Unset;
			return false;
		}

		// test if is start/end transition
		var distToElementStart = chainageAlongAlignment - row.LocalStartChainage;
		var distToElementEnd = row.LocalEndChainage - chainageAlongAlignment;

		if (distToElementStart < k_DesignCorrectionTransitionLength)
		{
			var unlimited = m_convertor(row.LocalStartChainage);
			// close to start, take the previous element if there is one
			HorizontalTrackElement previousRow = index == 0 ? null : m_horizontalTrackElements[index - 1];

			// at the start
			return GetCorrectionSegment(previousRow, unlimited, row, result, is3D, out output);
		}
		else if (distToElementEnd < k_DesignCorrectionTransitionLength)
		{
			var unlimited = m_convertor(row.LocalEndChainage);
			// close to end, take the next element if there is one
			HorizontalTrackElement nextRow = index + 1 >= m_horizontalTrackElements.Length ? null : m_horizontalTrackElements[index + 1];

			// at the end
			return GetCorrectionSegment(row, unlimited, nextRow, result, is3D, out output);
		}
		else
		{
			output = TrackSample.Unset;
			return false;
		}
	}

	/// <summary>
	/// Get the nearest correction
	/// </summary>
	/// <param name="leftRow">Left design element from transition point</param>
	/// <param name="unlimited">Spline parameter of the transition point</param>
	/// <param name="rightRow">Right design element from transition point</param>
	/// <param name="result">Projection result</param>
	/// <param name="is3D">3D projection are request</param>
	/// <param name="output">Nearest projection correction</param>
	/// <returns>True if a correction was found</returns>
	private bool GetCorrectionSegment(HorizontalTrackElement leftRow, double unlimited, HorizontalTrackElement rightRow, BSplineProjectionResult result, bool is3D, out TrackSample output)
	{
		var spline = Spline;

		// interpolate as staight line with start corner or if transition with a arc
		if (!TryGetParameterInterval(spline.Knots, unlimited, out int minSpanIndex))
		{
			// but outside of the alignment
			output = TrackSample.Unset;
			return false;
		}
		var maxSpanIndex = spline.Knots.Length - 1 - 3;
		// At the first valid span there is no spline segment before the join, so the left
		// candidate is dropped. The same holds for the right candidate at the last span.
		if (minSpanIndex <= 3)
		{
			leftRow = null;
		}
		if (minSpanIndex >= maxSpanIndex)
		{
			rightRow = null;
		}

		// May move the span away from the join when the projected parameter lies beyond the
		// neighbouring knot. It clears the side left behind, so at most one candidate survives a
		// move.
		minSpanIndex = GetCorrectSpanIndex(result, spline.Knots, unlimited, minSpanIndex, 3, maxSpanIndex, ref leftRow, ref rightRow);
		if (leftRow == null && rightRow == null)
		{
			// outside of the alignment
			output = TrackSample.Unset;
			return false;
		}

		TrackSample leftProjectionResult;
		// point at the transition knot
		Point3D projectedPoint = spline.EvaluateAtParametric(spline.Knots[minSpanIndex]);

		if (leftRow != null)
		{
			Point3D previousPoint = spline.EvaluateAtParametric(spline.Knots[minSpanIndex - 1]);
			// get the surface interpolation
			leftProjectionResult = GetProjectionResult(is3D, previousPoint, projectedPoint, leftRow.RadiusEnd, result.OriginalPoint, Side.Right);
		}
		else
		{
			leftProjectionResult = TrackSample.Unset; // default
		}
		TrackSample rightProjectionResult;
		if (rightRow != null)
		{
			// and again for the right
			Point3D nextPoint = spline.EvaluateAtParametric(spline.Knots[minSpanIndex + 1]);

			// get the surface interpolation
			rightProjectionResult = GetProjectionResult(is3D, projectedPoint, nextPoint, rightRow.RadiusStart, result.OriginalPoint, Side.Left);
		}
		else
		{
			rightProjectionResult = TrackSample.Unset;// default
		}

		// find and return the nearest correction
		output = leftProjectionResult.ParametricLocation < rightProjectionResult.ParametricLocation ?
			leftProjectionResult : rightProjectionResult;

		return true;
	}

	private static int GetCorrectSpanIndex(BSplineProjectionResult result, double[] splineKnots, double unlinmited, int interpolationIndex, int left, int right, ref HorizontalTrackElement leftRow, ref HorizontalTrackElement rightRow)
	{
		var divider = result.ParametricSplineLocation;
		var split = unlinmited;

		// Exactly at the join, with divider equal to split, the right side is tried first.
		if (divider >= split && rightRow != null)
		{
			// beyond the transition point, move on the right side
			while (divider > splineKnots[interpolationIndex + 1] && interpolationIndex + 1 < right)
			{
				interpolationIndex++;
				leftRow = null;
			}
			return interpolationIndex;
		}

		if (divider <= split && leftRow != null)
		{
			// before the transition point, move on the left side
			while (divider < splineKnots[interpolationIndex - 1] && interpolationIndex - 1 > left)
			{
				interpolationIndex--;
				rightRow = null;
			}
		}

		return interpolationIndex;
	}

	private static TrackSample GetProjectionResult(bool is3D, Point3D projectedPoint, Point3D surfacePoint, double radius, Point3D location, Side side)
	{
		// A radius of exactly zero marks a straight element. Otherwise the sign of the radius sets
		// the turn direction of the arc.
		return radius.Equals(0.0)
			? is3D ? BuildSpatialLineCandidate(projectedPoint, surfacePoint, location, side)
				: BuildPlanarLineCandidate(projectedPoint, surfacePoint, location, side)
			: is3D ? BuildSpatialArcCandidate(projectedPoint, surfacePoint, radius, location, side)
				: BuildArcCandidate(projectedPoint, surfacePoint, radius, location, side);
	}

	/// <summary>
	/// Do the projection for line segment
	/// </summary>
	/// <param name="a">Start point</param>
	/// <param name="b">End point</param>
	/// <param name="point">Point for project</param>
	/// <returns>Squared distance from projection, projected point and surface direction</returns>
	internal static TrackSample BuildPlanarLineCandidate(Point3D a, Point3D b, Point3D point, Side side)
	{
		var originalDirection = new Vector2D(b.X - a.X, b.Y - a.Y);
		Vector2D ap;
		double squaredLength;
		double projection;

		// Shift coordinate system to a

		ap = new Vector2D(point.X - a.X, point.Y - a.Y);

		// Projection of ap to u
		squaredLength = originalDirection.SquaredLength();
		if (squaredLength <= double.Epsilon)
		{
			throw new ArgumentException(squaredLength.ToString(NumberFormatInfo.InvariantInfo));
		}

		projection = Vector2D.DotProduct(ap, originalDirection) / squaredLength;

		Point3D projectedPoint;
		double minRadius = 0.0;

		// Left clamps only before a and Right clamps only after b. On the other end the line is
		// extended, so a point past the join on the far side still projects onto the infinite
		// line.
		if (side == Side.Left && projection < minRadius)
		{
			projectedPoint = a;
		}
		else if (projection > 1.0
			&& side == Side.Right)
		{
			projectedPoint = b;
		}
		else
		{
			projectedPoint = Point3D.Lerp(a, b, projection);
		}

		double squaredDistance2D = Point3D.SquaredDistance2D(point, projectedPoint);
		// The planar unit axis is given the slope of a-b through GetUnitVector. The direction
		// therefore keeps the segment's grade.
		Vector3D direction = GetUnitVector(originalDirection / Math.Sqrt(squaredLength), new Vector3D(a, b));

		return new TrackSample(squaredDistance2D, projectedPoint, direction);
	}

	/// <summary>
	/// Do the projection for line segment
	/// </summary>
	/// <param name="a">Start point</param>
	/// <param name="b">End point</param>
	/// <param name="point">Point for project</param>
	/// <returns>Squared distance from projection, projected point and surface direction</returns>
	internal static TrackSample BuildSpatialLineCandidate(Point3D a, Point3D b, Point3D point, Side side)
	{
		var originalDirection = new Vector3D(a, b);

		// Shift coordinate system to a
		var ap = new Vector3D(a, point);

		double squaredLength = originalDirection.SquaredLength();
		if (squaredLength <= double.Epsilon)
		{
			throw new ArgumentException(squaredLength.ToString(NumberFormatInfo.InvariantInfo));
		}

		double projection = Vector3D.DotProduct(ap, originalDirection) / squaredLength;

		Point3D projectedPoint;

		if (side == Side.Left && projection < 0.0)
		{
			projectedPoint = a;
		}
		else if (projection > 1.0
			&& side == Side.Right)
		{
			projectedPoint = b;
		}
		else
		{
			projectedPoint = Point3D.Lerp(a, b, projection);
		}

		// calculate the distance between the original point and the projected one
		double squaredDistance = Point3D.SquaredDistance(point, projectedPoint);
		Vector3D direction = originalDirection / Math.Sqrt(squaredLength);

		return new TrackSample(squaredDistance, projectedPoint, direction);
	}

	/// <summary>
	/// Do a projection on arc
	/// </summary>
	/// <param name="a">The begin of an arc</param>
	/// <param name="b">The end of an arc</param>
	/// <param name="radius">Radius of the of an arc</param>
	/// <param name="point">Point that need be projected to arc</param>
	/// <returns>Squared distance from projection, projected point and surface direction</returns>
	internal static TrackSample BuildArcCandidate(Point3D a, Point3D b, double radius, Point3D point, Side side)
	{
		#region chord intersection
		double cordStartPointX = 0.5 * a.X + 0.5 * b.X;
		double cordStartPointY = 0.5 * a.Y + 0.5 * b.Y;
		var chordCenter = new Point2D(cordStartPointX, cordStartPointY);
		var ac = new Vector2D(a.X - chordCenter.X, a.Y - chordCenter.Y);
		// This is radius squared minus the squared half-chord, the squared distance from the chord
		// midpoint to the arc origin. For a chord of 6 and a radius of 5: 25 - 9 = 16, so the
		// offset is 4. If the half-chord exceeds |radius|, the square root is NaN.
		double minTransitionTranslationToRoot = radius * radius - ac.SquaredLength();

		// calculate intersect chord with line
		double offset = Math.Sqrt(minTransitionTranslationToRoot);
		Vector2D translationTransition;
		if (radius > 0)
		{
			// calculate vector to intersection counter close wise
			translationTransition = ac.PerpendicularCounterClockwise().ScaleToLength(offset);
		}
		else
		{
			// calculate vector to intersection close wise
			translationTransition = ac.PerpendicularClockwise().ScaleToLength(offset);
		}

		//surface origin
		Vector2D chordTranslationVector = translationTransition;
		Point2D surfaceOrigin = chordCenter + chordTranslationVector;
		#endregion

		var surface2PointBVector = new Vector2D(point.X - surfaceOrigin.X, point.Y - surfaceOrigin.Y);
		var surfaceCurvatureLength = surface2PointBVector.Length();
		// A zero length means the point coincides with the arc origin, where no radial direction
		// exists.
		if (surfaceCurvatureLength <= 0)
		{
			throw new NotSupportedException("surface is too curved");
		}

		#region segment intersection

		// Check if the intersected point is on the surface or outside.
		//
		// For example if we are in left turn the left surface is closer
		// but if is not reached (outside of the alignment) we need use b point

		Vector2D surface2Start = new Vector2D(a.X - surfaceOrigin.X, a.Y - surfaceOrigin.Y);
		Vector2D surface2End = new Vector2D(b.X - surfaceOrigin.X, b.Y - surfaceOrigin.Y);

		Point3D anchorPoint;
		Vector2D originalSurfaceDirection;
		double distance;

		// Test if the projected point are outside the alignment or not
		if (IsProjectedPointOutSide2D(surface2Start, surface2End, side, surface2PointBVector))
		{

			// surface curvature ocupies the missing curvature
			surface2PointBVector /= surfaceCurvatureLength;
			// Places the point on the circle of radius |radius| around the arc origin, along the
			// ray towards the input point.
			Point2D projectedPoint = surfaceOrigin + surface2PointBVector * Math.Abs(radius);

			// calculate 3d surface interpolation in the point
			Vector2D aToProjected = new Vector2D(b.X - a.X, b.Y - a.Y);
			Vector2D aToProjected2 = new Vector2D(projectedPoint.X - a.X, projectedPoint.Y - a.Y);

			// Height is interpolated linearly along the chord a-b. For example, a ratio of 0.25
			// between Z=100 and Z=104 gives 101.
			double ratio = Vector2D.DotProduct(aToProjected, aToProjected2) / aToProjected.SquaredLength();
			anchorPoint = new Point3D(projectedPoint.X, projectedPoint.Y, (1 - ratio) * a.Z + ratio * b.Z);

			originalSurfaceDirection = radius > 0 ? surface2PointBVector.PerpendicularClockwise() :
					surface2PointBVector.PerpendicularCounterClockwise();

			distance = Point3D.SquaredDistance2D(point, anchorPoint);
		}
		else
		{
			//projection point is in segment a-b

			// test distance with a and b keep the smallest one
			// for ensuring project on surface and exactly on corners

			// calculate 3d surface interpolation in the point
			bool useA = Point3D.SquaredDistance2D(a, point) < Point3D.SquaredDistance2D(b, point);
			if (useA)
			{
				anchorPoint = a;
				surface2Start = surface2Start.Normalize();
				originalSurfaceDirection = radius > 0 ? surface2Start.PerpendicularClockwise() :
						surface2Start.PerpendicularCounterClockwise();
				distance = Point3D.SquaredDistance2D(point, a);
			}
			else
			{
				anchorPoint = b;
				surface2End = surface2End.Normalize();
				originalSurfaceDirection = radius > 0 ? surface2End.PerpendicularClockwise() :
							surface2End.PerpendicularCounterClockwise();
				distance = Point3D.SquaredDistance2D(point, b);
			}
		}
		#endregion

		return new TrackSample(distance, anchorPoint, GetUnitVector(originalSurfaceDirection, new Vector3D(a, b)));
	}

	/// <summary>
	/// Do a projection on arc
	/// </summary>
	/// <param name="a">The begin of an arc</param>
	/// <param name="b">The end of an arc</param>
	/// <param name="radius">Radius of the of an arc</param>
	/// <param name="point">Point that need be projected to arc</param>
	/// <returns>Squared distance from projection, projected point and surface direction</returns>
	internal static TrackSample BuildSpatialArcCandidate(Point3D a, Point3D b, double radius, Point3D point, Side side)
	{
		var direction = new Vector3D(a, b);
		var directionNormal = direction.Normalize();

		// Crossing the segment with Z and then crossing back gives a normal that is perpendicular
		// to the segment and lies in its vertical plane. The plane through a therefore tilts with
		// the segment's slope.
		direction = Vector3D.CrossProduct(directionNormal, Vector3D.ZAxis); // horizontal normal of the segment
		direction = direction.CrossProduct(directionNormal); // orto plane
		directionNormal = direction.Normalize(); // now aligned to original segment direction (have same slope)

		//
		// Move the point into the plane that contains
		// the segment and keeps its slope
		//

		var offset = new Plane3D(a, directionNormal).SignedDistance(point);
		// Moves the point along that normal into the sloped plane before the planar arc test. The
		// returned squared distance is still measured from the unmoved point.
		var anchor = point - offset * directionNormal;
		var xx = BuildArcCandidate(a, b, radius, anchor, side);
		var p = xx.Position;
		var n = xx.Direction;

		return new TrackSample(Point3D.SquaredDistance(point, p), p, n);
	}


	/// <summary>
	/// Test if the projected point is outside of the arc
	/// </summary>
	/// <param name="surface2Start">Vector from arc origin to begin of arc</param>
	/// <param name="surface2End">Vector from arc origin to end of arc</param>
	/// <param name="side">The side of the arc to test</param>
	/// <param name="surface2PointBVector">point relativ to arc origin</param>
	/// <returns>True if the point is outside</returns>
	private static bool IsProjectedPointOutSide2D(Vector2D surface2Start, Vector2D surface2End, Side side, Vector2D surface2PointBVector)
	{
		switch (side)
		{
			case Side.Left:
			{
				// test where is b, left or right surface
				// if left is ok , if right is outside
				double cToPointAlineBeginC = Cross(surface2Start, surface2PointBVector);
				// The point counts as outside when it lies on the same side of the start ray as
				// the end ray does. Zero also counts as outside.
				return Cross(surface2Start, surface2End) * cToPointAlineBeginC >= 0;
			}
			case Side.Right:
			{
				double cToPointAlineEndC = Cross(surface2End, surface2PointBVector);
				return cToPointAlineEndC * Cross(surface2End, surface2Start) >= 0;
			}
			default:
				throw new ArgumentException(side.ToString());
		}
	}

	private static double Cross(Vector2D v1, Vector2D v2)
	{
		// Sign convention is v1.Y*v2.X - v1.X*v2.Y, the negative of the usual planar cross
		// product. The callers only compare signs of products, so the sign flip cancels.
		return v1.Y * v2.X - v1.X * v2.Y;
	}

	/// <summary>
	/// Builds a 3D unit vector from a planar axis and the slope of the original direction
	/// </summary>
	/// <param name="axis">A planar unit axis related to original line</param>
	/// <param name="direction">Original surface direction</param>
	/// <returns>The 3D unit vector</returns>
	private static Vector3D GetUnitVector(Vector2D axis, Vector3D direction)
	{
		direction = direction.Normalize();

		// since is not 3D it need be normalized based on the slope to not come from notting
		double length = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
		// Scales the planar axis by the horizontal fraction of the direction and keeps its
		// vertical part. For a direction of (3,0,4), normalized to (0.6,0,0.8), the result is
		// (0.6·ax, 0.6·ay, 0.8), which is unit length when the axis is unit length.
		return new Vector3D(length * axis.X, length * axis.Y, direction.Z);
	}

	private static bool IsDesignElementValid(HorizontalTrackElement h)
	{
		switch (h.Type)
		{
			case HorizontalTrackElementType.Arc:
			case HorizontalTrackElementType.Line:
				return true;
			default:
				return false;
		}
	}

	private bool TryFindHorizontalElementInUnsortedList(double localChainage, out int index)
	{
		var re = new HorizontalTrackElement(
			localChainage,
			localChainage,
			HorizontalTrackElementType.None,
			0,
			0);

		// Array.BinarySearch with ChainageComparer compares start chainage only, so this relies on
		// m_horizontalTrackElements being ordered by LocalStartChainage. The constructor keeps the
		// caller's order and does not sort.
		index = Array.BinarySearch(m_horizontalTrackElements, re, ChainageComparer.Instance);
		if (index > 0)
		{
			return true;
		}

		// The complement of a negative result is the insertion point. Stepping back one picks the
		// last element whose start lies before the chainage, and that element is then tested for
		// containment.
		index = ~index;

		if (index < 0)
		{
			index = 0;
		}
		else
		{
			if (index > 0)
			{
				index -= 1;
			}
		}

		var candidate = m_horizontalTrackElements[index];
		// Both ends are inclusive, so a chainage exactly on a shared boundary can match either of
		// two adjacent elements.
		if (candidate.LocalStartChainage <= localChainage && localChainage <= candidate.LocalEndChainage)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Snaps a spline parameter to a knot span. Parameters at or beyond the outer degree-3 knots
	/// clamp to span 3 or Length-4. Inside, it succeeds only when the parameter lies within 1% of a
	/// knot. For example, with knots 10 and 20, 10.05 gives a ratio of 0.005 and steps back one
	/// span, 19.95 gives 0.995 and keeps the span, and 15 fails.
	/// </summary>
	private static bool TryGetParameterInterval(double[] splineKnots, double unlinmited, out int startParamSpan)
	{
		var spanIndex = Array.BinarySearch(splineKnots, unlinmited);
		startParamSpan = spanIndex < 0 ? ~spanIndex : spanIndex;

		// The literal 3 here and elsewhere is the spline degree, the same value as SplineDegree.
		// Spans below 3 or above Length-4 are not valid intervals of a cubic B-spline.
		if (startParamSpan <= 3)
		{
			startParamSpan = 3;
			return true;
		}
		else if (startParamSpan >= splineKnots.Length - 3)
		{
			startParamSpan = splineKnots.Length - 1 - 3;
			return true;
		}
		else
		{
			var a = splineKnots[startParamSpan - 1];
			var b = splineKnots[startParamSpan];
			// The division is only reached for indices between 4 and Length-4, so a and b are
			// adjacent knots. If they are repeated, b-a is zero and the ratio becomes infinite or
			// NaN.
			var ratio = (unlinmited - a) / (b - a);
			if (ratio < 0.01)
			{
				startParamSpan = startParamSpan - 1;
				return true;
			}
			else if (ratio > 0.99)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	//
	// Serialization
	//
	private static readonly byte[] TAG_ID = System.Text.Encoding.UTF8.GetBytes(TAG);

	internal static byte[] Serialize(ProjectionCorrection item)
	{
		var elements = item.m_horizontalTrackElements;
		// Room for the tag, one version byte, and a four-byte element count. The elements follow
		// as their own byte form.
		var data = new byte[TAG_ID.Length + 1 + 4];
		var pos = ByteConverter.WriteSerializerTag(data, 0, TAG_ID, 1);
		pos = ByteConverter.Write(data, pos, elements.Length);

		var result = new List<byte>(data);
		foreach (var e in elements)
		{
			result.AddRange(e.ToBytes());
		}

		return result.ToArray();
	}

	internal static int Deserialize(byte[] data, int iterator, out HorizontalTrackElement[] array)
	{
		// Only version 1 is read. Any other version throws, and no partial array is returned.
		iterator = ByteConverter.ReadSerializerTag(data, iterator, TAG_ID, out byte version);
		switch (version)
		{
			case 1:
				iterator = ByteConverter.Read(data, iterator, out int length);
				array = new HorizontalTrackElement[length];
				for (int i = 0; i < length; i++)
				{
					iterator = TrackMetadataSerializer.ReadIntervalItem(data, iterator, out IntervalMetadataItemBase o);
					// The cast throws InvalidCastException if the stored interval item is not a
					// HorizontalTrackElement.
					array[i] = (HorizontalTrackElement)o;
				}
				break;
			default:
				throw new NotSupportedException("Version :" + version);
		}

		return iterator;
	}


	private sealed class ChainageComparer : IComparer<HorizontalTrackElement>
	{
		internal static readonly ChainageComparer Instance = new ChainageComparer();

		public int Compare(HorizontalTrackElement x, HorizontalTrackElement y)
		{
			return x.LocalStartChainage.CompareTo(y.LocalStartChainage);
		}
	}

	#region Equality
	public bool Equals(ProjectionCorrection other)
	{
		if (other == null)
		{
			return false;
		}

		if ((object)this == (object)other)
		{
			return true;
		}

		var thisElements = m_horizontalTrackElements;
		var otherElements = other.m_horizontalTrackElements;

		if (thisElements.Length != otherElements.Length)
		{
			return false;
		}

		for (int i = 0; i < thisElements.Length; i++)
		{
			// Order matters, so the same elements in a different order are not equal.
			if (!thisElements[i].Equals(otherElements[i]))
			{
				return false;
			}
		}

		return true;
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ProjectionCorrection);
	}

	public override int GetHashCode()
	{
		// The hash covers only the elements, consistent with Equals. The spline and the convertor
		// take part in neither.
		int hash = m_horizontalTrackElements.Length * 397;
		foreach (HorizontalTrackElement e in m_horizontalTrackElements)
		{
			hash = (hash * 397) ^ e.GetHashCode();
		}

		return hash;
	}

	public static bool AreEqual(IEquatable<ProjectionCorrection> lhs, IEquatable<ProjectionCorrection> rhs)
	{
		// Two nulls count as equal, and one null against a non-null does not.
		bool isLhsNull = lhs == null;
		bool isRhsNull = rhs == null;

		if (isLhsNull != isRhsNull)
		{
			return false;
		}

		if (isLhsNull)
		{
			// both are null
			return true;
		}

		// both are not null
		return lhs.Equals(rhs);
	}

	#endregion // Equality
}
