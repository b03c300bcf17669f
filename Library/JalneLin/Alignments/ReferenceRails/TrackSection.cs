/*
 * Finds, for one alignment, where the reference rails change along a track, and gives subclasses
 * helpers for placing curve and superelevation transitions. The factory picks a subclass by track
 * type. Each subclass yields SidedPosition items through EnumerateSegments. GetReferenceRails
 * projects those items onto a local spline track and reduces them to a sequence ordered by spline
 * parameter. The constructor fixes the project start in internal and local chainage, and the
 * clamping helpers use that start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using static IxmeTix.Berechnung.CTrasse;
using HorizontalTrackElementType = Brimeto.Rw.Core.Track.Metadata.IntervalData.HorizontalTrackElementType;

namespace JalneLin.Alignments.ReferenceRails;

internal abstract class TrackSection
{
	private readonly TrackType trackType;

	private readonly IAlignment alignment;

	private readonly double chainageStart;

	private readonly double chainageEnd;

	private readonly double chainageLocalStart;

	public abstract IEnumerable<SidedPosition> EnumerateSegments();

	internal static TrackSection Create(TrackType trackType, IAlignment alignment, Side hr)
	{
		// Only DB2020 uses the side argument; every other track type gets NormSegmentSource.
		return trackType == TrackType.DB2020
			? (TrackSection) new Db2020SegmentSource(alignment, hr)
			: new NormSegmentSource(alignment);
	}

	protected TrackSection(TrackType trackType, IAlignment alignment)
	{
		if (alignment == null) throw new ArgumentNullException();
		this.trackType = trackType;
		this.alignment = alignment;
		// When the alignment gives no project bounds, the start becomes negative infinity, so
		// ClampStation and TryGetLocalChainage leave every station unchanged.
		if (!alignment.GenerateProjectStartAndEnd(ref chainageStart, ref chainageEnd))
		{
			chainageStart = double.NegativeInfinity;
			chainageEnd = double.PositiveInfinity;
			chainageLocalStart = double.NegativeInfinity;
		}
		else chainageLocalStart = alignment.InternalToLocalChainage(chainageStart);
	}

	public TrackType TrackKind => trackType;
	public IAlignment Alignment => alignment;
	public double LocalStart => chainageLocalStart;

	public IEnumerable<LocalReferenceRailInfo> GetReferenceRails(LocalBSplineTrack track)
	{
		var projection = new LocalTrackProjection(track);
		// Before the first on-centre hit, off-track points with t <= 0 overwrite one leading
		// entry, so only the last one before the track survives. After the first hit, the first
		// off-track point with t >= 1 is appended and enumeration stops.
		bool rising = false;
		var points = new List<LocalReferenceRailInfo>();
		foreach (var pr in EnumerateSegments())
		{
			if (pr.ToSide == Side.Undefined || pr.FromSide == Side.Undefined || pr.Position.IsUndefined)
				throw new InvalidDataException(pr.ToString());
			var c = projection.Project(pr.Position, true);
			double t = c.ParametricSplineLocation;
			bool valid = c.IsValid();
			// A projection counts as on the centre line when it lies within one unit of it
			// (squared distance below 1).
			bool center = Point3D.SquaredDistance(c.OriginalPoint, c.TrackCenter) < 1;
			if (valid && center) { points.Add(new LocalReferenceRailInfo(t, pr.FromSide, pr.ToSide)); rising = true; }
			else if (!valid) { if (t <= 0 && !rising) { var temp = new LocalReferenceRailInfo(t, pr.FromSide, pr.ToSide); if (points.Count == 0) points.Add(temp); else points[0] = temp; } else if (t >= 1 && rising) { points.Add(new LocalReferenceRailInfo(t, pr.FromSide, pr.ToSide)); break; } }
		}
		// No usable point, not even one before the track start, is an error.
		if (points.Count == 0) throw new InvalidDataException(points.ToString());
		var f = points[0];
		// Keeps only strictly increasing parameters and stops at the first point at or past 1.
		// Example: -0.2, 0.3, 0.3, 0.7, 1.2 yields -0.2, 0.3, 0.7, 1.2; the duplicate 0.3 is
		// dropped.
		for (int i = 1; i < points.Count; i++)
		{
			var n = points[i];
			if (n.ParametricLocation > f.ParametricLocation) { yield return f; f = n; }
			if (n.ParametricLocation >= 1) { yield return n; yield break; }
		}
		yield return f;
		// Closes the sequence at parameter 1 with the last point's rails, so callers always get
		// coverage up to the track end.
		if (f.ParametricLocation < 1) yield return new LocalReferenceRailInfo(1, f.HeightReferenceRail, f.PositionReferenceRail);
	}

	protected bool TryGetPointAtLocal(double chainage, Side kind, Side reference, out SidedPosition pr)
	{
		if (double.IsNaN(chainage) || kind == Side.Undefined || reference == Side.Undefined)
		{
			pr = default;
			return false;
		}

		try
		{
			// Conversion failures are reported as false rather than thrown.
			double c = alignment.LocalToInternalChainage(chainage);
			return this.TryGetPointAtInternal(c, kind, reference, out pr);
		}
		catch (Exception)
		{
			pr = default;
			return false;
		}
	}

	protected bool TryGetPointAtInternal(double chainage, Side kind, Side reference, out SidedPosition pr)
	{
		if (double.IsNaN(chainage) || kind == Side.Undefined || reference == Side.Undefined)
		{
			pr = default;
			return false;
		}

		try
		{
			// Only the reference line point of the result is used; the offsets are zero.
			var ri = alignment.Align2Cart(chainage, 0, 0, 1.435, 1.5).RefLinePoint;
			var pt = new Point3D(ri.East, ri.North, ri.Elevation);
			pr = new SidedPosition(chainage, pt, kind, reference);
			// pr is filled even when the point is undefined and false is returned.
			return !pt.IsUndefined;
		}
		catch (Exception)
		{
			pr = default;
			return false;
		}
	}

	/// <summary>
	/// Example: radii 500 and infinity give Right; 500 and -300 throw, since the element turns both
	/// ways.
	/// </summary>
	protected static Side CombineCurveSides(ELEMENT_KURVE k)
	{
		var r1 = SideFromRadius(k.radius1);
		var r2 = SideFromRadius(k.radius2);
		if (r1 == r2) return r1;
		if (r1 == Side.Undefined) return r2;
		if (r2 == Side.Undefined) return r1;
		throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Kein zusammenhängender Kurvenradius für RADIUS_1={0:0.00}, RADIUS_2={1:0.00} verfügbar!", k.radius1, k.radius2));
	}

	protected static Side SideFromRadius(double r)
	{
		if (double.IsNaN(r)) return Side.Undefined;
		if (double.IsInfinity(r)) return Side.Undefined;
		if (r > 0) return Side.Right;
		if (r < 0) return Side.Left;
		return Side.Undefined;
	}

	/// <summary>
	/// Example: with LocalStart 100, station 80 and length 50 give 100; with length 10 the element
	/// ends before the start, so 80 stays.
	/// </summary>
	protected double ClampStation(ELEMENT_KURVE k)
	{
		double s = k.station;
		if (s >= this.LocalStart) return s;
		if (s + k.laenge > this.LocalStart) return this.LocalStart;
		return s;
	}

	/// <summary>
	/// Gives the start chainage of superelevation element i, clamped to the project start when the
	/// element straddles it. The next element's station serves as the end.
	/// </summary>
	protected bool TryGetLocalChainage(IList<ELEMENT_UEBER> u, int i, out double result)
	{
		var ustart = u[i]; double x = ustart.station;
		bool last = i + 1 >= u.Count;
		double ex = last ? double.NaN : u[i + 1].station;
		// Without CantRef2Chainage, stations are already local and compared directly. For the last
		// element ex is NaN, so the comparison fails and x is kept.
		if (!this.Alignment.CantRef2Chainage)
		{
			if (x >= LocalStart) result = x;
			else if (ex > LocalStart) result = LocalStart;
			else result = x;
			return true;
		}
		try
		{
			// An element straddling the internal start is clamped to the start itself.
			if (x >= chainageStart || last)
				result = alignment.InternalToLocalChainage(x);
			else if (ex > chainageStart)
				result = alignment.InternalToLocalChainage(chainageStart);
			else
				result = alignment.InternalToLocalChainage(x);
			return !double.IsNaN(result);
		}
		catch (Exception)
		{
			result = double.NaN;
			return false;
		}
	}

	/// <summary>
	/// Counts only radii of opposite sign; a zero, infinite or NaN radius never makes a spiral.
	/// </summary>
	protected static bool IsSpiral(ELEMENT_KURVE k)
	{
		var r1 = SideFromRadius(k.radius1);
		var r2 = SideFromRadius(k.radius2);
		if (r1 == Side.Left && r2 == Side.Right) return true;
		if (r1 == Side.Right && r2 == Side.Left) return true;
		return false;
	}

	/// <summary>
	/// Example: values (0, 40) followed by (60, 0) make side one rise and side two fall, so true.
	/// If either side stays the same, or index is the last element, the result is false.
	/// </summary>
	protected static bool HasSlopeChange(List<ELEMENT_UEBER> us, int index)
	{
		int j = index + 1, c = us.Count;
		if (j >= c) return false;
		double a11 = us[index].ueber1, a12 = us[index].ueber2;
		double a21 = us[index + 1].ueber1, a22 = us[index + 1].ueber2;
		var a1 = a11 < a21 ? Slope.Rising : a11 > a21 ? Slope.Falling : Slope.Even;
		var a2 = a12 < a22 ? Slope.Rising : a12 > a22 ? Slope.Falling : Slope.Even;
		if (a1 == Slope.Even) return false;
		if (a2 == Slope.Even) return false;
		return a1 != a2;
	}

	protected static bool HasBothSuperelevations(ELEMENT_UEBER ue)
	{
		bool h1 = !ue.ueber1.Equals(0), h2 = !ue.ueber2.Equals(0);
		return h1 && h2;
	}

	/// <summary>
	/// For Ucos elements, splits the length by curvature share. Example: radii 500 and -1000 give
	/// curvatures 0.002 and 0.001, d1 = 2/3, so length 90 gives station + 60.
	/// </summary>
	protected internal static double ComputeCurveChainage(ELEMENT_KURVE k, IAlignment a)
	{
		var art = (HorizontalTrackElementType) k.art;
		if (k.radius1.Equals(0) || k.radius2.Equals(0)) throw new InvalidOperationException();

		if (art == HorizontalTrackElementType.Ucos)
		{
			double l = k.laenge, c1 = 1 / Math.Abs(k.radius1), c2 = 1 / Math.Abs(k.radius2);
			double d1 = c1 / (c1 + c2);
			return k.station + d1 * l;
		}
		if (a.CantRef2Chainage) throw new NotSupportedException(string.Format("Clothoids with {0} not supported in local chainage at {1:0.000}", art, k.station));

		// Other element types look for a superelevation station strictly inside the element, one
		// unit in from each end, and fall back to bisection.
		double s0 = k.station + 1, s1 = k.station + k.laenge - 1;
		var ev = a.Axis.U.Find(d => s0 < d.station && d.station < s1);
		if (ev != null) return ev.station;
		if (BisectCurvature(a.Axis, s0, s1, out double mid)) return mid;
		throw new NotSupportedException(string.Format("No superelevation value found for {0} at {1:0.000}", art, k.station));
	}

	/// <summary>
	/// Both ends must curve, and in opposite directions. The interval halves until it is at most
	/// 1e-4 wide, or the midpoint is straight. A midpoint with any other result aborts with false.
	/// </summary>
	internal static bool BisectCurvature(CTrasse c, double low, double high, out double m)
	{
		double d = high - low;
		m = 0.5 * low + 0.5 * high;
		var klow = c.bestimmeKruemmung(low, 1.0E-04);
		var khigh = c.bestimmeKruemmung(high, 1.0E-04);
		if (klow != Kruemmung.Links && klow != Kruemmung.Rechts) return false;
		if (khigh != Kruemmung.Links && khigh != Kruemmung.Rechts) return false;
		if (klow == khigh) return false;
		while (d > 1.0E-04)
		{
			var mppk = c.bestimmeKruemmung(m, 1.0E-04);
			if (mppk == Kruemmung.Gerade) return true;
			if (mppk == klow) low = m;
			else if (mppk == khigh) high = m;
			else return false;
			d = high - low;
			m = 0.5 * low + 0.5 * high;
		}
		return true;
	}

	/// <summary>
	/// Picks the chainage between elements i and i+1 where superelevation changes sides. An element
	/// carrying both values wins outright.
	/// </summary>
	protected internal static double ComputeCrossingChainage(List<ELEMENT_UEBER> us, int i, IAlignment a, List<ELEMENT_KURVE> spirals)
	{
		var u1 = us[i]; var u2 = us[i + 1];
		bool local = a.CantRef2Chainage;
		if (HasBothSuperelevations(u1))
		{
			if (!local) return u1.station;
			return a.InternalToLocalChainage(u1.station);
		}
		if (HasBothSuperelevations(u2))
		{
			if (!local) return u2.station;
			return a.InternalToLocalChainage(u2.station);
		}
		double s1 = local ? a.InternalToLocalChainage(u1.station) : u1.station;
		double s2 = local ? a.InternalToLocalChainage(u2.station) : u2.station;
		double ue1 = Math.Max(u1.ueber1, u1.ueber2), ue2 = Math.Max(u2.ueber1, u2.ueber2);
		// Linear zero crossing between the stations. Example: s1 100 with 60 and s2 200 with 40
		// give 160.
		double ueMean = (s1 * ue2 + s2 * ue1) / (ue1 + ue2);
		// spirals must not be empty, or First throws. A spiral within 0.1 of the estimate is
		// preferred.
		var spiralAbschnitt = spirals.OrderBy(d => Math.Abs(d.station - ueMean)).First();
		if (Math.Abs(spiralAbschnitt.station - ueMean) < 0.1) return spiralAbschnitt.station;
		// Bisection runs on internal stations, one unit in from each end, and the result is
		// converted back when local chainage is used.
		double l = u1.station + 1, r = u2.station - 1;
		if (BisectCurvature(a.Axis, l, r, out double m)) return local ? a.InternalToLocalChainage(m) : m;
		return ueMean;
	}
}
