using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a TUC measurement
    /// that contains multiple TUC measurement records (<see cref="TucRecord"/>).
    /// </summary>
    public abstract class Tuc : IReferenceTrackProvider
    {

        #region Public properties

        /// <summary>
        /// Gets/sets the name.
        /// </summary>
        public abstract string Name { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="ReferenceTrack"/> this <see cref="Tuc"/> belongs to.
        /// </summary>
        public abstract ReferenceTrack ReferenceTrack { get; set; }


        /// <summary>
        /// Gets/sets the data source.
        /// </summary>
        public abstract string DataSource { get; set; }


        /// <summary>
        /// Gets the list of <see cref="TucRecord"/> of this <see cref="Tuc"/>.
        /// </summary>
        public abstract List<TucRecord> TucRecords { get; }

        #endregion


        #region Public methods

        /// <summary>
        /// Initializes this <see cref="Tuc"/>.
        /// </summary>
        /// <param name="name">Name</param>
        public abstract void Init(string name);

        /// <summary>
        /// Deletes this <see cref="Tuc"/>.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Clears the list of <see cref="TucRecord"/> of this <see cref="Tuc"/>.
        /// Note: The instances of <see cref="TucRecord"/> are removed from the list but
        /// not deleted from the database.
        /// </summary> 
        public abstract void ClearTucRecords();

        #endregion
    }
}
