using System.Collections.Generic;
using System.Data.SQLite;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a travel chord spline that can contain multiple travel chord spline samples (<see cref="TravelChordRecordSpline"/>)
    /// which are base on travel chord measurements with a predefined number of chords, e.g. short chord, long chord,...
    /// </summary>
    public abstract class TravelChordSpline : IReferenceTrackProvider
    {
        #region Public methods

        /// <summary>
        /// Initializes this <see cref="TravelChordSpline"/>.
        /// </summary>
        /// <param name="name">Name</param>
        public abstract void Init(string name);
   

        /// <summary>
        /// Initializes this <see cref="TravelChordSpline"/> with the same chord lengths and ratios
        /// for the horizontal and the vertical chords.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="shortChordLength">Lenght of the short chord (in m, if applicable)</param>
        /// <param name="longChordLength">Lenght of the long chord (in m, if applicable)</param>
        /// <param name="shortChordRatio">Ratio for the short chord</param>
        /// <param name="shortChordRatio2">Ratio 2 for the short chord</param>
        /// <param name="longChordRatio">Ratio for the long chord</param>
        /// <param name="longChordRatio2">Ratio 2 for the long chord</param>
        /// <param name="twistRangeLength">Distance that is used to decide whether two consecutive travelchords records belong to the same twist range or not (in m); a value of 0.0 deactivates the distance condition</param>
        /// <param name="twist2RangeLength">Length of the twist_2 range (in m, if applicable)</param>
        /// <param name="gaugeVariationBase">Length of the gauge variation base (in m, if applicable)</param>
        public void Init(string name, double shortChordLength, double longChordLength,
            double shortChordRatio, double shortChordRatio2, double longChordRatio, double longChordRatio2,
            double twistRangeLength,  double twist2RangeLength, double gaugeVariationBase)
        {
            // This overload forwards the same short and long lengths and the same four ratios into
            // both the horizontal and the vertical parameter sets. After this call
            // ShortVertChordLength always equals ShortHorChordLength, and the same holds for every
            // other hor/vert pair. For example, lengths of 10 and 20 with ratios 1, 2, 3 and 4 set
            // ShortHorChordLength and ShortVertChordLength both to 10, and LongHorChordLength and
            // LongVertChordLength both to 20. Callers who need different vertical chords have to
            // use the sixteen-argument Init. The ratio order inside each set is short, short2,
            // long, long2, which matches the abstract signature and not the order the properties
            // are declared in.
            Init(name, shortChordLength, longChordLength, shortChordRatio, shortChordRatio2,
                longChordRatio, longChordRatio2,
                shortChordLength, longChordLength, shortChordRatio, shortChordRatio2,
                longChordRatio, longChordRatio2,
                twistRangeLength, twist2RangeLength, gaugeVariationBase);
        }


        /// <summary>
        /// Initializes this <see cref="TravelChordSpline"/>.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="shortHorChordLength">Lenght of the horizontal short chord (in m)</param>
        /// <param name="longHorChordLength">Lenght of the horizontal long chord (in m)</param>
        /// <param name="shortHorChordRatio">Ratio for the horizontal short chord</param>
        /// <param name="shortHorChordRatio2">Ratio 2 for the horizontal short chord</param>
        /// <param name="longHorChordRatio">Ratio for the horizontal long chord</param>
        /// <param name="longHorChordRatio2">Ratio 2 for the horizontal long chord</param>
        /// <param name="shortVertChordLength">Lenght of the vertical short chord (in m)</param>
        /// <param name="longVertChordLength">Lenght of the vertical long chord (in m)</param>
        /// <param name="shortVertChordRatio">Ratio for the vertical short chord</param>
        /// <param name="shortVertChordRatio2">Ratio 2 for the vertical short chord</param>
        /// <param name="longVertChordRatio">Ratio for the vertical long chord</param>
        /// <param name="longVertChordRatio2">Ratio 2 for the vertical long chord</param>
        /// <param name="twistRangeLength">Distance that is used to decide whether two consecutive travelchords records belong to the same twist range or not (in m); a value of 0.0 deactivates the distance condition</param>
        /// <param name="twist2RangeLength">Length of the twist_2 range (in m)</param>
        /// <param name="gaugeVariationBase">Length of the gauge variation base (in m)</param>
        public abstract void Init(string name, double shortHorChordLength, double longHorChordLength,
        double shortHorChordRatio, double shortHorChordRatio2, double longHorChordRatio, double longHorChordRatio2,
        double shortVertChordLength, double longVertChordLength,
        double shortVertChordRatio, double shortVertChordRatio2, double longVertChordRatio, double longVertChordRatio2,
        double twistRangeLength, double twist2RangeLength, double gaugeVariationBase);


        /// <summary>
        /// Initializes this <see cref="TravelChordSpline"/> by a passed <see cref="TravelChordSpline"/>.
        /// </summary>
        /// <param name="tcSpline">Travelchord to be copied from.</param>
        public void Init(TravelChordSpline tcSpline)
        {
            // All sixteen configuration values are copied, with the vertical set separate from the
            // horizontal one, so a source with different hor and vert chords keeps that
            // difference. ReferenceTrack, RefpointList, Spline and the record list are not copied.
            // Records have to be copied one by one through TravelChordRecordSpline.Init(parent,
            // record). A null source throws NullReferenceException before any value is assigned.
            Init(tcSpline.Name, tcSpline.ShortHorChordLength, tcSpline.LongHorChordLength,
                    tcSpline.ShortHorChordRatio, tcSpline.ShortHorChordRatio2,
                    tcSpline.LongHorChordRatio, tcSpline.LongHorChordRatio2,
                    tcSpline.ShortVertChordLength, tcSpline.LongVertChordLength,
                    tcSpline.ShortVertChordRatio, tcSpline.ShortVertChordRatio2,
                    tcSpline.LongVertChordRatio, tcSpline.LongVertChordRatio2, tcSpline.TwistRangeLength,
                    tcSpline.Twist2RangeLength, tcSpline.GaugeVariationBase);
        }


        /// <summary>
        /// Deletes this <see cref="TravelChordSpline"/>.
        /// </summary>  
        public abstract void Delete();

        /// <summary>
        /// Clears the list of <see cref="TravelChordRecordSpline"/> of this <see cref="TravelChordSpline"/>.
        /// Note: The instances of <see cref="TravelChordRecordSpline"/> are removed from the list but not deleted from the database.
        /// </summary>               
        public abstract void ClearRecords();  

        #endregion


        #region Public properties

        /// <summary>
        /// Gets/sets the name of this <see cref="TravelChordSpline"/>.
        /// </summary>
        public abstract string Name { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="ReferenceTrack"/> this <see cref="TravelChordSpline"/> belongs to.
        /// </summary>
        public abstract ReferenceTrack ReferenceTrack { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="RefPointList"/> this <see cref="TravelChordSpline"/> belongs to.
        /// </summary>
        public abstract RefPointList RefpointList { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="SplineTrack"/> this <see cref="TravelChordSpline"/> belongs to.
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
        /// Gets/sets the ratio for the horizontal short chord.
        /// </summary>
        public abstract double ShortHorChordRatio { get; set; }


        /// <summary>
        /// Gets/sets the ratio for the horizontal long chord.
        /// </summary>
        public abstract double LongHorChordRatio { get; set; }


        /// <summary>
        /// Gets/sets the ratio 2 for the horizontal short chord.
        /// </summary>
        public abstract double ShortHorChordRatio2 { get; set; }


        /// <summary>
        /// Gets/sets the ratio 2 for the horizontal long chord.
        /// </summary>
        public abstract double LongHorChordRatio2 { get; set; }


        /// <summary>
        /// Gets/sets the length of the vertical short chord (in m, if applicable).
        /// </summary>
        public abstract double ShortVertChordLength { get; set; }


        /// <summary>
        /// Gets/sets the length of the vertical long chord (in m, if applicable).
        /// </summary>
        public abstract double LongVertChordLength { get; set; }


        /// <summary>
        /// Gets/sets the ratio for the vertical short chord.
        /// </summary>
        public abstract double ShortVertChordRatio { get; set; }


        /// <summary>
        /// Gets/sets the ratio for the vertical long chord.
        /// </summary>
        public abstract double LongVertChordRatio { get; set; }


        /// <summary>
        /// Gets/sets the ratio 2 for the vertical short chord.
        /// </summary>
        public abstract double ShortVertChordRatio2 { get; set; }


        /// <summary>
        /// Gets/sets the ratio 2 for the vertical long chord.
        /// </summary>
        public abstract double LongVertChordRatio2 { get; set; }


        /// <summary>
        /// Gets/sets the distance that is used to decide whether two consecutive travelchords records belong to the same twist range or not (in m); a value of 0.0 deactivates the distance condition.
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
        /// Gets the list of <see cref="TravelChordRecordSpline"/> of this <see cref="TravelChordSpline"/>.
        /// </summary>
        public abstract List<TravelChordRecordSpline> TravelChordRecords { get; }


        #endregion
    }
}
