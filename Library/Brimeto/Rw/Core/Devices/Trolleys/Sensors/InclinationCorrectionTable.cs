using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
    /// <summary>
    /// A table of correction values for each trolley inclination angle
    /// </summary>
    public sealed class InclinationCorrectionTable : System.Collections.Generic.List<ICTKeyValuePair>, IEquatable<InclinationCorrectionTable>
    {
        #region Equality

        public override bool Equals(object obj) //the 'object.Equals(Object)' override
        {
            // The cast yields null for null or any other type, so the result is false.
            return Equals(obj as InclinationCorrectionTable);
        }

        public bool Equals(InclinationCorrectionTable p)  //the 'IEquatable' method
        {
            if (null == p)
                return false; // this is the normal test for equality with a reference type

            if (ReferenceEquals(this, p)) // Optimization for a common success case.
                return true;

            if (GetType() != p.GetType()) // If run-time types are not exactly the same, return false.
                return false;

            // Return true if both lists hold the same set of items; false if any items differ.
            var left = this.Except(p);

            var right = p.Except(this);

            // Except compares as sets, so order and repeated entries are ignored: [a, a, b] equals
            // [b, a]. Two empty tables are equal.
            if (!left.Any())
                return !right.Any();
            else
                return false;
        }

        public override int GetHashCode()
        {
            // XOR makes the hash independent of entry order; an empty table hashes to 0.
            return this.Select(x => x.GetHashCode()).Aggregate(0, (a, b) => a ^ b);
        }

        public static bool operator == (InclinationCorrectionTable lhs, InclinationCorrectionTable rhs)
        {
            // Casting to object keeps these null checks from re-entering this operator.
            if (((object)lhs) == null && ((object)rhs) == null)
                return true;

            if (((object)lhs) == null || ((object)rhs) == null)
                return false;

            return lhs.Equals(rhs);
        }
        public static bool operator != (InclinationCorrectionTable lhs, InclinationCorrectionTable rhs)
        {
            return !(lhs == rhs);
        }
        #endregion
    }
}
