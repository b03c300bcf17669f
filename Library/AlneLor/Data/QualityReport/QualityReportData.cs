/*
 * Abstract factory and registry for quality-report objects. Each report kind has a list property
 * and a Create method, and all kinds except Ril8838100 also have a Create method for their record
 * type. Callers create an empty object here and then fill it through that object's own Init.
 */
using System.Collections.Generic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Abstract store of the quality-report sections: one list and one factory per report kind and
    /// one factory per record kind. DbQualityReportData serves them from the project database.
    /// </summary>
    public abstract class QualityReportData
    {
        public abstract List<TravelChord> TravelChordList { get; }
        public abstract List<TravelChordSpline> TravelChordSplineList { get; }
        public abstract List<RelativeTravelChord> RelativeTravelChordList { get; }
        public abstract List<Mks> MksList { get; }
        public abstract List<SpeedRaiser> SpeedRaiserList { get; }
        public abstract List<Tuc> TucList { get; }
        public abstract List<SlabTrack> SlabTrackList { get; }
        public abstract List<SlabTrackRil2018> SlabTrackRil2018List { get; }
        public abstract List<TrackMaster> TrackMasterList { get; }
        public abstract List<Ril8838100> Ril8838100List { get; }
        /// <summary>
        /// The list keeps this spelling; it holds the PolishTravelChordJob objects made by
        /// CreatePolishTravelChordJob.
        /// </summary>
        public abstract List<PolishTravelChordJob> PolnishTravelChordJobList { get; }
        public abstract List<IsvProRailJob> IsvProRailJobList { get; }

        public abstract TravelChord CreateTravelChord();
        public abstract TravelChordRecord CreateTravelChordRecord();
        public abstract TravelChordSpline CreateTravelChordSpline();
        public abstract TravelChordRecordSpline CreateTravelChordRecordSpline();
        public abstract RelativeTravelChord CreateRelativeTravelChord();
        public abstract RelativeTravelChordRecord CreateRelativeTravelChordRecord();
        public abstract Mks CreateMks();
        public abstract MksRecord CreateMksRecord();
        public abstract SpeedRaiser CreateSpeedRaiser();
        public abstract SpeedRaiserRecord CreateSpeedRaiserRecord();
        /// <summary>
        /// The Tuc factories carry a Rail suffix in their names, but they produce the Tuc and
        /// TucRecord types held in TucList.
        /// </summary>
        public abstract Tuc CreateTucRail();
        public abstract TucRecord CreateTucRailRecord();
        public abstract SlabTrack CreateSlabTrack();
        public abstract SlabTrackRecord CreateSlabTrackRecord();
        public abstract SlabTrackRil2018 CreateSlabTrackRil2018();
        public abstract SlabTrackRil2018Record CreateSlabTrackRil2018Record();
        public abstract TrackMaster CreateTrackMaster();
        public abstract TrackMasterRecord CreateTrackMasterRecord();
        /// <summary>
        /// This is the only report kind without a record factory here; its Ril8838100Record rows
        /// are not created through this class.
        /// </summary>
        public abstract Ril8838100 CreateRil8838100();
        public abstract PolishTravelChordJob CreatePolishTravelChordJob();
        public abstract PolishTravelChordRecord CreatePolishTravelChordRecord();
        public abstract IsvProRailJob CreateIsvProRailJob();
        public abstract IsvProRailRecord CreateIsvProRailRecord();
    }
}
