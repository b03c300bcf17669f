using System.Collections.Generic;

namespace AlneLor.Data.Transformation
{
    /// <summary>
    /// Class to group all values for a measurement.
    /// </summary>
    public abstract class TrafoData
    {
        #region ctor and factory methods ---------------------------------------------
        /// <summary>
        /// protected ctor - to prohibit that someone can create it that way and to prepare for object hierarchie
        /// </summary>
        protected TrafoData()
        {
        }

        /// <summary>
        /// Factory method to create an new TrafoJob instance
        /// </summary>
        public abstract TrafoJob CreateTrafoJob();


        /// <summary>
        /// Factory method to create an new TrafoMeasurePoint instance dedicated to this TrafoData
        /// </summary>
        public abstract TrafoMeasurePoint CreateTrafoMeasurePoint();


        /// <summary>
        /// Factory method to create an new TrafoResultPoint instance
        /// </summary>
        public abstract TrafoResultPoint CreateTrafoResultPoint();
        #endregion ctor ---------------------------------------------

        /// <summary>
        /// Creates a list containing all TrafoJobs of this Trafodata
        /// </summary>
        /// <returns>The resulting List</returns>
        public abstract List<TrafoJob> GetTrafoJobList();
    }
}
