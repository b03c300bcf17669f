using System;

namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
    /// <summary>
    /// A key -> value pair in the Inclination Correction Table
    /// </summary>
    public readonly struct ICTKeyValuePair : IEquatable<ICTKeyValuePair>
    {
        private readonly Brimeto.Rw.Core.Units.Angle _angle;
        private readonly double _value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Angle">Trolley inclination angle</param>
        /// <param name="Value">Correction value for the angle</param>
        public ICTKeyValuePair(Brimeto.Rw.Core.Units.Angle Angle, double Value)
        {
            _angle = Angle;
            _value = Value;
        }

        /// <summary>
        /// The trolley inclination angle
        /// </summary>
        public Brimeto.Rw.Core.Units.Angle Angle
        {
            get { return _angle; }
        }

        /// <summary>
        /// The correction value
        /// </summary>
        public double Value
        {
            get { return _value; }
        }

        #region impls Equatable
        public bool Equals(ICTKeyValuePair p)  //the 'IEquatable' method
        {
            // double.Equals treats NaN as equal to NaN, unlike ==, so two pairs whose values are
            // both NaN compare equal.
            return Angle == p.Angle && Value.Equals(p.Value);
        }
        #endregion

        #region impls Object
        public override int GetHashCode()
        {
            // Combines the same two fields Equals compares; the table's Except finds candidate
            // entries by this hash before calling Equals.
            return Angle.GetHashCode() ^ Value.GetHashCode();
        }
        #endregion

        #region Operators
        public static bool operator == (ICTKeyValuePair lhs, ICTKeyValuePair rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator != (ICTKeyValuePair lhs, ICTKeyValuePair rhs)
        {
            return !(lhs == rhs);
        }
        #endregion
    }
}
