namespace Brimeto.Rw.Core.Track.Factory
{
    // IMPORTANT: This serves as a backup storage for the track creation user profile task page.
    // Therefore, this enum may not be changed and new entries can only be appended to the end.
    public enum DesignTrackType
    {
        /// <summary>
        /// Values are implicit after Unknown, so inserting or reordering entries would shift every
        /// stored value.
        /// </summary>
        Unknown = 0,
        DBNorm,
        Singapore,
        Switzerland,
        Manually,
        DB2020,
        Alignment,
        Custom = Manually,
    }
}
