using System;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track
{
	/// <summary>
	/// Gauge extensions
	/// </summary>
	public readonly struct GaugeExtensionDetails
	{
        /// <summary>
        /// Track gauge extension (left). Railway gauge increase while the gauge is measured in millimeters.
        /// </summary>
		public readonly double Left;

		/// <summary>
		/// Increment of track gauge (in millimeters).
		/// </summary>
		public readonly double GaugeWithoutExtension;

        /// <summary>
        /// Track gauge extension (right). Railway gauge increase while the gauge is measured in millimeters.
        /// </summary>
		public readonly double Right;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="extensionLeft">Track gauge extension (left).</param>
        /// <param name="gaugeWithoutExtension">Increment of track gauge (in millimeters).</param>
        /// <param name="extensionRight">Track gauge extension (right).</param>
        public GaugeExtensionDetails(double extensionLeft, double gaugeWithoutExtension, double extensionRight)
		{
            // All three values are stored as given; the struct does not check sign or range.
            this.Left = extensionLeft;
            this.GaugeWithoutExtension = gaugeWithoutExtension;
            this.Right = extensionRight;
		}

        /// <summary>
        /// Is gauge extension contains zero.
        /// </summary>
        public bool IsZero
        {
            get
            {
                // Double.Equals(0) matches only an exact zero, so a tiny rounding residue counts
                // as an extension.
                var isLeftZero = this.Left.Equals(0);
                var isRightZero = this.Right.Equals(0);
                // GaugeWithoutExtension is deliberately left out of this test, so a struct with a
                // non-zero base gauge and no extension on either side still reports true.
                return isLeftZero && isRightZero;
            }
        }
    } //struct GaugeExtensionDetails
}
