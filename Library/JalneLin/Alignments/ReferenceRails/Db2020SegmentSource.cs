/*
 * Walks the alignment's horizontal elements and yields a sided position wherever the pair of rail
 * sides changes. Turnouts and crossings are skipped. A spiral contributes a point at its start and
 * another at its computed end chainage. Each other element contributes one point. TryProcessPoint
 * keeps the last accepted side pair in two locals owned by the enumeration, so repeated pairs are
 * dropped.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;

namespace JalneLin.Alignments.ReferenceRails;

internal sealed class Db2020SegmentSource : TrackSection
{
    /// <summary>
    /// Fallback side, used for both roles when an element's side is neither Left nor Right. The
    /// constructor restricts it to Left or Right.
    /// </summary>
    private readonly Side _dbSide;

    internal Db2020SegmentSource(IAlignment alignment, Side dbSide)
        : base(TrackType.DB2020, alignment)
    {
        if (dbSide != Side.Left && dbSide != Side.Right)
        {
            throw new ArgumentException("Invalid side : " + dbSide);
        }
        this._dbSide = dbSide;
    }

    public override IEnumerable<SidedPosition> EnumerateSegments()
    {
        // Both start as None, which no pair from GetOppositeSide can equal, so the first point is
        // never dropped as a duplicate.
        Side localDbLeftSide = Side.None;
        Side localDbRightSide = Side.None; 

        foreach (IxmeTix.Berechnung.CTrasse.ELEMENT_KURVE horizontalElement in this.Alignment.Axis.K)
        {
            Side localDbSide;
            if (horizontalElement.art == (int)HorizontalTrackElementType.Turnout || horizontalElement.art == (int)HorizontalTrackElementType.TurnoutReverse || horizontalElement.art == (int)HorizontalTrackElementType.Crossing)
            {
                continue;
            }
            // A spiral can change direction along its length, so its start takes its side from
            // radius1 and its end takes its side from radius2.
            if (TrackSection.IsSpiral(horizontalElement))
            {
                localDbSide = TrackSection.SideFromRadius(horizontalElement.radius1);
                if (this.TryProcessPoint(localDbSide, this.ClampStation(horizontalElement), ref localDbLeftSide, ref localDbRightSide, out SidedPosition intervalData))
                {
                    yield return intervalData;
                }

                double endStation = TrackSection.ComputeCurveChainage(horizontalElement, this.Alignment);

                if (this.TryProcessPoint(TrackSection.SideFromRadius(horizontalElement.radius2), endStation, ref localDbLeftSide, ref localDbRightSide, out intervalData))
                {
                    yield return intervalData;
                }
            }
            else
            {
                localDbSide = TrackSection.CombineCurveSides(horizontalElement);
                // Despite its name, this value comes from ClampStation, just like the first point
                // of a spiral.
                double intervalRadius = this.ClampStation(horizontalElement);

                if (this.TryProcessPoint(localDbSide, intervalRadius, ref localDbLeftSide, ref localDbRightSide, out SidedPosition resultingInterval))
                {
                    yield return resultingInterval;
                }
            }
        }
    }

    private bool TryProcessPoint(Side side, double radius, ref Side localDbLeftSide, ref Side localDbRightSide, out SidedPosition resultingInterval)
    {
        // For Left the call gives higherSide Left and lowerSide Right. For Right it gives the
        // reverse. Any other side gives _dbSide for both.
        this.GetOppositeSide(side, out Side lowerSide, out Side higherSide);
        // The pair is unchanged since the last emitted point, so nothing new starts here.
        if (higherSide == localDbLeftSide && lowerSide == localDbRightSide)
        {
            resultingInterval = default(SidedPosition);
            return false;
        }

        // On failure the stored pair stays as it was, so a later point with this pair can still be
        // emitted.
        if (!this.TryGetPointAtLocal(radius, higherSide, lowerSide, out resultingInterval))
        {
            return false;
        }

        localDbRightSide = lowerSide;
        localDbLeftSide = higherSide;
        return true;
    }

    private void GetOppositeSide(Side candidate, out Side otherSide, out Side notCandidate)
    {
        switch (candidate)
        {
            case Side.Left:
                notCandidate = Side.Left;
                otherSide = Side.Right;
                break;
            case Side.Right:
                notCandidate = Side.Right;
                otherSide = Side.Left;
                break;
            default:
                notCandidate = _dbSide;
                otherSide = _dbSide;
                break;
        }
    }
}
