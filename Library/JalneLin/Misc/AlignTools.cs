/*
 * Classifies alignment element types and rebuilds a BSplineTrack's interval line from updated
 * reference rail data. CreateWithUpdatedReferenceRails maps each entry's local station onto the
 * original track to get a parametric spline location between 0 and 1. It pads that list so it
 * covers the start, and both ends when only one entry maps, then builds a LocalBSplineTrack that
 * rebuilds from this rail info. The result reuses the original chainage line, and its metadata has
 * the alignment files entry re-tagged with the Alignment track type.
 */
using TortaDex;
using JalneLin.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Track.Metadata.Generic;
using Brimeto.Rw.Core.Track.Metadata.Generic.AlignmentFiles;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;


namespace JalneLin.Misc
{
  public static class AlignTools
  {
    /// <summary>
    /// Any transition curve type or a plain CurveArc counts as a curve; every other element type
    /// yields false.
    /// </summary>
    public static bool ElemTypeIsCurve(AlignmentElement type) =>
          ElemTypeIsTransitionCurve(type) || type == AlignmentElement.CurveArc;

    public static bool ElemTypeIsTransitionCurve(AlignmentElement type)
    {
      // Both the arc and the transition variant of each of the four curve families count as
      // transition curves.
      switch (type)
      {
        case AlignmentElement.BlossomCurve:
        case AlignmentElement.BloTransition:
        case AlignmentElement.ClothoidArc:
        case AlignmentElement.CloTransition:
        case AlignmentElement.CosineArc:
        case AlignmentElement.CosTransition:
        case AlignmentElement.SineArc:
        case AlignmentElement.SinTransition:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The output list keeps input order, and entries whose station cannot be evaluated are
    /// dropped. A null or empty list throws ArgumentNullException, even when it is merely empty.
    /// </summary>
    public static BSplineTrack CreateWithUpdatedReferenceRails(BSplineTrack trackOrg, IList<IAlignmentReferenceRailData> updatedReferenceRails)
    {
      if (updatedReferenceRails == null || updatedReferenceRails.Count == 0)
        throw new ArgumentNullException(nameof(updatedReferenceRails));

      // Create LocalReferenceRailInfo objects from updated AlignmentReferenceRailData objects
      // These have a ParametricSplineLocation between 0 and 1
      var localReferenceRailData = new List<LocalReferenceRailInfo>(updatedReferenceRails.Count);
      // Overwritten by every unmapped entry but read only while nothing is mapped yet, so it holds
      // the last unmapped entry before the first mapped one.
      IAlignmentReferenceRailData prev = null;
      foreach (var r in updatedReferenceRails)
      {
        if (!trackOrg.TryEvaluateAtLocalStation(r.LocalStation, out ITrackInfo trackInfo))
          prev = r;  // Cannot map reference rail info to a spline location
        else
        {
          // Example: A cannot be mapped and B maps to 0.2 with different rails. A 0.0 entry with
          // A's rails goes in before B, so A's rails cover the spline start. With equal rails, no
          // extra entry is added.
          var localTrackInfo = (ILocalTrackInfo)trackInfo;
          // If there's an unmapped entry before the first mapped one, past the BOC (Beginning Of Chainageline)?
          if (prev != null && localReferenceRailData.Count == 0 && localTrackInfo.ParametricSplineLocation > 0.0)
          {
            // Then insert a local reference rail element at ParametricSplineLocation = 0
            if (prev.HeightReferenceRail != r.HeightReferenceRail || prev.PositionReferenceRail != r.PositionReferenceRail)
              localReferenceRailData.Add(new LocalReferenceRailInfo(0.0, prev.HeightReferenceRail, prev.PositionReferenceRail));
          }
          // If exactly one entry maps, say at 0.3, a copy at 1.0 is appended. An entry at 1.0 gets
          // a copy at 0.0 inserted instead, so the list spans both ends. If none map, the list
          // reaches LocalBSplineTrack empty.
          localReferenceRailData.Add(new LocalReferenceRailInfo(localTrackInfo.ParametricSplineLocation, r.HeightReferenceRail, r.PositionReferenceRail));
        }
      }

      // One entry only?
      if (localReferenceRailData.Count == 1)
      {
        // Then create two end points
        var info = localReferenceRailData[0];
        // Use values from the single entry
        if (info.ParametricLocation < 1.0)
          localReferenceRailData.Add(new LocalReferenceRailInfo(1.0, info.HeightReferenceRail, info.PositionReferenceRail));
        else
          localReferenceRailData.Insert(0, new LocalReferenceRailInfo(0.0, info.HeightReferenceRail, info.PositionReferenceRail));
      }

      // Create a new Intervalline with the updated local reference rail info
      var updTrack = new LocalBSplineTrack(trackOrg.LocalTrack, localReferenceRailData, ReferenceRailCalculationMode.RebuildFromRailInfo);

      // Null metadata passes through as null.
      var metadataJalneLin = UpdateMetadataTrackType(trackOrg.Metadata, DesignTrackType.Alignment);

      return new BSplineTrack(updTrack, trackOrg.ChainageLine, metadataJalneLin);  // Create a new BSplineTrack containing the new Intervalline
    }


    //
    // Privates
    //

    private static TrackMetadata UpdateMetadataTrackType(TrackMetadata metadata, DesignTrackType newTrackType)
    {
      if (metadata == null)
        return null;
      // OfType silently drops chainage and interval items that do not derive from the listed base
      // classes.
      var chainageItems = metadata.ChainageItems.OfType<ChainageMetadataItemBase>().ToList();
      var intervalItems = metadata.IntervalItems.OfType<IntervalMetadataItemBase>().ToList();
      var genericItems = metadata.GenericItems.ToList();
      // Only the first AlignmentFilesMetadata found is replaced. The other generic items keep
      // their order and references.
      var alignIndx = genericItems.FindIndex(x => x is AlignmentFilesMetadata);
      if (alignIndx >= 0)
      {
        AlignmentFilesMetadata alFiles = (AlignmentFilesMetadata)genericItems[alignIndx];
        genericItems[alignIndx] = (GenericMetadata)alFiles.CloneWithNewTrackType(newTrackType);
      }
      return new TrackMetadata(chainageItems, intervalItems, genericMetadataItems: genericItems);
    }


  }


}
