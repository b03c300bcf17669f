namespace AlneLor.Enumerations.Alignment {
    /// <summary>
    /// Defines description types for a track element
    /// </summary>
    public enum DescriptionType {
        /// <summary>
        /// Default equals zero and is used when no description type is set.
        /// </summary>
        Default = default,
        SOLVALIX = 1,
    }
}
