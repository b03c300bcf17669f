/*
 * Adapts a B-spline track model to the IAlignment interface so that callers can convert measured
 * cartesian points into alignment values and back, and can query bearing, cant, radius and main
 * points by station. Stations move between three forms: internal stations used by callers, global
 * stations on the track's chainage line, and local stations along the track geometry. A global
 * station can have more than one form where the chainage line has station equations. Each
 * transform call resets SolutionIsSingular and then sets it from the number of global
 * representations of the station it works on, so the flag belongs to the most recent call. The
 * position and height reference rails come from DirRefRail and ElevRefRail when these are LEFT or
 * RIGHT, and otherwise from the track data at that point. A failed evaluation or projection
 * returns a result filled with NaN instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaDex;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Common;
using Brimeto.Rw.JalneLin.Interfaces;
using Direction = TortaDex.Direction;

/// <summary>
/// Wraps a single BSplineTrack. Apart from the calculation flags and the reference-rail settings,
/// its state is fixed at construction.
/// </summary>
internal sealed class TrackAlignment : IAlignment
{
    private readonly BSplineTrack track;
    private readonly TrackType trackType;
    /// <summary>
    /// The file names and chainage-reference flags are not used in any calculation here; they are
    /// only returned through the matching properties.
    /// </summary>
    private readonly string horAlignmentFile;
    private readonly string horAlignmentKmFile;
    private readonly string vertAlignmentFile;
    private readonly bool vertAlignRef2Chainage;
    private readonly string cantAlignmentFile;
    private readonly bool cantRef2Chainage;
    private readonly string gaugeExtensionFile;
    private readonly bool gaugeExt2Chainage;
    private readonly string precamberFile;
    /// <summary>
    /// This holds the caller's list instance itself, so changes made through Precamber are seen by
    /// whoever built this object, and the other way round.
    /// </summary>
    private readonly List<IPrecamberRecord> precamber;

    #region Public Methods

    /// <summary>
    /// Stores every argument as given, with no null checks. A null track only shows up later, when
    /// a method dereferences it.
    /// </summary>
    public TrackAlignment(BSplineTrack track, TrackType trackType, string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile,
                                        bool vertAlignRef2Chainage, string cantAlignmentFile, bool cantRef2Chainage, string gaugeExtensionFile, bool gaugeExt2Chainage, string precamberFile, List<IPrecamberRecord> precamber)
    {
        this.track = track;
        this.trackType = trackType;
        this.horAlignmentFile = horAlignmentFile;
        this.horAlignmentKmFile = horAlignmentKmFile;
        this.vertAlignmentFile = vertAlignmentFile;
        this.vertAlignRef2Chainage = vertAlignRef2Chainage;
        this.cantAlignmentFile = cantAlignmentFile;
        this.cantRef2Chainage = cantRef2Chainage;
        this.gaugeExtensionFile = gaugeExtensionFile;
        this.gaugeExt2Chainage = gaugeExt2Chainage;
        this.precamberFile = precamberFile;
        this.precamber = precamber;

        // Initialize the public properties
        IndCalcChainage = true;
        // Both perpendicular flags start true because the Parameter overload of Cart2Align throws
        // unless both are true.
        CalcPerpendicular2Cant = true;
        CalcPerpendicular2VertAlign = true;
        // NULL means that no rail is forced, so the reference rails are read from the track at
        // each station.
        DirRefRail = Direction.NULL;
        ElevRefRail = Direction.NULL;
        SolutionIsSingular = true;
    }

    // The track this instance is based on
    public BSplineTrack Track
    {
        get
        {
            return this.track;
        }
    }

    public string HorAlignmentFile
    {
        get
        {
            return this.horAlignmentFile;
        }
    }

    public string HorAlignmentKmFile
    {
        get
        {
            return this.horAlignmentKmFile;
        }
    }

    public string VertAlignmentFile
    {
        get
        {
            return this.vertAlignmentFile;
        }
    }

    public bool VertAlignRef2Chainage
    {
        get
        {
            return this.vertAlignRef2Chainage;
        }
    }

    public string CantAlignmentFile
    {
        get
        {
            return this.cantAlignmentFile;
        }
    }

    public bool CantRef2Chainage
    {
        get
        {
            return this.cantRef2Chainage;
        }
    }

    public string GaugeExtensionFile
    {
        get
        {
            return this.gaugeExtensionFile;
        }
    }

    public bool GaugeExt2Chainage
    {
        get
        {
            return this.gaugeExt2Chainage;
        }
    }

    public string PrecamberFile
    {
        get
        {
            return this.precamberFile;
        }
    }

    public List<IPrecamberRecord> Precamber
    {
        get
        {
            return this.precamber;
        }
    }

    /// <summary>
    /// True exactly when the chainage line has station equations, which is also when a global
    /// station can map to two internal stations.
    /// </summary>
    public bool ContainsChainageJumps
    {
        get
        {
            return this.track.ChainageLine.HasStationEquations;
        }
    }

    public bool IndCalcChainage { get; set; }

    public bool CalcPerpendicular2VertAlign { get; set; }

    public bool CalcPerpendicular2Cant { get; set; }

    public Direction DirRefRail { get; set; }

    public Direction ElevRefRail { get; set; }

    public double MaxOffsetValue { get; set; }

    /// <summary>
    /// Always null for this implementation.
    /// </summary>
    public TrafoResult InitialTrafoResult
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Axis and Chainage cannot be used with this implementation: reading either one throws
    /// NotSupportedException.
    /// </summary>
    public CTrasse Axis
    {
        get
        {
            throw new NotSupportedException(ResourceStrings.GetString(24286));
        }
    }

    public CTrasse Chainage
    {
        get
        {
            throw new NotSupportedException(ResourceStrings.GetString(24335));
        }
    }

    /// <summary>
    /// Set only by the transform methods, through DetermineGlobalStationSolutionIsSingular; it
    /// starts true.
    /// </summary>
    public bool SolutionIsSingular { get; private set; }

    // Convert alignment coordinates to cartesian coordinates
    public TrafoResult Align2Cart(double station, double dist, double hrefgrRail, double normGauge, double baseCant)
    {
        // Reset first so that an early undefined return reports true instead of the value left
        // over from an earlier call.
        SolutionIsSingular = true;

        // The gauge and base cant are checked here but not passed to the conversion, so a value
        // that differs from the track's throws instead of being ignored.
        if (!DoubleValue.IsEqual(this.track.ReferenceGauge, normGauge) ||
            !DoubleValue.IsEqual(this.track.BaseCant, baseCant))
            throw new ArgumentException("TrassenBerechnungClassGeoNET::Align2Cart():: normGauge != this.track.ReferenceGauge || baseCant != this.track.BaseCant");

        Station sta;
        try
        {
            // Any exception from the internal-to-global conversion is turned into a NaN result
            // instead of being passed on.
            sta = this.track.ChainageLine.ConvertInternalToGlobalStation(station, false);
        }
        catch { return CreateFullUndefinedTrafoResult(); }


        // Set before evaluation, so the flag reflects the station even when evaluation then fails.
        this.DetermineGlobalStationSolutionIsSingular(sta);

        ITrackInfo info;
        if (!this.track.TryEvaluateAtGlobalStation(sta, out info))
            return CreateFullUndefinedTrafoResult();

        bool ind1 = CalcPerpendicular2VertAlign;
        bool ind2 = CalcPerpendicular2Cant;

        Side posrefrail = GetorcRefLine(info);
        Side hrefrail = GetorcHRefLine(info);

        // The caller's internal station, not the global one, is passed on for the result's
        // station.
        return ConversionExtensions.TrafoFromTrackInfo(info, station, dist, hrefgrRail, ind1, ind2, posrefrail,hrefrail, trackType);
    }

    public TrafoResult Cart2Align(Measurement meas, double normGauge, double baseCant)
    {
        SolutionIsSingular = true;

        if (meas == null || meas.MeasuredPoint == null)
            throw new System.ArgumentNullException();

        if (!DoubleValue.IsEqual(this.track.ReferenceGauge, normGauge) ||
            !DoubleValue.IsEqual(this.track.BaseCant, baseCant))
            throw new ArgumentException("TrassenBerechnungClassGeoNET::Cart2Align():: normGauge != this.track.ReferenceGauge || baseCant != this.track.BaseCant");

        string ptName = meas.MeasuredPoint.Name;
        Point3D measuredPoint = ConversionExtensions.ToPoint3D(meas.MeasuredPoint);
        bool ind1 = CalcPerpendicular2VertAlign;
        bool ind2 = CalcPerpendicular2Cant;
        ITrackProjectionResult projInfo;
        // Only the vertical-perpendicular flag affects the projection; the cant flag is applied
        // later, in TrafoFromProjection.
        if (!this.track.TryProject(this.IndCalcChainage, measuredPoint, ind1, out projInfo))
            return CreateFullUndefinedTrafoResult();

        this.DetermineGlobalStationSolutionIsSingular(projInfo.GlobalStation);

        // The projected global station is turned back into an internal station, so the result uses
        // the same station form that Align2Cart accepts.
        double station = this.track.ChainageLine.ConvertGlobalToInternalStation(projInfo.GlobalStation, false);
        Side posrefrail = GetorcRefLine(projInfo);
        Side hrefrail = GetorcHRefLine(projInfo);

        return ConversionExtensions.TrafoFromProjection(projInfo, station, ptName, ind1,
            ind2, posrefrail,
                hrefrail, trackType);
    }

    /// <summary>
    /// A variant that takes gauge, offsets and sides from a Parameter. It requires both
    /// perpendicular flags to be true and always projects with the vertical perpendicular.
    /// </summary>
    public TrafoResult Cart2Align(Measurement meas, Parameter p)
    {
        SolutionIsSingular = true;

        if (meas == null || meas.MeasuredPoint == null || p == null)
            throw new System.ArgumentNullException();

        if (!DoubleValue.IsEqual(this.track.ReferenceGauge, p.NormGauge) ||
            !DoubleValue.IsEqual(this.track.BaseCant, p.BaseCant))
            throw new ArgumentException("grossharmonisiert?");

        // A guard that does not change the flags: callers must set both to true beforehand.
        if (!CalcPerpendicular2VertAlign || !CalcPerpendicular2Cant)
            throw new InvalidOperationException("Always calculate perpendicular foot.");

        AIPoint sp = meas.MeasuredPoint;
        Point3D measuredPoint = ConversionExtensions.ToPoint3D(sp);
        ITrackProjectionResult projInfo;
        if (!this.track.TryProject(this.IndCalcChainage, measuredPoint, true, out projInfo))
            return CreateFullUndefinedTrafoResult();

        this.DetermineGlobalStationSolutionIsSingular(projInfo.GlobalStation);

        Side fixSide = ConversionExtensions.ToSide(p.FixSide);
        Side reflSide = ConversionExtensions.ToSide(p.PrismSide);

        double gauge = meas.Gauge;
        // The local named normGauge holds the parameter's vertical offset, not a gauge, and is
        // passed on in that position.
        double normGauge = p.VerticalOffset;
        double HTH = sp.TH;
        // Example: gauge 1.435 and LateralOffset 0.05 give offset -0.05. With the prism on the
        // left, dist = -0.7175 - 0.05 = -0.7675. With the prism on the right, dist = 0.7175 + 0.05
        // = 0.7675, so the two sides mirror each other.
        double offset = -p.LateralOffset;
        // The inclination sign is flipped when the fixed side is not Left, so the slope is always
        // expressed relative to the left rail.
        double slope = (fixSide == Side.Left) ? meas.Inclination : -meas.Inclination;
        double dist = (reflSide == Side.Left) ? (-gauge / 2.0 + offset)
                                              : (gauge / 2.0 - offset);
        // These values are computed before the checks, but any undefined side or NaN input throws
        // here, before projInfo is used to build a result.
        if (fixSide == Side.Undefined || reflSide == Side.Undefined)
            throw new ArgumentException("Resulting side not defined for combination: RefLineDirection = " + p.FixSide.ToString() + ", MeasurementSide = " + p.PrismSide.ToString());

        if (double.IsNaN(gauge) || double.IsNaN(slope))
            throw new ArgumentException("Invalid value for cross distance measurement found: gauge = " + gauge.ToString() + " / inclination = " + slope.ToString());

        if (double.IsNaN(offset) || double.IsNaN(normGauge) || double.IsNaN(HTH))
            throw new ArgumentException("Invalid value for offset hight measurement found." + " lateral = " + offset.ToString() + " / vertical = " + normGauge.ToString() + " / vertical_ht = " + HTH.ToString());

        Side orefrail = GetorcRefLine(projInfo);
        Side hrefrail = GetorcHRefLine(projInfo);

        return ConversionExtensions.TrafoFromProjectionInclination(projInfo, sp.Name, dist,
            normGauge, HTH, slope, gauge, orefrail, hrefrail);
    }

    /// <summary>
    /// Returns the bearing in gon for a local station, or NaN when the track cannot be evaluated
    /// there. Example: a bearing of π/2 rad gives 100 gon.
    /// </summary>
    public double Bearing(double locStation)
    {
        ITrackInfo info = null;
        if (!this.track.TryEvaluateAtLocalStation(locStation, out info))
            return double.NaN;

        Angle azim = Angle.FromRad(info.BearingAngle).Normalize();
        return azim.Gon;
    }

    /// <summary>
    /// Returns the track's begin and end as internal stations. When it returns false, both ref
    /// arguments keep their incoming values.
    /// </summary>
    public bool GenerateProjectStartAndEnd(ref double staBeginn, ref double staEnd)
    {
        BSplineTrack track = this.track;
        if (track == null)
            return false;

        staBeginn = this.track.ChainageLine.ConvertGlobalToInternalStation(this.track.BeginStation, false);
        staEnd = this.track.ChainageLine.ConvertGlobalToInternalStation(this.track.EndStation, false);
        return true;
    }

    /// <summary>
    /// An explicit ElevRefRail of LEFT or RIGHT wins without evaluating the track, so this returns
    /// a side even for stations off the track. Otherwise it uses the track's rail, or NULL when
    /// evaluation fails.
    /// </summary>
    public Direction HeightReferenceRail(double locStation)
    {
        if (ElevRefRail == Direction.LEFT)
            return Direction.LEFT;
        if (ElevRefRail == Direction.RIGHT)
            return Direction.RIGHT;
        ITrackInfo info;
        if (!this.track.TryEvaluateAtLocalStation(locStation, out info))
            return Direction.NULL;

        return ConversionExtensions.ToDirection(info.HeightReferenceRail);
    }

    public double GetCant(double locStation, Direction direc)
    {
        ITrackInfo info;
        if (!this.track.TryEvaluateAtLocalStation(locStation, out info))
            return double.NaN;

        // Any direction other than LEFT, including NULL, returns the right-rail cant.
        if (direc != Direction.LEFT)
            return info.GetCantDetails().CantR;
        return info.GetCantDetails().CantL;
    }

    /// <summary>
    /// The station is local. Stations outside the local range give NaN, and so does a NaN input,
    /// which fails both comparisons and then the metadata and curvature steps.
    /// </summary>
    public double Radius(double locStation)
    {
        LocalBSplineTrack track = this.track.LocalTrack;
        double startStation = track.LocalBeginStation;
        double endStation = track.LocalEndStation;

        if (locStation < startStation)
            return double.NaN;
        if (locStation > endStation)
            return double.NaN;

        double result;
        // The metadata radius is preferred. A stored radius of 0 is treated as a straight line,
        // giving positive infinity.
        if (this.track.Metadata.TryInterpolateHorizontalRadius(locStation, out result))
        {
            if (result.Equals(0.0))
                return Double.PositiveInfinity;

            return result;
        }

        // The fallback is the reciprocal of the curvature estimated with step 0.1. A curvature of
        // 0 gives infinity with the sign of that zero, and a negative curvature gives a negative
        // radius.
        double curvature = track.EstimateCurvatureAtLocalChainage(locStation, 0.1);
        return 1.0 / curvature;
    }

    /// <summary>
    /// Converts a global chainage station to an (internal) project km.
    /// </summary>
    public double GlobalToInternalChainage(double station, bool choose1stRepresentation)
    {
        // Check if the given station is inside of the track
        if (!this.track.Contains(new Station(station)))
            return double.NaN;

        ChainageLine chLine = this.track.ChainageLine;
        // Every global representation of the station is converted to an internal station, in the
        // order the chainage line lists them.
        double[] possibleResults = chLine.GetPossibleGlobalStations(station)
                                     .Select(x => chLine.ConvertGlobalToInternalStation(x, false))
                                     .ToArray();

        // With two or more representations, only the first two can be chosen; any further ones are
        // ignored.
        if (possibleResults.Length >= 2)
            return choose1stRepresentation ? possibleResults[0]
                                           : possibleResults[1];

        if (possibleResults.Length == 1)
            return possibleResults[0];

        return double.NaN;
    }

    /// <summary>
    /// Always returns exactly two values. A single representation is duplicated, and zero
    /// representations or more than two give two NaN values.
    /// </summary>
    public double[] GlobalToInternalChainage(double station)
    {
        if (!this.track.Contains(new Station(station)))
            return new[] { double.NaN, double.NaN };

        ChainageLine chLine = this.track.ChainageLine;
        List<double> result = new List<double>(2);
        result.AddRange(chLine.GetPossibleGlobalStations(station)
                             .Select(x => chLine.ConvertGlobalToInternalStation(x, false)));

        if (result.Count == 2)
            return result.ToArray();
        if (result.Count == 1)
        {
            result.Add(result[0]);
            return result.ToArray();
        }

        return new[] { double.NaN, double.NaN };
    }

    /// <summary>
    /// Unlike Align2Cart, this lets exceptions from the conversion reach the caller.
    /// </summary>
    public double InternalToGlobalChainage(double station)
    {
        return this.track.ChainageLine.ConvertInternalToGlobalStation(station, false).Value;
    }

    public double InternalToLocalChainage(double station)
    {
        return track.ConvertInternalToLocalStation(station);
    }

    public double LocalToInternalChainage(double station)
    {
        return track.ConvertLocalToInternalStation(station);
    }

    /// <summary>
    /// Keeps the main points of the requested class, in metadata order, each with an internal
    /// station. Points whose chainage is NaN or infinite are left out.
    /// </summary>
    public MainPointList GetMainPoints(CCylenixCalc.ALIGNMENT_TYPE type)
    {
        // Get the metadata from the track
        TrackMetadata meta = this.track.Metadata;

        // Get the main point class
        TrackMainPointClass mp = ConversionExtensions.ToTrackMainPointClass(type);

        MainPointList result = new MainPointList();
        foreach (var item in meta.MainPoints)
        {
            if (item.Class != mp)
                continue;

            double ch;
            // Despite its name, this helper takes the item's local chainage. Points beyond the
            // track ends get extrapolated internal stations instead of being dropped.
            if (!InternalChainage4GlobalChainage(item.LocalChainage, out ch))
                continue;

            result.Add(ConversionExtensions.ToElementHptpkt(item, ch));
        }

        return result;
    }

    /// <summary>
    /// Finds the main point of the given class nearest to internal station sta within ±delta. An
    /// invalid input, or a window that does not resolve to a main point, returns an undefined
    /// element.
    /// </summary>
    public CTrasse.ELEMENT_HPTPKT MainPointInformation(CCylenixCalc.ALIGNMENT_TYPE type, double sta, double delta)
    {
        if ((double.IsNaN(sta) || double.IsInfinity(sta)))
            return CreateUndefined_Element_hptpkt();
        if ((double.IsNaN(delta) || double.IsInfinity(delta) || delta < 0.0))
            return CreateUndefined_Element_hptpkt();

        double staBeginn = 0.0;
        double staEnd = 0.0;
        
        try
        {
            // The window ends are clamped to the track. If both ends clamp to the same value, for
            // example when the window lies entirely beyond one end or delta is 0, there is nothing
            // to search.
            staBeginn = this.InternalToClampedLocalChainage(sta - delta);
            staEnd = this.InternalToClampedLocalChainage(sta + delta);
            if (staBeginn.Equals(staEnd))
                return CreateUndefined_Element_hptpkt();
        }
        catch
        {
            return CreateUndefined_Element_hptpkt();
        }

        TrackMetadata meta = this.track.Metadata;
        TrackMainPointClass mp = ConversionExtensions.ToTrackMainPointClass(type);

        // Search ordered by distance
        CTrasse.ELEMENT_HPTPKT result = meta.MainPoints.Where(a => a.Class == mp && staBeginn <= a.LocalChainage && a.LocalChainage <= staEnd)
                                            .Select(z => ConversionExtensions.ToElementHptpkt(z, LocalToInternalChainage(z.LocalChainage)))
                                            .OrderBy(y => Math.Abs(y.station - sta))
                                            .FirstOrDefault();
        if (result == null)
            result = CreateUndefined_Element_hptpkt();

        return result;
    }

    #endregion

    // Determines whether the global station has only one representation on the chainage line
    private void DetermineGlobalStationSolutionIsSingular(Station sta)
    {
        double globStation = sta.Value;

        // Both zero and one representation count as singular; only two or more make the flag
        // false.
        SolutionIsSingular = this.track.ChainageLine.GetPossibleGlobalStations(globStation).Count() <= 1;
    }

    // Get the reference direction line
    private Side GetorcRefLine(ILocalTrackInfo info)
    {
        switch (this.DirRefRail)
        {
            case Direction.LEFT:
                return Side.Left;
            case Direction.RIGHT:
                return Side.Right;
        }

        return info.PositionReferenceRail;
    }

    // Get height reference direction line
    private Side GetorcHRefLine(ILocalTrackInfo info)
    {
        switch (this.ElevRefRail)
        {
            case Direction.LEFT:
                return Side.Left;
            case Direction.RIGHT:
                return Side.Right;
        }

        return info.HeightReferenceRail;
    }

    // Calculate the internal station for a local station, extrapolating beyond the track ends
    // Returns false and NaN if the given station is NaN or infinite
    private bool InternalChainage4GlobalChainage(double globalChainage, out double result)
    {
        if (double.IsNaN(globalChainage) || double.IsInfinity(globalChainage))
        {
            result = double.NaN;
            return false;
        }

        double staBeginn = this.track.LocalBeginStation;

        // the new offset
        double offset;

        // Check if the station is within the start area
        if (globalChainage < staBeginn)
        {
            // Delta between values
            offset = globalChainage - staBeginn;
            result = this.track.ConvertLocalToInternalStation(staBeginn) + offset; // relation between the two stations +offset
            return true;
        }

        double staEnd = this.track.LocalEndStation;

        // check if the station is within the target area
        if (globalChainage > staEnd)
        {
            // Delta between values
            offset = globalChainage - staEnd;
            result = this.track.ConvertLocalToInternalStation(staEnd) + offset; // relation between the two stations +offset
            return true;
        }

        // Calculate inner station
        result = this.track.ConvertLocalToInternalStation(globalChainage);

        return true;
    }

    // Converts an internal station to a local station limited to the local range of the track
    private double InternalToClampedLocalChainage(double station)
    {
        double localStation = InternalToLocalChainage(station);
        if (localStation < this.track.LocalBeginStation)
            return this.track.LocalBeginStation;
        if (localStation > this.track.LocalEndStation)
            return this.track.LocalEndStation;

        return localStation;
    }

    /// <summary>
    /// The result returned whenever a transform cannot be computed. Every number is NaN, both
    /// reference lines are NULL, and each point is a separate undefined instance.
    /// </summary>
    private static TrafoResult CreateFullUndefinedTrafoResult()
    {
        return new TrafoResultFull(){
            Cant                        = double.NaN,
            CrossDistanceMP             = double.NaN,
            DeltaH                      = double.NaN,
            Gauge                       = double.NaN,
            Lateral                     = double.NaN,
            RefCant                     = double.NaN,
            RefGauge                    = double.NaN,
            RefLateral                  = double.NaN,
            RefSlopeLateral             = double.NaN,
            SlopeCrossDistanceMP        = double.NaN,
            SlopeHeightOverCrossRaillineMP  = double.NaN,
            SlopeLateral                = double.NaN,
            Station                     = double.NaN,
            StationOnChainage           = double.NaN,
            HeightRefLine               = Direction.NULL,
            PositionRefLine             = Direction.NULL,
            LinePoint                   = CreateUndefinedAIPoint(),
            MeasuredPoint               = CreateUndefinedAIPoint(),
            PointLeft                   = CreateUndefinedAIPoint(),
            PointRight                  = CreateUndefinedAIPoint(),
            RefLinePoint                = CreateUndefinedAIPoint(),
            RefPointLeft                = CreateUndefinedAIPoint(),
            RefPointRight               = CreateUndefinedAIPoint()
        };
    }

    private static AIPoint CreateUndefinedAIPoint()
    {
        // Built with all three coordinates NaN, so any distance calculated from it is NaN as well.
        return new AIPoint(string.Empty, double.NaN, double.NaN, double.NaN);
    }

    private static CTrasse.ELEMENT_HPTPKT CreateUndefined_Element_hptpkt()
    {
        // HPBNULL with NaN stations is the value MainPointInformation returns when no main point
        // is found.
        return new CTrasse.ELEMENT_HPTPKT()
        {
            typ = CTrasse.HAUPTPKTBEZ.HPBNULL,
            station = double.NaN,
            stationgeom = double.NaN
        };
    }
}
