using System;
using AlneLor.Enumerations.Alignment;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.Common.Descriptions
{
    /// <summary>
    /// Class for default description
    /// </summary>
    public class DefaultDescription : IDescription
    {
        private string _Text;

        /// <summary>
        /// Constructor
        /// </summary>
        public DefaultDescription()
        {
            // Text starts as an empty string, so ToString returns "" rather than null until Text
            // is changed.
            Text = "";
        }

        /// <summary>
        /// Text of description
        /// </summary>
        public string Text { get => _Text; set => _Text = value; }

        /// <summary>
        /// Returns descpription as string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Type of this description
        /// </summary>
        public DescriptionType DescriptionType { get => DescriptionType.Default; set { } }
    }
}
