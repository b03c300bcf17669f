using System.Collections.Generic;
using AlneLor.Data.ThirdRail.Mem;
using AlneLor.Data.ThirdRail.Comparer;

namespace AlneLor.Data.ThirdRail
{
    /// <summary>
    /// Abstraction of a third rail database
    /// </summary>
    public abstract class ThirdRailData
    {
        // Creation

        /// <summary>
        /// Creates a project
        /// </summary>
        /// <returns></returns>
        public abstract ThirdRailProject CreateThirdRailProject();
        /// <summary>
        /// Creates a record
        /// </summary>
        /// <returns></returns>
        public abstract ThirdRailRecord CreateThirdRailRecord();

        /// <summary>
        /// Accessor for projects
        /// </summary>
        public abstract List<ThirdRailProject> ThirdRailProjects { get; }
    }
    /// <summary>
    /// Abstraction of a project
    /// </summary>
    public abstract class ThirdRailProject
    {
        /// <summary>
        /// Name
        /// </summary>
        public abstract string Name { get; set; }
        /// <summary>
        /// Base chainage
        /// </summary>
        public abstract double BaseChainage { get; set; }

        /// <summary>
        /// Deletes the project
        /// </summary>
        public abstract void Delete();
        /// <summary>
        /// Deletes all the records
        /// </summary>
        public abstract void DeleteRecords();

        // Accessors

        /// <summary>
        /// Accessor for records
        /// </summary>
        public abstract List<ThirdRailRecord> Records { get; }

        // Creation

        /// <summary>
        /// Creation from a name and a base chainage
        /// </summary>
        /// <param name="name"></param>
        /// <param name="baseChainage"></param>
        public abstract void Init(string name, double baseChainage);
        /// <summary>
        /// Creation from a name. Base chainage is 0.
        /// </summary>
        /// <param name="name"></param>
        public void Init(string name)
        {
            // A project created by name alone gets a base chainage of zero.
            Init(name, 0);
        }
        /// <summary>
        /// Creation from an existing project
        /// </summary>
        /// <param name="name"></param>
        /// <param name="project"></param>
        public void Init(string name, ThirdRailProject project)
        {
            // Only the base chainage is copied from the source project; its records are not copied
            // by this call.
            Init(name, project.BaseChainage);
        }
    }
    /// <summary>
    /// Abstraction of a profile record
    /// </summary>
    public abstract class ThirdRailRecord
    {
        /// <summary>
        /// Chainage
        /// </summary>
        public abstract double Chainage { get;}
        /// <summary>
        /// Code
        /// </summary>
        public abstract string Code { get; set; }
        /// <summary>
        /// Lateral
        /// </summary>
        public abstract double Lateral { get; set; }
        /// <summary>
        /// Height
        /// </summary>
        public abstract double Height { get; set; }
        /// <summary>
        /// Gauge
        /// </summary>
        public abstract double Gauge { get; set; }
        /// <summary>
        /// Cant
        /// </summary>
        public abstract double Cant { get; set; }
        /// <summary>
        /// Delta lateral factor
        /// </summary>
        public abstract double DeltaLateralFactor { get; set; }
        /// <summary>
        /// Delta lateral offset
        /// </summary>
        public abstract double DeltaLateralOffset { get; set; }
        /// <summary>
        /// Delta height factor
        /// </summary>
        public abstract double DeltaHeightFactor { get; set; }
        /// <summary>
        /// Delta height offset
        /// </summary>
        public abstract double DeltaHeightOffset { get; set; }
        /// <summary>
        /// If created manually
        /// </summary>
        public abstract bool Manual { get; set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        public abstract System.DateTime Timestamp { get; set; }
        /// <summary>
        /// Timestamp as ulong
        /// </summary>
        public abstract ulong TS { get; set; }
        
        // Operations

        /// <summary>
        /// Creation from nothing
        /// </summary>
        public abstract void Init(ThirdRailProject project, double chainage, string code, double lateral, double height, double gauge, double cant,
            double dLFactor, double dLOffset, double dHFactor, double dHOffset, System.DateTime timeStamp, ulong ts, bool manual);
        /// <summary>
        /// Deletes the record
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Creation from an existing record
        /// </summary>
        /// <param name="project"></param>
        /// <param name="record"></param>
        public void Init(ThirdRailProject project, ThirdRailRecord record)
        {
            // Copies every field, including the absolute Chainage, so a copy placed under a
            // project with a different base chainage keeps the same absolute value rather than the
            // same offset.
            Init(project, record.Chainage, record.Code, record.Lateral, record.Height, record.Gauge, record.Cant,
                record.DeltaLateralFactor, record.DeltaLateralOffset, record.DeltaHeightFactor, record.DeltaHeightOffset,
                record.Timestamp, record.TS, record.Manual
            );
        }
    }
}
