/*
 * Translates values between the JalneLin, Core track and CTrasse/AIPoint types, and builds
 * TrafoResultFull records that describe a point relative to a track. The three Trafo methods
 * follow the same steps. They take the virtual reference-line point from GetTrackAxisVirtual,
 * whose last flag is true except for the Switzerland track type. They read the cant for the height
 * reference side and place left and right points half a cant base either side of the axis. They
 * then fill the design (SOLL), measured (IST) and independent result groups. The private geometry
 * helpers further down serve TrafoFromProjectionInclination, and IsOrigin treats a null coordinate
 * as the origin.
 */
using System;
using System.Linq;
using TortaDex;
using IxmeTix.Berechnung;
using static IxmeTix.CCommon;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;
using Direction = TortaDex.Direction;
using CoreVerticalCurveType = Brimeto.Rw.Core.Track.Metadata.IntervalData.VerticalCurveType;
using CoreTrackMainPointClass = Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointClass;


internal static class ConversionExtensions
{
	/// <summary>
	/// Maps the two JalneLin curve kinds to the Core kinds by name; any other value throws
	/// ArgumentOutOfRangeException carrying the parameter name "VerticalCurveType".
	/// </summary>
	internal static CoreVerticalCurveType ToCoreVerticalCurveType
	(
		this Brimeto.Rw.JalneLin.VerticalCurveType verticalCurveType
	)
	{
		switch ( verticalCurveType )
		{
			case Brimeto.Rw.JalneLin.VerticalCurveType.PARABOLA: return CoreVerticalCurveType.PARABOLA;
			case Brimeto.Rw.JalneLin.VerticalCurveType.CIRCLE: return CoreVerticalCurveType.CIRCLE;
			default: throw new ArgumentOutOfRangeException ( "VerticalCurveType" );
		}
	}

	/// <summary>
	/// Inverse of ToCoreVerticalCurveType, so PARABOLA and CIRCLE survive a round trip unchanged,
	/// and any other value throws the same way.
	/// </summary>
	internal static Brimeto.Rw.JalneLin.VerticalCurveType ToJalneLinVerticalCurveType
	(
		this CoreVerticalCurveType verticalCurveType
	)
	{
		switch ( verticalCurveType )
		{
			case CoreVerticalCurveType.PARABOLA: return Brimeto.Rw.JalneLin.VerticalCurveType.PARABOLA;
			case CoreVerticalCurveType.CIRCLE: return Brimeto.Rw.JalneLin.VerticalCurveType.CIRCLE;
			default: throw new ArgumentOutOfRangeException ( "VerticalCurveType" );
		}
	}

	/// <summary>
	/// Only LEFT and RIGHT have a counterpart; every other Side, such as NONE, becomes
	/// Direction.NULL instead of throwing.
	/// </summary>
	internal static Direction ToDirection ( this Side side )
	{
		switch ( side )
		{
			case Side.LEFT: return Direction.LEFT;
			case Side.RIGHT: return Direction.RIGHT;
			default: return Direction.NULL;
		}
	}

	/// <summary>
	/// Inverse of ToDirection for LEFT and RIGHT; everything else, Direction.NULL included,
	/// collapses to Side.NONE, so ToSide(ToDirection(x)) returns x only for the two real sides.
	/// </summary>
	internal static Side ToSide ( this Direction direction )
	{
		switch ( direction )
		{
			case Direction.LEFT: return Side.LEFT;
			case Direction.RIGHT: return Side.RIGHT;
			default: return Side.NONE;
		}
	}

	internal static AIPoint ToAIPoint ( this Point3D point )
	{
		// X, Y and Z are passed in the positions that ToPoint3D later reads back as East, North
		// and Elevation, and the name is left empty.
		return new AIPoint ( String.Empty, point.X, point.Y, point.Z );
	}

	internal static AIPoint ToAIPointWithTH ( this Point3D point,
	                                          Double       th )
	{
		// TH is set in the object initializer after the four-argument constructor runs;
		// TrafoFromTrackInfo passes 0 here for the measured point.
		return new AIPoint ( String.Empty, point.X, point.Y, point.Z )
		       {
		    	   TH = th
		       };
	}

