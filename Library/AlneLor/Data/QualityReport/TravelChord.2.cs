using System.Collections.Generic;
using System.Data.SQLite;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a travel chord that can contain multiple travel chord samples (<see cref="TravelChordRecord"/>)
    /// which are base on travel chord measurements with a predefined number of chords, e.g. short chord, long chord,...
    /// </summary>
    public abstract class TravelChord : ISgCoordinateProvider, IReferenceTrackProvider
    {
        #region Public methods

        /// <summary>
        /// Initializes this <see cref="TravelChord"/>.
        /// </summary>
        /// <param name="name">Name</param>
        public abstract void Init(string name);


        /// <summary>
        /// Initializes this <see cref="TravelChord"/>.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="shortHorChordLength">Lenght of the horizontal short chord (in m)</param>
        /// <param name="longHorChordLength">Lenght of the horizontal long chord (in m)</param>
        /// <param name="twistRangeLength">Distance that is used to decide whether two consecutive travelchords records belong to the same twist range or not (in m); a value of 0.0 deactivates the distance condition</param>
        /// <param name="twist2RangeLength">Length of the twist_2 range (in m)</param>
        /// <param name="gaugeVariationBase">Length of the gauge variation base (in m)</param>
        public abstract void Init(string name, double shortHorChordLength, double longHorChordLength,
            double twistRangeLength, double twist2RangeLength, double gaugeVariationBase);

        /// <summary>
        /// Deletes this <see cref="TravelChord"/>.
        /// </summary>        
        public abstract void Delete();

        /// <summary>
        /// Clears the list of <see cref="TravelChordRecord"/> of this <see cref="TravelChord"/>.
        /// Note: The instances of <see cref="TravelChordRecord"/> are removed from the list but
        /// not deleted from the database.
        /// </summary>
        public abstract void ClearRecords();

        /// <summary>
        /// Initializes this <see cref="TravelChord"/> by a passed <see cref="TravelChord"/>.
        /// </summary>
        /// <param name="tcTrack">Travelchord to be copied from.</param>
        public void Init(TravelChord tcTrack)
        {
            // Copying goes through the abstract six-argument Init, so a derived class sees a copy
            // exactly like a fresh initialisation with these values. Only the name, the two
            // horizontal chord lengths, the twist range lengths and the gauge variation base are
            // taken over. ReferenceTrack, RefpointList, Spline and the TravelChordRecords list are
            // not passed, so they keep whatever the target already holds. Records have to be
            // copied one by one through TravelChordRecord.Init(parent, record). The source is read
            // before anything is written, so passing this instance as its own source hands Init
            // its current values unchanged. A null source throws NullReferenceException on the
            // first property read, before the target is touched. A TwistRangeLength of 0.0 is
            // copied as is and keeps the distance condition switched off in the copy as well.
            Init(tcTrack.Name, tcTrack.ShortHorChordLength, tcTrack.LongHorChordLength, tcTrack.TwistRangeLength,
                tcTrack.Twist2RangeLength, tcTrack.GaugeVariationBase);
        }


        #endregion


        #region Public properties

        /// <summary>
        /// Gets/sets the name.
        /// </summary>
        public abstract string Name { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="ReferenceTrack"/> this <see cref="TravelChord"/> belongs to.
        /// </summary>
        public abstract ReferenceTrack ReferenceTrack { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="RefPointList"/> this <see cref="TravelChord"/> belongs to.
        /// </summary>
        public abstract RefPointList RefpointList { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="SplineTrack"/> this <see cref="TravelChord"/> belongs to.
        /// </summary>
        public abstract SplineTrack Spline { get; set; }


        /// <summary>
        /// Gets/sets the length of the horizontal short chord (in m, if applicable).
        /// </summary>
        public abstract double ShortHorChordLength { get; set; }


        /// <summary>
        /// Gets/sets the length of the horizontal long chord (in m, if applicable).
        /// </summary>
        public abstract double LongHorChordLength { get; set; }


        /// <summary>
        /// Gets/sets the distance that is used to decide whether two consecutive travelchords records belong to the same twist range or not
        /// (in m; if applicable); a value of 0.0 deactivates the distance condition.
        /// </summary>
        public abstract double TwistRangeLength { get; set; }


        /// <summary>
        /// Gets/sets the length of the twist_2 range (in m, if applicable).
        /// </summary>
        public abstract double Twist2RangeLength { get; set; }


        /// <summary>
        /// Gets/sets the lenght of the gauge variation base (in m, if applicable).
        /// </summary>
        public abstract double GaugeVariationBase { get; set; }


        /// <summary>
        /// Gets the list of <see cref="TravelChordRecordSpline"/> of this <see cref="TravelChord"/>.
        /// </summary>
        public abstract List<TravelChordRecordSpline> TravelChordRecords { get; }

        #endregion
    }
}
