using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.IMU.Models.Measurements
{
    /// <summary>
    /// Represents a set of measurements.
    /// </summary>
    public sealed class Measurement : IEquatable<Measurement>
    {
        /// <summary>
        /// Named CTOR needed to serialize this object
        /// </summary>
        [Obsolete("CTOR for deserialization only.")]
        public Measurement()
        {
            // Needed for deserialization
        }

        /// <summary>
        /// Named CTOR. This name is later used as an distinctive key to find the right measurement.
        /// </summary>
        /// <param name="name">The name of this object</param>
        /// <exception cref="ArgumentException">thrown in case the Name is null or empty</exception>
        public Measurement(string name)
        {
            // Null, empty and whitespace-only names are rejected. The name is stored untrimmed, so
            // "A" and "A " are different keys.
            if (string.IsNullOrEmpty(name) || name.Trim() == string.Empty)
            {
                throw new ArgumentException(ResourceStrings.GetString(53749));
            }

            Name = name;
        }

        /// <summary>
        /// CTOR that is used to setup a valid and complete Measurement object
        /// </summary>
        /// <param name="name">The name of this object</param>
        /// <param name="lines">The lines that make up this measurement</param>
        public Measurement(string name, IEnumerable<MeasurementLine> lines)
            : this(name)
        {
            if (lines == null)
            {
                // This exception carries no parameter name. The name has already been validated by
                // the chained constructor.
                throw new ArgumentNullException();
            }

            // The sequence is enumerated once and copied, so later changes to the source do not
            // reach Lines.
            Lines = lines.ToArray();
        }

        /// <summary>
        /// Gets or sets the name of this object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the lines that this measurement is made of
        /// </summary>
        public MeasurementLine[] Lines { get; set; }

        /// <summary>
        /// Determines whether the specified Measurement is equal to the current Measurement.
        /// Two measurement are equal if <see cref="Name"/> is equal
        /// </summary>
        /// <param name="other">The Measurement to compare with the current Measurement.</param>
        /// <returns>true if the specified Measurement is equal to the current Measurement; otherwise, false.</returns>
        public bool Equals(Measurement other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The comparison is ordinal and case-sensitive, and Lines is ignored. Two measurements
            // with the same name but different lines are equal, and two with a null name are
            // equal.
            return string.Equals(Name, other.Name);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Measurement.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Measurement.</param>
        /// <returns>true if the specified Object is equal to the current Measurement; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Measurement);
        }

        /// <summary>
        /// Generates a hash value for the current Measurement.
        /// </summary>
        /// <returns>A hash value for the current Measurement.</returns>
        public override int GetHashCode()
        {
            // A null name hashes to 0, which stays consistent with Equals treating two null names
            // as equal.
            return Name == null ? 0 : Name.GetHashCode();
        }

        /// <summary>
        /// Creates a useful string representation
        /// </summary>
        /// <returns>Returns a string containing <see cref="Name"/> and the number of <see cref="Lines"/></returns>
        public override string ToString()
        {
            // Lines is null after the name-only or parameterless constructor, and that case prints
            // a count of 0. The format uses the current culture.
            return string.Format(ResourceStrings.GetString(53506), Name, Lines?.Length ?? 0);
        }
    }
}