	internal static AIPoint ToNamedAIPoint
	(
		this Point3D point,
		String       name
	)
	{
		return new AIPoint ( name, point.X, point.Y, point.Z );
	}

	internal static AIPoint ToNamedAIPointWithValue
	(
		this Point3D point,
		String       name,
		Double       value
	)
	{
		// The fifth constructor argument carries an extra value: TrafoFromProjection passes 0 and
		// TrafoFromProjectionInclination passes the thickness.
		return new AIPoint ( name, point.X, point.Y, point.Z, value );
	}

	internal static Point3D ToPoint3D ( this AIPoint point )
	{
		// Reads East, North and Elevation back into X, Y and Z, so the AIPoint's name and any TH
		// or extra value are dropped.
		return new Point3D ( point.East, point.North, point.Elevation );
	}

	internal static CoreTrackMainPointClass ToTrackMainPointClass ( this CCylenixCalc.ALIGNMENT_TYPE alignmentType )
	{
		switch ( alignmentType )
		{
			case CCylenixCalc.ALIGNMENT_TYPE.HORIZONTAL: return CoreTrackMainPointClass.Horizontal;
			case CCylenixCalc.ALIGNMENT_TYPE.VERTICAL: return CoreTrackMainPointClass.Vertical;
			case CCylenixCalc.ALIGNMENT_TYPE.CANT: return CoreTrackMainPointClass.Cant;
			// An unknown alignment type throws, and the resource string is passed as the
			// exception's single string argument.
			default: throw new ArgumentOutOfRangeException ( ResourceStrings.GetString ( 22598 ) );
		}
	}


	/// <summary>
	/// Not an extension method, so it is called with the track type as an ordinary argument.
	/// Manually becomes Custom, and Unknown or any unlisted value becomes Unknown, so this
	/// conversion never throws.
	/// </summary>
	public static DesignTrackType ToDesignTrackType ( Brimeto.Rw.JalneLin.TrackType trackType )
	{
		switch ( trackType )
		{
			case Brimeto.Rw.JalneLin.TrackType.DBNorm: return DesignTrackType.DBNorm;
			case Brimeto.Rw.JalneLin.TrackType.Singapore: return DesignTrackType.Singapore;
			case Brimeto.Rw.JalneLin.TrackType.Switzerland: return DesignTrackType.Switzerland;
			case Brimeto.Rw.JalneLin.TrackType.Manually: return DesignTrackType.Custom;
			case Brimeto.Rw.JalneLin.TrackType.DB2020: return DesignTrackType.DB2020;
			case Brimeto.Rw.JalneLin.TrackType.Unknown: return DesignTrackType.Unknown;
			default: return DesignTrackType.Unknown;
		}
	}

	internal static CTrasse.ELEMENT_HPTPKT ToElementHptpkt
	(
		this Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPoint mainPoint,
		Double                                                          station
	)
	{
		// The caller's station goes into station, while the main point's own LocalChainage goes
		// into stationgeom, so the two can differ.
		return new CTrasse.ELEMENT_HPTPKT ()
		       {
		    	   station = station, stationgeom = mainPoint.LocalChainage, typ = mainPoint.Type.ToHauptPktBez()
		       };
	}

