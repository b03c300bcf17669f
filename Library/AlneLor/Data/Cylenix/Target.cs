using System;

namespace AlneLor.Data.Cylenix
{
    /// <summary>
    /// Target base-class: prism target settings. Stored implementations can share one row between
    /// several users of equal values.
    /// </summary>
    public abstract class Target
    {
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public abstract double Height
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the prism const.
        /// </summary>
        /// <value>
        /// The prism const.
        /// </value>
        public abstract double PrismConst
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the distance offset.
        /// </summary>
        /// <value>
        /// The distance offset.
        /// </value>
        public abstract double DistanceOffset
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether [active prism correction].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [active prism correction]; otherwise, <c>false</c>.
        /// </value>
        public abstract bool ActivePrismCorrection
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        public abstract TargetTypeRw TargetType
        {
            get;
            set;
        }
        /// <summary>
        /// Initializes the specified target type.
        /// </summary>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="height">The height.</param>
        /// <param name="prismConst">The prism const.</param>
        /// <param name="distOffset">The dist offset.</param>
        /// <param name="activePrismCorrection">if set to <c>true</c> [active prism correction].</param>
        /// <remarks>May reuse an existing identical target instead of creating a new one.</remarks>
        public abstract void Init(TargetTypeRw targetType, double height, double prismConst, double distOffset, bool activePrismCorrection);
        /// <summary>
        /// Initializes the specified height.
        /// </summary>
        /// <param name="height">The height.</param>
        /// <param name="prismConst">The prism const.</param>
        public void Init(double height, double prismConst)
        {
            // Shorthand for a default target: distance offset 0 and prism correction off, whatever
            // the prism constant.
            Init(TargetTypeRw.Target_Default, height, prismConst, 0, false);
        }
        /// <summary>
        /// Initializes the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <remarks>The Target object is cloned in the manner that all the properties are copied, but it is not a copy, altering one of them
        /// is not reflected to the other object as expected</remarks>
        public void Init(Target target)
        {
            // A null source is ignored: the current values stay as they were and no exception is
            // thrown.
            if (target != null)
            {
                // Copies the five values into this instance; the two objects stay independent, so
                // later edits to either do not show in the other.
                Init(target.TargetType, target.Height, target.PrismConst, target.DistanceOffset, target.ActivePrismCorrection);
            }
        }
        /// <summary>
        /// Initializes the specified height.
        /// </summary>
        /// <param name="height">The height.</param>
        /// <param name="prismConst">The prism const.</param>
        /// <param name="distOffset">The dist offset.</param>
        public void Init(double height, double prismConst, double distOffset)
        {
            // Same as the two-argument overload but keeps the given distance offset; correction
            // stays off.
            Init(TargetTypeRw.Target_Default, height, prismConst, distOffset, false);
        }
        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(Target a, Target b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // Object casts keep these null tests off this operator, which would otherwise recurse.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Equality is whatever Equals decides; without an override in a derived type, that is
            // reference equality.
            return a.Equals(b);
        }
        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(Target a, Target b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Determines whether [is target type active prism correction] [the specified target type].
        /// </summary>
        /// <param name="targetType">Type of the target.</param>
        /// <returns>
        ///   <c>true</c> if [is target type active prism correction] [the specified target type]; otherwise, <c>false</c>.
        /// </returns>
        public static bool TargetUsesPrismCorrection(TargetTypeRw targetType)
        {
            // Only these three types report that they need prism correction; any other value,
            // Target_Default included and any member added to TargetTypeRw later, falls to false.
            // This neither reads nor sets ActivePrismCorrection, so callers decide how to combine
            // the two.
            switch (targetType)
            {
                case TargetTypeRw.BrimetoMultitrack:
                case TargetTypeRw.BrimetoSlimPrism:
                case TargetTypeRw.BrimetoMultitrackPassive:
                    return true;

                default:
                    return false;
            }
        }
    }
}
