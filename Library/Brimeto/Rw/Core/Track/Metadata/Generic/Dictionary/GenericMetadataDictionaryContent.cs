namespace Brimeto.Rw.Core.Track.Metadata.Generic.Dictionary
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no named entry.
    /// </summary>
    public enum GenericMetadataDictionaryContent
    {
        /// <summary>
        /// Top of rail height value in use by the finnland frontend feature.
        /// </summary>
        FinnlandRailHeightOffset = 1
    }
}