	internal static CTrasse.HAUPTPKTBEZ ToHauptPktBez ( this Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType pointType )
	{
		// Matching on integers lets the default branch pass any value without a named case
		// straight through by number.
		switch ( (Int32) pointType )
		{
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R12_Via_R34_Via: return CTrasse.HAUPTPKTBEZ.R12_Via_R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R12_Start: return CTrasse.HAUPTPKTBEZ.R12_Start;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R21_Start: return CTrasse.HAUPTPKTBEZ.R21_Start;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R12_Via: return CTrasse.HAUPTPKTBEZ.R12_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_R12_Via: return CTrasse.HAUPTPKTBEZ.D21_R12_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R34_Via: return CTrasse.HAUPTPKTBEZ.R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D43_R34_Via: return CTrasse.HAUPTPKTBEZ.D43_R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S12_Via: return CTrasse.HAUPTPKTBEZ.S12_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S12_Start: return CTrasse.HAUPTPKTBEZ.S12_Start;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S21_Start: return CTrasse.HAUPTPKTBEZ.S21_Start;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_S12_Via: return CTrasse.HAUPTPKTBEZ.D21_S12_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S34_Via: return CTrasse.HAUPTPKTBEZ.S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D43_S34_Via: return CTrasse.HAUPTPKTBEZ.D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R12_Via_S34_Via: return CTrasse.HAUPTPKTBEZ.R12_Via_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_R12_Via_D43_S34_Via: return CTrasse.HAUPTPKTBEZ.D21_R12_Via_D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.R12_Via_D43_S34_Via: return CTrasse.HAUPTPKTBEZ.R12_Via_D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S21_Via_D43_R34_Via: return CTrasse.HAUPTPKTBEZ.S21_Via_D43_R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_R12_Via_R34_Via: return CTrasse.HAUPTPKTBEZ.D21_R12_Via_R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_L: return CTrasse.HAUPTPKTBEZ.D21_L;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_K: return CTrasse.HAUPTPKTBEZ.D21_K;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S21_Via: return CTrasse.HAUPTPKTBEZ.S21_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S21_Via_LL: return CTrasse.HAUPTPKTBEZ.S21_Via_LL;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D43_S34_Via_LL: return CTrasse.HAUPTPKTBEZ.D43_S34_Via_LL;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_S12_Via_D43_S34_Via: return CTrasse.HAUPTPKTBEZ.D21_S12_Via_D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S12_Via_S34_Via: return CTrasse.HAUPTPKTBEZ.S12_Via_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S12_Via_D43_S34_Via: return CTrasse.HAUPTPKTBEZ.S12_Via_D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.S21_Via_D43_S34_Via: return CTrasse.HAUPTPKTBEZ.S21_Via_D43_S34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.D21_S12_Via_R34_Via: return CTrasse.HAUPTPKTBEZ.D21_S12_Via_R34_Via;
			case (Int32) Brimeto.Rw.Core.Track.Metadata.ChainageData.TrackMainPointType.Unknown: return CTrasse.HAUPTPKTBEZ.Unknown;
			// The raw number is cast to HAUPTPKTBEZ, which yields the matching member only where
			// both enums use the same numeric value.
			default: return (CTrasse.HAUPTPKTBEZ) (Int32) pointType;
		}
	}


