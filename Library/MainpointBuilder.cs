/*
 * Builds one list of alignment main points for an alignment. BuildMainpoints picks an overload by
 * runtime type. For a TrackAlignment, points come from the track metadata: each is kept if it lies
 * inside the track's local station range, and its station and enum values are converted. For any
 * other alignment, horizontal, vertical and cant points come from GetMainPoints. Those points have
 * their type fields rewritten in place, and any that should be dropped are marked NONE. The result
 * is then sorted by chainage and has same-type duplicates within 0.001 removed.
 */
using System;
using System.Collections.Generic;
using TortaDex;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Common;
using Brimeto.Rw.JalneLin.Mainpoints;

internal static class MainpointBuilder
{
    internal static List<MainpointElement> BuildMainpoints( IAlignment alignment )
    {
        switch ( alignment )
        {
            // The pattern binds a variable typed as TrackAlignment, so overload resolution picks
            // the metadata-based CollectMainpoints. Without this case every alignment would go
            // through the IAlignment overload.
            case TrackAlignment right:
                return CollectMainpoints( right );
            default:
                return CollectMainpoints( alignment );
        }
    }
    
    private static List<MainpointElement> CollectMainpoints( IAlignment alignment )
    {
        var mainPoints = new List<MainpointElement>();
        // The assignments to typ in the loops below change the point objects held in this list.
        // The later passes rely on seeing those changes.
        var mainPointsList = alignment.GetMainPoints( CCylenixCalc.ALIGNMENT_TYPE.HORIZONTAL );
        foreach ( var mainPoint in mainPointsList )
        {
            // Both types collapse to NW so the later passes only have to look for NW.
            // AA_MIT_RADIUSAENDERUNG is set again only by the HA/NW/HE pattern or by the
            // zero-radius vertical check.
            if ( mainPoint.typ == CTrasse.HAUPTPKTBEZ.AE_OHNE_ACHS ||
                 mainPoint.typ == CTrasse.HAUPTPKTBEZ.AA_MIT_RADIUSAENDERUNG )
                mainPoint.typ = CTrasse.HAUPTPKTBEZ.NW;
            // double.Equals returns true for NaN, unlike ==, so this test catches a point without
            // a station. Marking it NONE keeps it out of the result at the filter further down.
            if ( mainPoint.station.Equals( double.NaN ) )
                mainPoint.typ = CTrasse.HAUPTPKTBEZ.NONE;
        }

        // Treatment of special type HP_TYP_AANE (arbitrary radius curve)
        for ( var i = 0; i < mainPointsList.Count - 2; i++ )
        {
            // The loop bound of Count - 2 keeps i + 2 in range, and lists with fewer than three
            // points are skipped. Example: HA at 100.0000, NW at 100.0004, HE at 100.0008. Each
            // neighbour gap is under 0.001, so HA becomes AA_MIT_RADIUSAENDERUNG and the other two
            // become NONE.
            if ( mainPointsList[ i ].typ == CTrasse.HAUPTPKTBEZ.HA &&
                 mainPointsList[ i + 1 ].typ == CTrasse.HAUPTPKTBEZ.NW &&
                 Math.Abs( mainPointsList[ i + 1 ].station - mainPointsList[ i ].station ) <
                 0.001 &&
                 mainPointsList[ i + 2 ].typ == CTrasse.HAUPTPKTBEZ.HE &&
                 Math.Abs( mainPointsList[ i + 2 ].station - mainPointsList[ i + 1 ].station ) <
                 0.001 )
            {
                mainPointsList[ i ].typ = CTrasse.HAUPTPKTBEZ.AA_MIT_RADIUSAENDERUNG;
                mainPointsList[ i + 1 ].typ = CTrasse.HAUPTPKTBEZ.NONE;
                mainPointsList[ i + 2 ].typ = CTrasse.HAUPTPKTBEZ.NONE;
            }
        }

        // VertAlignRef2Chainage decides whether the vertical elements come from Chainage or Axis.
        // A null choice skips the zero-radius pass.
        var trasse = alignment.VertAlignRef2Chainage ? alignment.Chainage : alignment.Axis;
        if ( trasse is not null )
        {
            foreach ( var height in trasse.H )
            {
                // Only vertical elements with zero radius can promote a horizontal point.
                if ( DoubleValue.IsEqual( height.radius, 0d ) )
                {
                    // The search takes the first horizontal point within 0.001 of the element's
                    // station and stops there. Later points at the same station are not checked.
                    var indexMainPoint = -1;
                    for ( var i = 0; i < mainPointsList.Count; i++ )
                    {
                        if ( Math.Abs( height.station - mainPointsList[ i ].station ) < 0.001 )
                        {
                            indexMainPoint = i;
                            break;
                        }
                    }

                    // Only an NW point is promoted. A point already set to NONE or to another type
                    // at that station is left as it is.
                    if ( indexMainPoint >= 0 && mainPointsList[ indexMainPoint ].typ ==
                         CTrasse.HAUPTPKTBEZ.NW )
                        mainPointsList[ indexMainPoint ].typ = CTrasse.HAUPTPKTBEZ.AA_MIT_RADIUSAENDERUNG;
                }
            }
        }

        foreach ( var mainPoint in mainPointsList )
        {
            // Points marked NONE by the earlier passes are dropped here, so they never reach the
            // sort or the duplicate check.
            if ( mainPoint.typ != CTrasse.HAUPTPKTBEZ.NONE )
            {
                mainPoints.Add( new MainpointElement( mainPoint, CCylenixCalc.ALIGNMENT_TYPE.HORIZONTAL ) );
            }
        }

        mainPointsList = alignment.GetMainPoints( CCylenixCalc.ALIGNMENT_TYPE.VERTICAL );
        foreach ( var mainPoint in mainPointsList )
        {
            // Vertical points of type GF or GT, or with a NaN station, are excluded.
            if ( mainPoint.typ is not (CTrasse.HAUPTPKTBEZ.GF or CTrasse.HAUPTPKTBEZ.GT) && !mainPoint.station.Equals( double.NaN ) )
            {
                mainPoints.Add( new MainpointElement( mainPoint, CCylenixCalc.ALIGNMENT_TYPE.VERTICAL ) );
            }
        }

        mainPointsList = alignment.GetMainPoints( CCylenixCalc.ALIGNMENT_TYPE.CANT );
        foreach ( var mainPoint in mainPointsList )
        {
            // Cant points of type UT or UF, or with a NaN station, are excluded.
            if ( mainPoint.typ is not (CTrasse.HAUPTPKTBEZ.UT or CTrasse.HAUPTPKTBEZ.UF) && !mainPoint.station.Equals( double.NaN ) )
            {
                mainPoints.Add( new MainpointElement( mainPoint, CCylenixCalc.ALIGNMENT_TYPE.CANT ) );
            }
        }

        // Mainpoints are sorted by stationing
        mainPoints.Sort( new MainpointChainageComparer() );

        // This quadratic pass keeps the first point after sorting and marks every later point of
        // the same type as NONE. A later point counts when its chainage is within 0.001, or when
        // the difference is NaN, because the >= test is negated. Example: NW at 50.0000 and NW at
        // 50.0005 leave only the first. Points of different types at the same chainage are all
        // kept.
        for ( var i = 0; i < mainPoints.Count - 1; i++ )
        {
            for ( var j = i + 1; j < mainPoints.Count; j++ )
            {
                if ( !( Math.Abs( mainPoints[ j ].Chainage - mainPoints[ i ].Chainage ) >= 0.001 ) &&
                     mainPoints[ j ].MainpointType == mainPoints[ i ].MainpointType )
                    mainPoints[ j ].MainpointType = MainpointType.NONE;
            }
        }

        // remove all marked mainpoints from the list
        mainPoints.RemoveAll( a => a.MainpointType == MainpointType.NONE );

        // GRADENDE is renamed only after duplicate removal. So a GRADENDE and an NWoA at the same
        // chainage are not merged.
        foreach ( var elem in mainPoints )
        {
            if ( elem.MainpointType == MainpointType.GRADENDE )
                elem.MainpointType = MainpointType.NWoA;
        }

        return mainPoints;
    }
    
