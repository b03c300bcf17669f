using AlneLor.Data.Vorsys;

namespace AlneLor.Interfaces.Vorsys {
    /// <summary>
    /// Defines an interface to get a vorsys job object
    /// </summary>
    public interface IVorsysJobProvider {
        /// <summary>
        /// Job object provided for the vorsys import.
        /// </summary>
        Job Job { get; }
    }
}