	/// <summary>
	/// Builds a result from a track position plus a known lateral and height offset, with no
	/// separate measurement. The reference and measured groups therefore get the same left, line
	/// and right points. lateral and deltaH are copied into the output as given, and every slope or
	/// cross-distance field is NaN.
	/// </summary>
	internal static TrafoResult TrafoFromTrackInfo
	(
		this ITrackInfo              trackInfo,
		Double                       stationOnChainage,
		Double                       lateral,
		Double                       deltaH,
		Boolean                      rightRail,
		Boolean                      directionOriented,
		Side                         positionRefLine,
		Side                         heightRefLine,
		Brimeto.Rw.JalneLin.TrackType trackType
	)
	{
		// The last flag is true for every track type except Switzerland, so Swiss tracks get the
		// axis point computed with the flag off.
		Point3D refLinePoint = trackInfo.GetTrackAxisVirtual ( positionRefLine, heightRefLine, !( trackType == Brimeto.Rw.JalneLin.TrackType.Switzerland ) );
		Point3D measuredPoint;
		// When direction-oriented, the point is transformed from an axis point fetched with the
		// flag off and with true as the last TransformPoint argument. Otherwise it is transformed
		// from refLinePoint with false.
		if ( directionOriented )
		{
			// TL und TR Shiftpunkte sind direktionsorientiert
			Point3D axisPoint = trackInfo.GetTrackAxisVirtual ( positionRefLine, heightRefLine, false );
			measuredPoint = trackInfo.TransformPoint ( axisPoint, lateral, deltaH, rightRail, true );
		}
		else
		{
			measuredPoint = trackInfo.TransformPoint ( refLinePoint, lateral, deltaH, rightRail, false );
		}
		Double cant = trackInfo.GetCantVirtual ( heightRefLine );
		// The points lie symmetric about the axis at half the cant base; a cant base of 1.5 gives
		// offsets of -0.75 and 0.75.
		Point3D leftPoint = trackInfo.TransformPointFromAxis3D ( -trackInfo.CantBase / 2, 0, false, true );
		Point3D rightPoint = trackInfo.TransformPointFromAxis3D ( trackInfo.CantBase / 2, 0, false, true );
		Double gauge = trackInfo.GaugeExtension.GaugeWithoutExtension;
		return new TrafoResultFull
		       {
		    	   // Werte aus SOLL-Trassierung
		    	   RefPointLeft = leftPoint.ToAIPoint(), RefLinePoint = refLinePoint.ToAIPoint(), RefPointRight = rightPoint.ToAIPoint(), RefGauge = trackInfo.ReferenceGauge, RefCant = cant, PositionRefLine = positionRefLine.ToDirection(), HeightRefLine = heightRefLine.ToDirection(), StationOnChainage = stationOnChainage, Station = trackInfo.LocalStation,
		    	   // Werte aus IST-Messung
		    	   PointLeft = leftPoint.ToAIPoint(), LinePoint = refLinePoint.ToAIPoint(), PointRight = rightPoint.ToAIPoint(), MeasuredPoint = measuredPoint.ToAIPointWithTH ( 0 ),
		    	   // von der IST-Messung unabhängige Ergebnisse
		    	   Gauge = gauge, Cant = cant, RefLateral = lateral, RefSlopeLateral = Double.NaN, Lateral = lateral, SlopeLateral = Double.NaN, DeltaH = deltaH, SlopeCrossDistanceMP = Double.NaN, CrossDistanceMP = Double.NaN, SlopeHeightOverCrossRaillineMP = Double.NaN
		       };
	}

	/// <summary>
	/// Like TrafoFromTrackInfo, but the lateral and height values come from measuring the
	/// projection's original point instead of being supplied. They are copied to both RefLateral
	/// and Lateral, and DeltaH takes the offset's height.
	/// </summary>
	internal static TrafoResult TrafoFromProjection
	(
		this ITrackProjectionResult  projection,
		Double                       stationOnChainage,
		String                       pointName,
		Boolean                      rightRail,
		Boolean                      toAxis3D,
		Side                         positionRefLine,
		Side                         heightRefLine,
		Brimeto.Rw.JalneLin.TrackType trackType
	)
	{
		Point3D refLinePoint = projection.GetTrackAxisVirtual ( positionRefLine, heightRefLine, !( trackType == Brimeto.Rw.JalneLin.TrackType.Switzerland ) );
		Double cant = projection.GetCantVirtual ( heightRefLine );
		Point3D axisPoint = projection.GetTrackAxisVirtual ( positionRefLine, heightRefLine, true );
		// With toAxis3D the offset is taken to the 3D axis, perpendicular to cant; otherwise it is
		// taken to the virtual axis point with the flag on, not perpendicular to cant. In both
		// cases rightRail is passed as perpendicularToGradient.
		CoordinateOffset offset = toAxis3D ? projection.MeasureOffsetToAxis3D ( perpendicularToGradient: rightRail, perpendicularToCant: true ) : projection.MeasureOffset ( axisPoint, perpendicularToGradient: rightRail, perpendicularToCant: false );
		Point3D leftPoint = projection.TransformPointFromAxis3D ( -projection.CantBase / 2, 0, false, true );
		Point3D rightPoint = projection.TransformPointFromAxis3D ( projection.CantBase / 2, 0, false, true );
		Double gauge = projection.GaugeExtension.GaugeWithoutExtension;
		return new TrafoResultFull
		       {
		    	   // Werte aus SOLL-Trassierung
		    	   RefPointLeft = leftPoint.ToAIPoint(), RefLinePoint = refLinePoint.ToAIPoint(), RefPointRight = rightPoint.ToAIPoint(), RefGauge = projection.ReferenceGauge, RefCant = cant, PositionRefLine = positionRefLine.ToDirection(), HeightRefLine = heightRefLine.ToDirection(), StationOnChainage = stationOnChainage, Station = projection.LocalStation,
		    	   // Werte aus IST-Messung
		    	   PointLeft = leftPoint.ToAIPoint(), LinePoint = refLinePoint.ToAIPoint(), PointRight = rightPoint.ToAIPoint(), MeasuredPoint = projection.OriginalPoint.ToNamedAIPointWithValue ( pointName, 0 ),
		    	   // von der IST-Messung unabhängige Ergebnisse
		    	   Gauge = gauge, Cant = cant, RefLateral = offset.Lateral, RefSlopeLateral = Double.NaN, Lateral = offset.Lateral, SlopeLateral = Double.NaN, DeltaH = offset.Height, SlopeCrossDistanceMP = Double.NaN, CrossDistanceMP = Double.NaN, SlopeHeightOverCrossRaillineMP = Double.NaN
		       };
	}

