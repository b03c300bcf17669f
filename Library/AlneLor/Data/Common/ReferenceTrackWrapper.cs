/*
 * Presents a ReferenceTrack backed by a SqliteReferenceTrack, and keeps a shared id-to-track
 * dictionary in step with that track's lifetime. Either Init overload creates a fresh backing
 * track from the stored context and flag, initialises it, and registers the wrapper under its Id.
 * Every property then forwards to that track. Delete or DeleteAll unregister the wrapper, delegate
 * to the track and drop it.
 */
using System;
using System.Collections.Generic;
using AlneLor.Enumerations.Common;
using System.Data.SQLite;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace AlneLor.Data.Common
{
    //Dynamically builder class for reference track. Not saved to database.    
    class ReferenceTrackWrapper : AlneLor.Data.Common.ReferenceTrack, IIdentifiable
    {
        /// <summary>
        /// Null after the short constructor until an Init overload runs, and null again after
        /// Delete or DeleteAll; every member dereferences it, so calls outside that window throw
        /// NullReferenceException.
        /// </summary>
        SqliteReferenceTrack _track;
        /// <summary>
        /// Caller-owned map from track Id to wrapper; Init adds this wrapper and the delete methods
        /// remove it.
        /// </summary>
        Dictionary<int, ReferenceTrack> _tracks;
        DatabaseContext _context;
        bool _flag;
        public ReferenceTrackWrapper(Dictionary<int, ReferenceTrack> tracks, DatabaseContext context, bool flag) : this(null, tracks, context, flag) { }
        /// <summary>
        /// Wraps an existing track without adding it to the dictionary; the context and flag are
        /// kept only for a later Init.
        /// </summary>
        public ReferenceTrackWrapper(SqliteReferenceTrack track, Dictionary<int, ReferenceTrack> tracks, DatabaseContext context, bool flag)
        {
            _track = track;
            _tracks = tracks;
            _flag = flag;
            _context = context;
        }
        public override Alignment Alignment
        {
            get { return this._track.Alignment; }
            set { this._track.Alignment = value; }
        }

        public override SplineTrack ReferenceSplineTrack
        {
            get { return this._track.ReferenceSplineTrack; }
            set { this._track.ReferenceSplineTrack = value; }
        }
        public override RefPointList RefpointList
        {
            get { return this._track.RefpointList; }
            set { this._track.RefpointList = value; }
        }
        public override string AlignmentHash
        {
            get
            {
                return this._track.AlignmentHash;
            }
            set
            {
                this._track.AlignmentHash = value;
            }
        }
        /// <summary>
        /// Read-only, like Id; its value comes wholly from the backing track.
        /// </summary>
        public override bool RecalculationNeeded
        {
            get
            {
                return this._track.RecalculationNeeded;
            }
        }
        public override string Guid
        {
            get
            {
                return _track.Guid;
            }
            set
            {
                _track.Guid = value;
            }
        }
        internal override int SectionIndex
        {
            get { return _track.SectionIndex; }
            set { _track.SectionIndex=value; }
        }
        public override ReferenceTrackType RefTrackType
        {
            get { return _track.RefTrackType; }
            set { _track.RefTrackType=value; }
        }
        public override string Description
        {
            get { return _track.Description; }
            set { _track.Description=value; }
        }
        public override JalneLinTrackType ReferenceSystem
        {
            get { return _track.ReferenceSystem; }
            set { _track.ReferenceSystem=value; }
        }
        public int Id
        {
            get { return _track.Id; }
        }

        public override void Delete()
        {
            if (_tracks.ContainsKey(_track.Id))
                _tracks.Remove(_track.Id);

            // The wrapper is unregistered before this call, while the track can still report its
            // Id.
            _track.Delete();
            // After this the wrapper cannot be reused; any further member call throws
            // NullReferenceException.
            _track = null;
        }

        public override void DeleteAll()
        {
            if (_tracks.ContainsKey(_track.Id))
                _tracks.Remove(_track.Id);

            _track.DeleteAll();
            _track = null;
        }
        /// <summary>
        /// Discards any track given to the constructor, initialises a new one from refTrack with
        /// cloneRefPoints passed through, then registers this wrapper; Dictionary.Add throws
        /// ArgumentException if the new Id is already a key.
        /// </summary>
        public override void Init(ReferenceTrack refTrack, bool cloneRefPoints = true)
        {
            _track = new SqliteReferenceTrack(_context, _flag);
            _track.Init(refTrack, cloneRefPoints);           
            _tracks.Add(_track.Id, this);
        }
        /// <summary>
        /// Same create, initialise, register order as the public overload; description defaults to
        /// empty, referenceSystem to Unknown and createRefT to true, all passed through to the
        /// backing track unchanged.
        /// </summary>
        internal override void Init(Alignment alignment, SplineTrack referenceSplineTrack, RefPointList list, string guid, string description = "", JalneLinTrackType referenceSystem = JalneLinTrackType.Unknown, bool createRefT = true)
        {
            _track = new SqliteReferenceTrack(_context, _flag);
            _track.Init(alignment, referenceSplineTrack, list, guid, description, referenceSystem, createRefT);
            _tracks.Add(_track.Id, this);
        }
    }
}
