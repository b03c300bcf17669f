using System;
using System.Text;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Hull
{
    /// <summary>
    /// Represents edge of the triangle or triangulation construct.
    /// </summary>
    public sealed class Edge
    {
        #region fields
        private readonly Point2D m_a;
        private readonly Point2D m_b;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Edge(Point2D a, Point2D b)
        {
            // The points are stored as given and never changed; Start and End follow the order of
            // the arguments.
            m_a = a;
            m_b = b;
        }

        #region Public properties
        /// <summary>
        /// Get start point
        /// </summary>
        public Point2D Start => m_a;

        /// <summary>
        /// Get end point
        /// </summary>
        public Point2D End => m_b;
        #endregion

        #region Object overrides

        /// <summary>
        /// Get string representation
        /// </summary>
        public override string ToString()
        {
            // The output has the form "start -> end", using each point's own ToString format.
            var sb = new StringBuilder(Start.ToString());
            sb.Append(' ');
            sb.Append('-');
            sb.Append('>');
            sb.Append(' ');
            sb.Append(End.ToString());
            return sb.ToString();
        }
        #endregion
    }
}