	/// <summary>
	/// Rebuilds the measured track cross-section from a point recorded on a tilted device. The
	/// point is moved back by the height offset plus thickness and by the lateral offset, along
	/// axes rotated by the given inclination. Gauge points, rail points and the line point are laid
	/// out from that centre. Each value is then compared with the design rails along the design or
	/// measured cross axis. DeltaH is NaN in this result.
	/// </summary>
	internal static TrafoResult TrafoFromProjectionInclination
	(
		this ITrackProjectionResult projection,
		String                      pointName,
		Double                      lateralOffset,
		Double                      heightOffset,
		Double                      thickness,
		Double                      inclination,
		Double                      gauge,
		Side                        positionRefLine,
		Side                        heightRefLine
	)
	{
		// refCant comes from the projection's design inclination and cant from the measured
		// inclination, both scaled by the same cant base.
		Double refCant = projection.Inclination.ToCant ( heightRefLine, projection.CantBase );
		Double cant = inclination.ToCant ( heightRefLine, projection.CantBase );
		// Axis1 serves as the tilted cross direction and Axis3 as the tilted up direction for
		// every offset below.
		CoordinateSystem3D system = new CoordinateSystem3D ( projection.DirectionForward, inclination );
		Vector3D crossAxis = system.Axis1;
		Vector3D upAxis = system.Axis3;
		Point3D originalPoint = projection.OriginalPoint;
		// Example: a height offset of 0.1 and a thickness of 0.02 put the centre 0.12 below the
		// original point along the up axis, then lateralOffset against the cross axis.
		Point3D center = originalPoint - ( heightOffset + thickness ) * upAxis - lateralOffset * crossAxis;
		Point3D gaugeLeft = center - ( gauge / 2 ) * crossAxis;
		Point3D gaugeRight = center + ( gauge / 2 ) * crossAxis;
		// Rails sit wider than the gauge points by the cant-base surplus. With a cant base of 1.5,
		// a reference gauge of 1.435 and a gauge of 1.440, the surplus is 0.065 and each rail lies
		// 0.7525 from the centre.
		Double cantBaseExcess = projection.CantBase - projection.ReferenceGauge;
		Point3D railLeft = center - ( ( gauge + cantBaseExcess ) / 2 ) * crossAxis;
		Point3D railRight = center + ( ( gauge + cantBaseExcess ) / 2 ) * crossAxis;
		Point3D linePoint = LinePointFromGauge ( center, gauge, projection, crossAxis, positionRefLine, heightRefLine, out Double lineHeight );
		// The line point keeps its plan position but takes the height of the point half a cant
		// base toward the height reference side.
		Point3D linePointAtHeight = new Point3D ( linePoint.X, linePoint.Y, lineHeight );
		Point3D axisPoint = projection.GetTrackAxisVirtual ( positionRefLine, heightRefLine, false );
		Point3D refLinePoint = projection.GetTrackAxisVirtual ( positionRefLine, heightRefLine, true );
		Vector3D directionRight = projection.DirectionRight;
		Point3D refRailPoint = ( positionRefLine == Side.LEFT ) ? projection.LeftRailAtInnerEdge : projection.RightRailAtInnerEdge;
		Point3D measuredRailPoint = ( positionRefLine == Side.LEFT ) ? gaugeLeft : gaugeRight;
		// The reference laterals run along the design DirectionRight to the design inner-edge
		// rail. The measured laterals run along the tilted cross axis to the measured gauge point
		// on the same side.
		Double refLateral = axisPoint.HorizontalDistanceAlong ( refRailPoint, directionRight );
		Double refSlopeLateral = axisPoint.SlopeDistanceAlong ( refRailPoint, directionRight );
		Double lateral = axisPoint.HorizontalDistanceAlong ( measuredRailPoint, crossAxis );
		Double slopeLateral = axisPoint.SlopeDistanceAlong ( measuredRailPoint, crossAxis );
		// Distance of the original point from the measured line point, horizontal and along the
		// slope.
		Double crossDistance = linePoint.HorizontalDistanceAlong ( originalPoint, crossAxis );
		Double slopeCrossDistance = linePoint.SlopeDistanceAlong ( originalPoint, crossAxis );
		Double heightOverRailline;
		// The vector from the design rail's mid-head to the measured rail point is projected onto
		// the tilted up axis. LEFT uses the left rails, and RIGHT or any other side uses the right
		// rails.
		switch ( heightRefLine )
		{
			case Side.LEFT:
				heightOverRailline = new Vector3D ( projection.LeftRailAtMidOfRailHead, railLeft ).DotProduct ( upAxis );
				break;
			default:
				heightOverRailline = new Vector3D ( projection.RightRailAtMidOfRailHead, railRight ).DotProduct ( upAxis );
				break;
		}
		// The slope height is the same projected value, since that projection already lies along
		// the tilted up axis.
		Double slopeHeightOverRailline = heightOverRailline;
		GaugeExtensionDetails gaugeExtension = projection.GaugeExtension;
		return new TrafoResultFull
		       {
		    	   // Werte aus SOLL-Trassierung
		    	   RefPointLeft = projection.TransformPointFromAxis3D ( -projection.CantBase / 2, 0, true, true ).ToAIPoint(), RefLinePoint = refLinePoint.ToAIPoint(), RefPointRight = projection.TransformPointFromAxis3D ( projection.CantBase / 2, 0, true, true ).ToAIPoint(),
		    	   RefGauge = projection.ReferenceGauge + gaugeExtension.Left + gaugeExtension.Right, RefCant = refCant, PositionRefLine = positionRefLine.ToDirection(), HeightRefLine = heightRefLine.ToDirection(), StationOnChainage = projection.GlobalStation.Value, Station = projection.LocalStation,
		    	   // Werte aus IST-Messung
		    	   PointLeft = railLeft.ToNamedAIPoint ( "_l" ), LinePoint = linePointAtHeight.ToNamedAIPoint ( "_L" ), PointRight = railRight.ToNamedAIPoint ( "_p" ), MeasuredPoint = projection.OriginalPoint.ToNamedAIPointWithValue ( pointName, thickness ),
		    	   // von der IST-Messung unabhängige Ergebnisse
		    	   Gauge = gauge, Cant = cant, RefLateral = refLateral, RefSlopeLateral = refSlopeLateral, Lateral = lateral, SlopeLateral = slopeLateral, DeltaH = Double.NaN,
		    	   CrossDistanceMP = crossDistance, SlopeCrossDistanceMP = slopeCrossDistance, SlopeHeightOverCrossRaillineMP = slopeHeightOverRailline
		       };
	}

