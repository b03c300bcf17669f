using System.Collections.Generic;

namespace AlneLor.Data.Cylenix {
    /// <summary>
    /// Abstract backsight used in a setup, with reference coordinates and its own list of
    /// observations. Implementations save changes as soon as a setter runs.
    /// </summary>
    public abstract class SetupBacksight {
        public abstract string Name { get; set; }
        
        public abstract string Code { get; set; }
        
        public abstract bool Enabled { get; set; }
        
        public abstract Target Target { get; set; }
        
        public abstract PointDimension PointDimension { get; set; }
        
        public abstract double RefEast { get; set; }

        public abstract double RefNorth { get; set; }

        public abstract double RefElevation { get; set; }

        /// <summary>
        /// Returns this backsight's observations, in the form chosen by the storage class.
        /// </summary>
        public abstract List<Observation> GetObservations();

        /// <summary>
        /// Removes the backsight. The stored implementation marks its observations instead of
        /// deleting them.
        /// </summary>
        public abstract void Delete();
    }
}
