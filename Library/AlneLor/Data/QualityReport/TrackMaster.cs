/*
 * Abstract track-master settings: versine lengths, an overlapping-versine radius and base lengths
 * for height variation, gauge variation and twist, plus a list of TrackMasterRecord rows. Concrete
 * subclasses implement the full Init. The two non-abstract Init overloads funnel into it, one with
 * fixed defaults and one copying another instance's settings.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    public abstract class TrackMaster : IReferenceTrackProvider
    {
        #region "Properties"
        public abstract string Name { get; set; }
        public abstract string DataSource { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract double ShortVersineLength { get; set; }
        public abstract double LongVersineLength { get; set; }
        public abstract double ShortOverlappingVersineLength { get; set; }
        public abstract double LongOverlappingVersineLength { get; set; }
        public abstract double VersineOverlappingRadius { get; set; }
        public abstract double RelativeHeightVariationBase { get; set; }
        public abstract double GaugeVariationBase { get; set; }
        public abstract double TwistBase { get; set; }
        /// <summary>
        /// Getter only; the copying Init does not touch it, so rows stay with their own instance.
        /// </summary>
        public abstract List<TrackMasterRecord> Records { get; }
        #endregion "Properties"

        #region "Init"
        /// <summary>
        /// Defaults in parameter order: data source empty, no reference track, short versine 5.0,
        /// long versine 10.0, short overlapping 10.0, long overlapping 20.0, overlapping radius
        /// 200.0, relative height base 3.0, gauge base 2.0, twist base 3.0.
        /// </summary>
        public void Init(string name)
        {
            this.Init(name, "", null,
                    5.0,
                    10.0,
                    10.0,
                    20.0,
                    200.0,
                    3.0,
                    2.0,
                    3.0);
        }

        public abstract void Init(
                string name,
                string data,
                ReferenceTrack referenceTrack,
                double shortVersineLength,
                double longVersineLength,
                double shortOverlappingVersineLength,
                double longOverlappingVersineLength,
                double versineOverlappingRadius,
                double relativeHeightVariationBase,
                double gaugeVariationBase,
                double twistBase);

        /// <summary>
        /// Takes the new name from name and every other setting from project, including its
        /// ReferenceTrack reference.
        /// </summary>
        public void Init(string name, TrackMaster project)
        {
            this.Init(name, project.DataSource, project.ReferenceTrack, project.ShortVersineLength, project.LongVersineLength,project.ShortOverlappingVersineLength,project.LongOverlappingVersineLength,project.VersineOverlappingRadius,project.RelativeHeightVariationBase,   project.GaugeVariationBase,project.TwistBase);
        }
        #endregion "Init"

        #region "Delete"
        public abstract void Delete();
        /// <summary>
        /// DeleteRecords clears the rows; Delete removes the instance itself.
        /// </summary>
        public abstract void DeleteRecords();
        #endregion "Delete"
    }
}
