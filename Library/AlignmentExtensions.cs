/*
 * Turns an alignment's element lists, precamber records and main points into track element objects
 * for horizontal, vertical, cant, gauge extension and precamber data. Horizontal elements come
 * from one list, picked by a flag. Vertical points, cant and gauge extension are gathered first
 * from Axis with their own stations, then from Chainage with stations converted through
 * TryGetChainageStation. That method retries a failed conversion at small offsets around the
 * station. Vertical points are sorted by chainage, paired into elements and linked in order.
 * Several methods are iterators, so their null checks and exceptions only happen when the caller
 * enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Mainpoints;
using VerticalCurveType = Brimeto.Rw.Core.Track.Metadata.IntervalData.VerticalCurveType;

/// <summary>
/// Extension methods on IAlignment. The class holds no state, so each call reads the alignment
/// again.
/// </summary>
internal static class AlignmentExtensions
{
    /// <summary>
    /// Lazily wraps each main point from MainpointGenerator.BuildMainpoints in a TrackMainPoint. An
    /// unknown MainpointClass throws part way through enumeration, after earlier points have
    /// already been yielded.
    /// </summary>
    public static IEnumerable<TrackMainPoint> GetTrackMainPoints(this IAlignment alignment,
                                                                 VerticalCurveType  type)
    {
        foreach (var mainpoint in MainpointGenerator.BuildMainpoints(alignment, type))
        {
            yield return new TrackMainPoint(mainpoint.ChainageGeom,
                                            ToTrackMainPointClass(mainpoint.MainpointClass),
                                            ToTrackMainPointType(mainpoint.MainpointType));
        }
    }

    /// <summary>
    /// Always passes true, so the elements come from Axis.K and never from Chainage.K.
    /// </summary>
    public static IEnumerable<HorizontalTrackElement> GetAxisHorizontalElements(this IAlignment alignment)
    {
        return GetHorizontalElements(alignment, true);
    }

    /// <summary>
    /// The flag selects Axis.K when true and Chainage.K when false. A null alignment or a null
    /// selected list yields nothing.
    /// </summary>
    internal static IEnumerable<HorizontalTrackElement> GetHorizontalElements(this IAlignment alignment,
                                                                              Boolean         useAdaptedTranstitions)
    {
        if (alignment == null)
        {
            yield break;
        }
        var curveElements = useAdaptedTranstitions
                                ? alignment.Axis.K
                                : alignment.Chainage.K;
        if (curveElements == null)
        {
            yield break;
        }
        foreach (var curveElement in curveElements)
        {
            var startStation = curveElement.station;

            // The raw art value is cast straight to the enum. Values not named in the switch fall
            // through to the generic element below.
            var curveType = (HorizontalTrackElementType)curveElement.art;
            switch (curveType)
            {
                case HorizontalTrackElementType.DirectionChange:
                    // The element's laenge holds the angle here, and it is divided by the degree
                    // conversion factor. The yielded element has only a start station, and
                    // continue skips the generic element with an end station.
                    var directionChangeAngle = curveElement.laenge /
                                               UnitExtensions.ConversionFactor(Unit.ANGLE_DEGREE);
                    yield return new HorizontalDirectionChangeElement(startStation, directionChangeAngle);
                    continue;
                case HorizontalTrackElementType.DeltaR:
                    // A DeltaR element stops enumeration with an exception; elements already
                    // yielded stay with the caller.
                    throw new System.IO.InvalidDataException("Invalid curveType found: Alignment should not " +
                                                      "have any variable element (DeltaR)");
                case HorizontalTrackElementType.Undefined:
                    continue;
            }
            // For ordinary elements laenge is a length along the station, so an element at 100
            // with laenge 30 spans 100 to 130.
            var endStation = curveElement.station + curveElement.laenge;
            yield return new HorizontalTrackElement(startStation,
                                                    endStation,
                                                    curveType,
                                                    curveElement.radius1,
                                                    curveElement.radius2);
        }
    }

    //zum Befüllen der Chainage-Array-Liste der Schnittpunkte aus der Axis-Array-Liste
    public static IEnumerable<VerticalIntersectionPoint> GetVerticalIntersectionPoints(
        this IAlignment alignment)
    {
        // Points from both sources are collected in one list and only ordered at the end, so Axis
        // and Chainage points end up interleaved by LocalChainage.
        var llIntersectionPoints = new List<VerticalIntersectionPoint>();
        if (alignment.Axis != null)
        {
            // Axis points keep their own stations without conversion.
            foreach (var ele in alignment.Axis.H)
            {
                llIntersectionPoints.Add(new VerticalIntersectionPoint(ele.station, ele.radius, ele.hoehe));
            }
        }
        if (alignment.Chainage != null)
        {
            var elements    = alignment.Chainage.H;
            // searchStart stays true until the first element whose station converts. Only that
            // first hit adds a leading extrapolated point for its predecessor.
            var searchStart = true;
            // start begins at Count as a marker for "nothing converted". With it, the trailing
            // check below fails and no trailing point is added.
            int start       = elements.Count;

            for (int i = 0; i < elements.Count; i++)
            {
                var element = elements[i];
                double convertedStation;
                // Elements whose station cannot be converted are skipped. If Axis is null, every
                // conversion fails and Chainage adds no points.
                if (TryGetChainageStation(element.station, alignment, out convertedStation))
                {
                    if (searchStart && i > 0)
                    {
                        var prev = elements[i - 1];
                        // The predecessor cannot be converted itself, so its chainage is
                        // extrapolated backwards from this element by their station difference.
                        llIntersectionPoints.Add(GetIntersectionPoint(
                                                     prev,
                                                     element,
                                                     convertedStation));
                    }
                    searchStart = false;
                    llIntersectionPoints.Add(new VerticalIntersectionPoint(
                                                 convertedStation,
                                                 element.radius,
                                                 element.hoehe));
                    // start ends up as the index of the last element that converted.
                    start = i;
                }
            }

            // If converted elements stop before the end of the list, one point is extrapolated for
            // the element after the last one that converted. Example: stations 100, 150, 220, and
            // only 150 converts, to 1150. This adds 1100 for the first element (1150 − 50), 1150
            // itself, and 1220 for the third (1150 + 70).
            if (start + 1 < elements.Count)
            {
                var element = elements[start];

                double convertedStation;
                // Converts the same station again, through the same retry chain, to get the base
                // for the forward extrapolation.
                if (TryGetChainageStation(element.station, alignment, out convertedStation))
                {
                    llIntersectionPoints.Add(GetIntersectionPoint(element, convertedStation, elements[start + 1]));
                }
            }
        }
        // OrderBy is a stable sort, so points with equal LocalChainage keep the order in which
        // they were added: Axis points first.
        return llIntersectionPoints
            .OrderBy(location => location.LocalChainage);
    }

    /// <summary>
    /// Backward extrapolation: the point takes start's radius and height and is placed deltaStation
    /// before convertedStation, which belongs to end.
    /// </summary>
    private static VerticalIntersectionPoint GetIntersectionPoint(CTrasse.ELEMENT_HOEHE start,
                                                                  CTrasse.ELEMENT_HOEHE end,
                                                                  double                convertedStation)
    {
        double deltaStation = end.station - start.station;
        double value        = convertedStation - deltaStation;
        return new VerticalIntersectionPoint(value, start.radius, start.hoehe);
    }

    /// <summary>
    /// Forward extrapolation, told apart from the overload above only by parameter order. The point
    /// takes end's radius and height and is placed deltaStation after convertedStation, which
    /// belongs to start.
    /// </summary>
    private static VerticalIntersectionPoint GetIntersectionPoint(CTrasse.ELEMENT_HOEHE start,
                                                                  double                convertedStation,
                                                                  CTrasse.ELEMENT_HOEHE end)
    {
        double deltaStation = end.station - start.station;
        double value        = convertedStation + deltaStation;
        return new VerticalIntersectionPoint(value, end.radius, end.hoehe);
    }

    /// <summary>
    /// Pairs each sorted intersection point with its predecessor to form an element, then links the
    /// elements in order.
    /// </summary>
    public static List<VerticalTrackElement> BuildVerticalTrackElements(this IAlignment alignment,
                                                                                     VerticalCurveType type)
    {
        VerticalIntersectionPoint lastElement = null;
        var allElements = new List<VerticalTrackElement>();
        foreach (var currentElement in alignment.GetVerticalIntersectionPoints())
        {
            if (lastElement != null)
            {
                double startChainage    = lastElement.LocalChainage;
                double endChainage      = currentElement.LocalChainage;
                // Pairs whose chainage does not strictly increase are dropped, and the later point
                // still becomes the predecessor. Points at 0, 100, 100 and 250 give two elements:
                // 0–100 and 100–250.
                bool isValidInterval    = endChainage > startChainage;
                if (isValidInterval)
                {
                    double startElevation = lastElement.VirtualElevation;
                    double endElevation   = currentElement.VirtualElevation;
                    double startRadius    = lastElement.Radius;
                    double endRadius      = currentElement.Radius;
                    var    addElement     = new VerticalTrackElement(startChainage,
                                                                     startElevation,
                                                                     startRadius,
                                                                     endChainage,
                                                                     endElevation,
                                                                     endRadius,
                                                                     type);
                    allElements.Add(addElement);
                }
            }
            lastElement = currentElement;
        }
        //linking elements:
        for (int i = 1; i < allElements.Count; i++)
        {
            allElements[i - 1].ConnectTo(allElements[i]);
        }
        return allElements;
    }

    /// <summary>
    /// Yields the cant elements from Axis first, then those from Chainage. A null Chainage just
    /// ends the sequence after the Axis elements.
    /// </summary>
    public static IEnumerable<CantTrackElement> GetCantTrackElements(this IAlignment alignment)
    {
        if (alignment.Axis != null)
        {
            // false keeps the Axis stations as they are, with no conversion.
            foreach (var cant in GetCantTrackElements(alignment.Axis.U, false, alignment))
            {
                yield return cant;
            }
        }

        if (alignment.Chainage == null)
        {
            yield break;
        }
        foreach (CantTrackElement cant in GetCantTrackElements(alignment.Chainage.U, true, alignment))
        {
            yield return cant;
        }
    }

    /// <summary>
    /// Walks consecutive pairs, so n input elements give at most n − 1 outputs, and a list of one
    /// element gives none. The start and end cant come from the current element, the adapted values
    /// from the next one, and the span runs from the current station to the next station.
    /// </summary>
    private static IEnumerable<CantTrackElement> GetCantTrackElements(IList<CTrasse.ELEMENT_UEBER> cantElements,
                                                                      Boolean useChainageStations,
                                                                      IAlignment alignment)
    {
        if (cantElements == null)
            yield break;
        int elementCount = cantElements.Count;
        if (elementCount == 0)
            yield break;

        CTrasse.ELEMENT_UEBER currElement = cantElements[0];
        CTrasse.ELEMENT_UEBER nextElement;
        for (int i = 1; i < elementCount; )
        {
            nextElement = cantElements[i];

            var startCant = currElement.ueber1;
            var endCant = currElement.ueber2;
            var adaptedStartCant = nextElement.ueber1;
            var adaptedEndCant = nextElement.ueber2;
            // The ramp type comes from the current element's art value by a direct enum cast.
            var rampType = (CantTrackElementRampType)currElement.art;
            if (!useChainageStations)
            {
                var startStation = currElement.station;
                var endStation = nextElement.station;
                var cantElement = new CantTrackElement(startStation,
                                                       endStation,
                                                       startCant,
                                                       endCant,
                                                       rampType,
                                                       adaptedStartCant,
                                                       adaptedEndCant);
                yield return cantElement;
            }
            else
            {
                //rampType castSetting:
                //die cast dieses Typs ist identisch mit dem der Axis-daten,
                //da sollte das beim Chainage-sec auch passen
                double startStation;
                double endStation;
                // In chainage mode a pair is skipped whenever either station fails to convert, so
                // the output can have gaps. Both stations go through the same retry chain.
                if (TryGetChainageStation(currElement.station, alignment, out startStation) &&
                    TryGetChainageStation(nextElement.station, alignment, out endStation))
                {
                    var cantElement = new CantTrackElement(startStation,
                                                           endStation,
                                                           startCant,
                                                           endCant,
                                                           rampType,
                                                           adaptedStartCant,
                                                           adaptedEndCant);
                    yield return cantElement;
                }
            }
            // The next element becomes the current one, so each interior element serves once as an
            // end and once as a start.
            currElement = nextElement;
            nextElement = null;
            i++;
        }
    }

    /// <summary>
    /// Same order as the cant method: Axis elements with raw stations first, then Chainage elements
    /// with converted stations. Either part is skipped when its source is null.
    /// </summary>
    public static IEnumerable<GaugeExtensionElement> GetGaugeExtensionElements(
        this IAlignment alignment)
    {
        if (alignment.Axis != null)
        {
            foreach (var element in GetGaugeExtensionTrackElements(alignment.Axis.A, false, alignment))
            {
                yield return element;
            }
        }
        if (alignment.Chainage != null)
        {
            foreach (var element in GetGaugeExtensionTrackElements(alignment.Chainage.A, true, alignment))
            {
                yield return element;
            }
        }
    }

    /// <summary>
    /// Same consecutive-pair walk as the cant method. Awlinks and Awrechts of the current element
    /// give the start values, and those of the next element give the adapted values.
    /// </summary>
    private static IEnumerable<GaugeExtensionElement> GetGaugeExtensionTrackElements(
        IList<CTrasse.ELEMENT_AW> gaugeExtensionElements,
        Boolean useChainageStations,
        IAlignment alignment)
    {
        if (gaugeExtensionElements == null)
            yield break;
        int elementCount = gaugeExtensionElements.Count;
        if (elementCount == 0)
            yield break;

        CTrasse.ELEMENT_AW currElement = gaugeExtensionElements[0];
        CTrasse.ELEMENT_AW nextElement;
        for (int i = 1; i < elementCount; )
        {
            nextElement = gaugeExtensionElements[i];

            var leftExtension = currElement.Awlinks;
            var rightExtension = currElement.Awrechts;
            var adaptedLeftExtension = nextElement.Awlinks;
            var adaptedRightExtension = nextElement.Awrechts;
            if (!useChainageStations)
            {
                var startStation = currElement.station;
                var endStation = nextElement.station;
                var element = new GaugeExtensionElement(startStation,
                                                        endStation,
                                                        leftExtension,
                                                        rightExtension,
                                                        adaptedLeftExtension,
                                                        adaptedRightExtension);
                yield return element;
            }
            else
            {
                double startStation;
                double endStation;
                // A pair whose start or end station cannot be converted is dropped and produces no
                // element.
                if (TryGetChainageStation(currElement.station, alignment, out startStation) &&
                    TryGetChainageStation(nextElement.station, alignment, out endStation))
                {
                    var element = new GaugeExtensionElement(startStation,
                                                            endStation,
                                                            leftExtension,
                                                            rightExtension,
                                                            adaptedLeftExtension,
                                                            adaptedRightExtension);
                    yield return element;
                }
            }

            currElement = nextElement;
            nextElement = null;
            i++;
        }
    }

    /// <summary>
    /// Each record is centred on its Chainage and extends half its Length to each side. Chainage
    /// 500 and Length 40 give an element from 480 to 520 with the record's Midspan.
    /// </summary>
    public static IEnumerable<PrecamberElement> GetPrecamberElements(this IAlignment alignment)
    {
        foreach (IPrecamberRecord precamberElement in alignment.Precamber)
        {
            var station = precamberElement.Chainage;
            var halfLength = (precamberElement.Length / 2.0);
            var startStation = station - halfLength;
            var endStation = station + halfLength;
            var midspan = precamberElement.Midspan;
            yield return new PrecamberElement(startStation, endStation, midspan);
        }
    }

    /// <summary>
    /// Tries the exact station first, then ±0.0005, then ±0.01. Results from the small offsets are
    /// returned as they are. Results from the large offsets are shifted back by the offset.
    /// </summary>
    private static Boolean TryGetChainageStation(Double geometricStation, IAlignment alignment, out Double chainageStation)
    {
        const Double SmallDelta = 0.0005;
        const Double LargeDelta = 0.01;
        // The || chain stops at the first success. The out value from a failed attempt is
        // overwritten by the next attempt.
        if (TryConvertToChainageStation(geometricStation, alignment, out chainageStation) ||
            TryConvertToChainageStation(geometricStation + SmallDelta, alignment, out chainageStation) ||
            TryConvertToChainageStation(geometricStation - SmallDelta, alignment, out chainageStation))
        {
            return true;
        }
        // Example: 200 and 200 ± 0.0005 fail, and 200.01 converts to 1200.01. The method then
        // returns 1200.00, undoing the offset.
        if (TryConvertToChainageStation(geometricStation + LargeDelta, alignment, out chainageStation))
        {
            chainageStation = chainageStation - LargeDelta;
            return true;
        }
        if (TryConvertToChainageStation(geometricStation - LargeDelta, alignment, out chainageStation))
        {
            chainageStation = chainageStation + LargeDelta;
            return true;
        }
        // When this returns false, chainageStation holds the last attempt's failure value (NaN).
        return false;
    }

    /// <summary>
    /// Needs both Axis and Chainage; if either is null the method fails at once with NaN. It calls
    /// CTrasse.ChanaigeStationToGeomStation with the given station in UnusedDeltaIsNan mode.
    /// </summary>
    private static Boolean TryConvertToChainageStation(Double geometricStation, IAlignment alignment, out Double chainageStation)
    {
        var axis = alignment.Axis;
        var chainage = alignment.Chainage;
        if (axis == null || chainage == null)
        {
            chainageStation = Double.NaN;
            return false;
        }
        try
        {
            chainageStation = CTrasse.ChanaigeStationToGeomStation(axis,
                                                                   chainage,
                                                                   geometricStation,
                                                                   0.0,
                                                                   CTrasse.CALC_STATION_MODE.UnusedDeltaIsNan);
            // A NaN or infinite result counts as failure, so callers only ever receive finite
            // stations.
            return !Double.IsNaN(chainageStation) && !Double.IsInfinity(chainageStation);
        }
        catch (Exception)
        {
            chainageStation = Double.NaN;
            return false;
        }
    }

    /// <summary>
    /// Maps each listed MainpointType member to the member of the same name. Members not listed
    /// fall through to a cast of the underlying numeric value.
    /// </summary>
    private static TrackMainPointType ToTrackMainPointType(MainpointType m)
    {
        switch (m)
        {
            case MainpointType.UNBEKANNT:
                return TrackMainPointType.UNBEKANNT;
            case MainpointType.UEENDE:
                return TrackMainPointType.UEENDE;
            case MainpointType.UEBEGINN:
                return TrackMainPointType.UEBEGINN;
            case MainpointType.GRADENDE:
                return TrackMainPointType.GRADENDE;
            case MainpointType.GRADBEGINN:
                return TrackMainPointType.GRADBEGINN;
            case MainpointType.ACHSENDE:
                return TrackMainPointType.ACHSENDE;
            case MainpointType.ACHSBEGINN:
                return TrackMainPointType.ACHSBEGINN;
            case MainpointType.NONE:
                return TrackMainPointType.NONE;
            case MainpointType.BA:
                return TrackMainPointType.BA;
            case MainpointType.BE:
                return TrackMainPointType.BE;
            case MainpointType.UA:
                return TrackMainPointType.UA;
            case MainpointType.UE:
                return TrackMainPointType.UE;
            case MainpointType.UAB:
                return TrackMainPointType.UAB;
            case MainpointType.UEB:
                return TrackMainPointType.UEB;
            case MainpointType.RP:
                return TrackMainPointType.RP;
            case MainpointType.KS:
                return TrackMainPointType.KS;
            case MainpointType.UAS:
                return TrackMainPointType.UAS;
            case MainpointType.UES:
                return TrackMainPointType.UES;
            case MainpointType.UAC:
                return TrackMainPointType.UAC;
            case MainpointType.UEC:
                return TrackMainPointType.UEC;
            case MainpointType.BW:
                return TrackMainPointType.BW;
            case MainpointType.AA:
                return TrackMainPointType.AA;
            case MainpointType.AE:
                return TrackMainPointType.AE;
            case MainpointType.NW:
                return TrackMainPointType.NW;
            case MainpointType.RA:
                return TrackMainPointType.RA;
            case MainpointType.RE:
                return TrackMainPointType.RE;
            case MainpointType.RAB:
                return TrackMainPointType.RAB;
            case MainpointType.REB:
                return TrackMainPointType.REB;
            case MainpointType.UAss:
                return TrackMainPointType.UAss;
            case MainpointType.UEss:
                return TrackMainPointType.UEss;
            case MainpointType.RAss:
                return TrackMainPointType.RAss;
            case MainpointType.REss:
                return TrackMainPointType.REss;
            case MainpointType.UAs:
                return TrackMainPointType.UAs;
            case MainpointType.UEs:
                return TrackMainPointType.UEs;
            case MainpointType.RAs:
                return TrackMainPointType.RAs;
            case MainpointType.REs:
                return TrackMainPointType.REs;
            case MainpointType.UAwb:
                return TrackMainPointType.UAwb;
            case MainpointType.UEwb:
                return TrackMainPointType.UEwb;
            case MainpointType.RAwb:
                return TrackMainPointType.RAwb;
            case MainpointType.REwb:
                return TrackMainPointType.REwb;
            case MainpointType.UAbs:
                return TrackMainPointType.UAbs;
            case MainpointType.UEbs:
                return TrackMainPointType.UEbs;
            case MainpointType.RAbs:
                return TrackMainPointType.RAbs;
            case MainpointType.REbs:
                return TrackMainPointType.REbs;
            case MainpointType.RAsins:
                return TrackMainPointType.RAsins;
            case MainpointType.REsins:
                return TrackMainPointType.REsins;
            case MainpointType.RAcoss:
                return TrackMainPointType.RAcoss;
            case MainpointType.REcoss:
                return TrackMainPointType.REcoss;
            case MainpointType.NWoA:
                return TrackMainPointType.NWoA;
            case MainpointType.BasisW:
                return TrackMainPointType.BasisW;
            case MainpointType.Schere:
                return TrackMainPointType.Schere;
            case MainpointType.UAcp:
                return TrackMainPointType.UAcp;
            case MainpointType.UEcp:
                return TrackMainPointType.UEcp;
            case MainpointType.UAwc:
                return TrackMainPointType.UAwc;
            case MainpointType.UEwc:
                return TrackMainPointType.UEwc;
        }
        // Reached only for members not named in the switch, which keep their numeric value in the
        // target enum.
        return (TrackMainPointType)m;
    }

    /// <summary>
    /// Only Horizontal, Vertical and Cant are accepted.
    /// </summary>
    private static TrackMainPointClass ToTrackMainPointClass(MainpointClass m)
    {
        switch (m)
        {
            case MainpointClass.Horizontal:
                return TrackMainPointClass.Horizontal;
            case MainpointClass.Vertical:
                return TrackMainPointClass.Vertical;
            case MainpointClass.Cant:
                return TrackMainPointClass.Cant;
            default:
                // Any other class throws, with "MainpointClass" as the parameter name and the
                // value's text as the message. This ends the GetTrackMainPoints enumeration at
                // that point.
                throw new ArgumentOutOfRangeException("MainpointClass", m.ToString());
        }
    }
}
