/*
 * Builds the list of track mainpoints for an alignment from three sources: pairs of horizontal
 * geometry elements together with chainage jumps, cant ramp points, and vertical curve points. All
 * three streams are merged and sorted by ChainageGeom. Each source converts stations between the
 * two chainage systems with lookup helpers that retry at small offsets. A station that cannot be
 * converted is either dropped or carried as NaN. NaN-carrying vertical points at the ends of the
 * list are filled from their valid neighbour before curve mainpoints are derived. Results are lazy
 * iterators, so the argument checks inside iterator methods only fire on first enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Mainpoints;

internal static class MainpointGenerator
{
	/// <summary>
	/// Tolerances for chainage conversion: the lookup helpers retry this far ahead of and behind
	/// a chainage that does not convert.
	/// </summary>
	private const double SmallTolerance = 0.0005;

	/// <summary>
	/// Unlike the small retries, a hit found at this offset is shifted back by the same amount. If
	/// 100.0 fails but 100.01 converts to 250.01, the result is 250.0.
	/// </summary>
	private const double LargeTolerance = 0.01;

	/// <summary>
	/// Not an iterator, so the argument check throws at call time. OrderBy is stable, so mainpoints
	/// at equal ChainageGeom keep the order geometry, ramps, vertical.
	/// </summary>
	internal static IEnumerable<MainpointElement> BuildMainpoints(IAlignment alignment, VerticalCurveType curveType)
	{
		if (alignment == null || alignment is TrackAlignment)
		{
			throw new ArgumentException();
		}
		return MainpointGenerator.GeometryMainpoints(alignment).Concat(MainpointGenerator.RampMainpoints(alignment)).Concat(MainpointGenerator.VerticalCurveMainpoints(alignment, curveType)).OrderBy(x => x.ChainageGeom);
	}

	/// <summary>
	/// Being an iterator, this throws only when enumeration starts. Chainage jumps are included
	/// only when the alignment is also an AlignmentCalculator.
	/// </summary>
	internal static IEnumerable<MainpointElement> GeometryMainpoints(IAlignment alignment)
	{
		if (alignment == null || alignment is TrackAlignment)
		{
			throw new ArgumentException();
		}
		// Add throws if two jumps yield the same span key. Spans whose padded start does not
		// convert are left out.
		Dictionary<ChainageSpan, double> keyStations = new Dictionary<ChainageSpan, double>();
		AlignmentCalculator calculator = alignment as AlignmentCalculator;
		if (calculator != null)
		{
			foreach (ChainageSpan span in calculator.GetChainageJumps())
			{
				double station;
				if (MainpointGenerator.TryGetLocalChainage(span.PaddedStart, alignment, out station))
				{
					keyStations.Add(span, station);
				}
			}
		}
		// CurveElements throws here when the axis has no curve elements.
		List<TrackElementMainpoints> list = MainpointGenerator.CurveElements(alignment).ToList();
		// Walks consecutive pairs starting at index 1. A single element therefore produces no
		// mainpoints.
		for (int i = 1; i < list.Count; i++)
		{
			TrackElementMainpoints startElement = list[i - 1];
			TrackElementMainpoints endElement = list[i];
			// A jump is reported with the pair whose start interval (previous start, current
			// start] contains its converted station. With starts 0, 100 and 250, a jump at 100
			// goes with the first pair. A jump at or before the first start is never emitted.
			foreach (KeyValuePair<ChainageSpan, double> keyValuePair in keyStations.Where(x => startElement.StartStation < x.Value && x.Value <= endElement.StartStation))
			{
				yield return new MainpointElement(keyValuePair.Key.PaddedStart, keyValuePair.Value, MainpointType.KS, MainpointClass.CurveByCP);
			}
			// Every type returned for one pair is placed at the same position, taken from
			// endElement.
			foreach (MainpointType mainpointType in startElement.GetMainpoints(endElement))
			{
				yield return new MainpointElement(endElement.EndStation, endElement.StartStation, mainpointType, MainpointClass.CurveByCP);
			}
		}
	}

	/// <summary>
	/// Elements whose start and end stations both fail to convert are skipped. An element that is
	/// skipped shifts which elements are paired in GeometryMainpoints.
	/// </summary>
	private static IEnumerable<TrackElementMainpoints> CurveElements(IAlignment alignment)
	{
		if (alignment.Axis == null || alignment.Axis.K == null || alignment.Axis.K.Count == 0)
		{
			throw new ArgumentException();
		}
		foreach (CTrasse.ELEMENT_KURVE c in alignment.Axis.K)
		{
			double station = c.station;
			double num;
			HorizontalTrackElementType art = (HorizontalTrackElementType)c.art;
			if (MainpointGenerator.TryGetInternalChainage(station, alignment, out num))
			{
				yield return new TrackElementMainpoints(station, num, art, c.laenge, c.radius1, c.radius2);
			}
			else if (MainpointGenerator.TryGetInternalChainage(station + c.laenge, alignment, out num))
			{
				// Only the end converted, so the internal start is derived from it. For example,
				// an end of 150 with length 50 gives 100.
				num -= c.laenge;
				yield return new TrackElementMainpoints(c.station, num, art, c.laenge, c.radius1, c.radius2);
			}
		}
	}

	internal static IEnumerable<MainpointElement> RampMainpoints(IAlignment alignment)
	{
		if (alignment == null || alignment is TrackAlignment)
		{
			throw new ArgumentException();
		}
		// Double ordering puts NaN before all numbers, so unconverted points sort to the front.
		List<CantRampPoint> list = MainpointGenerator.CantElements(alignment).OrderBy(x => x.X).ToList();
		int count = list.Count;
		// The first and last points have no neighbour on one side and are never classified. Fewer
		// than three points yield nothing.
		for (int i = 1; i < count - 1; i++)
		{
			CantRampPoint cant = list[i];
			if (cant.IsValid)
			{
				MainpointType rampType = cant.ClassifyMainpoint(list[i - 1], list[i + 1]);
				// The default enum value means the neighbours give no mainpoint here.
				if (rampType != default(MainpointType))
				{
					yield return new MainpointElement(cant.Y, cant.X, rampType, MainpointClass.CantByCP);
				}
			}
		}
	}

	/// <summary>
	/// The CantRef2Chainage flag selects exactly one source. Either way, the first constructor
	/// argument is the value on the LocalToInternalChainage input side, and the second is the value
	/// on its output side. Unconvertible stations become NaN instead of being dropped, so neighbour
	/// relations in RampMainpoints stay intact.
	/// </summary>
	private static IEnumerable<CantRampPoint> CantElements(IAlignment alignment)
	{
		if (!alignment.CantRef2Chainage && alignment.Axis != null && alignment.Axis.U != null)
		{
			foreach (CTrasse.ELEMENT_UEBER eu in alignment.Axis.U)
			{
				double num;
				if (!MainpointGenerator.TryGetInternalChainage(eu.station, alignment, out num))
				{
					num = double.NaN;
				}
				yield return new CantRampPoint(eu.station, num, eu.ueber1, eu.ueber2, (CantTrackElementRampType)eu.art);
			}
		}
		if (alignment.CantRef2Chainage && alignment.Chainage != null && alignment.Chainage.U != null)
		{
			foreach (CTrasse.ELEMENT_UEBER eu2 in alignment.Chainage.U)
			{
				double num2;
				if (!MainpointGenerator.TryGetLocalChainage(eu2.station, alignment, out num2))
				{
					num2 = double.NaN;
				}
				yield return new CantRampPoint(num2, eu2.station, eu2.ueber1, eu2.ueber2, (CantTrackElementRampType)eu2.art);
			}
		}
	}

	internal static IEnumerable<MainpointElement> VerticalCurveMainpoints(IAlignment alignment, VerticalCurveType curveType)
	{
		if (alignment == null || alignment is TrackAlignment)
		{
			throw new ArgumentException();
		}
		List<CurveTransitionPoint> list = MainpointGenerator.HeightElements(alignment).ToList();
		// Both gap fills must run before the loop, so that the neighbours of the outermost curves
		// have both coordinates for TryGetCurveOffsets.
		MainpointGenerator.FillStartGap(list);
		MainpointGenerator.FillEndGap(list);
		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
			CurveTransitionPoint point = list[i];
			// A zero radius marks a grade change without a curve. It needs no neighbours and is
			// emitted only if the point is valid.
			if (point.Radius.Equals(0.0))
			{
				if (point.IsValid)
				{
					yield return new MainpointElement(point.Y, point.X, MainpointType.NWoA, MainpointClass.HeightByCP);
				}
			}
			else if (0 < i && i < count - 1)
			{
				foreach (MainpointElement item in MainpointGenerator.CurveMainpoints(alignment, curveType, list, i))
				{
					yield return item;
				}
			}
		}
	}

	/// <summary>
	/// Only the single point just before the first valid one is repaired. The known coordinate's
	/// offset is copied to the missing one, assuming both axes advance equally. No valid point, or
	/// a valid point at index 0, leaves the list unchanged.
	/// </summary>
	private static void FillStartGap(IList<CurveTransitionPoint> points)
	{
		int num = -1;
		for (int i = 0; i < points.Count; i++)
		{
			CurveTransitionPoint point = points[i];
			if (point.IsValid)
			{
				num = i;
				break;
			}
		}
		bool flag = num <= 0;
		if (!flag)
		{
			CurveTransitionPoint previous = points[num - 1];
			CurveTransitionPoint first = points[num];
			if (double.IsNaN(previous.X))
			{
				// For example, first X=500, Y=1500 and previous Y=1400 give previous X=400.
				double num3 = first.Y - previous.Y;
				double num4 = first.X - num3;
				points[num - 1] = new CurveTransitionPoint(num4, previous.Y, previous.UsesYAxis, previous.Height, previous.Radius);
			}
			else
			{
				double num5 = first.X - previous.X;
				double num6 = first.Y - num5;
				points[num - 1] = new CurveTransitionPoint(previous.X, num6, previous.UsesYAxis, previous.Height, previous.Radius);
			}
		}
	}

	/// <summary>
	/// Mirrors FillStartGap, repairing the point just after the last valid one. Nothing happens
	/// when no point is valid or the last valid point is already final.
	/// </summary>
	private static void FillEndGap(IList<CurveTransitionPoint> points)
	{
		int num = -1;
		for (int i = points.Count - 1; i >= 0; i--)
		{
			CurveTransitionPoint point = points[i];
			if (point.IsValid)
			{
				num = i;
				break;
			}
		}
		bool flag = num < 0 || num >= points.Count - 1;
		if (!flag)
		{
			CurveTransitionPoint last = points[num];
			CurveTransitionPoint next = points[num + 1];
			if (double.IsNaN(next.X))
			{
				double num3 = next.Y - last.Y;
				double num4 = last.X + num3;
				points[num + 1] = new CurveTransitionPoint(num4, next.Y, next.UsesYAxis, next.Height, next.Radius);
			}
			else
			{
				double num5 = next.X - last.X;
				double num6 = last.Y + num5;
				points[num + 1] = new CurveTransitionPoint(next.X, num6, next.UsesYAxis, next.Height, next.Radius);
			}
		}
	}

	/// <summary>
	/// The offsets place the curve start (AA) before the vertex and the curve end (AE) after it,
	/// with NW at the vertex. Each end is converted from the coordinate the point was defined on.
	/// If conversion fails and the vertex is valid, the other coordinate is shifted by the same
	/// offset instead. Otherwise that end is omitted.
	/// </summary>
	private static IEnumerable<MainpointElement> CurveMainpoints(IAlignment alignment, VerticalCurveType curveType, List<CurveTransitionPoint> points, int index)
	{
		CurveTransitionPoint point = points[index];
		double before;
		double after;
		if (!point.TryGetCurveOffsets(points[index - 1], points[index + 1], curveType, out before, out after))
		{
			yield break;
		}
		if (point.UsesYAxis)
		{
			// For example, Y=1200 with before=30 gives 1170. If that fails to convert and X=200,
			// the fallback gives 170.
			double start = point.Y - before;
			double other;
			if (MainpointGenerator.TryGetLocalChainage(start, alignment, out other))
			{
				yield return new MainpointElement(start, other, MainpointType.AA, MainpointClass.HeightByCP);
			}
			else if (point.IsValid)
			{
				other = point.X - before;
				yield return new MainpointElement(start, other, MainpointType.AA, MainpointClass.HeightByCP);
			}
		}
		else
		{
			double start2 = point.X - before;
			double other2;
			if (MainpointGenerator.TryGetInternalChainage(start2, alignment, out other2))
			{
				yield return new MainpointElement(other2, start2, MainpointType.AA, MainpointClass.HeightByCP);
			}
			else if (point.IsValid)
			{
				other2 = point.Y - before;
				yield return new MainpointElement(other2, start2, MainpointType.AA, MainpointClass.HeightByCP);
			}
		}
		if (point.IsValid)
		{
			yield return new MainpointElement(point.Y, point.X, MainpointType.NW, MainpointClass.HeightByCP);
		}
		if (point.UsesYAxis)
		{
			double end = point.Y + after;
			double other3;
			if (MainpointGenerator.TryGetLocalChainage(end, alignment, out other3))
			{
				yield return new MainpointElement(end, other3, MainpointType.AE, MainpointClass.HeightByCP);
			}
			else if (point.IsValid)
			{
				other3 = point.X + after;
				yield return new MainpointElement(end, other3, MainpointType.AE, MainpointClass.HeightByCP);
			}
		}
		else
		{
			double end2 = point.X + after;
			double other4;
			if (MainpointGenerator.TryGetInternalChainage(end2, alignment, out other4))
			{
				yield return new MainpointElement(other4, end2, MainpointType.AE, MainpointClass.HeightByCP);
			}
			else if (point.IsValid)
			{
				other4 = point.Y + after;
				yield return new MainpointElement(other4, end2, MainpointType.AE, MainpointClass.HeightByCP);
			}
		}
	}

	/// <summary>
	/// Axis points come first, then chainage points, and the list is not re-sorted. Neighbour
	/// lookups in VerticalCurveMainpoints follow this order. UsesYAxis marks the second group.
	/// </summary>
	private static IEnumerable<CurveTransitionPoint> HeightElements(IAlignment alignment)
	{
		if (alignment.Axis != null && alignment.Axis.H != null)
		{
			foreach (CTrasse.ELEMENT_HOEHE eh in alignment.Axis.H)
			{
				double num;
				if (!MainpointGenerator.TryGetInternalChainage(eh.station, alignment, out num))
				{
					num = double.NaN;
				}
				yield return new CurveTransitionPoint(eh.station, num, false, eh.hoehe, eh.radius);
			}
		}
		if (alignment.Chainage != null && alignment.Chainage.H != null)
		{
			foreach (CTrasse.ELEMENT_HOEHE eh2 in alignment.Chainage.H)
			{
				double num2;
				if (!MainpointGenerator.TryGetLocalChainage(eh2.station, alignment, out num2))
				{
					num2 = double.NaN;
				}
				yield return new CurveTransitionPoint(num2, eh2.station, true, eh2.hoehe, eh2.radius);
			}
		}
	}

	/// <summary>
	/// Tries the exact value, then +/- SmallTolerance, then +/- LargeTolerance, with plus before
	/// minus; the first success wins. Small-offset hits are returned uncorrected, so they may be
	/// off by up to 0.0005.
	/// </summary>
	private static bool TryGetLocalChainage(double chainage, IAlignment alignment, out double converted)
	{
		bool result;
		if (MainpointGenerator.TryInternalToLocalChainage(chainage, alignment, out converted))
		{
			result = true;
		}
		else
		{
			if (MainpointGenerator.TryInternalToLocalChainage(chainage + SmallTolerance, alignment, out converted))
			{
				result = true;
			}
			else
			{
				if (MainpointGenerator.TryInternalToLocalChainage(chainage - SmallTolerance, alignment, out converted))
				{
					result = true;
				}
				else
				{
					if (MainpointGenerator.TryInternalToLocalChainage(chainage + LargeTolerance, alignment, out converted))
					{
						converted -= LargeTolerance;
						result = true;
					}
					else
					{
						if (MainpointGenerator.TryInternalToLocalChainage(chainage - LargeTolerance, alignment, out converted))
						{
							converted += LargeTolerance;
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A NaN input fails without calling the alignment. A NaN result from the alignment is treated
	/// as failure.
	/// </summary>
	private static bool TryInternalToLocalChainage(double chainage, IAlignment alignment, out double converted)
	{
		bool result;
		if (double.IsNaN(chainage))
		{
			converted = double.NaN;
			result = false;
		}
		else
		{
			converted = alignment.InternalToLocalChainage(chainage);
			result = !double.IsNaN(converted);
		}
		return result;
	}

	/// <summary>
	/// Same retry sequence as TryGetLocalChainage, converting in the opposite direction.
	/// </summary>
	private static bool TryGetInternalChainage(double chainage, IAlignment alignment, out double converted)
	{
		bool result;
		if (MainpointGenerator.TryLocalToInternalChainage(chainage, alignment, out converted))
		{
			result = true;
		}
		else
		{
			if (MainpointGenerator.TryLocalToInternalChainage(chainage + SmallTolerance, alignment, out converted))
			{
				result = true;
			}
			else
			{
				if (MainpointGenerator.TryLocalToInternalChainage(chainage - SmallTolerance, alignment, out converted))
				{
					result = true;
				}
				else
				{
					if (MainpointGenerator.TryLocalToInternalChainage(chainage + LargeTolerance, alignment, out converted))
					{
						converted -= LargeTolerance;
						result = true;
					}
					else
					{
						if (MainpointGenerator.TryLocalToInternalChainage(chainage - LargeTolerance, alignment, out converted))
						{
							converted += LargeTolerance;
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A NaN input fails immediately. A NaN result from LocalToInternalChainage signals failure.
	/// </summary>
	private static bool TryLocalToInternalChainage(double chainage, IAlignment alignment, out double converted)
	{
		bool result;
		if (double.IsNaN(chainage))
		{
			converted = double.NaN;
			result = false;
		}
		else
		{
			converted = alignment.LocalToInternalChainage(chainage);
			result = !double.IsNaN(converted);
		}
		return result;
	}
}