    /// <summary>
    /// Builds the list from the track's own metadata instead of GetMainPoints. No sorting or
    /// duplicate removal is done here, so the order follows mdata.MainPoints.
    /// </summary>
    private static List<MainpointElement> CollectMainpoints( TrackAlignment piTracksBSpline )
    {
        var btrack = piTracksBSpline.Track;
        var mdata = btrack.Metadata;
        var mainPoints = new List<MainpointElement>();

        foreach ( var dataPoint in mdata.MainPoints )
        {
            var localStation = dataPoint.LocalChainage;

            // Points outside the track's local begin and end stations are skipped. Both bounds are
            // inclusive.
            if ( localStation < btrack.LocalBeginStation || localStation > btrack.LocalEndStation )
                continue;

            // An exception from station conversion or enum mapping drops only that one point; the
            // loop goes on with the next. CommonIB2MainPointClass throws for an unmapped class, so
            // such points are lost here.
            try
            {
                // investigate only valid main points
                var internalStation =
                    btrack.ConvertLocalToInternalStation( localStation );

                var mainType = CommonIB2MainPointType( dataPoint.Type );
                var mainClass = CommonIB2MainPointClass( dataPoint.Class );
                var item = new MainpointElement( internalStation, localStation, mainType, mainClass );
                mainPoints.Add( item );
            }
            catch ( Exception )
            {
                // swallow
            }
        }

        return mainPoints;
    }

