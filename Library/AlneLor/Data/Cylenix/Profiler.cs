namespace AlneLor.Data.Cylenix
{
    /// <summary>
    /// Profiler base class
    /// </summary>
    public abstract class Profiler
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public abstract string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the delta chainage.
        /// </summary>
        /// <value>
        /// The delta chainage.
        /// </value>
        public abstract double DeltaChainage
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the delta lateral.
        /// </summary>
        /// <value>
        /// The delta lateral.
        /// </value>
        public abstract double DeltaLateral
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the delta distance.
        /// </summary>
        /// <value>
        /// The delta distance.
        /// </value>
        public abstract double DeltaDistance
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the delta height.
        /// </summary>
        /// <value>
        /// The delta height.
        /// </value>
        public abstract double DeltaHeight
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the LPex.
        /// </summary>
        /// <value>
        /// The LPex.
        /// </value>
        public abstract double LPEx
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the height of the adapter.
        /// </summary>
        /// <value>
        /// The height of the adapter.
        /// </value>
        public abstract double AdapterHeight
        {
            get;
            set;
        }
        /// <summary>
        /// Initializes the specified value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="deltaChainage">The Delta chainage.</param>
        /// <param name="deltaLateral">The Delta lateral.</param>
        /// <param name="profilerDeltaDistance">The Profiler Delta distance.</param>
        /// <param name="profilerDeltaHeight">Height of the profiler Delta.</param>
        /// <param name="profilerLPex">The profiler Lp ex.</param>
        /// <param name="adapterHeight">Height of the adapter.</param>
        /// <param name="trolley">The Trolley.</param>
        public abstract void Init(string name, double deltaChainage, double deltaLateral, double profilerDeltaDistance, double profilerDeltaHeight, double profilerLPex,
                                  double adapterHeight, Trolley trolley);
        /// <summary>
        /// Initializes the specified profiler.
        /// </summary>
        /// <param name="profiler">The profiler.</param>
        public abstract void Init(Profiler profiler);
        /// <summary>
        /// Gets the trolley.
        /// </summary>
        /// <value>
        /// The trolley.
        /// </value>
        public abstract Trolley Trolley
        {
            // No setter in this contract; among the members here, only the first Init overload
            // takes a Trolley.
            get;
        }
        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(Profiler a, Profiler b)
        {
            // The same reference, including both operands null, counts as equal, which also
            // short-circuits comparing an object with itself.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // Casting to object makes these null tests use reference comparison; testing a == null
            // directly would re-enter this operator and recurse without end.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Value equality comes from Equals, which this class does not override; unless a
            // derived type overrides it, the result is plain reference equality, so two profilers
            // with identical offsets compare unequal.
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
        public static bool operator !=(Profiler a, Profiler b)
        {
            // Defined as the negation of == so the two operators can never disagree, including for
            // null operands.
            return !(a == b);
        }
    }
}
