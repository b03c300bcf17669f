namespace AlneLor.Enumerations.Common {
    /// <summary>
    /// Defines correlation reference tracks
    /// </summary>
    public enum ReferenceTrackType {
        /// <summary>
        /// No Reference track
        /// </summary>
        None = default,

        /// <summary>
        /// Defines a reference track - a build in target
        /// </summary>
        Reference = 1,

        /// <summary>
        /// Defines a monitoring track
        /// </summary>
        MonitoringChild = 2,

        /// <summary>
        /// A reference track that is not shown
        /// </summary>
        HiddenReference = 3
    }
}