    /// <summary>
    /// Maps each listed track main point type to its MainpointType counterpart. Any value not
    /// listed is cast by its underlying number, so it keeps its numeric value without being
    /// checked.
    /// </summary>
    private static MainpointType CommonIB2MainPointType( TrackMainPointType commonATS )
    {
        switch ( commonATS )
        {
            case TrackMainPointType.AX_END:
                return MainpointType.ACHSENDE;
            case TrackMainPointType.AX_START:
                return MainpointType.ACHSBEGINN;
            case TrackMainPointType.GR_END:
                return MainpointType.GRADENDE;
            case TrackMainPointType.GR_START:
                return MainpointType.GRADBEGINN;
            case TrackMainPointType.CANT_END:
                return MainpointType.UEENDE;
            case TrackMainPointType.CANT_START:
                return MainpointType.UEBEGINN;
            case TrackMainPointType.UNKNOWN:
                return MainpointType.UNBEKANNT;
            case TrackMainPointType.BA:
                return MainpointType.BA;
            case TrackMainPointType.BE:
                return MainpointType.BE;
            case TrackMainPointType.KS:
                return MainpointType.KS;
            case TrackMainPointType.AE:
                return MainpointType.AE;
            case TrackMainPointType.AA:
                return MainpointType.AA;
            case TrackMainPointType.ANBINDUNG:
                return MainpointType.Schere;
            case TrackMainPointType.NW:
                return MainpointType.NW;
            case TrackMainPointType.UA:
                return MainpointType.UA;
            case TrackMainPointType.UA_B_Anf:
                return MainpointType.UAB;
            case TrackMainPointType.UA_SCH_Anf:
                return MainpointType.UAS;
            case TrackMainPointType.UA_S_Parab_Anf:
                return MainpointType.UAs;
            case TrackMainPointType.UA_S_Klt_Anf:
                return MainpointType.UAbs;
            case TrackMainPointType.UA_CP_Anf:
                return MainpointType.UAcp;
            case TrackMainPointType.UA_NUA_Anf:
                return MainpointType.UAss;
            case TrackMainPointType.UA_WC_Anf:
                return MainpointType.UAwc;
            case TrackMainPointType.UA_WB_Anf:
                return MainpointType.UAwb;
            case TrackMainPointType.RA:
                return MainpointType.RA;
            case TrackMainPointType.RA_B_Anf:
                return MainpointType.RAB;
            case TrackMainPointType.RA_S_Sin_Anf:
                return MainpointType.RAsins;
            case TrackMainPointType.RA_S_Cos_ANF:
                return MainpointType.RAcoss;
            case TrackMainPointType.RA_S_Parab_Anf:
                return MainpointType.RAs;
            case TrackMainPointType.RA_S_Klt_Anf:
                return MainpointType.RAbs;
            case TrackMainPointType.RA_NUA_Anf:
                return MainpointType.RAss;
            case TrackMainPointType.RA_WB_Anf:
                return MainpointType.RAwb;
            case TrackMainPointType.UE:
                return MainpointType.UE;
            case TrackMainPointType.UE_B_End:
                return MainpointType.UEB;
            case TrackMainPointType.UE_SCH_End:
                return MainpointType.UES;
            case TrackMainPointType.UE_S_Parab_End:
                return MainpointType.UEs;
            case TrackMainPointType.UE_S_Klt_End:
                return MainpointType.UEbs;
            case TrackMainPointType.UE_CP_End:
                return MainpointType.UEcp;
            case TrackMainPointType.UE_NUA_End:
                return MainpointType.UEss;
            case TrackMainPointType.UE_WC_End:
                return MainpointType.UEwc;
            case TrackMainPointType.UE_WB_End:
                return MainpointType.UEwb;
            case TrackMainPointType.RE:
                return MainpointType.RE;
            case TrackMainPointType.RE_B_End:
                return MainpointType.REB;
            case TrackMainPointType.RE_S_Sin_End:
                return MainpointType.REsins;
            case TrackMainPointType.RE_S_Cos_End:
                return MainpointType.REcoss;
            case TrackMainPointType.RE_S_Parab_End:
                return MainpointType.REs;
            case TrackMainPointType.RE_S_Klt_End:
                return MainpointType.REbs;
            case TrackMainPointType.RE_NUA_End:
                return MainpointType.REss;
            case TrackMainPointType.RE_WB_End:
                return MainpointType.REwb;
            default:
                return (MainpointType)commonATS;
        }
    }

    // ReSharper disable once InconsistentNaming
    private static MainpointClass
        CommonIB2MainPointClass( TrackMainPointClass
            commonATSClass )
    {
        // Only the three listed classes are mapped. Any other value throws
        // ArgumentOutOfRangeException, which the caller in the track overload catches.
        switch ( commonATSClass )
        {
            case TrackMainPointClass.Horizontal:
                return MainpointClass.Horizontal;
            case TrackMainPointClass.Vertical:
                return MainpointClass.Vertical;
            case TrackMainPointClass.Cant:
                return MainpointClass.Cant;
            default:
                throw new ArgumentOutOfRangeException( nameof( commonATSClass ) );
        }
    }
}
