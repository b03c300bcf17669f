/*
 * Abstract reference track backed either by an Alignment or by a SplineTrack, with a reference
 * point list, a hash, a guid, a type, a description and a reference system. HasTrack,
 * ContainsErrors, GetTrack and Name all check Alignment first and fall back to
 * ReferenceSplineTrack only when Alignment is null. The two public value-based Init overloads each
 * pass one of the two to the internal Init and null for the other.
 */
using System;
using AlneLor.Enumerations.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.Common
{
    public abstract class ReferenceTrack : IRefPointListProvider
    {
        /// <summary>
        /// True when the alignment is complete or when a spline track is set.
        /// </summary>
        public bool HasTrack {
            get { return (Alignment != null && Alignment.AlignmentComplete) || ReferenceSplineTrack != null; }
        }


        /// <summary>
        /// Without an alignment, this reports errors exactly when no spline track is set; with an
        /// alignment, it defers to the alignment's own check for the given track type.
        /// </summary>
        public bool ContainsErrors (JalneLinTrackType trackType)
            { return Alignment == null ? ReferenceSplineTrack == null : Alignment.AlignmentContainsErrors(trackType); }

        /// <summary>
        /// With an alignment, its spline is returned only while RecalculationNeeded is false and
        /// null otherwise; without an alignment, the spline track itself is returned.
        /// </summary>
        public SplineTrack GetTrack() { return Alignment == null ? ReferenceSplineTrack : (RecalculationNeeded == false ? Alignment.Spline : null); }


        public abstract void Init(ReferenceTrack referenceTrack, bool visible = true);

        public void Init(Alignment alignment, JalneLinTrackType referenceSystem)
            { Init(alignment, null, null, "", "", referenceSystem, true); }

        public void Init(SplineTrack referenceSplineTrack, JalneLinTrackType referenceSystem, bool visible = true)
            { Init(null, referenceSplineTrack, null, "", "", referenceSystem, visible); }

        internal abstract void Init(Alignment alignment, SplineTrack spline, RefPointList refpointList, string alignmentHash,
                                                 string guid = "", JalneLinTrackType referenceSystem = JalneLinTrackType.Unknown, bool visible = true);

        public abstract void Delete();
        public abstract void DeleteAll();

        public string Name { 
            get {    
                Alignment trackAlignment = Alignment;
                if (trackAlignment != null)
                    { return trackAlignment.Name; }
                else if (ReferenceSplineTrack != null)
                    { return ReferenceSplineTrack.Name; }
                return "";
            } set {
                Alignment trackAlignment = Alignment;
                if (trackAlignment != null)
                    { Alignment.Name = value; }
                else if (ReferenceSplineTrack != null)
                    { ReferenceSplineTrack.Name = value; }
            }
        }

        public abstract Alignment Alignment { get; set; }
        public abstract SplineTrack ReferenceSplineTrack { get; set; }
        public abstract RefPointList RefpointList { get; set; }
        public abstract string AlignmentHash { get; set; }
        public abstract bool RecalculationNeeded { get; }
        public abstract string Guid { get; set; }
        public abstract ReferenceTrackType RefTrackType { get; set; }
        public abstract string Description { get; set; }
        public abstract JalneLinTrackType ReferenceSystem { get; set; }
		internal abstract int SectionIndex { get; set; }
	}
}