	/// <summary>
	/// angle is in radians because it goes to Math.Sin. With a cant base of 1.5 and an angle of
	/// 0.1, LEFT gives about 0.1497 and RIGHT gives -0.1497. Any other side gives the absolute
	/// value, 0.1497.
	/// </summary>
	private static Double ToCant ( this Double angle,
	                               Side        side,
	                               Double      cantBase )
	{
		switch ( side )
		{
			case Side.LEFT: return cantBase * Math.Sin ( angle );
			case Side.RIGHT: return cantBase * Math.Sin ( -angle );
		}
		return Math.Abs ( cantBase * Math.Sin ( angle ) );
	}

	/// <summary>
	/// Moves the centre toward the position reference side by gauge/2 minus that side's extension
	/// minus refGauge/2. With a reference gauge of 1.435 and a left extension of 0.005, a gauge of
	/// 1.445 gives a shift of 0 and a gauge of 1.455 gives 0.01. Only the Z of the point half a
	/// cant base toward the height reference side is returned, through height.
	/// </summary>
	private static Point3D LinePointFromGauge ( Point3D         center,
	                                            Double          gauge,
	                                            ILocalTrackInfo trackInfo,
	                                            Vector3D        crossAxis,
	                                            Side            positionRefLine,
	                                            Side            heightRefLine,
	                                            out Double      height )
	{
		Double referenceGauge = trackInfo.ReferenceGauge;
		Double refGauge = referenceGauge;
		GaugeExtensionDetails gaugeExtension = trackInfo.GaugeExtension;
		Point3D linePoint;
		switch ( positionRefLine )
		{
			case Side.LEFT:
				linePoint = center - ( gauge / 2 - gaugeExtension.Left - refGauge / 2 ) * crossAxis;
				break;
			default:
				linePoint = center + ( gauge / 2 - gaugeExtension.Right - refGauge / 2 ) * crossAxis;
				break;
		}
		Double halfCantBase = trackInfo.CantBase/2;
		Point3D heightPoint;
		switch ( heightRefLine )
		{
			case Side.LEFT:
				heightPoint = linePoint - halfCantBase * crossAxis;
				break;
			default:
				heightPoint = linePoint + halfCantBase * crossAxis;
				break;
		}
		height = heightPoint.Z;
		return linePoint;
	}

