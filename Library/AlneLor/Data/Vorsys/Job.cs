/*
 * Declares an abstract job over measured points, profiler points, masts, mast fields, platforms
 * and gauges, whose lists, lookups and deletions derived classes must supply. It holds no fields
 * of its own. The only concrete member, GetStartEndChainage, works from the Masts property alone.
 * It reads that property afresh at each use, so the range follows whatever list the subclass
 * returns at that moment.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
using AlneLor.TalvoDor.Constants;
using AlneLor.Undo;

namespace AlneLor.Data.Vorsys
{
    public abstract class Job : IReferenceTrackProvider
    {
        public abstract string Guid { get; set; }
        public abstract string Name { get; set; }
        public abstract bool IsHidden { get; }
        public abstract List<VorsysPoint> MeasPoints{ get; }
        public abstract List<VorsysPoint> MeasurePoints(VorsysPointType type);
        public abstract List<VorsysPoint> TrackMeasPoints { get; }
        public abstract List<VorsysPoint> CodedPoints { get; }
        public abstract List<VorsysPoint> PlatformPoints { get; }
        public abstract List<VorsysPoint> LinePoints { get; }

        public abstract List<VorsysProfilerPoint> VorsysProfilerPointsJob();
        public abstract List<VorsysProfilerPoint> VorsysProfilerPointsAll();
        public abstract List<VorsysProfilerPoint> VorsysProfilerPointsAll(ProfilerPointType pointType);
        
        public abstract List<Mast> Masts { get; }
        public abstract List<Mast> MastsUnique { get; }
        public abstract List<MastField> MastFields { get; }

        public abstract int UsedInMastFields(Mast mast);
        public abstract List<Mast> VacantMasts { get; }
        public abstract List<VorsysPoint> TempPlatformPoints { get; }
        public abstract void DeleteTempPlatformPoints();
        public abstract List<Platform> Platform { get; }
        public abstract List<Gauge> GaugeList { get; }
        
        public abstract ReferenceTrack ReferenceTrack { get; set; }

        public abstract Mast GetMast(string name);
        public abstract MastField GetMastField(Mast mastA, Mast mastB);
        public abstract MastField GetMastField(string startID, string endID);
        public abstract MastField GetMastField(double chainage);
        public abstract MastField GetMastField(string name);

        public abstract void DeleteMasts();
        public abstract void DeleteMastFields();
        public abstract void DeleteMeasPoints();
        public abstract void DeleteMeasPoints(VorsysPointType type);
        public abstract void Delete();

        public abstract Job Clone(bool hidden);
        
        public abstract void AppendMastField(MastField mf);
        /// <summary>
        /// Returns double.MinValue for both ends unless the job has at least two masts; a single
        /// mast gives no range.
        /// </summary>
        public ChainageRange GetStartEndChainage()
        {
            double startChainage = double.MinValue;
            double endChainage = double.MinValue;

            if (Masts.Count > 1)
            {
                // Seeds both ends from the first mast; a NaN seed is replaced by the first
                // valid chainage below.
                startChainage = Masts[0].Chainage;
                endChainage = Masts[0].Chainage;
                
                // The first mast is visited again here, which changes nothing. Example: chainages
                // 120, NaN, 80, 150 give a start of 80 and an end of 150.
                foreach (var mast in Masts)
                {
                    // NaN chainages are skipped so one unset mast does not spoil the range.
                    if (!Values.IsNan(mast.Chainage))
                    {
                        // If Values.IsNan holds for every mast, neither end is updated, so both
                        // keep the first mast's chainage rather than double.MinValue.
                        if (Values.IsNan(startChainage) || mast.Chainage < startChainage) startChainage = mast.Chainage;
                        if (Values.IsNan(endChainage) || mast.Chainage > endChainage) endChainage = mast.Chainage;
                    }                   
                }              
            }

            // When at least one chainage passes the check, start is at most end, because each end
            // only moves outward.
            return new ChainageRange(startChainage, endChainage);
        }

        public abstract SplineTrack MeasSpline { get; set; }


        public abstract List<VorsysPoint> GenerateFitToGridPointList(double grid);

        /// <summary>
        /// Protected, so only a derived class can create a job; it sets nothing.
        /// </summary>
        protected Job()
        {
        }
    }
}
