/*
 * Abstract entry point to the stored measurement data. It lists jobs and Vorpop projects, manages
 * temporary masts per reference track, and creates each kind of mast, platform, point and trolley
 * object through factory methods. Concrete classes implement everything except
 * ContainsMeasureData, which is derived from Jobs.
 */
using System.Collections.Generic;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Interfaces.Common;
using AlneLor.Interfaces.Vorsys;
using AlneLor.Data.Common;
using AlneLor.Data.Vorsys.Info;

namespace AlneLor.Data.Vorsys
{   
    public abstract class VorsysData
    {
        public abstract List<Job> Jobs { get; }

        /// <summary>
        /// Returns the temporary masts for one reference track; GetTempMasts looks one up by name
        /// on the same track.
        /// </summary>
        public abstract List<Mast> TempMasts(ReferenceTrack alignment);
        public abstract Mast GetTempMasts(string name, ReferenceTrack alignment);

        public abstract void DeleteTempMasts();

        public abstract bool Delete(Job job);
        /// <summary>
        /// True once Jobs holds at least one job, so an empty list gives false. A null Jobs list
        /// would throw NullReferenceException.
        /// </summary>
        public bool ContainsMeasureData() { return Jobs.Count > 0; }

        public abstract Job CreateJob(string name);
        public abstract Job CreateJob(string name, string guid, bool hidden);

        public abstract Mast CreateMast();

        public abstract MastField CreateMastField();

        public abstract Platform CreatePlatform();

        public abstract VorsysPoint CreateTempPlatformPoint();

        public abstract VorsysPoint CreatePlatformPoint();

        public abstract VorsysPoint CreateConstraintPoint();

        public abstract VorsysPoint CreateCodedPoint();

        public abstract VorsysPoint CreateLinePoint();

        public abstract VorsysPoint CreateContinousPoint();

        public abstract VorsysPoint CreatePoleNoChordPoint();

        public abstract VorsysPoint CreatePolePoint();

        public abstract VorsysProfilerPoint CreateVorsysProfilerPoint();

        public abstract Trolley CreateTrolley();

        public abstract TrolleyOrientation CreateTrolleyOrientation();

        public abstract BackSight CreateBackSight();

        public abstract Gauge CreateGauge();

        public abstract List<VorpopProject> VorpopProjects { get; }

        public abstract VorpopProject CreateVorpopProject();

        public abstract List<JobInfo> GetMeasureDataInfo();

	    public abstract bool UpgradeImportJobData();

    }
}
