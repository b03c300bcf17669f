/*
 * Builds the curvature and cant segments of the alignment and yields a sided position at each
 * segment where the pair (local side, cant side) changes. Straight segments borrow their direction
 * from the nearest curved segment, searching forward first and then backward. A segment whose
 * point cannot be resolved is skipped without updating the stored pair.
 */
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using JalneLin.Alignments.ReferenceRails;

namespace JalneLin.Alignments.ReferenceRails;

internal sealed class NormSegmentSource : TrackSection
{
    public const double Tolerance = 0.001;

    public NormSegmentSource(IAlignment alignment)
        : base(TrackType.DBNorm, alignment)
    {
    }

    public override IEnumerable<SidedPosition> EnumerateSegments()
    {
        // The segments are held in an array because the side lookups index neighbouring segments
        // in both directions.
        CurvatureAndCantSegment[] segments = CurvatureAndCantSegment.EnumerateAll(this.Alignment).ToArray();

        Side localDbLeftSide = Side.None;
        Side localDbRightSide = Side.None;
        for (int index = 0; index < segments.Length; ++index)
        {
            Side side = GetLocalSide(segments, index);
            Side dbSide = GetDbSide(segments, index);

            // If the pair matches the last one yielded, this segment continues the current
            // section.
            if (localDbLeftSide == side && dbSide == localDbRightSide)
            {
                continue;
            }

            CurvatureAndCantSegment segment = segments[index];
            double station = segment.LocalStationStart;
            // A segment that straddles LocalStart is moved to it. For example, a segment running
            // from 90 to 120 with LocalStart at 100 is placed at 100.
            if (station < this.LocalStart && segment.LocalStationEnd > this.LocalStart)
            {
                station = this.LocalStart;
            }

            // Here the cant side is passed before the local side.
            if (!this.TryGetPointAtLocal(station, dbSide, side, out SidedPosition intervalData))
            {
                continue;
            }

            localDbLeftSide = side;
            localDbRightSide = dbSide;

            yield return intervalData;
        }
    }

    /// <summary>
    /// A curved segment gives its own direction. A straight segment takes the direction of the
    /// nearest curved one, and defaults to Right if none exists. For example, with [straight,
    /// straight, Left] the segment at index 0 gives Left.
    /// </summary>
    private static Side GetLocalSide(CurvatureAndCantSegment[] segments, int index)
    {
        CurvatureAndCantSegment currentSegment = segments[index];

        switch (currentSegment.CurveDirection)
        {
            case CurvatureAndCantSegmentSide.Left: return Side.Left;
            case CurvatureAndCantSegmentSide.Right: return Side.Right;

            case CurvatureAndCantSegmentSide.None:
                CurvatureAndCantSegment segment = GetNextCurvedSegment(segments, index);
                if (segment == null)
                {
                    return Side.Right;
                }

                if (segment.CurveDirection == CurvatureAndCantSegmentSide.Left)
                {
                    return Side.Left;
                }
                else
                {
                    return Side.Right;
                }

            default: throw new System.IO.InvalidDataException(currentSegment.ToString());
        }
    }

    /// <summary>
    /// An explicit cant side wins. Otherwise the side opposite the curve is used, taken from this
    /// segment if it is curved or else from the nearest curved one, and it defaults to Left. With
    /// [straight, Left] the segment at index 0 gives Right.
    /// </summary>
    private static Side GetDbSide(CurvatureAndCantSegment[] segments, int index)
    {
        CurvatureAndCantSegment currentSegment = segments[index];

        switch (currentSegment.CantedSide)
        {
            case CurvatureAndCantSegmentSide.Left: return Side.Left;
            case CurvatureAndCantSegmentSide.Right: return Side.Right;

            case CurvatureAndCantSegmentSide.None:
                bool isCurvedSegment = currentSegment.CurveDirection.IsEitherLeftXorRight();
                CurvatureAndCantSegment segment = isCurvedSegment ? currentSegment : GetNextCurvedSegment(segments, index);
                if (segment == null)
                {
                    return Side.Left;
                }

                if (segment.CurveDirection == CurvatureAndCantSegmentSide.Left)
                {
                    return Side.Right;
                }
                else
                {
                    return Side.Left;
                }

            default: throw new System.IO.InvalidDataException(currentSegment.ToString());
        }
    }

    /// <summary>
    /// The search runs forward first and then backward. It returns null only when no segment in the
    /// array is curved.
    /// </summary>
    private static CurvatureAndCantSegment GetNextCurvedSegment(CurvatureAndCantSegment[] segments, int index)
    {
        int next = index + 1; // Start looking into the next segment.
        while (next < segments.Length)
        {
            if (segments[next].CurveDirection.IsEitherLeftXorRight())
            {
                return segments[next];
            }

            ++next;
        }

        int previous = index - 1;
        while (previous >= 0)
        {
            if (segments[previous].CurveDirection.IsEitherLeftXorRight())
            {
                return segments[previous];
            }

            --previous;
        }
        return null;
    }
}