	/// <summary>
	/// Plain 3D dot product with no normalisation, so the result is a length only when direction is
	/// a unit vector; the tilted axes above are passed as they come from CoordinateSystem3D.
	/// </summary>
	private static Double SlopeDistanceAlong ( this Point3D from,
	                                           Point3D      to,
	                                           Vector3D     direction )
	{
		Vector3D difference = new Vector3D ( from, to );
		return difference.DotProduct ( direction );
	}

	/// <summary>
	/// Drops Z from both points and normalises the plan direction first. For example, from (0,0) to
	/// (3,4) along (1,0,5) uses the unit vector (1,0) and gives 3, whatever the heights.
	/// </summary>
	private static Double HorizontalDistanceAlong ( this Point3D from,
	                                                Point3D      to,
	                                                Vector3D     direction )
	{
		Vector2D unitDirection = direction.ToVector2D().Normalize();
		Vector2D difference = new Vector2D ( to.X - from.X, to.Y - from.Y );
		return difference.DotProduct ( unitDirection );
	}
	
	/// <summary>
	/// A null coordinate counts as the origin; otherwise all three components must equal 0 exactly,
	/// with no tolerance, so an east value of 1e-12 already returns false.
	/// </summary>
	internal static Boolean IsOrigin ( this Coo3D coordinate )
	{
		switch ( coordinate )
		{
			case null: return true;
			default:
				if ( coordinate.dEast.Equals ( 0 ) && coordinate.dNorth.Equals ( 0 ) )
				{
					return coordinate.dHeight.Equals ( 0 );
				}
				break;
		}
		return false;
	}
}
