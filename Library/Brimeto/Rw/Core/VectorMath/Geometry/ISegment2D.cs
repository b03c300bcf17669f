/*
 * Describes a 2D segment by its type, end points, bulge and length, with equality comparison and
 * closest-point lookup.
 */
using System;

namespace Brimeto.Rw.Core.VectorMath.Geometry {

	public interface ISegment2D: IEquatable<ISegment2D> {
		SegmentType SegmentType { get; }
		Point2D StartPoint { get; }
		Point2D EndPoint { get; }
		double Bulge { get; }
		double Length { get; }

		Point2D GetClosestPoint(Point2D p);
	}
}
