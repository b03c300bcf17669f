/*
 * Copies ReferenceTrack objects, with their alignments, spline tracks and reference points, into
 * the target data factory held by the base class. ImportReferenceTracks imports a whole list
 * inside one GroupUpdate, each with force set. Spline tracks are matched by a hash of their
 * content. Without force, a source track this instance has seen before reuses its earlier copy.
 */
#pragma warning disable IDE1006 // Naming Styles

using AlneLor.BralaTia;
using AlneLor.Data.Common.Misc;
using AlneLor.Data.Helper;
using AlneLor.Undo;
using System.Collections.Generic;

namespace AlneLor.Data.Common.Import
{
   public class ImportReferenceTrackDataFactory : ImportAlignmentDataFactory
   {

      /// <summary>
      /// Records every source and copy pair made by ImportSplineTrack, forced ones included.
      /// </summary>
      private TupelList<SplineTrack> m_SplineTrackTupels;
      /// <summary>
      /// Keyed by content hash; holds the first copy made for each hash and lives as long as this
      /// factory instance.
      /// </summary>
      private Dictionary<string, SplineTrack> m_ExistingTracks = new Dictionary<string, SplineTrack>();
      public ImportReferenceTrackDataFactory(DataFactory toDataFactory) : base(toDataFactory)
      {
         m_SplineTrackTupels = new TupelList<SplineTrack>();
      }

      public bool ImportReferenceTracks(List<ReferenceTrack> referenceTrackList)
      {
         bool returnValue = true;
         using (new GroupUpdate(m_ToDataFactory))
         {
            foreach (ReferenceTrack refTrack in referenceTrackList)
            {
               ImportReferenceTrack(refTrack, true);
            }
         }
         return returnValue;
      }

      public ReferenceTrack ImportReferenceTrack(ReferenceTrack referenceTrack, bool force)
      {
         ReferenceTrack importReferenceTrack = null;
         if (referenceTrack != null)
         {
            // The copy is created even when the source has neither an alignment nor a spline
            // track; Init then gets nulls.
            importReferenceTrack = m_ToDataFactory.GeoData.CreateReferenceTrack();

            Alignment importAlignment = null;
            SplineTrack importSplineTrack = null;
            RefPointList importRefPointList = null;

            if (referenceTrack.Alignment != null)
            {
               importAlignment = ImportAlignment(referenceTrack.Alignment, force);
            }
            if (referenceTrack.ReferenceSplineTrack != null)
            {
               importSplineTrack = ImportSplineTrack(referenceTrack.ReferenceSplineTrack, force);

               // Ref points are imported only when a spline track is present. Their result is
               // passed to Init.
               if (referenceTrack.RefpointList != null)
               {
                  importRefPointList = ImportRefPoints(referenceTrack.RefpointList, force);
               }

            }

            // Guid, description and reference system are taken over unchanged from the source.
            importReferenceTrack.Init(importAlignment, importSplineTrack, importRefPointList, referenceTrack.Guid, referenceTrack.Description, referenceTrack.ReferenceSystem, true);
         }

         return importReferenceTrack;

      }

      private string TrackHash(SplineTrack track)
      {
         return Hasher.ByteArrayToString(Hasher.CalcHash(track));
      }

      public SplineTrack ImportSplineTrack(SplineTrack fromSplineTrack, bool force)
      {
         SplineTrack toSplineTrack = null;
         if (fromSplineTrack != null)
         {
            SplineTrack existingSplineTrack = null;
            string hash = TrackHash(fromSplineTrack);
            if (m_ExistingTracks.ContainsKey(hash))
            {
               existingSplineTrack = m_ExistingTracks[hash];
            }

            // Example: importing the same track twice with force false creates one copy and
            // returns it both times; with force true each call creates a new copy.
            if (!force && existingSplineTrack != null)
            {
               toSplineTrack = existingSplineTrack;
            }
            else
            {
               toSplineTrack = m_ToDataFactory.GeoData.CreateSplineTrack();

               toSplineTrack.Init(AlignmentName.GetUniqueSplineTrackName(fromSplineTrack.Name, m_ToDataFactory, false), fromSplineTrack);

               m_SplineTrackTupels.Add(fromSplineTrack, toSplineTrack);

               // Only the first copy for a hash is stored, so later forced copies never replace it
               // as the one reused.
               if (existingSplineTrack == null)
               {
                  m_ExistingTracks.Add(hash, toSplineTrack);
               }
            }
         }


         return toSplineTrack;
      }

   }
}
