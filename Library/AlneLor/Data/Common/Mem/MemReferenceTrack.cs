/*
 * Holds a reference track's links and descriptive values in fields: alignment, reference spline
 * track, reference point list, hash, guid, description, reference system, section index and track
 * type. Init either copies these from another ReferenceTrack or takes them one by one. In both
 * cases the track type is derived from the visible flag rather than copied. Delete drops only the
 * links and clears the hash, keeping guid, description and type, and DeleteAll does the same.
 * RecalculationNeeded is always false.
 */
using System;

namespace AlneLor.Data.Common.Mem
{
    public class MemReferenceTrack : ReferenceTrack
    {
        private Common.Alignment alignm = null;
        private Common.SplineTrack refTrack = null;
        private string alignmentHash = null;
        private Common.RefPointList refList = null;
        private string guid = null;
        private string description = null;
        private JalneLinTrackType referenceSystem;
        private int position = 0;
        private Enumerations.Common.ReferenceTrackType refTrackType;

        public MemReferenceTrack()
        { }

        /// <summary>
        /// This relies on Init's default visible = true, so a copy of a HiddenReference track
        /// becomes a Reference track.
        /// </summary>
        public MemReferenceTrack(ReferenceTrack reference)
        {
            this.Init(reference);
        }

        public override Alignment Alignment
        {
            get
            {
                return this.alignm;
            }
            set
            {
                this.alignm = value;
            }
        }

        public override SplineTrack ReferenceSplineTrack
        {
            get
            {
                return this.refTrack;
            }
            set
            {
                this.refTrack = value;
            }
        }

        public override string AlignmentHash
        {
            get
            {
                return this.alignmentHash;
            }
            set
            {
                this.alignmentHash = value;
            }
        }

        public override RefPointList RefpointList
        {
            get
            {
                return this.refList;
            }
            set
            {
                this.refList = value;
            }
        }

        public override string Guid
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }

        public override string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public override JalneLinTrackType ReferenceSystem
        {
            get
            {
                return this.referenceSystem;
            }
            set
            {
                this.referenceSystem = value;
            }
        }

        /// <summary>
        /// The value is stored in the field named position. Both Init overloads write it.
        /// </summary>
        internal override int SectionIndex
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        public override Enumerations.Common.ReferenceTrackType RefTrackType
        {
            get
            {
                return this.refTrackType;
            }
            set
            {
                this.refTrackType = value;
            }
        }

        public override bool RecalculationNeeded
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The spline track and the reference point list are assigned by reference. This object and
        /// the source therefore share the same SplineTrack and RefPointList instances, and edits
        /// made through either one show in both. For example, a source whose RefTrackType is
        /// HiddenReference, passed with visible true, yields Reference here.
        /// </summary>
        public override void Init(ReferenceTrack referenceTrack, bool visible = true)
        {
            this.Alignment = referenceTrack.Alignment;
            this.ReferenceSplineTrack = referenceTrack.ReferenceSplineTrack;
            this.AlignmentHash = referenceTrack.AlignmentHash;
            this.SectionIndex = referenceTrack.SectionIndex;
            this.ReferenceSystem = referenceTrack.ReferenceSystem;
            this.Description = referenceTrack.Description;
            this.RefTrackType = visible ? Enumerations.Common.ReferenceTrackType.Reference : Enumerations.Common.ReferenceTrackType.HiddenReference;
            this.Guid = referenceTrack.Guid;
            this.RefpointList = referenceTrack.RefpointList;
        }

        /// <summary>
        /// SectionIndex is set to 0 and AlignmentHash to an empty string whatever they held before,
        /// so a reused instance loses its earlier index and hash.
        /// </summary>
        internal override void Init(Alignment alignment, SplineTrack splineTrack, RefPointList refPointList, string guid, string description = "", JalneLinTrackType type = JalneLinTrackType.Unknown, bool visible = true)
        {
            this.Alignment = alignment;
            this.ReferenceSplineTrack = splineTrack;
            this.RefpointList = refPointList;
            this.SectionIndex = 0;
            this.RefTrackType = visible ? Enumerations.Common.ReferenceTrackType.Reference : Enumerations.Common.ReferenceTrackType.HiddenReference;
            this.ReferenceSystem = type;
            this.Description = description;
            this.Guid = guid;
            this.AlignmentHash = "";
        }

        /// <summary>
        /// Guid, Description, ReferenceSystem, SectionIndex and RefTrackType are kept, so a deleted
        /// track can still be identified afterwards.
        /// </summary>
        public override void Delete()
        {
            this.Alignment = null;
            this.ReferenceSplineTrack = null;
            this.RefpointList = null; 
            this.AlignmentHash = "";
        }

        public override void DeleteAll()
        {
            this.Delete();
        }

    }
}
