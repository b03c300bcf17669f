using AlneLor.Data.Common.Descriptions;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.Common.Descriptions
{
    /// <summary>
    /// Class for Descriptions
    /// </summary>
    public class DescriptionContainer
    {
        /// <summary>
        /// Stays null until Description is assigned. Callers must check for null before use.
        /// </summary>
        private IDescription _Description;
        /// <summary>
        /// Constructor
        /// </summary>
        public DescriptionContainer()
        {
        }

        /// <summary>
        /// Initalize description
        /// </summary>
        public IDescription Description { get => _Description; set => _Description = value; }
    }
}
