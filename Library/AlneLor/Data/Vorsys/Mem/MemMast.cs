/*
 * Holds a mast's survey values entirely in memory. Every overridable property of the base mast is
 * a plain auto-property or a private backing field, so a read returns exactly what was last
 * written. Values arrive through the Init overloads, which either take each value as an argument
 * or copy them from another mast. The shorter overloads forward to the longer ones with defaults
 * filled in, and the copying constructor goes through the copying Init with a null job.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Undo;

namespace AlneLor.Data.Vorsys.Mem
{
    /// <summary>
    /// Has no state beyond its properties and backing fields. Nothing is checked or derived on
    /// assignment, so callers must supply consistent values themselves.
    /// </summary>
    public class MemMast : Mast
    {
        #region VelreRo members

        public override Double Chainage { get; set; }
        public override Double GlobalChainage { get; set; }
        public override Double Lateral { get; set; }
        public override Double Height { get; set; }
        public override Double Cant { get; set; }
        public override BackSight BackSight { get; set; }
        public override Double DeltaLateral { get; set; }
        public override Side ReferenceHeightRef { get; set; }
        public override Double DeltaCant { get; set; }
        public override Double DeltaHeight { get; set; }
        public override Double OrientationAngle { get; set; }

        public override Double DeltaStation { get; set; }
        public override Boolean IsOriCorrectionEnabled { get; set; }

        public override MastType MastType { get; set; }
        public override Tribrach Tribrach { get; set; }
        public override Trolley Trolley { get; set; }
        public override TrolleyOrientation TrolleyOri { get; set; }
        public override TrolleyCalibration TrolleyCalibration { get; set; }
        public override Boolean Deleted { get; set; }
        public override Boolean IsChordEndPoint { get; set; }

        public override Boolean Delete(){throw new NotImplementedException();}
        public override IUndoContainer UndoContainer { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Forwards to the full overload with isChordEndPoint set to false, so a mast initialised
        /// this way is never a chord end point.
        /// </summary>
        public override void Init(Job job, String name, Double chainage, Double globalChainage, Double lateral, Double cant, Double height, Double deltaLateral, Double deltaCant, Double deltaHeight, Double east, Double north, Double elevation, Double oriAngle, Double dStation, Boolean isCorrectionEnabled, MastType mastType, Side referenceHeightRef, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight, AlneLor.Data.Common.ReferenceTrack referenceTrack)
        {
            Init(job, name, chainage, globalChainage, lateral, cant, height, deltaLateral, deltaCant, deltaHeight, east, north, elevation, oriAngle, dStation, isCorrectionEnabled, false, mastType, referenceHeightRef, trolley, tribrach, trolleyOri, trolleyCalib, backSight, referenceTrack);
        }

        /// <summary>
        /// Assigns each argument to its property in one pass and always clears Deleted, so
        /// re-initialising a deleted mast makes it not deleted again. Name, East, North and
        /// Elevation are stored in the private backing fields through their setters.
        /// </summary>
        public override void Init(Job job, string name, Double chainage, Double globalChainage, Double lateral, Double cant, Double height, Double deltaLateral, Double deltaCant, Double deltaHeight, Double east, Double north, Double elevation, Double oriAngle, Double dStation, Boolean isCorrectionEnabled, Boolean isChordEndPoint, MastType mastType, Side referenceHeightRef, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight, AlneLor.Data.Common.ReferenceTrack referenceTrack)
        {
            Name = name;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            Lateral = lateral;
            Cant = cant;
            Height = height;
            DeltaLateral = deltaLateral;
            DeltaHeight = deltaHeight;
            DeltaCant = deltaCant;
            East = east;
            North = north;
            Elevation = elevation;
            OrientationAngle = oriAngle;
            DeltaStation = dStation;
            MastType = mastType;
            TrolleyOri = trolleyOri;
            TrolleyCalibration = trolleyCalib;
            BackSight = backSight;
            Trolley = trolley;
            Tribrach = tribrach;
            Deleted = false;
            IsChordEndPoint = isChordEndPoint;
            IsOriCorrectionEnabled = isCorrectionEnabled;
            ReferenceHeightRef = referenceHeightRef;
        }

        /// <summary>
        /// Forwards with a null reference track.
        /// </summary>
        public override void Init(Job job, Mast mast, TrolleyCalibration trolleyCalib)
        {
            Init(job, mast, trolleyCalib, null);
        }

        public override void Init(Job job, Mast mast, TrolleyCalibration trolleyCalib, AlneLor.Data.Common.ReferenceTrack referenceTrack)
        {
            // GlobalChainage and ReferenceHeightRef are copied from the source mast as well.
            if (job != null) { throw new NotImplementedException(); }
            // Only a null job reaches this point; any other job throws before anything is copied.
            // Values come from the source mast one field at a time, except TrolleyCalibration,
            // which comes from the trolleyCalib argument so the copy can carry a different
            // calibration. Deleted is reset to false rather than copied, and a null mast throws
            // NullReferenceException here.
            Name = mast.Name;
            Chainage = mast.Chainage;
            GlobalChainage = mast.GlobalChainage;
            ReferenceHeightRef = mast.ReferenceHeightRef;
            Lateral = mast.Lateral;
            Cant = mast.Cant;
            Height = mast.Height;
            DeltaLateral = mast.DeltaLateral;
            DeltaHeight = mast.DeltaHeight;
            DeltaCant = mast.DeltaCant;
            East = mast.East;
            North = mast.North;
            Elevation = mast.Elevation;
            OrientationAngle = mast.OrientationAngle;
            DeltaStation = mast.DeltaStation;
            MastType = mast.MastType;
            Trolley = mast.Trolley;
            Tribrach = mast.Tribrach;
            TrolleyOri = mast.TrolleyOri;
            TrolleyCalibration = trolleyCalib;
            BackSight = mast.BackSight;
            Deleted = false;
            IsChordEndPoint = mast.IsChordEndPoint;
            IsOriCorrectionEnabled = mast.IsOriCorrectionEnabled; 
        }

        public override Mast Clone(Job tampingrun) { throw new NotImplementedException(); }

        #endregion

        #region VelreRo2 members
 
        /// <summary>
        /// Backing fields for the VelreRo2 members, which are abstract in the base.
        /// </summary>
        private string _name;
        /// <summary>
        /// Backing storage for Name and the three coordinates. They start as null and 0 until Init
        /// or a setter runs.
        /// </summary>
        private Double _east, _north, _elevation;
        public override string Name { get { return _name; } set { _name = value; } }
	    public override Double East { get { return _east; } set { _east = value; } }
	    public override Double North { get { return _north; } set { _north = value; } }
        public override Double Elevation { get { return _elevation; } set { _elevation = value; } }

        #endregion

        /// <summary>
        /// Leaves every value at its default, so call an Init overload before use.
        /// </summary>
        public MemMast() { }
        /// <summary>
        /// Copies all values from the given mast through Init with a null job, which the copying
        /// Init requires.
        /// </summary>
        public MemMast(Mast deepClone)
        {
           Init(null, deepClone);
        }
    
    }
}
